using UnityEngine;

// シーンの明るさ (通常・明るい・暗い) とスポットライトの生成
public class Lamp : MonoBehaviour
{
	private static Lamp s_instance;

	public Spotlight spotlightPrefab;
	public float normalIntensity = 1.0f;
	public float brightIntensity = 1.4f;
	public float dimIntensity = 0.4f;
	[HideInInspector]
	public float intensity;
	private float target;

	public static void SetNormal() { s_instance.target = s_instance.normalIntensity; }
	public static void SetBright() { s_instance.target = s_instance.brightIntensity; }
	public static void SetDim() { s_instance.target = s_instance.dimIntensity; }
	public static void ApplyImmediately() { s_instance.intensity = s_instance.target; }

	public static Spotlight NewSpotlight( Vector3 position )
	{
		return Instantiate( s_instance.spotlightPrefab, position, Quaternion.identity ) as Spotlight;
	}

	public void Awake()
	{
		s_instance = this;
		intensity = target = normalIntensity;
	}

	public void Update()
	{
		ExpEase.Out2( ref intensity, target, -4 );
	}
}
