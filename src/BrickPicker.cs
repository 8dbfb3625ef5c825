/*
 * Lets the player drag bricks through an InputHandler that calls back on begin, update and end. On
 * begin, a ray against the Pickable layer picks a brick, makes it kinematic and attaches a shadow.
 * Each update moves the brick by the pointer motion projected onto a plane through it. On release,
 * physics resumes, with a throw velocity if the last move was large. A tap on a brick that was
 * never moved, with no selector open, returns it to stock and opens a selector for its type.
 */
using UnityEngine;
using System;

[Serializable]
public class BrickPicker : MonoBehaviour
{
  public static BrickPicker s_instance;
    
  // Internal resources.
  public BrickShadow shadowPrefab;
  public BrickSelector selectorPrefab;
  
  InputHandler input;
  LayerMask layerMask;
  bool tapping;
  Vector3 lastDelta;
  Brick picked;
  BrickShadow shadow;
  BrickSelector selector;
  
  public static Brick GetPicked()
  {
    return s_instance.picked;
  }

  public static bool IsSelectorPresent()
  {
    return s_instance.selector != null;
  }

  public void OnBeginInput()
  {
    Ray ray = Camera.main.ScreenPointToRay(input.position);
    RaycastHit hit = new RaycastHit();
    if ( Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask.value) )
    {
      picked = hit.collider.GetComponent(typeof(Brick)) as Brick;
      tapping = true;
      picked.rigidbody.isKinematic = true;
      shadow = Instantiate(shadowPrefab) as BrickShadow;
      shadow.Attach(picked.gameObject);
    }
    else picked = null;
  }

  public void OnUpdateInput()
  {
    if ( !picked ) return;

    lastDelta = GetProjectedDelta();
    Vector3 pos = picked.rigidbody.position + lastDelta;
    // Holds the brick at least 0.5 above the ground while dragging.
    if ( pos.y < 0.5f ) pos.y = 0.5f;
    picked.rigidbody.MovePosition(pos);
      
    // Once the pointer strays 0.06 or more in normalized distance, the gesture stops counting as a
    // tap for the rest of the drag.
    tapping &= input.normalizedDifference.magnitude < 0.06f;
  }

  public void OnEndInput()
  {
    if ( !picked ) return;

    picked.rigidbody.isKinematic = false;
    picked.rigidbody.WakeUp();
    
    // Move too quickly when released by moving distance, so apply velocity based on delta.
    if ( lastDelta.magnitude > 0.12f ) picked.rigidbody.velocity = lastDelta * (0.5f / Time.deltaTime);

    shadow.Detach();
    
    if ( tapping )
    {
      if ( !picked.moved && !selector )
      {
        int brickTypeIndex = picked.brickTypeIndex;
        BrickFactory.ReturnBrickToStock(picked);
        selector = Instantiate(selectorPrefab) as BrickSelector;
        selector.SelectWithBrickType(brickTypeIndex);
      }
    }
    else picked.moved = true;
    
    picked = null;
  }

  Vector3 GetProjectedDelta()
  {
    Plane plane = new Plane();
    // In vertical camera mode the plane faces the camera and stands upright, so the brick moves up
    // and sideways; otherwise it slides on a horizontal plane at its own height.
    if ( TsumikiCamera.IsInVertical() )
    {
      Vector3 forward = -Camera.main.transform.forward;
      forward.y = 0;
      plane = new Plane(forward.normalized, picked.rigidbody.position);
    }
    else plane = new Plane(Vector3.up, picked.rigidbody.position);
    Ray origin = Camera.main.ScreenPointToRay(input.previous);
    Ray current = Camera.main.ScreenPointToRay(input.position);
    float enter = 0;
    float enterCurrent = 0;
    plane.Raycast(origin, out enter);
    plane.Raycast(current, out enterCurrent);
    
    return current.GetPoint(enterCurrent) - origin.GetPoint(enter);
  }

  public void Awake()
  {
    s_instance = this;
    input = new InputHandler(OnBeginInput, OnUpdateInput, OnEndInput);
    layerMask = 1 << LayerMask.NameToLayer("Pickable");
  }
  
  public void Update()
  {
    input.Update();
  }
}
