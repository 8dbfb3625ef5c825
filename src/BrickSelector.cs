/*
 * Runs a carousel for choosing a brick type from those in stock. Awake reads the stocked type
 * indices and Start creates one textured brick per index. While open, horizontal drags change a
 * fractional scrollPosition. Update lets it coast, snaps it to the nearest cell and clamps it. The
 * brick at the rounded position is lifted out of the slider and eased to the centre. Close spawns
 * that type and starts the reverse transition, and Update destroys the selector once transition
 * passes 0.95.
 */
using UnityEngine;

[System.Serializable]
	
public class BrickSelector : MonoBehaviour
{
	public GameObject brickPrefab;
	public Texture2D balloonTexture;
	
	InputHandler input;
	
	/// <summary>
	/// Spacing between neighbouring bricks on the slider, before the spread factor t from
	/// UpdateSlider is applied.
	/// </summary>
	static float kCellWidth = 1.36f;
	static float kInputSensibility = 5;
	
	bool tapping;
	
	int[] brickTypeIndices;
	GameObject[] bricks;
	float scrollPosition;
	float scrollVelocity;
	
	bool closing;
	
	/// <summary>
	/// At 1 the selector is hidden and at 0 it is fully open; this value drives the slider spread,
	/// its depth and the GUI alpha.
	/// </summary>
	float transition;
	
	Transform slider;
	Spotlight spotlight;

	public virtual void Close() {
		closing = true;
		BrickFactory.SpawnBrick(brickTypeIndices[GetCurrentSelection()]);
		Lamp.SetNormal();
		spotlight.TurnOff();
		SoundEffect.CancelButton();
	}
	
	public virtual void SelectWithBrickType (int brickTypeIndex) {
		for (int i = 0; i < brickTypeIndices.Length; ++i) {
			if (brickTypeIndices[i] == brickTypeIndex) {
				scrollPosition = i;
				return;
			}
		}
	}

	private int GetCurrentSelection() {
		// Rounds to the nearest cell, so a scrollPosition of 2.6 selects index 3.
		return Mathf.RoundToInt(scrollPosition);
	}
	
	private void UpdateSlider() {
		// t runs from 1 when fully open to 2.1 when hidden, so bricks spread apart while opening
		// or closing.
		float t = 1 + 1.1f * transition;

		// Move the slider
		
		float x = -scrollPosition * kCellWidth * t;
		Vector3 position = slider.localPosition;
		position.x = x;
		slider.localPosition = position;

		float z = 0.3f - transition * 3.2f;
		position = slider.localPosition;
		position.z = z;
		slider.localPosition = position;
		
		int i;
		Transform transform;
		
		for (i = 0; i < bricks.Length; ++i) {
			// The selected brick is skipped because Update parents it to the selector itself
			// instead of the slider.
			if (i == GetCurrentSelection()) continue;

			transform = bricks[i].transform;
			transform.parent = slider;
			transform.localPosition = new Vector3(kCellWidth * i * t, 0, 0);

			// Bricks at or right of scrollPosition turn -10 degrees and those left of it +10,
			// angling each side inward.
			int rot = (i >= scrollPosition) ? -10 : 10;
			transform.localRotation = Quaternion.AngleAxis(rot, Vector3.up);
		}
	}
		
	//
	// MonoBehaviour functions
	//

	public virtual void OnBeginInput() {
		tapping = true;
	}
	
	public virtual void OnUpdateInput() {
		// Close with drag up
		if (input.normalizedPosition.y > 0.25f) Close();
		
		// Scroll
		float scrollVelocityGoal = -kInputSensibility * input.normalizedDelta.x;
		// Smooths velocity toward the drag-derived goal; a leftward drag (negative delta x)
		// scrolls to higher indices.
		scrollVelocity = Mathf.Lerp(scrollVelocity, scrollVelocityGoal, 0.6f);
		scrollPosition += scrollVelocity;

		// Tap judgement
		tapping &= input.normalizedDifference.magnitude < 0.06f;
	}
	
	public virtual void OnEndInput() {
		// Counts as a tap only if the pointer stayed within 0.06 of its start and was released
		// within 0.15 of the screen's horizontal centre.
		if (tapping && Mathf.Abs(input.normalizedPosition.x - 0.5f) < 0.15f) {
			Close();
		}
		
		// Small leftover velocities are zeroed so Update snaps to a cell instead of coasting.
		if (Mathf.Abs(scrollVelocity) < 0.1f) scrollVelocity = 0;
	}
	
	public virtual void Awake() {
		input = new InputHandler(OnBeginInput, OnUpdateInput, OnEndInput);
		brickTypeIndices = BrickFactory.GetBrickTypeIndicesInStock();
		slider = transform.Find("Slider");
	}
	
	public virtual void Start() {
		transition = 1;
		
		// Create brick instances
		bricks = new GameObject[brickTypeIndices.Length];
		Texture2D[] textures = BrickFactory.GetBrickTextures();
		for (int i = 0; i < bricks.Length; ++i) {
			bricks[i] = Instantiate(brickPrefab) as GameObject;
			bricks[i].renderer.material.mainTexture = textures[brickTypeIndices[i]];
		}
		UpdateSlider();
		
		// Show the current one at the center
		Transform transform = bricks[GetCurrentSelection()].transform;
		transform.parent = this.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		// Effects on
		Lamp.SetDim();
		spotlight = Lamp.NewSpotlight(this.transform.position);
		TsumikiCamera.ResetYaw();
		SoundEffect.OpenWindow();
	}
	
	public virtual void Update() {
		if (!closing) {
			input.Update();
			// While open, transition eases toward 0; after Close it eases back toward 1.
			ExpEase.Out2(ref transition, 0, -10);
		} else {
			ExpEase.Out2(ref transition, 1, -10);
			if (transition >= 0.95f) Destroy(gameObject);
		}
		
		// With no pointer down, the carousel coasts with decaying velocity, or eases onto the
		// nearest whole cell once velocity is zero.
		if (!InputHandler.any && !closing) {		
			if (scrollVelocity == 0) {
				ExpEase.Out2(ref scrollPosition, Mathf.Round(scrollPosition), -6);
			} else {
				scrollPosition += scrollVelocity * 10f * Time.deltaTime;
				ExpEase.Out2(ref scrollVelocity, 0, -1);
			}
		}
		
		// The clamp keeps the rounded selection a valid index into bricks.
		scrollPosition = Mathf.Clamp(scrollPosition, 0, bricks.Length - 1);

		UpdateSlider();
		
		// Animate the central brick
		Transform transform = bricks[GetCurrentSelection()].transform;
		// Offsets the centre brick by 0.3 per cell of drift; for example, scrollPosition 1.2 with
		// selection 1 gives x = -0.06.
		float x = 0.3f * (GetCurrentSelection() - scrollPosition);
		transform.parent = this.transform;
		ExpEase.OutLocalTransform(transform, new Vector3(x, 0, 0), Quaternion.identity, -16);
	}
	
	public virtual void OnGUI() {
		SystemConfig.ResetGUIContext();
		// The label fades in as transition falls toward 0.
		GUI.color = new Color(1, 1, 1, 1 - transition);
		// The balloon bobs up to 2% of the screen height, four times per second.
		float bobbing = Mathf.Abs(Mathf.Sin(Time.time * 4)) * Screen.height *  0.02f;
		GUILayout.BeginArea(new Rect(0, Screen.height * 0.65f - bobbing, Screen.width, Screen.height * 0.3f));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(balloonTexture, "BrickSelector");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
