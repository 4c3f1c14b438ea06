/*
 * String helpers: StringBuild joins its arguments (numbers as their plain digits), MyEscapeURL
 * escapes text for a URL.
 */
using System;
using System.Text;

public static class PublicMethod
{
	public static string StringBuild(params object[] args)
	{
		StringBuilder sb = new StringBuilder();
		foreach (object arg in args) sb.Append(arg);
		return sb.ToString();
	}

	public static string MyEscapeURL(string text)
	{
		return Uri.EscapeDataString(text);
	}
}
