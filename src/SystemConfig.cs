/*
 * Picks a GUI skin by screen width at start, which ResetGUIContext later applies together with a
 * white GUI colour. After a 1.5-second delay it calls install on two Android plugin classes
 * through AndroidBridge.
 */
using System.Collections;
using UnityEngine;

public class SystemConfig : MonoBehaviour
{
	// ハイレゾ・ローレゾのどちらかを選ぶ
	static private GUISkin defaultSkin;
	public GUISkin skinLowRes;
	public GUISkin skinMidRes;
	public GUISkin skinHighRes;
	
	public IEnumerator Start () {
		// Widths over 550 pixels get the high-res skin, 401 to 550 the mid one, and 400 or less
		// the low one.
		if ( Screen.width > 550 ) defaultSkin = skinHighRes;
		else if ( Screen.width > 400 ) defaultSkin = skinMidRes; 
		else defaultSkin = skinLowRes; 
		
		yield return new WaitForSeconds(1.5f);
		
	    AndroidBridge.GetPluginClass("OpenFeint").CallStatic( "install", "CubeSieger", "YOUR_OPENFEINT_PRODUCT_KEY", "YOUR_OPENFEINT_PRODUCT_SECRET", "YOUR_OPENFEINT_APP_ID", 1 );
	    AndroidBridge.GetPluginClass("Facebook").CallStatic( "install", "YOUR_FACEBOOK_APP_ID" );
	}
	
	public static void ResetGUIContext()
	{
		GUI.skin = defaultSkin;
		GUI.color = new Color ( 1.0f, 1.0f, 1.0f, 1.0f );
	}
}
