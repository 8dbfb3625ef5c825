/*
 * Plays whole levels through Run. Each test starts a level with Run.Start or Run.StartSolo, feeds
 * the Player text commands such as tap, pick, press, key, wait, drag, tilt, send and look, and
 * waits with Run.Until. Run.Until fails on a timeout, on an error line in the log or on an
 * exception kept in Engine.errors. The checks then read Config, Board.current, PlayerPrefs, the
 * GUI items drawn and the Run.Log lines, which include plugin calls. Taps at 240 400 hit the
 * centre of the 480 by 800 Screen. Run.Start resets the static state, and setup callbacks run
 * after that reset, so they can override it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of DESIGN.md, through the levels as the Player builds them.
public class JobTests
{
	/// <summary>
	/// Each block on the board is one child of the Cementer object, so the child count is the
	/// number of blocks placed.
	/// </summary>
	static int Blocks() { return Run.Find<Cementer>().transform.childCount; }

	[Fact]
	public void StartupScreenFadesInAndLoadsTheTitle()
	{
		Run.Start("Startup");
		Assert.True(Run.Drawn("texture startup"));
		// Two seconds at a fixed 1/60 second per frame gives 120 frames for the fade and the load.
		Run.Until(() => Engine.levelName == "Title Screen", 2);
	}

	[Fact]
	public void TitleScreenTurnsOverABlockBoardAndEscapeAsksBeforeExiting()
	{
		Run.Start("Title Screen");
		Assert.True(Run.Find<TitleScreen>().transform.childCount > 0);
		Run.Until(() => Run.Drawn("label TAP TO START"));
		float yaw = DollyCamera.GetYaw();
		Run.Do("wait 1");
		// The title camera keeps turning, so its yaw grows over one second.
		Assert.True(DollyCamera.GetYaw() > yaw);
		Run.Do("key Escape");
		Run.Press("Cancel");
		Run.Do("wait 1");
		// Cancel leaves the game running; only Yes, exit sets Engine.quit.
		Assert.False(Engine.quit);
		Run.Do("key Escape");
		Run.Press("Yes, exit");
		Run.Until(() => Engine.quit, 3);
	}

	[Fact]
	public void MainMenuCursorsSetTheOptionsAndStartTheChosenMode()
	{
		// The options start away from their defaults, so the picks below have to change them.
		Config.soloLevel = 1;
		Config.soloColor = 1;
		Run.Start("Title Screen");
		Run.Until(() => Run.Drawn("label TAP TO START"));
		Run.Do("tap 240 400");
		Run.Until(() => Engine.levelName == "Main Menu");
		Run.Until(() => Run.Pickable("cursor"));
		// Dragging cursor:1 to (0, 2) sets the solo level to 0, and dragging cursor:2 to (4, 2)
		// sets the colour to White. The waits let each drop settle.
		Run.Do("wait 0.5", "pick cursor:1 0 2", "wait 0.5", "pick cursor:2 4 2", "wait 0.5");
		Assert.Equal(0, Config.soloLevel);
		Assert.Equal(Side.White, Config.soloColor);
		// After this drop the level is still 0, and the look output shows cursor:1 back at (0, 2).
		Run.Do("pick cursor:1 0 4", "wait 0.5");		// not a cell of its option: it goes back
		Assert.Equal(0, Config.soloLevel);
		Assert.Contains(Look(), line => line.StartsWith("pickable: cursor:1 at (0, 2)"));
		Run.Do("pick cursor 0 5");
		Run.Until(() => Engine.levelName == "Game", 3);
		Assert.Equal("Solo", Config.gameMode);
		Assert.Equal(Side.White, Config.myColor);
		// White, played by the human, has depth 0, and the computer gets soloLevel + 1, matching
		// what Run.StartSolo sets up.
		Assert.Equal(0, Config.aiDepthWhite);
		Assert.Equal(1, Config.aiDepthBlack);
		Run.Ply(new Coord(2, 2), new Coord(3, 4));		// the input works again after the transition
		// White now stands on (2, 2), so this placement is refused and block picking stays open.
		Run.Do("wait 1", "pick block 2 2", "wait 1");		// a block on either piece goes back
		Assert.True(Run.Pickable("block"));
		Assert.Equal(0, Board.current.GetCell(new Coord(3, 4)) + Board.current.GetCell(new Coord(2, 2)));
		// A legal block completes White's ply, and the computer's reply then brings the game to
		// turn 1.
		Run.Do("pick block 2 3");
		Run.Until(() => Run.Pickable("piece"));		// the computer has played, and the game goes on
		Assert.Equal(1, Board.current.currentTurn);
		Assert.False(Run.Find<EndScreen>().enabled);
	}

	static string[] Look()
	{
		// Returns only the log lines written by the look command: those after the count taken
		// before it.
		int from = Run.Log.Count;
		Run.Do("look");
		return Run.Log.Skip(from).ToArray();
	}

	[Fact]
	public void SoloGameAgainstTheComputerIsRecordedAndLeadsToTheTower()
	{
		// The setup runs after Start has set TutorDone to 1, so the tutorial shows and the level
		// logs Level: Tutorial.
		Run.StartSolo(1, () => PlayerPrefs.SetInt("TutorDone", 0));
		Assert.Contains("Level: Tutorial", Run.Log);
		Run.Until(() => Run.Drawn("texture tutor_en0"));
		var end = Run.Find<EndScreen>();
		// The player plays the depth-1 suggestion each turn until the end screen shows. The end
		// screen is checked after each wait because the game may end on either side's ply.
		while (!end.enabled)
		{
			Run.Until(() => Run.Pickable("piece") || end.enabled);
			if (end.enabled) break;
			var ai = Run.Suggest(1);
			Run.Ply(ai.coordToMove, ai.coordToPlace);
			Run.Until(() => Run.Pickable("piece") || end.enabled);
		}
		Assert.Contains(Run.Log, line => line.StartsWith("Plugin: plugin.OpenFeint.updateAchievement(1227562"));
		string history = PlayerPrefs.GetString("SoloPlayHistory");
		// The one-entry solo history is an uppercase B when the side left to move is not 0, and a
		// lowercase b otherwise.
		Assert.Equal(Board.current.currentSide != 0 ? "B" : "b", history);
		// One block per recorded ply.
		Assert.Equal(Blocks(), GameRecorder.CountPlies());
		Run.Do("wait 2.5", "tap 240 400");
		Run.Press("end_ok");
		Run.Until(() => Engine.levelName == "Tower Screen", 3);
	}

	[Fact]
	public void DuelPlyIsConfirmedOrCancelledOnOneDevice()
	{
		Run.Start("Game", "Duel");
		// A duel on one device has no dolly camera. Run.Start also reset duelTime to 0, so there
		// is no clock.
		Assert.Null(Run.Find<DollyCamera>());
		Assert.Null(Run.Find<ClockDisplay>());
		Run.Ply(new Coord(2, 2), new Coord(0, 0));
		Run.Press("ok");
		Run.Until(() => Run.Pickable("piece"));
		// After ok confirms White's ply, the view flips for Black.
		Assert.True(TiltCamera.IsFlipped());
		Assert.Equal(Side.Black, Board.current.currentSide);
		Assert.Equal(1, Blocks());
		Run.Ply(new Coord(3, 3), new Coord(5, 5));
		// Cancelling Black's ply puts its piece back on (3, 4), leaves (5, 5) unraised and records
		// nothing, so one ply and one block remain.
		Run.Press("ng_flipped");
		Run.Until(() => Run.Pickable("piece"));
		Assert.Equal(Side.Black, Board.current.currentSide);
		Assert.Equal(new Coord(3, 4), Board.current.currentPiece);
		Assert.Equal(0, Board.current.GetCell(new Coord(5, 5)));
		Assert.Equal(1, GameRecorder.CountPlies());
		Assert.Equal(1, Blocks());
	}

	[Fact]
	public void DuelClockEndsTheGameWhenTheTimeRunsOut()
	{
		// Two seconds per side, set after Start resets duelTime to 0. With no ply played, the
		// clock runs out within five seconds.
		Run.Start("Game", "Duel", () => Config.duelTime = 2);
		Assert.NotNull(Run.Find<ClockDisplay>());
		var end = Run.Find<EndScreen>();
		Run.Until(() => end.enabled, 5);
		Assert.True(Clock.IsOver());
		Assert.True(Clock.IsWhite());
	}

	[Fact]
	public void PuzzleFromTheMenuIsClearedAndKeptInThePrefsFile()
	{
		string prefs = System.IO.Path.GetTempFileName();
		// Opening the temp file clears the in-memory prefs, so the TutorDone set by Start is
		// dropped, and every later write goes to the file.
		Run.Start("Main Menu", "Solo", () => PlayerPrefs.Open(prefs));
		Run.Until(() => Run.Pickable("cursor"));
		Run.Do("pick cursor 3 5");
		Run.Until(() => Engine.levelName == "Problem", 3);
		Assert.Equal(0, Config.problemNumber);
		Run.Until(() => Run.Pickable("piece"));
		// In puzzle 0, Black's piece stands on a level-1 cell.
		Assert.Equal(1, Board.current.GetCell(Board.current.GetPiece(Side.Black)));
		Run.Ply(new Coord(2, 2), new Coord(2, 3));
		Run.Until(() => Run.Pickable("piece"));		// the computer's reply
		var win = Run.Suggest(1);
		Run.Ply(win.coordToMove, win.coordToPlace);
		Run.Until(() => Run.Find<EndScreen>().enabled);
		Assert.True(Board.current.CheckEnd());
		// Reopening the file reloads the values from disk, so the record checked next must have
		// been written there.
		PlayerPrefs.Open(prefs);
		Assert.StartsWith("C", AchievementRecorder.GetProblemRecordString());
		Assert.Contains(Run.Log, line => line.StartsWith("Plugin: plugin.OpenFeint.submitScore(905527, 1)"));
	}

	[Fact]
	public void PuzzleIsLostWhenTheComputerDefends()
	{
		Config.problemNumber = 0;
		Run.Start("Problem", "Problem");
		// A ply that does not win lets Black shut White in, leaving White to move and no puzzle
		// record.
		Run.Ply(new Coord(2, 2), new Coord(2, 1));		// Black then shuts the piece in
		Run.Until(() => Run.Find<EndScreen>().enabled);
		Assert.Equal(Side.White, Board.current.currentSide);
		Assert.Equal("", AchievementRecorder.GetProblemRecordString());
		// Either the pause button is drawn hidden or the pause menu is off.
		Assert.True(Run.Drawn("button pause_initial (hidden)") || !Run.Find<PauseMenu>().enabled);
	}

	[Fact]
	public void EditorMessagesLoadTheirPuzzle()
	{
		Run.Start("Main Menu");
		// The Player keeps the FormatException in Engine.errors instead of stopping. The error is
		// cleared afterwards because Run.Until fails while any error is kept.
		Run.Do("send ProblemEditor Editor_Moves two");		// logged, and the run goes on
		Assert.IsType<System.FormatException>(Assert.Single(Engine.errors));
		Engine.errors.Clear();
		Run.Do("send ProblemEditor Editor_ClearBuffer");
		// Rows run from the top, so 001100 in row 2 raises (2, 3) and (3, 3) to level 1. The four
		// positions put White on (2, 2) and Black on (3, 3).
		foreach (var row in new[] { "000000", "000000", "001100", "000000", "000000", "000000" }) Run.Do("send ProblemEditor Editor_Row " + row);
		foreach (var value in new[] { "2", "2", "3", "3" }) Run.Do("send ProblemEditor Editor_Position " + value);
		Run.Do("send ProblemEditor Editor_Moves 3", "send ProblemEditor Editor_ResetGame");
		Run.Until(() => Engine.levelName == "Problem", 1);
		Run.Do("wait 0.1");
		Assert.Equal(1, Board.current.GetCell(new Coord(2, 3)));		// row 2 is y = 3
		Assert.Equal(new Coord(3, 3), Board.current.GetPiece(Side.Black));
		Assert.Equal(3, ProblemEditor.GetMoves());
		Assert.False(Run.Find<PauseMenu>().enabled);
		// Two cells at level 1 make two blocks.
		Assert.Equal(2, Blocks());
	}

	[Fact]
	public void StackingGameShowsItsIntroAndHandsOutBricksFromTheStock()
	{
		Run.Start("Tsumiki", "Tsumiki", () =>
		{
			BrickStore.IncrementBrickNumber("easy", 0);
			BrickStore.IncrementBrickNumber("tsumiki", 0);
		});
		Run.Until(() => Run.Drawn("texture tsumiki_intro_en0"));
		Run.Do("tap 240 400");
		Run.Until(() => Run.Drawn("texture tsumiki_intro_en1"));
		Run.Do("tap 240 400");
		Run.Until(() => Run.Find<Brick>() != null);
		Assert.Equal(1, PlayerPrefs.GetInt("TsumikiPlayCount"));
		var brick = Run.Find<Brick>();
		Assert.Equal("easy_first", brick.renderer.material.mainTexture.name);
		Run.Do("wait 0.5");
		// The brick is tapped at the point where its world position falls on the screen.
		var at = Camera.main.WorldToScreenPoint(brick.transform.position);
		Run.Do("tap " + at.x + " " + at.y);
		Run.Until(() => BrickPicker.IsSelectorPresent());
		Run.Do("wait 0.5", "drag 400 100 60 100", "wait 2", "tap 240 100");
		Run.Until(() => !BrickPicker.IsSelectorPresent());
		brick = Run.Find<Brick>();
		Assert.Equal("tsumiki0", brick.renderer.material.mainTexture.name);
		Run.Do("wait 1");
		// After the swap only one object tagged Brick remains.
		Assert.Single(GameObject.FindGameObjectsWithTag("Brick"));

		Run.Do("tilt 0.5", "wait 3");
		Assert.True(TsumikiCamera.IsInVertical());
		at = Camera.main.WorldToScreenPoint(brick.transform.position);
		Run.Do("drag " + at.x + " " + at.y + " " + at.x + " " + (at.y + 250));
		Run.Until(() => Run.Drawn("texture tsumiki_prize"), 5);
		Run.Do("wait 1", "tap 240 400");
		Run.Until(() => PlayerPrefs.GetInt("ExtraBoard") == 1);
	}

	[Fact]
	public void TowerIsBuiltFromTheHistoryAndRewardsTheLastWin()
	{
		TowerScreen.SetRewardMode();
		Run.Start("Tower Screen", "Solo", () => PlayerPrefs.SetString("SoloPlayHistory", "aA"));
		Run.Until(() => Run.Drawn("button tower_ok"), 10);
		Assert.Equal(2f, TowerBuilder.GetTowerHeight());
		Assert.True(Run.Drawn("button local_achievement"));
		Run.Press("twitter");
		Assert.Contains(Run.Log, line => line.StartsWith("Plugin: plugin.ShareTool.shareMessage(I played CubeSieger, Easy Win"));
		Run.Press("tower_ok");
		Run.Until(() => Engine.levelName == "Main Menu", 10);
		Assert.Equal(1, BrickStore.CountBrick(0));
		Assert.Equal(0, BrickStore.CountBrick(8));
	}

	[Fact]
	public void TowerOffersTheServiceBoardsWhenSignedIn()
	{
		// The sign-in flag is static, so the finally block clears it for the tests that follow.
		AndroidJavaObject.signedIn = true;
		try
		{
			Run.Start("Tower Screen", "Solo", () => PlayerPrefs.SetString("SoloPlayHistory", "aA"));
			Run.Press("leaderboard");
			Run.Press("achievement");
			Assert.Contains("Plugin: plugin.OpenFeint.launchLeaderboards()", Run.Log);
			Assert.Contains("Plugin: plugin.OpenFeint.launchAchievements()", Run.Log);
		}
		finally { AndroidJavaObject.signedIn = false; }
	}

	[Fact]
	public void PauseMenuShowsTheRecordUndoesRestartsAndQuits()
	{
		Run.StartSolo(0);
		Run.Ply(new Coord(2, 2), new Coord(1, 2));
		Run.Until(() => Run.Pickable("piece") || Run.Find<EndScreen>().enabled);
		Assert.Equal(1, Board.current.currentTurn);
		Run.OpenPauseMenu();
		Run.Press("record");
		// A move is written as a letter for x and the number y + 1: (2, 2) is c3 and (1, 2) is b3.
		Run.Until(() => Run.Drawn("label 1. White c3 b3"));
		Run.Do("tap 240 400");
		Run.Until(() => !Run.Drawn("label 1. White c3 b3"));
		Run.OpenPauseMenu();
		Run.Press("undo");
		Run.Do("wait 1");
		// Undo takes back both White's ply and the computer's reply: turn 0, no plies, no blocks,
		// and White's piece back on (2, 1).
		Run.Until(() => Board.current.currentTurn == 0 && Run.Pickable("piece"));
		Assert.Equal(0, GameRecorder.CountPlies());
		Assert.Equal(0, Blocks());
		Assert.Equal(new Coord(2, 1), Board.current.currentPiece);
		Run.Ply(new Coord(2, 2), new Coord(1, 2));
		Run.OpenPauseMenu();
		Run.Press("restart");
		Run.Press("Cancel");
		Run.Do("wait 0.5");
		// Cancel keeps the game and its record.
		Assert.True(GameRecorder.CountPlies() > 0);
		Run.OpenPauseMenu();
		Run.Press("restart");
		Run.Press("Yes, quit");
		// A second Level: Game line shows that the level was loaded again.
		Run.Until(() => Run.Log.Count(line => line == "Level: Game") == 2 && Engine.levelName == "Game" && Board.current.currentTurn == 0, 3);
		Assert.Equal(0, GameRecorder.CountPlies());
		Run.OpenPauseMenu();
		Run.Press("quit");
		Run.Press("Yes, quit");
		Run.Until(() => Engine.levelName == "Main Menu", 3);
	}

	[Fact]
	public void EscapeDuringAGameAsksAndExits()
	{
		Run.Start("Game", "Duel");
		Run.Until(() => Run.Pickable("piece"));
		Run.Do("key Escape");
		Run.Press("Yes, exit");
		Run.Until(() => Engine.quit, 3);
	}

	[Theory]
	[InlineData("OpenFeint", "plugin.OpenFeint.launchDashboard()")]
	[InlineData("Facebook", "plugin.Facebook.signIn()")]
	[InlineData("Manual", "plugin.LocalAssetBrowser.open(manual/English.html, False)")]
	public void PluginScreenCallsItsPluginAndReturnsToTheMenu(string mode, string call)
	{
		// Both values are static and are set before the level starts. The manual path in the
		// expected call carries the language name.
		PluginScreen.mode = mode;
		Config.language = "English";
		Run.Start("Plugin Screen");
		Run.Until(() => Engine.levelName == "Main Menu", 2);
		Assert.Contains("Plugin: " + call, Run.Log);
	}
}
