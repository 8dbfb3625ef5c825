using UnityEngine;

// 積み木の在庫 (PlayerPrefs)。種類はタワー画面の報酬の順: easy, normal, hard, expert の各 2 種、tsumiki の 11 色
public class BrickStore
{
	private static string[] kBlockNames = { "easy", "normal", "hard", "expert" };

	public static int CountBrick( int type )
	{
		return PlayerPrefs.GetInt( "Brick" + type );
	}

	public static void IncrementBrickNumber( string name, int index )
	{
		int type = name == "tsumiki" ? kBlockNames.Length * 2 + index : System.Array.IndexOf( kBlockNames, name ) * 2 + index;
		PlayerPrefs.SetInt( "Brick" + type, CountBrick( type ) + 1 );
	}
}
