/*
 * Orbits the stacking camera by rotating and raising its parent node. Yaw follows horizontal
 * swipes, and tilt follows device pitch, or the Vertical axis off mobile. A static instance lets
 * other scripts read verticalness and reset yaw. Each Update polls input, which calls back
 * OnUpdateInput, then eases both angles toward their targets.
 */
using UnityEngine;

public class TsumikiCamera : MonoBehaviour {
	private static float kPitchMin = 0.5f;
	private static float kPitchMax = 1.2f;
	private static float kPitchThresh = 0.066f;
	private static float kTiltRaise = 4.5f;

	private static TsumikiCamera s_instance;

	private InputHandler input;
	private bool useAccelerometer;
	private float yaw, yawTarget;
	private float tilt, tiltTarget;
	private Transform tiltNode;
	private float prevPitch;

	private bool verticalness;
	
	public static bool IsInVertical () {
		return s_instance.verticalness;
	}
	
	public static void ResetYaw () {
		s_instance.yawTarget = 0;
	}

	private float GetPitch () {
		float pitch;
		if (useAccelerometer) {
			var v = Input.acceleration.normalized;
			// Angle in radians between the normalised acceleration and -Z, from 0 to π.
			pitch = Mathf.Acos(Vector3.Dot(v, new Vector3(0, 0, -1)));
		} else pitch = (Input.GetAxis ("Vertical") + 1) * 0.3f * Mathf.PI;

		return pitch;
	}
	
	public void OnUpdateInput () {
		if (BrickPicker.GetPicked() || BrickPicker.IsSelectorPresent()) return;
		
		// Swipes on the two screen halves turn yaw in opposite directions.
		if (input.normalizedPosition.y <= 0.5f) yawTarget += input.normalizedDelta.x * 100;
		else yawTarget -= input.normalizedDelta.x * 100;
	}
	
	public void Awake () {
		s_instance = this;
	}
	
	public void Start () {
		useAccelerometer = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		input = new InputHandler(null, (InputHandler handler) => OnUpdateInput(), null);

		tiltNode = transform.parent;
		tilt = tiltTarget = 0.5f;
		yaw = yawTarget = 0;
		
		prevPitch = GetPitch();
	}
	
	public void Update () {
		input.Update();

		// 無理矢理ローパスフィルタで加減速をならす
		var pitch = GetPitch();
		// The target moves only when pitch drifts more than 0.066 rad from the last accepted
		// value, which ignores small jitter.
		if (Mathf.Abs(pitch - prevPitch) > kPitchThresh) {
			// E.g. pitch 0.85 gives (1.2-0.85)/0.7 = 0.5; pitch ≥1.2 gives 0 and ≤0.5 gives 1.
			tiltTarget = Mathf.Clamp((kPitchMax - pitch) / (kPitchMax - kPitchMin), 0.0f, 1.0f);
			prevPitch = pitch;
		}
		ExpEase.Out2(ref tilt, tiltTarget, -4);

		ExpEase.OutAngle2(ref yaw, yawTarget, -6);

		// 傾きに機械式のスイッチを加えてヒステリシスを実装
		if (tilt > 0.38f) verticalness = false;
		// The 0.36–0.38 gap keeps verticalness from flickering when tilt sits near the boundary.
		if (tilt < 0.36f) verticalness = true;

		// 水平運動 = Yaw, 垂直運動 = Tilt となるような回転を実装
		tiltNode.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);
		tiltNode.localRotation *= Quaternion.AngleAxis(tilt * 90, Vector3.right);

		// 体ごと上下に移動して視点の高さを調整
		var raise = (1 - tilt) * kTiltRaise;
		var localPos = tiltNode.localPosition;
		localPos.y = raise;
		tiltNode.localPosition = localPos;
	}
	
}
