/*
 * Values kept for the current run only (in memory, not saved), such as the current room number.
 */
using System.Collections.Generic;

public static class Session
{
	private static Dictionary<string, int> ints = new Dictionary<string, int>();

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return ints.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		ints[key] = value;
	}
}
