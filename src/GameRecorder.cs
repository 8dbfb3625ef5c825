using System.Collections.Generic;
using Piyo;

// 対局の棋譜 (レベルを読み込み直しても残る)
public class GameRecorder
{
	private static List<PlyRecord> s_plies = new List<PlyRecord>();

	public static void RecordPly( Coord move, Coord place )
	{
		s_plies.Add( new PlyRecord( move, place ) );
	}

	// 最近の number 手を消す
	public static void EraseRecentPlies( int number )
	{
		int count = System.Math.Min( number, s_plies.Count );
		s_plies.RemoveRange( s_plies.Count - count, count );
	}

	public static int CountPlies() { return s_plies.Count; }
	public static PlyRecord GetPlyAt( int index ) { return s_plies[index]; }
	public static void ClearAll() { s_plies.Clear(); }
}
