/*
 * Rebuilds Board.current by replaying every recorded ply from the start, and spawns block entities
 * that match the cell heights.
 */
using UnityEngine;
using Piyo;

public class BoardUtility : MonoBehaviour
{
  public static void	BuildBlocks()
  {
    for (int y = 0; y < Board.kSize; ++y)
      for (int x = 0; x < Board.kSize; ++x)
        for (int alt = Board.current.GetCell(new Coord(x, y)); alt-- > 0; )
          EntityFactory.PutBlock(new Coord(x, y), alt);
  }

  public static void	RecoverBoardFromRecord()
  {
    Board.current.Initialize();

    int numPlies	= GameRecorder.CountPlies();

    for (int index = 0; index < numPlies; ++index)
    {
      PlyRecord ply	= GameRecorder.GetPlyAt(index);
      Board.current.MovePiece(ply.move);
      Board.current.RaiseCell(ply.place);
    }
  }
}
