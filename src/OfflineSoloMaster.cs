/*
 * Runs a game where each side is human or AI, chosen by per-side search depths in which 0 means
 * human. Start restores the board and blocks from the game record, sets AI strength, spawns the
 * pieces and runs MainCoroutine, which alternates turns until the board reports an end. Human
 * turns can be undone through UndoRequested, which PickerInterrupter reports to the pick routines.
 * AI turns run a search spread over frames and then animate the chosen move and block.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class OfflineSoloMaster : MonoBehaviour
{
    public static float kMaxAITimePerFrame = 1f / 30f; // thirty frames per second
    public GameObject aiIndicatorPrefab;
    private int[] aiDepths;
    private Pickable[] pieces;
    private bool undoRequested;

    public OfflineSoloMaster()
    {
        aiDepths = new int[2];
        pieces = new Pickable[2];
    }

    /// <summary>
    /// In Solo mode the requested depth is lowered according to the position. With depth 5, 30
    /// cells on the current level gives 3, 12 cells gives 4, and level 2 with 8 cells keeps 5;
    /// Mathf.Max keeps the depth at least 1. The search is then stepped, yielding a frame whenever
    /// more than kMaxAITimePerFrame of real time has passed since the last yield. The check runs
    /// after each step, so a single step can overrun the budget.
    /// </summary>
    private IEnumerator RunAI(AISearch ai, int depth)
    {
        if (Config.gameMode == "Solo")
        {
            int currentLevel = Board.current.GetCell(Board.current.currentPiece);
            int cellCount = Board.current.CountCellsInLevel(currentLevel);
            if (cellCount > 26)
                depth = Mathf.Max(1, depth - 2);
            else if (depth < 4 || currentLevel < 2 || cellCount > 10)
                depth = Mathf.Max(1, depth - 1);
        }

        IEnumerator enumerator = ai.DetermineNext(Board.current, depth);
        float startTime = Time.realtimeSinceStartup;
        while (enumerator.MoveNext())
            if (Time.realtimeSinceStartup - startTime > kMaxAITimePerFrame)
            {
                yield return null;
                startTime = Time.realtimeSinceStartup;
            }
    }

    private GameObject MakeAIIndicator(Pickable piece)
    {
        return Instantiate(aiIndicatorPrefab, piece.transform.position, Quaternion.identity) as GameObject;
    }

    public virtual void UndoRequested()
    {
        undoRequested = true;
    }

    public virtual bool PickerInterrupter()
    {
        return undoRequested;
    }

    public virtual IEnumerator MainCoroutine()
    {
        yield return new WaitForSeconds(.8f);
        Clock.Unpause();
        while (!Board.current.CheckEnd())
        {
            // A depth of 0 marks the side as human; any other value is the AI search depth for
            // that side.
            int depth = aiDepths[Board.current.currentSide];
            var piece = pieces[Board.current.currentSide];
            Pickable block = null;

            if (depth == 0) // human
            {
                Lamp.SetNormal();
                yield return piece.SetPickableAndWaitForMoveWithInterrupter(PickerInterrupter);
                yield return new WaitForSeconds(.2f);

                // An undo during the piece pick takes back the last two plies (this side's
                // previous turn and the opponent's reply). It removes their two blocks and moves
                // both pieces back to the restored coordinates.
                if (undoRequested)
                {
                    GameRecorder.EraseRecentPlies(2);
                    BoardUtility.RecoverBoardFromRecord();
                    Cementer.RemoveRecentBlocks(2);
                    yield return pieces[Board.current.currentSide ^ 1]
                        .MoveToCoordinateAndWait(Board.current.oppositePiece);
                    yield return piece.MoveToCoordinateAndWait(Board.current.currentPiece);
                    undoRequested = false;
                }
                else
                {
                    block = EntityFactory.SpawnBlock(0);
                    yield return block.SetPickableAndWaitForMoveWithInterrupter(PickerInterrupter);
                    yield return new WaitForSeconds(.2f);

                    // An undo during the block pick records nothing this turn, so only the board
                    // is restored, the block discarded and the piece moved back.
                    if (undoRequested)
                    {
                        BoardUtility.RecoverBoardFromRecord();
                        Destroy(block.gameObject);
                        yield return piece.MoveToCoordinateAndWait(Board.current.currentPiece);
                        undoRequested = false;
                    }
                    else
                    {
                        GameRecorder.RecordPly(piece.coordinate, block.coordinate);
                        Cementer.AddBlock(block);
                    }
                }
            }
            else // AI
            {
                var ai = new AISearch();

                Lamp.SetBright();
                var aiIndicator = MakeAIIndicator(piece);

                yield return StartCoroutine(RunAI(ai, depth));
                aiIndicator.SendMessage("Hide");

                piece.animation.Play("notify");
                yield return piece.MoveToCoordinateAndWait(ai.coordToMove);
                // The board is updated only after the piece animation finishes, and the block
                // follows the same order with RaiseCell.
                Board.current.MovePiece(ai.coordToMove);

                yield return new WaitForSeconds(.2f);

                block = EntityFactory.SpawnBlock(1);
                yield return block.MoveToCoordinateAndWait(ai.coordToPlace);
                Board.current.RaiseCell(ai.coordToPlace);

                yield return new WaitForSeconds(.2f);
                GameRecorder.RecordPly(piece.coordinate, block.coordinate);
                Cementer.AddBlock(block);
            }
        }
        Clock.Pause();
    }

    public virtual IEnumerator Start()
    {
        if (Config.gameMode != "Solo") yield break;
        if (PlayerPrefs.GetInt("TutorDone") == 0)
            Application.LoadLevelAdditiveAsync("Tutorial");
        // The board and blocks are rebuilt from the record instead of being initialized, so the
        // pieces spawn on the recorded position.
        BoardUtility.RecoverBoardFromRecord();
        BoardUtility.BuildBlocks();
        aiDepths[0] = Config.aiDepthWhite;
        aiDepths[1] = Config.aiDepthBlack;
        // The first flag is true only when the two depths sum to 1, such as a human side against a
        // depth-1 AI.
        AICore.SetWeakAndRandom(aiDepths[0] + aiDepths[1] == 1, true);

        pieces[0] = EntityFactory.SpawnPiece(Board.current, 0);
        pieces[1] = EntityFactory.SpawnPiece(Board.current, 1);
        if (Config.soloColor == Side.Black)
        {
            DollyCamera.AddYawPitch(180, 0);
            DollyCamera.MoveImmediately();
        }

        yield return StartCoroutine(MainCoroutine());

        AchievementRecorder.RecordGame();
        (GetComponent(typeof(EndScreen)) as EndScreen).enabled = true;
        (GetComponent(typeof(PauseMenu)) as PauseMenu).enabled = false;
    }
}
