/*
 * Runs a puzzle round in which the player and an AI alternate turns. Start loads the problem and
 * its move budget, spawns both pieces, runs MainCoroutine to the end, then shows the end screen.
 * Each player turn moves piece 0 and places a block; unless the board has ended, the AI then
 * searches and animates piece 1 and its block.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ProblemGameMaster : MonoBehaviour {

	private Pickable[] pieces;
	public static float kMaxAITimePerFrame = OfflineSoloMaster.kMaxAITimePerFrame;
	
	/// <summary>
	/// Steps the search one MoveNext at a time and waits a frame whenever a slice exceeds
	/// kMaxAITimePerFrame of real time, so the frame rate holds.
	/// </summary>
	private IEnumerator RunAI(AISearch ai) {
		IEnumerator thinking = ai.DetermineNext(Board.current, 4);
		float startTime = Time.realtimeSinceStartup;
		while (thinking.MoveNext()) {
			if (Time.realtimeSinceStartup - startTime > kMaxAITimePerFrame) {
				yield return null;
				startTime = Time.realtimeSinceStartup;
			}
		}
	}
	
	private int life;
	
	public virtual IEnumerator MainCoroutine () {
		yield return new WaitForSeconds(0.8f);
		Clock.Unpause();
		Pickable block = null;
		// Post-decrement means a budget of 3 allows three player turns.
		while (life-- > 0) {
			if (Board.current.CheckEnd()) break;
			Lamp.SetNormal();
			yield return pieces[0].SetPickableAndWaitForMove();

			block = EntityFactory.SpawnBlock(Board.current.currentSide);
			yield return block.SetPickableAndWaitForMove();
			Cementer.AddBlock(block);
			if (Board.current.CheckEnd()) {
				if (!ProblemEditor.HasProblem()) {
					// Clears are recorded only for collection problems, not for ones from the
					// editor.
					AchievementRecorder.RecordProblemClear(Config.problemNumber);
				}
				break;
			} else {
				Lamp.SetBright();

				AISearch ai = new AISearch();
				pieces[1].animation.Play("thinking");
				yield return StartCoroutine(RunAI(ai));
				pieces[1].animation.Play("notify");
				yield return pieces[1].MoveToCoordinateAndWait(ai.coordToMove);
				// The board model changes only after the move animation has finished.
				Board.current.MovePiece(ai.coordToMove);
				block = EntityFactory.SpawnBlock(Board.current.currentSide);
				yield return block.MoveToCoordinateAndWait(ai.coordToPlace);
				Board.current.RaiseCell(ai.coordToPlace);
				Cementer.AddBlock(block);
			}
		}
		Clock.Pause();
	}

	public ProblemGameMaster() {
		pieces = new Pickable[2];
	}
	
	public virtual IEnumerator Start () {
		AICore.SetWeakAndRandom(false, false);
		Board.current.Initialize();
		
		if (!ProblemEditor.HasProblem()) {
			ProblemCollection.Setup(Config.problemNumber);
			life = ProblemCollection.GetMoves(Config.problemNumber);
		} else {
			ProblemEditor.Setup();
			(GetComponent(typeof(PauseMenu)) as PauseMenu).enabled = false;
			life = ProblemEditor.GetMoves();
		}
		
		pieces[0] = EntityFactory.SpawnPiece(Board.current, 0);
		pieces[1] = EntityFactory.SpawnPiece(Board.current, 1);
		yield return StartCoroutine(MainCoroutine());
		
		(GetComponent(typeof(EndScreen)) as EndScreen).enabled = true;
		(GetComponent(typeof(PauseMenu)) as PauseMenu).enabled = false;
	}
}
