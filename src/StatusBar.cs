using UnityEngine;

// メインメニュー上端のバー。Hide と Show でフェードする
public class StatusBar : MonoBehaviour
{
	private static StatusBar s_instance;

	public Texture2D texture;
	private float alpha = 1;
	private bool hidden;

	public static void Hide() { s_instance.hidden = true; }
	public static void Show() { s_instance.hidden = false; }

	public void Awake()
	{
		s_instance = this;
	}

	public void Update()
	{
		ExpEase.Out2( ref alpha, hidden ? 0 : 1, -10 );
	}

	public void OnGUI()
	{
		SystemConfig.ResetGUIContext();
		GUI.color = new Color( 1, 1, 1, alpha );
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.width * texture.height / texture.width ), texture );
	}
}
