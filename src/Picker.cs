/*
 * Turns pointer input into picking messages for objects on the "Pickable" layer. A press raycasts
 * against that layer and remembers the hit Pickable. Each move then projects the pointer onto the
 * horizontal plane at the hit height and broadcasts the movement delta. A release broadcasts the
 * end and clears the pick. InputHandler calls the three handlers, which are set up in Awake and
 * pumped in Update.
 */
using UnityEngine;
using Piyo;

public class Picker : MonoBehaviour
{
  public 	static  Picker	s_instance;
  private	InputHandler	input;
  private	LayerMask	layerMask;
  
  private	Pickable	picked;
  private	Vector3	curPos;
  private	Vector3	prevPos;

  public static	Pickable	GetPicked()
  {
    return	s_instance.picked;
  }

  public virtual	void	OnBeginInput(InputHandler input)
  {
    Ray ray	= Camera.main.ScreenPointToRay(input.position);
    RaycastHit hit = new RaycastHit();
    // Only rays that point clearly downward can pick, which also keeps the later division by
    // direction.y away from zero.
    if (ray.direction.y < -0.1f &&
        Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask.value))
    {
      picked	= hit.collider.GetComponent(typeof(Pickable)) as Pickable;
      if (picked)
      {
        curPos	= prevPos	= hit.point;
        picked.BroadcastMessage("OnBeginPicking", curPos, SendMessageOptions.DontRequireReceiver);
      }    
    }
    else
      picked	= null;
  }

  public virtual	void	OnMoveInput(InputHandler input)
  {
    if (picked)
    {
      prevPos	= curPos;

      Ray ray	= Camera.main.ScreenPointToRay(input.position);
      // This solves for the distance at which the ray reaches prevPos.y. For example, an origin at
      // y=10, a direction y of -0.5 and a plane at 1 give 18. The plane height never changes
      // during a drag.
      float dist	= (prevPos.y - ray.origin.y) / ray.direction.y;
      curPos	= ray.GetPoint(dist);
        
      picked.BroadcastMessage("OnMovePicking",
                              curPos - prevPos,
                              SendMessageOptions.DontRequireReceiver);
    }
  }

  public virtual	void	OnEndInput(InputHandler input)
  {
    if (picked)
    {
      picked.BroadcastMessage("OnEndPicking", SendMessageOptions.DontRequireReceiver);
      picked	= null;
    }
  }

  public virtual	void	Awake()
  {
    s_instance	= this;

    input	= new InputHandler(OnBeginInput, OnMoveInput, OnEndInput);
    // NameToLayer returns a layer index, which is turned into a single-bit mask for Raycast.
    layerMask	= 1 << LayerMask.NameToLayer("Pickable");
  }

  public virtual	void	Update()
  {
    input.Update();
  }
}
