/*
 * Runs a networked game between the local player and a remote one. Start resets the board, spawns
 * both pieces and dims the lamp, but the game loop runs only once StartGame is called. On the
 * local side's turns, the player's piece and block moves are sent to OnlineStateMachine through
 * UpdateMove. On remote turns it waits on the state machine, then animates and applies the
 * received piece move and block placement. When the board reports an end, it records the play,
 * swaps the pause menu for the end screen and sets isOver.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class OnlineGameMaster : MonoBehaviour
{
    /// <summary>
    /// Set true only at the end of MainCoroutine, after the end screen is enabled.
    /// </summary>
    [NonSerialized]
    public bool isOver;
    private OnlineStateMachine stateMachine;
    private Pickable[] pieces;

    public OnlineGameMaster()
    {
        pieces = new Pickable[2];
    }

    public virtual void Start()
    {
        stateMachine = GetComponent<OnlineStateMachine>();
        Board.current.Initialize();
        pieces[0] = EntityFactory.SpawnPiece(Board.current, 0);
        pieces[1] = EntityFactory.SpawnPiece(Board.current, 1);
        Lamp.SetDim();
        Lamp.ApplyImmediately();
    }

    public virtual IEnumerator StartGame()
    {
        yield return StartCoroutine(MainCoroutine());
    }

    private IEnumerator MainCoroutine()
    {
        if (Config.myColor == Side.Black)
            DollyCamera.AddYawPitch(180, 0);

        Clock.Unpause();
        while (!Board.current.CheckEnd())
        {
            var piece = pieces[Board.current.currentSide];
            Pickable block = null;

            if (Config.myColor == Board.current.currentSide)
            {
                Lamp.SetNormal();
                yield return piece.SetPickableAndWaitForMove();
                yield return new WaitForSeconds(.2f);

                // Local blocks spawn as side 0 and remote ones as side 1, whatever color the local
                // player has.
                block = EntityFactory.SpawnBlock(0);
                yield return block.SetPickableAndWaitForMove();

                stateMachine.UpdateMove(piece.coordinate, block.coordinate);
                yield return new WaitForSeconds(.2f);
                Cementer.AddBlock(block);
            }
            else
            {
                Lamp.SetBright();
                // BroadcastMessage reaches components under the piece that define these methods,
                // such as OnlinePlayerIndicator's thinking balloon.
                piece.gameObject.BroadcastMessage("BeginThinking");
                yield return stateMachine.WaitForMove();
                Coord moveTo = stateMachine.GetPieceMove();
                Coord placeTo = stateMachine.GetBlockPosition();
                piece.gameObject.BroadcastMessage("EndThinking");

                piece.animation.Play("notify");
                yield return piece.MoveToCoordinateAndWait(moveTo);
                Board.current.MovePiece(moveTo);

                yield return new WaitForSeconds(.2f);

                block = EntityFactory.SpawnBlock(1);
                yield return block.MoveToCoordinateAndWait(placeTo);
                Board.current.RaiseCell(placeTo);

                yield return new WaitForSeconds(.2f);
                Cementer.AddBlock(block);
            }
        }
        Clock.Pause();
        AchievementRecorder.RecordOnlinePlay();
        (GetComponent(typeof(PauseMenu)) as PauseMenu).enabled = false;
        (GetComponent(typeof(EndScreen)) as EndScreen).enabled = true;
        isOver = true;
    }
}
