/*
 * Moves the camera rig (the parent transform) up and around the tower. Drag input changes the
 * target level and yaw, and Update smooth-damps toward them. The level stays between 3 and the
 * highest level set; while dragging it may overshoot by 1, and release snaps it back into range.
 */
using UnityEngine;

[System.Serializable]
public class TowerCamera : MonoBehaviour {

	// Static variables

	static TowerCamera s_instance;

	// Constants

	const float kMinLevel = 3;

	// Mutable variables

	InputHandler input;
	bool inputMask;

	float level;
	float levelTarget;
	float levelVelocity;

	float yaw;
	float yawTarget;
	float yawVelocity;

	Quaternion initialRotation;
	float maxLevel;

	// Implement public methods

	public static bool IsReady () {
		// The camera counts as ready once the level is within 0.05 of its target; yaw is not
		// checked.
		return Mathf.Abs(s_instance.levelTarget - s_instance.level) < 0.05f;
	}

	public static void SetLevel (int level) {
		// Levels below 3 are ignored, so a short tower leaves the camera at its starting level.
		if (level < kMinLevel) return;
		s_instance.levelTarget = level;
		s_instance.maxLevel = Mathf.Max(s_instance.maxLevel, level);
	}

	public static void EnableInput () {
		s_instance.inputMask = false;
	}

	public static void DisableInput () {
		s_instance.inputMask = true;
	}

	// Receive input commands

	public void OnUpdateInput () {	// called from input.Update
		if (inputMask) return;

		Vector2 d = input.normalizedDelta * 2;
		// The delta is doubled, so one normalized unit of vertical drag moves 14 levels and one
		// unit of horizontal drag turns the camera 140 degrees.
		levelTarget = Mathf.Clamp(levelTarget - d.y*7, kMinLevel-1, maxLevel+1);
		yawTarget += d.x * 70;
	}

	public void OnEndInput () {
		// On release, the last delta is applied once more at 21 times as a flick, then clamped
		// hard to the valid range.
		levelTarget = Mathf.Clamp(levelTarget - input.normalizedDelta.y*21, kMinLevel, maxLevel);
	}


	// Implement MonoBehaviour's methods
	
	void Awake () {
		s_instance = this;
		input = new InputHandler(null, OnUpdateInput, OnEndInput);
		initialRotation = transform.parent.localRotation;
	}

	void Start () {
		level = levelTarget = maxLevel = kMinLevel;
		inputMask = true;
	}

	void Update () {
		input.Update();

		// Updates level & yaw as needed
		level = Mathf.SmoothDamp(level, levelTarget, ref levelVelocity, 0.47f);
		yaw = Mathf.SmoothDampAngle(yaw, yawTarget, ref yawVelocity, 0.2f);

		transform.parent.localPosition = new Vector3(0, level, 0);
		transform.parent.localRotation = Quaternion.AngleAxis(yaw, Vector3.up) * initialRotation;
	}
}
