using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The "Online" level against the match server stand-in; the test plays the other player over HTTP.
public class OnlineTests
{
	static readonly HttpClient s_http = new HttpClient();

	static string Post(string call, string uid, string data = null)
	{
		var form = new Dictionary<string, string> { ["uid"] = uid };
		if (data != null) form["data"] = data;
		return s_http.PostAsync(Config.serverURL + call, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>Runs a test against the match server on a free loopback port.</summary>
	static void WithServer(System.Action test)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new GameServer(port);
		server.Start();
		Config.serverURL = "http://127.0.0.1:" + port + "/";
		try { test(); }
		finally { server.Stop(); }
	}

	[Fact]
	public void PlayersAreMatchedMovesCrossAndTheOthersQuitEndsTheGame()
	{
		WithServer(() =>
		{
			Run.Start("Online", "Online");
			Assert.Equal("ok", Post("match", "0"));
			Run.Until(() => Run.Log.Contains("Log: His UID: 0"));
			string myUid = Post("getmatch", "0");
			Run.Until(() => Run.Pickable("piece"));
			Assert.Equal(Side.White, Config.myColor);
			Run.Ply(new Coord(2, 2), new Coord(0, 0));
			Run.Until(() => Post("getmove", myUid).EndsWith("/2/2/0/0/"));
			Assert.Equal("ok", Post("move", "0", "7/3/3/5/5/"));
			Run.Until(() => Board.current.GetPiece(Side.Black) == new Coord(3, 3) && Board.current.currentSide == Side.White);
			Assert.Equal(1, Board.current.GetCell(new Coord(5, 5)));
			Assert.Equal("ok", Post("quit", "0"));
			Run.Press("OK");
			Run.Until(() => Engine.levelName == "Main Menu", 5);
			Assert.Equal("invalid", Post("getmove", "0"));
		});
	}

	[Fact]
	public void ResigningFromThePauseMenuQuitsTheMatch()
	{
		WithServer(() =>
		{
			Run.Start("Online", "Online");
			Post("match", "0");
			Run.Until(() => Run.Log.Contains("Log: His UID: 0"));
			string myUid = Post("getmatch", "0");
			Run.OpenPauseMenu();
			Run.Press("disconnect");
			Run.Press("Yes, quit");
			Run.Until(() => Engine.levelName == "Main Menu", 5);
			Assert.Equal("invalid", Post("getmatch", "0"));
			Assert.Equal("invalid", Post("getmove", myUid));
		});
	}

	[Fact]
	public void CancellingTheConnectionReturnsToTheMenu()
	{
		WithServer(() =>
		{
			Run.Start("Online", "Online");
			Run.Press("Cancel");
			Run.Until(() => Engine.levelName == "Main Menu", 8);
		});
	}
}
