/*
 * Inspector attribute: shows a [Flags] enum field as a multi-choice mask.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsAttribute : Attribute
{
}
