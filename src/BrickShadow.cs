/*
 * Fades a projected shadow in after creation and out after Detach by easing the "_FadeOut" value
 * on the projector's material, then destroys the shadow.
 */
using UnityEngine;

[System.Serializable]
	
public class BrickShadow : MonoBehaviour
{
	private Projector projector = null;
	private bool killed = false;
	private float fadeOut = 0.0f;
	
	public virtual void Awake() {
		projector = GetComponent(typeof(Projector)) as Projector;
		// A per-instance copy lets each shadow fade without changing others that share the
		// material.
		projector.material = new Material(projector.material);
		
		// Starts fully faded so the shadow fades in.
		fadeOut = 1f;
	}
	
	public virtual void Attach(GameObject target) {
		transform.parent = target.transform;
		transform.localPosition = Vector3.zero;
	}
	
	public virtual void Detach() {
		killed = true;
	}

	public virtual void Update() {
		if (killed) {
			fadeOut = ExpEase.Out(fadeOut, 1, -20);
			// The object is destroyed once it is nearly faded out.
			if (fadeOut > 0.95f) {
				Destroy(gameObject);
				return;
			}
		} else {
			fadeOut = ExpEase.Out(fadeOut, 0, -20);
		}
		projector.material.SetFloat("_FadeOut", fadeOut);
	}
}
