// 手番 (Board.currentSide と比較する値)
public static class Side
{
	public const int White = 0;	// 先手
	public const int Black = 1;	// 後手
}
