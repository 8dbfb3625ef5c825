using UnityEngine;

// ゲームのプラグイン (OpenFeint, Facebook, ShareTool, LocalAssetBrowser) の Java クラス
public class AndroidBridge
{
	public static AndroidJavaClass GetPluginClass( string name )
	{
		return new AndroidJavaClass( "plugin." + name );
	}
}
