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
	static void WithServer(System.Action test, double timeout = 30)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new GameServer(port, timeout);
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
			string myUid = Match();
			Run.Until(() => Run.Pickable("piece"));
			Assert.Equal(Side.White, Config.myColor);
			Run.Ply(new Coord(2, 2), new Coord(0, 0));
			Run.Until(() => Post("getmove", myUid).EndsWith("/2/2/0/0/"));
			Assert.Equal("ok", Post("move", "0", "7/3/3/5/5/"));
			Run.Until(() => Board.current.GetPiece(Side.Black) == new Coord(3, 3) && Board.current.currentSide == Side.White);
			Assert.Equal(1, Board.current.GetCell(new Coord(5, 5)));
			Assert.Equal("ok", Post("quit", "0"));
			Run.Ply(new Coord(2, 1), new Coord(0, 1));		// then the Player waits for a move, and learns of the quit
			Run.Press("OK");
			Run.Until(() => Engine.levelName == "Main Menu", 5);
			Assert.Equal("invalid", Post("getmove", "0"));
		});
	}

	/// <summary>Matches the Player with the test's player "0" and returns the Player's uid.</summary>
	static string Match()
	{
		Run.Start("Online", "Online");
		Post("match", "0");
		Run.Until(() => Run.Log.Contains("Log: His UID: 0"));
		return Post("getmatch", "0");
	}

	[Fact]
	public void GamePlayedToItsEndShowsNoDisconnectedDialog()
	{
		WithServer(() =>
		{
			string myUid = Match();
			Run.Ply(new Coord(2, 2), new Coord(4, 4));
			Assert.Equal("ok", Post("move", "0", "1/4/4/0/0/"));		// Black climbs onto the lone block
			Run.Until(() => Board.current.currentSide == Side.White && Run.Pickable("piece"));
			Run.Ply(new Coord(1, 2), new Coord(0, 5));
			Run.Until(() => Run.Find<EndScreen>().enabled);
			Run.Until(() => Post("getmove", myUid).EndsWith("/1/2/0/5/"));
			Assert.Equal("ok", Post("move", "0", "1/4/4/0/0/"));
			Assert.Equal("ok", Post("quit", "0"));		// the partner quits first; the Player's last posts still count
			Run.Until(() => Post("getmove", myUid) == "invalid", 10);
			Run.Do("wait 1");
			Assert.False(Run.Drawn("label Disconnected"));
			Assert.True(Board.current.CheckEnd());
		});
	}

	[Fact]
	public void PartnerThatFallsSilentReadsAsGone()
	{
		WithServer(() =>
		{
			Match();
			Run.Ply(new Coord(2, 2), new Coord(0, 0));
			// The partner makes no more calls; the Player's own calls keep it present.
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!Run.Drawn("label Disconnected") && watch.Elapsed.TotalSeconds < 10) Player.Frames(1);
			Run.Press("OK");
			Run.Until(() => Engine.levelName == "Main Menu", 5);
		}, 0.5);
	}

	[Fact]
	public void ResigningFromThePauseMenuQuitsTheMatch()
	{
		WithServer(() =>
		{
			string myUid = Match();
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
