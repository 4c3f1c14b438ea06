// Stand-in for the studio's log server: accepts the game's posts on loopback (HttpListener) and keeps them; tests and hosts start it, the game never does.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;

public static class LogServer
{
	public class Post
	{
		public string Path;
		public Dictionary<string, string> Form = new Dictionary<string, string>();
	}

	static HttpListener listener;
	public static readonly List<Post> Received = new List<Post>();

	// Listens on a free loopback port and points ServerExamination.BaseURL at it; returns that URL.
	public static string Start()
	{
		if (listener == null)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			ServerExamination.BaseURL = "http://127.0.0.1:" + port + "/";
		}
		return ServerExamination.BaseURL;
	}

	static void Serve()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch { return; }
			var post = new Post { Path = c.Request.Url.AbsolutePath };
			var form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
			foreach (string key in form) post.Form[key] = form[key];
			lock (Received) Received.Add(post);
			c.Response.StatusCode = 200;
			c.Response.Close(System.Text.Encoding.UTF8.GetBytes("OK"), false);
		}
	}
}
