using System;
using UnityEngine;

[Serializable()]
public class EntityFactory:MonoBehaviour {
    /// <summary>
    /// Set in Awake, so any static spawn call made before this component has awoken will
    /// dereference null.
    /// </summary>
    static EntityFactory s_instance;
    public OnlinePlayerIndicator indicatorPrefab;
    Pickable blockSource;
    Pickable[] pieceSources;

    public virtual void  Awake (){
        s_instance = this;
        blockSource = (Pickable)(transform.Find("Block").GetComponent(typeof(Pickable)));
        // Indexed by side, so SpawnPiece accepts only side 0 or 1.
        pieceSources = new Pickable[2];
        pieceSources[0] = (Pickable)(transform.Find("Piece 1").GetComponent(typeof(Pickable)));
        pieceSources[1] =(Pickable)( transform.Find("Piece 2").GetComponent(typeof(Pickable)));
    }

    public static Pickable SpawnPiece (Board board, int side){
        Vector3 position = Pickable.BoardToWorldCoordinate(board.GetPiece(side));
        Pickable p = Instantiate(s_instance.pieceSources[side], position, Quaternion.identity) as Pickable;
        p.transform.parent = s_instance.transform;
        p.coordinate = Board.current.GetPiece(side);
        if (Config.gameMode == "Online") {
            OnlinePlayerIndicator indicator = Instantiate(s_instance.indicatorPrefab) as OnlinePlayerIndicator;
            indicator.transform.parent = p.transform;
            indicator.color = side;
        }
        return p;
    }

    public static Pickable SpawnBlock (int side){
        // Rounds the camera yaw to the nearest quarter turn, and side 1 adds a half turn. For
        // example, yaw 100 gives round(1.11)=1, so side 0 gets 90° and side 1 gets 270°.
        float angle = (Mathf.Round(DollyCamera.GetYawSafe() / 90f) + side * 2) * 90f;
        // Rotates the offset (0, 0.5, -4.5) about the vertical axis, which places the block 4.5
        // units from the origin on the chosen side.
        Vector3 position = Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(0f, 0.5f, -4.5f);
        Pickable b = Instantiate(s_instance.blockSource, position, Quaternion.identity) as Pickable;
        b.transform.parent = s_instance.transform;
        return b;
    }
    
    public static void PutBlock (Coord coordinate, int level){
        Vector3 position = Pickable.BoardToWorldCoordinate(coordinate, level);
        Quaternion rotation = Quaternion.identity;
        // Level 0 is placed exactly, while higher levels get a random offset and tilt.
        if (level > 0) {
            position += Pickable.RandomShift();
            rotation *= Pickable.RandomTilt();
        }
        Pickable b = Instantiate(s_instance.blockSource, position, rotation) as Pickable;
        // Unlike spawned blocks, this one is not parented to the factory and is handed to Cementer
        // instead.
        Cementer.AddBlock(b);
    }
    
}
