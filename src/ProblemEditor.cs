/*
 * Builds one custom puzzle from queued rows, position strings and a move count, keeps it in a
 * static field, and loads the "Problem" scene. HasProblem, Setup and GetMoves then read that
 * field, which survives the scene load because it is static. Editor_ClearBuffer must run first,
 * since the queues are null until it creates them.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ProblemEditor : MonoBehaviour
{
	private static Problem s_problem;

	private Queue rowBuffer;

	private Queue positionBuffer;

	private int moves;

	public virtual void Editor_ClearBuffer()
	{
		rowBuffer = new Queue();
		positionBuffer = new Queue();
	}

	public virtual void Editor_Row(string row)
	{
		rowBuffer.Enqueue(row);
	}

	public virtual void Editor_Position(string value)
	{
		positionBuffer.Enqueue(value);
	}

	public virtual void Editor_Moves(int value)
	{
		moves = value;
	}

	public virtual void Editor_ResetGame()
	{
		// Queue is first-in first-out and C# evaluates arguments left to right, so the rows and
		// positions arrive in the order they were sent. If fewer than six rows or four positions
		// were sent, Dequeue throws.
		s_problem = new Problem(rowBuffer.Dequeue() as string, rowBuffer.Dequeue() as string, rowBuffer.Dequeue() as string, rowBuffer.Dequeue() as string, rowBuffer.Dequeue() as string, rowBuffer.Dequeue() as string, int.Parse(positionBuffer.Dequeue() as string), int.Parse(positionBuffer.Dequeue() as string), int.Parse(positionBuffer.Dequeue() as string), int.Parse(positionBuffer.Dequeue() as string), moves);
		Application.LoadLevel("Problem");
	}

	public static bool HasProblem()
	{
		return s_problem != null;
	}

	public static void Setup()
	{
		s_problem.Setup(ref Board.current);
		BoardUtility.BuildBlocks();
	}

	public static int GetMoves()
	{
		return s_problem.moves_;
	}
}
