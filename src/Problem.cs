// 詰め問題: 6 行の高さ (上から: 行 i が y = 5 - i、文字 j が x = j)、先手 (プレイヤー) と後手のコマ、手数
public class Problem
{
	public int moves_;

	private int[] levels = new int[Board.kSize * Board.kSize];
	private Coord white;
	private Coord black;

	public Problem( string row0, string row1, string row2, string row3, string row4, string row5, int x0, int y0, int x1, int y1, int moves )
	{
		string[] rows = { row0, row1, row2, row3, row4, row5 };
		for ( int y = 0; y < Board.kSize; y++ )
			for ( int x = 0; x < Board.kSize; x++ )
				levels[y * Board.kSize + x] = rows[Board.kSize - 1 - y][x] - '0';
		white = new Coord( x0, y0 );
		black = new Coord( x1, y1 );
		moves_ = moves;
	}

	public void Setup( ref Board board )
	{
		board = new Board( levels, white, black );
	}
}
