// ゲーム全体の設定 (メインメニューが設定し、各シーンが読む)
public class Config
{
	public static string gameMode = "Solo";				// "Solo", "Duel", "Online", "Problem", "Tsumiki"
	public static string gameLevelName = "Game";			// リスタートで読み込むレベル
	public static string mainMenuLevelName = "Main Menu";
	public static int soloLevel = 1;						// 0: easy .. 3: expert
	public static int soloColor = 0;						// プレイヤーの手番
	public static int myColor = 0;
	public static int aiDepthWhite = 0;						// 0 は人間
	public static int aiDepthBlack = 2;
	public static float duelTime = 0;						// 持ち時間 (秒), 0 なら時計なし
	public static int problemNumber = 0;
	public static string language = "English";				// "English" or "Japanese"
	public static bool mute = false;
	public static string serverURL = "http://127.0.0.1:8765/";	// 対戦サーバー (このマシン)
	public static float networkUpdateInterval = 2.0f;
	public static float networkDefaultInterval = 1.5f;	// 接続中ダイアログ (1.2 秒後) より長く
}
