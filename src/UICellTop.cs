/*
 * Moves the hidden "Top" child onto the collider that enters the trigger, showing it there at its
 * original local rotation. It takes the child back and hides it when that collider leaves or this
 * component is disabled.
 */
using UnityEngine;

public class UICellTop : MonoBehaviour
{
    GameObject   child;
    Quaternion   childRotation;
    
    public void Start()
    {
        child = transform.Find("Top").gameObject;
        childRotation = child.transform.localRotation;
        child.renderer.enabled = false;
    }

    public void OnDisable()
    {
        if (child) {
            child.renderer.enabled = false;
            child.transform.parent = transform;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the first collider to enter takes the child; later ones are ignored while it is
        // attached elsewhere.
        if (child.transform.parent == transform) {
            child.renderer.enabled = true;
            child.transform.parent = other.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = childRotation;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Exits by colliders that do not hold the child change nothing.
        if (child.transform.parent == other.transform) {
            child.renderer.enabled = false;
            child.transform.parent = transform;
        }
    }
}
