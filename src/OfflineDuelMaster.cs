/*
 * Runs a local two-player duel. After resetting the board and spawning one piece per side, it
 * loops turns until the board reports an end or the clock runs out. Each turn moves the current
 * side's piece, then a fresh block, records the ply, and asks for confirmation before keeping it.
 * Afterwards the end screen replaces the pause menu.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class OfflineDuelMaster : MonoBehaviour
{
    private Pickable[] pieces;
    private MoveConfirmation confirmation;

    public OfflineDuelMaster()
    {
        pieces = new Pickable[2];
    }

    public virtual IEnumerator Start()
    {
        // Returns at once unless the configured mode is Duel, so nothing is spawned in other
        // modes.
        if (Config.gameMode != "Duel") yield break;
        confirmation = GetComponent(typeof(MoveConfirmation)) as MoveConfirmation;

        Board.current.Initialize();
        pieces[0] = EntityFactory.SpawnPiece(Board.current, 0);
        pieces[1] = EntityFactory.SpawnPiece(Board.current, 1);

        yield return StartCoroutine(MainCoroutine());

        (GetComponent(typeof(EndScreen)) as EndScreen).enabled = true;
        (GetComponent(typeof(PauseMenu)) as PauseMenu).enabled = false;
    }

    public virtual IEnumerator MainCoroutine()
    {
        yield return new WaitForSeconds(.8f);
        Clock.Unpause();
        while (!Board.current.CheckEnd() && !Clock.IsOver())
        {
            var piece = pieces[Board.current.currentSide];
            yield return piece.SetPickableAndWaitForMove();
            // The clock is checked after every wait, so a timeout ends the game mid-turn without
            // recording or cementing that turn.
            if (Clock.IsOver())
                break;
            yield return new WaitForSeconds(.2f);

            var block = EntityFactory.SpawnBlock(Board.current.currentSide);
            yield return block.SetPickableAndWaitForMove();
            if (Clock.IsOver())
                break;
            yield return new WaitForSeconds(.2f);

            GameRecorder.RecordPly(piece.coordinate, block.coordinate);

            yield return confirmation.ShowButtonsAndWait(Board.current.currentSide == Side.White);
            if (Clock.IsOver())
                break;

            if (confirmation.result)
            {
                Cementer.AddBlock(block);
                Clock.Flip();
                TiltCamera.Flip();
            }
            else
            {
                // On rejection, drop the ply just recorded, rebuild the board from the remaining
                // record, discard the block, and slide the piece back to the board's current piece
                // coordinate.
                GameRecorder.EraseRecentPlies(1);
                BoardUtility.RecoverBoardFromRecord();
                Destroy(block.gameObject);
                yield return piece.MoveToCoordinateAndWait(Board.current.currentPiece);
            }
        }
        Clock.Pause();
    }
}
