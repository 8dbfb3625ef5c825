using Piyo;

// 6x6 の盤面: 各セルの高さ、二つのコマの位置、手番と局面 (移動か配置か)
public class Board
{
	public static Board current = new Board();

	public const int kSize = 6;
	public const int kTopLevel = 3;

	private int[] cells;
	private Coord[] pieces = new Coord[2];

	public int currentSide { get; private set; }
	public int currentTurn { get; private set; }
	public bool isMovePhase { get; private set; }

	public Board()
	{
		Initialize();
	}

	// 探索用の複製
	public Board( Board other )
	{
		cells = (int[])other.cells.Clone();
		pieces[0] = other.pieces[0];
		pieces[1] = other.pieces[1];
		currentSide = other.currentSide;
		currentTurn = other.currentTurn;
		isMovePhase = other.isMovePhase;
	}

	// 問題の局面 (先手番から)
	public Board( int[] levels, Coord white, Coord black )
	{
		Initialize();
		cells = (int[])levels.Clone();
		pieces[Side.White] = white;
		pieces[Side.Black] = black;
	}

	public void Initialize()
	{
		cells = new int[kSize * kSize];
		pieces[Side.White] = new Coord( 2, 1 );
		pieces[Side.Black] = new Coord( 3, 4 );
		currentSide = Side.White;
		currentTurn = 0;
		isMovePhase = true;
	}

	public Coord currentPiece { get { return pieces[currentSide]; } }
	public Coord oppositePiece { get { return pieces[currentSide ^ 1]; } }
	public Coord GetPiece( int side ) { return pieces[side]; }

	public bool CheckInside( Coord coord )
	{
		return coord.x >= 0 && coord.x < kSize && coord.y >= 0 && coord.y < kSize;
	}

	public int GetCellUnsafe( Coord coord ) { return cells[coord.y * kSize + coord.x]; }
	public int GetCell( Coord coord ) { return CheckInside( coord ) ? GetCellUnsafe( coord ) : 0; }

	public int CountCellsInLevel( int level )
	{
		int count = 0;
		foreach ( int cell in cells ) if ( cell == level ) count++;
		return count;
	}

	// side のコマが移動できるセルの数 (局面によらない)
	public int CountMovable( int side )
	{
		int count = 0;
		foreach ( Coord delta in Direction.deltas ) if ( CanStep( side, pieces[side] + delta ) ) count++;
		return count;
	}

	// 隣のセルで、盤上にあり、相手のコマがなく、同じ高さか一段上 (下りはしない)、最上段 (3) ではない
	private bool CanStep( int side, Coord to )
	{
		Coord from = pieces[side];
		if ( !CheckInside( to ) || to == pieces[side ^ 1] || to == from ) return false;
		if ( System.Math.Abs( to.x - from.x ) > 1 || System.Math.Abs( to.y - from.y ) > 1 ) return false;
		int rise = GetCellUnsafe( to ) - GetCellUnsafe( from );
		return ( rise == 0 || rise == 1 ) && GetCellUnsafe( to ) < kTopLevel;
	}

	public bool CheckMovable( Coord coord )
	{
		return isMovePhase && CanStep( currentSide, coord );
	}

	public bool MovePiece( Coord coord )
	{
		if ( !CheckMovable( coord ) ) return false;
		pieces[currentSide] = coord;
		isMovePhase = false;
		return true;
	}

	// 手番のコマが mover に動いたとき、コマのない、最上段でないセル
	public bool CheckRaisable( Coord coord, Coord mover )
	{
		return CheckInside( coord ) && coord != mover && coord != oppositePiece && GetCellUnsafe( coord ) < kTopLevel;
	}

	public bool RaiseCell( Coord coord )
	{
		if ( isMovePhase || !CheckRaisable( coord, currentPiece ) ) return false;
		cells[coord.y * kSize + coord.x]++;
		isMovePhase = true;
		currentSide ^= 1;
		if ( currentSide == Side.White ) currentTurn++;
		return true;
	}

	// 手番の側が動けなければ負け
	public bool CheckEnd()
	{
		return CountMovable( currentSide ) == 0;
	}
}
