using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Piyo;

// 盤面の複製の上で alpha-beta 探索を行い、次の一手 (移動と配置) を決める
public class AISearch
{
	public Coord coordToMove;
	public Coord coordToPlace;

	private struct Ply
	{
		public Coord move;
		public Coord place;
		public int order;
	}

	// depth は手 (移動と配置) の数。少しずつ進めるために列挙子を返す
	public IEnumerator DetermineNext( Board board, int depth )
	{
		Board root = new Board( board );
		List<Ply> plies = ListPlies( root, true, false );
		List<Ply> bests = new List<Ply>();
		int best = -AICore.kWin * 2;
		foreach ( Ply ply in plies ) {
			// 同点の手を見分けるときは窓を一つ広げる
			int alpha = bests.Count == 0 ? -AICore.kWin * 2 : ( AICore.IsRandom() ? best - 1 : best );
			int score = -Search( Apply( root, ply ), Mathf.Max( depth, 1 ) - 1, -AICore.kWin * 2, -alpha );
			if ( score > best ) {
				best = score;
				bests.Clear();
			}
			if ( score == best ) bests.Add( ply );
			yield return null;
		}
		Ply chosen = bests[AICore.IsRandom() ? Random.Range( 0, bests.Count ) : 0];
		coordToMove = chosen.move;
		coordToPlace = chosen.place;
	}

	private static Board Apply( Board board, Ply ply )
	{
		Board next = new Board( board );
		next.MovePiece( ply.move );
		next.RaiseCell( ply.place );
		return next;
	}

	// 手番側から見た評価値 (negamax)。勝ち負けは早いほど大きい
	private static int Search( Board board, int depth, int alpha, int beta )
	{
		if ( board.CheckEnd() ) return -AICore.kWin - depth;
		if ( depth == 0 ) return AICore.Evaluate( board );
		int best = -AICore.kWin * 2;
		foreach ( Ply ply in ListPlies( board, depth > 1, depth == 1 ) ) {
			int score = -Search( Apply( board, ply ), depth - 1, -beta, -alpha );
			if ( score > best ) best = score;
			if ( best > alpha ) alpha = best;
			if ( alpha >= beta ) break;
		}
		return best;
	}

	// 合法手の一覧。sort なら一手先の評価の良い順に並べる。
	// leaf (末端の一つ手前) なら、どちらのコマにも隣り合わない配置は評価が同じなので一つだけ挙げる
	private static List<Ply> ListPlies( Board board, bool sort, bool leaf )
	{
		List<Ply> plies = new List<Ply>();
		foreach ( Coord delta in Direction.deltas ) {
			Coord move = board.currentPiece + delta;
			if ( !board.CheckMovable( move ) ) continue;
			bool farListed = false;
			for ( int y = 0; y < Board.kSize; y++ ) {
				for ( int x = 0; x < Board.kSize; x++ ) {
					Ply ply = new Ply { move = move, place = new Coord( x, y ) };
					if ( !board.CheckRaisable( ply.place, move ) ) continue;
					if ( leaf && !IsNear( ply.place, move ) && !IsNear( ply.place, board.oppositePiece ) ) {
						if ( farListed ) continue;
						farListed = true;
					}
					if ( sort ) {
						Board placed = Apply( board, ply );
						ply.order = placed.CheckEnd() ? -AICore.kWin : AICore.Evaluate( placed );
					}
					plies.Add( ply );
				}
			}
		}
		if ( sort ) plies.Sort( ( a, b ) => a.order.CompareTo( b.order ) );
		return plies;
	}

	private static bool IsNear( Coord a, Coord b )
	{
		return Mathf.Abs( a.x - b.x ) <= 1 && Mathf.Abs( a.y - b.y ) <= 1;
	}
}
