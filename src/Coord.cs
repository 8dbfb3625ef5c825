// 盤面上のセル座標 (x, y とも 0..5)
public struct Coord
{
	public int x;
	public int y;

	public Coord( int x, int y )
	{
		this.x = x;
		this.y = y;
	}

	public static Coord operator +( Coord a, Coord b ) { return new Coord( a.x + b.x, a.y + b.y ); }
	public static bool operator ==( Coord a, Coord b ) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=( Coord a, Coord b ) { return !( a == b ); }
	public override bool Equals( object obj ) { return obj is Coord && (Coord)obj == this; }
	public override int GetHashCode() { return x * 8 + y; }
	public override string ToString() { return "(" + x + ", " + y + ")"; }
}
