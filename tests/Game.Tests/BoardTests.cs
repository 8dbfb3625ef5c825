/*
 * Checks the board rules, the loading of puzzles, the rebuilding of a board from its record and
 * the computer's search. A ply moves the side's piece to a neighbouring cell and then raises one
 * cell by a block. Position lays out six row strings and two piece cells through Problem.Setup.
 * AITests runs AISearch.DetermineNext to its end in one call and checks the ply it leaves in
 * coordToMove and coordToPlace. Board.current, GameRecorder and the AICore flags are static, so
 * each test sets what it reads before using it.
 */
using System.Collections;
using Piyo;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>
	/// rows[0] is y = 5 and rows[5] is y = 0, and each digit is the level of the cell whose x is
	/// its index; (x0, y0) is White's piece and (x1, y1) is Black's. The board is passed by ref, so
	/// Setup may replace it as well as fill it.
	/// </summary>
	internal static Board Position(string[] rows, int x0, int y0, int x1, int y1)
	{
		var board = new Board();
		new Problem(rows[0], rows[1], rows[2], rows[3], rows[4], rows[5], x0, y0, x1, y1, 1).Setup(ref board);
		return board;
	}

	static readonly string[] kFlat = { "000000", "000000", "000000", "000000", "000000", "000000" };

	[Fact]
	public void PlyMovesToANeighbourThenRaisesACellWithoutAPiece()
	{
		// A new board has White's piece on (2, 1) and Black's on (3, 4), with White to move in
		// turn 0. currentTurn only goes up once both sides have played.
		var board = new Board();
		Assert.False(board.RaiseCell(new Coord(0, 0)));		// placement before the move
		Assert.False(board.MovePiece(new Coord(2, 3)));		// not a neighbour
		Assert.False(board.MovePiece(new Coord(2, 1)));		// its own cell
		Assert.True(board.MovePiece(new Coord(2, 2)));
		Assert.False(board.MovePiece(new Coord(2, 3)));		// second move
		Assert.False(board.RaiseCell(new Coord(2, 2)));		// the mover's cell
		Assert.False(board.RaiseCell(new Coord(3, 4)));		// the other piece's cell
		Assert.False(board.RaiseCell(new Coord(6, 0)));		// off the board
		Assert.Equal(0, board.GetCell(new Coord(3, 4)));
		Assert.True(board.RaiseCell(new Coord(0, 0)));
		Assert.Equal(1, board.GetCell(new Coord(0, 0)));
		Assert.Equal(Side.Black, board.currentSide);
		Assert.Equal(0, board.currentTurn);
		Assert.True(board.MovePiece(new Coord(3, 3)));
		Assert.True(board.RaiseCell(new Coord(5, 5)));
		Assert.Equal(Side.White, board.currentSide);
		Assert.Equal(1, board.currentTurn);
		Assert.True(board.isMovePhase);
	}

	[Fact]
	public void MoveGoesToTheSameLevelOrOneUpAndNeverDown()
	{
		// White stands on (1, 1) at level 1. (2, 1) is at level 2, (1, 0) at level 3 and (1, 2) at
		// level 0, and Black stands on (0, 2). Of White's eight neighbours only (2, 1) is open,
		// hence the count of 1.
		var board = Position(new[] { "000000", "000000", "000000", "100000", "012000", "030000" }, 1, 1, 0, 2);
		Assert.True(board.CheckMovable(new Coord(2, 1)));		// one up
		Assert.False(board.CheckMovable(new Coord(1, 0)));		// two up
		Assert.False(board.CheckMovable(new Coord(1, 2)));		// down
		Assert.False(board.CheckMovable(new Coord(0, 2)));		// the other piece, at the same level
		Assert.Equal(1, board.CountMovable(Side.White));
		board = Position(kFlat, 0, 0, 5, 5);
		// A cell off the board reads as level 0 but can never be entered.
		Assert.False(board.CheckMovable(new Coord(-1, 0)));
		Assert.Equal(0, board.GetCell(new Coord(-1, 0)));
	}

	[Fact]
	public void LevelThreeIsTheTopThatNoPieceEntersAndNoBlockGoesOn()
	{
		// White stands on (2, 0) at level 2, between (1, 0) at level 2 and (3, 0) at level 3.
		// After the move, the cell it left is raised to 3, and every other neighbour of (1, 0) is
		// lower.
		var board = Position(new[] { "000000", "000000", "000000", "000000", "000000", "022300" }, 2, 0, 5, 5);
		Assert.False(board.CheckMovable(new Coord(3, 0)));
		Assert.True(board.MovePiece(new Coord(1, 0)));
		Assert.False(board.RaiseCell(new Coord(3, 0)));
		Assert.Equal(3, board.GetCell(new Coord(3, 0)));
		Assert.True(board.RaiseCell(new Coord(2, 0)));
		Assert.Equal(0, board.CountMovable(Side.White));		// its one level-2 neighbour is now closed
	}

	[Fact]
	public void NoFirstPlyEndsTheGameAndTheSideThatCannotMoveHasLost()
	{
		// Every direction is paired with every cell on a fresh board, because a successful
		// MovePiece leaves the board waiting for its placement. The && skips RaiseCell when the
		// move fails, so only legal first plies reach the assert.
		for (int i = 0; i < 8; i++)
			for (int cell = 0; cell < 36; cell++)
			{
				var board = new Board();
				if (board.MovePiece(board.currentPiece + Direction.deltas[i]) && board.RaiseCell(new Coord(cell % 6, cell / 6)))
					Assert.False(board.CheckEnd());
			}
		// White is on (0, 0) at level 0, and all three of its neighbours are at level 2, two up,
		// so it cannot move and the game has ended.
		Assert.True(Position(new[] { "000000", "000000", "000000", "000000", "220000", "020000" }, 0, 0, 5, 5).CheckEnd());
	}

	[Fact]
	public void BuiltInPuzzleIsLaidOutWithItsBlocks()
	{
		// Set before Start because the Problem level takes its puzzle from this field.
		Config.problemNumber = 9;
		Run.Start("Problem", "Problem");
		Assert.Equal(new Coord(4, 1), Board.current.GetPiece(Side.White));
		Assert.Equal(new Coord(1, 4), Board.current.GetPiece(Side.Black));
		Assert.Equal(1, Board.current.GetCell(new Coord(4, 1)));		// the rows run from the top
		Assert.Equal(Side.White, Board.current.currentSide);
		int levels = 0;
		// Each block is a child of the Cementer, so a cell at level n holds n blocks. For example,
		// one cell at level 1 and one at level 3 would give 1 + 3 = 4 children.
		for (int level = 1; level < 4; level++) levels += level * Board.current.CountCellsInLevel(level);
		Assert.Equal(levels, Run.Find<Cementer>().transform.childCount);
		Assert.Equal(3, ProblemCollection.GetMoves(9));
	}

	[Fact]
	public void RecordRebuildsTheBoardAfterErasingPlies()
	{
		// The recorder is static and would otherwise keep plies from earlier tests.
		GameRecorder.ClearAll();
		GameRecorder.RecordPly(new Coord(2, 2), new Coord(0, 0));
		GameRecorder.RecordPly(new Coord(3, 3), new Coord(5, 5));
		GameRecorder.RecordPly(new Coord(2, 3), new Coord(0, 5));
		// Two of the three plies are erased. The rebuilt board holds only White's move to (2, 2)
		// and the block on (0, 0), with Black to move.
		GameRecorder.EraseRecentPlies(2);
		BoardUtility.RecoverBoardFromRecord();
		Assert.Equal(1, GameRecorder.CountPlies());
		Assert.Equal(new Coord(2, 2), Board.current.GetPiece(Side.White));
		Assert.Equal(1, Board.current.GetCell(new Coord(0, 0)));
		Assert.Equal(0, Board.current.GetCell(new Coord(5, 5)));
		Assert.Equal(Side.Black, Board.current.currentSide);
		// Erasing more plies than are recorded leaves an empty record rather than failing.
		GameRecorder.EraseRecentPlies(5);
		Assert.Equal(0, GameRecorder.CountPlies());
	}
}

public class AITests
{
	/// <summary>
	/// DetermineNext yields step by step as a coroutine does. Draining it here runs the whole
	/// search at once, and the chosen ply stays in coordToMove and coordToPlace.
	/// </summary>
	static AISearch Think(Board board, int depth)
	{
		var ai = new AISearch();
		IEnumerator steps = ai.DetermineNext(board, depth);
		while (steps.MoveNext()) { }
		return ai;
	}

	static bool Legal(Board board, AISearch ai)
	{
		// Plays on a copy, so the board passed in stays unchanged.
		var copy = new Board(board);
		return copy.MovePiece(ai.coordToMove) && copy.RaiseCell(ai.coordToPlace);
	}

	[Fact]
	public void FindsTheWinningPlyOfAPuzzle()
	{
		// The weak and random flags are static and persist between tests, so every AI test sets
		// them first.
		AICore.SetWeakAndRandom(false, false);
		var board = BoardTests.Position(new[] { "000000", "000000", "000000", "000000", "210000", "020000" }, 3, 3, 0, 0);
		var ai = Think(board, 2);
		var after = new Board(board);
		Assert.True(after.MovePiece(ai.coordToMove) && after.RaiseCell(ai.coordToPlace));
		Assert.True(after.CheckEnd());
	}

	[Fact]
	public void DeepSearchReturnsALegalPlyAndLeavesTheBoardAlone()
	{
		AICore.SetWeakAndRandom(false, false);
		// No ply wins at once here, so the whole tree is searched.
		new Problem("101010", "010101", "101010", "010101", "101010", "010101", 2, 2, 3, 3, 1).Setup(ref Board.current);
		// A snapshot used to prove that the search leaves the cells, the side's piece and the move
		// phase of Board.current as they were.
		var before = new Board(Board.current);
		var watch = System.Diagnostics.Stopwatch.StartNew();
		var ai = Think(Board.current, 4);
		Assert.True(watch.Elapsed.TotalSeconds < 20, "depth 4 took " + watch.Elapsed);
		Assert.True(Legal(Board.current, ai));
		for (int i = 0; i < 36; i++) Assert.Equal(before.GetCell(new Coord(i % 6, i / 6)), Board.current.GetCell(new Coord(i % 6, i / 6)));
		Assert.Equal(before.currentPiece, Board.current.currentPiece);
		Assert.True(Board.current.isMovePhase);
	}

	[Fact]
	public void LostPositionStillGetsALegalPly()
	{
		AICore.SetWeakAndRandom(false, false);
		// White's one move is to (0, 1); whatever it raises, Black's reply shuts it in.
		var board = BoardTests.Position(new[] { "000000", "000000", "000000", "003000", "232000", "110000" }, 0, 0, 1, 0);
		Assert.True(Legal(board, Think(board, 3)));
	}

	[Fact]
	public void WeakEvaluatesOnlyItsOwnFreedomAndRandomBreaksTies()
	{
		var board = BoardTests.Position(new[] { "000000", "000000", "000000", "000000", "000000", "020000" }, 0, 0, 3, 4);
		AICore.SetWeakAndRandom(true, false);
		// White on (0, 0) can go to (0, 1) and (1, 1) but cannot climb two levels to (1, 0), so it
		// has 2 moves. Black on (3, 4) on flat ground has all 8. The weak evaluation scores only
		// White's 2, and the full one gives 2 - 8 = -6.
		Assert.Equal(2, AICore.Evaluate(board));
		AICore.SetWeakAndRandom(false, false);
		Assert.Equal(2 - 8, AICore.Evaluate(board));

		var fixedPlies = new System.Collections.Generic.HashSet<string>();
		var randomPlies = new System.Collections.Generic.HashSet<string>();
		// With random off, every seed gives the same first ply; with it on, the six seeds give at
		// least two different plies. The flag is turned back off at the end of each pass so that
		// the next fixed search is not affected.
		for (int seed = 0; seed < 6; seed++)
		{
			UnityEngine.Random.InitState(seed);
			var ai = Think(new Board(), 1);
			fixedPlies.Add(ai.coordToMove + " " + ai.coordToPlace);
			AICore.SetWeakAndRandom(false, true);
			ai = Think(new Board(), 1);
			randomPlies.Add(ai.coordToMove + " " + ai.coordToPlace);
			AICore.SetWeakAndRandom(false, false);
		}
		Assert.Single(fixedPlies);
		Assert.True(randomPlies.Count > 1);
	}
}
