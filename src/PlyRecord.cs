namespace Piyo
{
	// 一手 (コマの移動先とブロックの配置先) の記録
	public struct PlyRecord
	{
		public Coord move;
		public Coord place;

		public PlyRecord( Coord move, Coord place )
		{
			this.move = move;
			this.place = place;
		}
	}
}
