/*
 * Inspector attribute: the field's value stays between min and max (shown as a slider).
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class MyRangeAttribute : Attribute
{
	public readonly float min;
	public readonly float max;

	public MyRangeAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
