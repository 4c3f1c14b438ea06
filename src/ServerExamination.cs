/*
 * Where the studio's server lives. BaseURL is a setting: the environment variable
 * ESCAPE_SERVER_URL when set, else a loopback address on this machine; hosts and tests may set it.
 */
using System;

public static class ServerExamination
{
	public static string BaseURL = Environment.GetEnvironmentVariable("ESCAPE_SERVER_URL") ?? "http://127.0.0.1:8080/";
}
