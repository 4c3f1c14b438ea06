/*
 * Sends play logs (e.g. clearstage = stage number) to the studio's server: LogToServer posts the
 * data as a form to BaseURL + "log.php" and waits frame by frame for the answer; when nobody
 * answers it only logs that and ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public static class ActTransmission
{
	public class PostData
	{
		public string Key { get; private set; }
		public int Value { get; private set; }

		public PostData(string key, int value)
		{
			Key = key;
			Value = value;
		}
	}

	public static class DataTransmission
	{
		private static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		//_isLog: サーバーの返答もログに出す
		public static IEnumerator LogToServer(bool _isLog, PostData post)
		{
			Task<string> task = Post(post);
			while (!task.IsCompleted) yield return null;
			if (task.Result == null) Debug.Log("LogToServer: no answer (" + post.Key + "=" + post.Value + ")");
			else if (_isLog) Debug.Log("LogToServer: " + task.Result);
		}

		private static async Task<string> Post(PostData post)
		{
			try
			{
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { post.Key, post.Value.ToString() } });
				HttpResponseMessage res = await client.PostAsync(ServerExamination.BaseURL + "log.php", form);
				return await res.Content.ReadAsStringAsync();
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
