// Stand-in for the maker's web servers (the scenario server and the support form's URL): a plain HTTP server on 127.0.0.1 that records each request and answers as the program expects.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

/// <summary>
/// Listens on a free port of 127.0.0.1 and sets the <see cref="Setting"/> environment variable to its
/// URL, which the start reads to point the program's server URLs here; disposing stops it and clears
/// the setting. Started by a user on its own (Main), it prints its URL, then a line for each request.
/// Answers: a post to .../gamesupport.php gets "ok"; a post to .../plague/scenarios gets {"ok":true}
/// (the data and icon uploads, ?type=data / ?type=icon, get {"ok":"True"}); anything else 404.
/// </summary>
public sealed class WebServerStandIn : IDisposable
{
	/// <summary>The environment variable the start reads: the server's base URL, ending in "/".</summary>
	public const string Setting = "SCENARIO_CREATOR_SERVER";

	public sealed class Request
	{
		public string Method;
		/// <summary>The path without the leading "/", e.g. "plague/scenarios".</summary>
		public string Path;
		public NameValueCollection Query;
		public string ContentType;
		public byte[] Body;
		/// <summary>The form's text fields (url-encoded or multipart).</summary>
		public Dictionary<string, string> Fields = new Dictionary<string, string>();
		/// <summary>The multipart form's files, by field name.</summary>
		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public string Text { get { return Encoding.UTF8.GetString(Body); } }
	}

	readonly HttpListener listener = new HttpListener();
	readonly List<Request> received = new List<Request>();
	readonly TextWriter log;
	public readonly string Url;

	WebServerStandIn(TextWriter log = null)
	{
		this.log = log;
		for (int attempt = 0; ; attempt++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			try { listener.Start(); break; }
			catch (HttpListenerException) when (attempt < 5) { listener.Prefixes.Clear(); }
		}
		Task.Run(Serve);
	}

	/// <summary>Run by a user (dotnet run --project stubs/Server): prints the URL, then each request's method, path and form fields, until stopped.</summary>
	public static void Main()
	{
		Console.WriteLine(new WebServerStandIn(Console.Out).Url);
		Thread.Sleep(Timeout.Infinite);
	}

	public static WebServerStandIn Start()
	{
		WebServerStandIn server = new WebServerStandIn();
		Environment.SetEnvironmentVariable(Setting, server.Url);
		return server;
	}

	/// <summary>The requests received so far, in order.</summary>
	public List<Request> Requests
	{
		get { lock (received) return received.ToList(); }
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			Request request = Read(context.Request);
			lock (received) received.Add(request);
			if (log != null) log.WriteLine(request.Method + " /" + request.Path + string.Concat(request.Fields.Select(f => " " + f.Key + "=" + f.Value)));
			string answer = Answer(request);
			context.Response.StatusCode = answer == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
			context.Response.ContentType = answer != null && answer.StartsWith("{") ? "application/json" : "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static string Answer(Request request)
	{
		if (request.Method != "POST") return null;
		if (request.Path.EndsWith("gamesupport.php")) return "ok";
		if (request.Path.EndsWith("plague/scenarios")) return request.Query["type"] == null ? "{\"ok\":true}" : "{\"ok\":\"True\"}";
		return null;
	}

	static Request Read(HttpListenerRequest http)
	{
		MemoryStream body = new MemoryStream();
		http.InputStream.CopyTo(body);
		Request request = new Request
		{
			Method = http.HttpMethod,
			Path = http.Url.AbsolutePath.TrimStart('/'),
			Query = HttpUtility.ParseQueryString(http.Url.Query),
			ContentType = http.ContentType ?? "",
			Body = body.ToArray(),
		};
		if (request.ContentType.StartsWith("application/x-www-form-urlencoded"))
		{
			NameValueCollection form = HttpUtility.ParseQueryString(request.Text);
			foreach (string key in form.AllKeys) request.Fields[key] = form[key];
		}
		else if (request.ContentType.StartsWith("multipart/form-data"))
			ReadMultipart(request);
		return request;
	}

	/// <summary>Splits a multipart body at its boundary into text fields and files.</summary>
	static void ReadMultipart(Request request)
	{
		string boundary = request.ContentType.Split(';').Select(p => p.Trim()).First(p => p.StartsWith("boundary=")).Substring(9).Trim('"');
		byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
		byte[] body = request.Body;
		int start = IndexOf(body, delimiter, 0);
		while (start >= 0)
		{
			int partStart = start + delimiter.Length + 2;
			int next = IndexOf(body, delimiter, partStart);
			if (next < 0) break;
			int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
			string headers = Encoding.UTF8.GetString(body, partStart, headerEnd - partStart);
			byte[] content = body.Skip(headerEnd + 4).Take(next - 2 - (headerEnd + 4)).ToArray();
			string disposition = headers.Split("\r\n").First(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase));
			string name = Parameter(disposition, "name");
			if (Parameter(disposition, "filename") != null) request.Files[name] = content;
			else request.Fields[name] = Encoding.UTF8.GetString(content);
			start = next;
		}
	}

	static string Parameter(string header, string key)
	{
		string part = header.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith(key + "="));
		return part == null ? null : part.Substring(key.Length + 1).Trim('"');
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j]) j++;
			if (j == pattern.Length) return i;
		}
		return -1;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Setting, null);
		listener.Close();
	}
}
