// 思考エンジンの設定と局面評価
public class AICore
{
	public const int kWin = 100000;

	private static bool s_weak;
	private static bool s_random;

	// weak: 自分の自由度だけを見る素朴な評価, random: 同点の手から無作為に選ぶ
	public static void SetWeakAndRandom( bool weak, bool random )
	{
		s_weak = weak;
		s_random = random;
	}

	public static bool IsRandom() { return s_random; }

	// 手番側から見た評価値: 自分の動ける数が多く、相手の動ける数が少ないほど良い
	public static int Evaluate( Board board )
	{
		int mine = board.CountMovable( board.currentSide );
		if ( s_weak ) return mine;
		return mine - board.CountMovable( board.currentSide ^ 1 );
	}
}
