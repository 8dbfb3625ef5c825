/*
 * Refills a spawn area. When no collider on the Pickable or Trigger layers overlaps the sphere for
 * more than 0.2 seconds, it spawns the first stocked brick type, if any are in stock.
 */
using UnityEngine;

[System.Serializable]
	
public class BrickSpawner : MonoBehaviour
{
	public float radius; // @ Inspector

	private float delay;
	private LayerMask layerMask;
	
	public virtual void Awake() {
		// Builds a mask that covers both layers.
		layerMask  |= 1 << LayerMask.NameToLayer("Pickable");
        layerMask  |= 1 << LayerMask.NameToLayer("Trigger");
	}
	
	public virtual void Update() {
		if (Physics.CheckSphere(transform.position, radius, layerMask)) {
			// Any overlap resets the timer, so the area must stay clear continuously before a
			// brick spawns.
			delay = 0;
			return;
		} else {
			delay += Time.deltaTime;
			if (delay > 0.2f) {
				int[] stockedTypeIndices = BrickFactory.GetBrickTypeIndicesInStock();
				if (stockedTypeIndices.Length > 0) BrickFactory.SpawnBrick(stockedTypeIndices[0]);
				delay = 0;
			}
		}
	}
	
	public virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
