// Stand-in of the online match server: pairs two waiting players and relays the latest move of
// each, over form posts to /match, /getmatch, /move, /getmove and /quit on 127.0.0.1. A player
// that has quit, or made no call of its own for the timeout, is gone to its partner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class GameServer
{
	class Player
	{
		public string partner;
		public string move = "none";
		public bool quit;
		public DateTime lastCall = DateTime.UtcNow;
	}

	readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
	readonly HttpListener listener = new HttpListener();
	readonly TimeSpan timeout;
	string waiting;

	public GameServer(int port, double timeoutSeconds = 30)
	{
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		timeout = TimeSpan.FromSeconds(timeoutSeconds);
	}

	public void Start()
	{
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop() { listener.Close(); }

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = new Dictionary<string, string>();
			foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			string answer;
			lock (players) answer = Handle(context.Request.Url.AbsolutePath.Trim('/'), form.GetValueOrDefault("uid", ""), form.GetValueOrDefault("data", ""));
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>Answers one call of the game's protocol.</summary>
	public string Handle(string call, string uid, string data)
	{
		foreach (var other in players.Values)
			if (DateTime.UtcNow - other.lastCall > timeout) other.quit = true;
		players.TryGetValue(uid, out var player);
		// getmove carries the partner's uid, so it is not a call of that player's own
		if (player != null && call != "getmove") player.lastCall = DateTime.UtcNow;
		switch (call)
		{
			case "match":
				if (player == null) players[uid] = player = new Player();
				if (player.partner == null && waiting != null && waiting != uid && !players[waiting].quit)
				{
					player.partner = waiting;
					players[waiting].partner = uid;
					waiting = null;
				}
				else if (player.partner == null) waiting = uid;
				return "ok";
			case "getmatch":
				if (player == null || player.quit || (player.partner != null && players[player.partner].quit)) return "invalid";
				return player.partner ?? "none";
			case "move":
				if (player == null || player.quit) return "invalid";
				player.move = data;
				return "ok";
			case "getmove":
				if (player == null || player.quit) return "invalid";
				return player.move;
			case "quit":
				if (player != null) player.quit = true;
				if (waiting == uid) waiting = null;
				return "ok";
		}
		return "invalid";
	}

	public static void Main(string[] args)
	{
		int port = 8765;
		double timeout = 30;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--timeout") timeout = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
		}
		var server = new GameServer(port, timeout);
		server.Start();
		Console.WriteLine("Match server on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
		var stop = new System.Threading.ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		stop.WaitOne();
		server.Stop();
	}
}
