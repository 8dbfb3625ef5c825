/*
 * Singleton that stacks one unit-tall block per call at the current tower height and tracks that
 * height for scoring. Each call chooses a static or physics prefab and a texture for the
 * difficulty index and first-win flag. Awake must run before any static method is called.
 */
using UnityEngine;

[System.Serializable]
public class TowerBuilder : MonoBehaviour {

	public GameObject staticBlockPrefab;
	public GameObject dynamicBlockPrefab;
	public Texture2D loseBlockTexture;
	public Texture2D[] easyBlockTextures;
	public Texture2D[] normalBlockTextures;
	public Texture2D[] hardBlockTextures;
	public Texture2D[] expertBlockTextures;

	// Static variables

	static TowerBuilder s_instance;

	// Mutable variables

	float towerHeight;

	// Implement public methods

	public static float GetTowerHeight () {
		return s_instance.towerHeight;
	}

	public static float GetTowerHeightAsScore () {
		// The score is double the block count; for example, 12 blocks score 24, which the share
		// text shows as cm.
		return s_instance.towerHeight * 2;
	}

	public static void AddBlock (bool dynamic, int index, bool initial) {
		s_instance.AddBlockInternal(dynamic, index, initial);
	}

	// Implement private methods

	void AddBlockInternal (bool dynamic, int index, bool initial) {
		Vector3 position = new Vector3(0, towerHeight+0.5f, 0);
		Quaternion rotation = Quaternion.identity;

		// The first block sits exactly centered, and every later block gets random jitter.
		if (towerHeight > 0.5f) {
			position += Pickable.RandomShift();
			rotation *= Pickable.RandomTilt();
		}
	
		GameObject prefab = dynamic ? dynamicBlockPrefab : staticBlockPrefab;
		GameObject go = Instantiate(prefab, position, rotation) as GameObject;

		// find the block object (from child if complex)
		Renderer r = null;
		// For the dynamic prefab, the renderer of its last child is the one textured.
		if (dynamic) {
			foreach (Transform t in go.transform) {
				r = t.renderer;
			}
		} else {
			r = go.renderer;
		}
		r.material.mainTexture = GetBlockTexture(index, initial);

		towerHeight += 1;
	}

	Texture2D GetBlockTexture (int index, bool initial) {
		// Indices 0–3 pick a difficulty array: element 0 for a first win, element 1 otherwise. Any
		// other index, such as -1 for a loss, gets loseBlockTexture.
		if (index == 0) return easyBlockTextures[initial ? 0 : 1];
		else if (index == 1) return normalBlockTextures[initial ? 0 : 1];
		else if (index == 2) return hardBlockTextures[initial ? 0 : 1];
		else if (index == 3) return expertBlockTextures[initial ? 0 : 1];
		return loseBlockTexture;
	}


	// Implement MonoBehaviour's methods

	void Awake () {
		s_instance = this;
	}
}
