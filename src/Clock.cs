/*
 * Keeps a two-sided countdown. A static instance holds the remaining seconds for sides 0 and 1,
 * Update drains only the current side while unpaused, and static calls flip the side, pause it, or
 * test for expiry. Awake starts the clock paused, so Unpause must be called before any time runs.
 */
using UnityEngine;

// ゲーム実時間計測コンポーネント
public class Clock : MonoBehaviour
{
	// インスタンスへの参照
	static private Clock s_instance;
	
	private int current = 0;
	private float[] times;
	private bool paused;
	
	// 白番状態を取得する
	static public bool IsWhite()
	{
		// Side 0 counts as white, and with no clock present this also returns true.
		return !( s_instance != null && s_instance.current == 1 );
	}
	
	// 計測対象を反転する
	static public void Flip()
	{
		if ( s_instance ) s_instance.current = s_instance.current ^ 1;
	}
	
	// 計測を停止する
	static public void Pause()
	{
		if ( s_instance ) s_instance.paused = true;
	}
	
	// 計測を再開する
	static public void Unpause()
	{
		if ( s_instance ) s_instance.paused = false;
	}
	static public bool IsPaused()
	{
		return !s_instance || s_instance.paused;
	}
	
	// 現在の手番の持ち時間が切れていたら true を返す
	static public bool IsOver()
	{
		// Expiry is reported only when a duel time is configured. With zero, both sides start at 0
		// and would otherwise read as over at once.
		return s_instance != null && Config.duelTime != 0
			? s_instance.times[s_instance.current] == 0 : false;
	}
	
	// index 側の残り持ち時間を整数で与える
	static public int GetTimeInt( int index )
	{
		return Mathf.CeilToInt( s_instance.times[index] );
	}

	// 初期化処理
	public void Awake()
	{
		s_instance = this;
		times = new float[2];
		times[0] = times[1] = Config.duelTime;
		paused = true;
	}

	// 残り時間を減らす
	public void Update()
	{
		if ( paused ) return;
		// Clamped at zero so that the exact comparison with 0 in IsOver can become true.
		times[current] = Mathf.Max( times[current] - Time.deltaTime, 0 );
	}
}
