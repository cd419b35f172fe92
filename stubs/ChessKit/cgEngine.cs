// Replaces the chess rules asset's computer player (not the asset's code): alpha-beta over material, one root move a frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cgEngine : MonoBehaviour
{
	public int SearchDepthWeak = 3;
	public int SearchDepthStrong = 4;
	public List<cgSimpleMove> Moves = new List<cgSimpleMove>();

	const int c_mate = 100000;
	// Indexed by piece type: pawn 1, rook 2, knight 3, bishop 4, queen 5, king 6.
	static readonly int[] s_values = { 0, 100, 500, 300, 300, 900, 0 };

	cgBoard m_board;
	bool m_asWhite;
	System.Action<cgSimpleMove> m_callback;
	int m_searched;

	// Only starts the work: Update searches one root move a frame, then calls back with the best.
	public void MakeMove( cgBoard board, bool asWhite, System.Action<cgSimpleMove> callback )
	{
		m_board = board;
		m_asWhite = asWhite;
		m_callback = callback;
		Moves = board.findStrictLegalMoves( asWhite );
		m_searched = 0;
	}

	void Update()
	{
		if ( m_callback == null )
		{
			return;
		}
		if ( m_searched < Moves.Count )
		{
			cgSimpleMove m = Moves[m_searched++];
			int depth = m_board.squares[m.to] != 0 || m is cgEnPassantMove ? SearchDepthStrong : SearchDepthWeak;
			m_board.move( m );
			m.val = -search( depth - 1, -c_mate, c_mate, !m_asWhite, 1 );
			m_board.revert();
			cGame.m_cpuThinkProgress = (float)m_searched / Moves.Count;
			return;
		}
		Moves = Moves.OrderByDescending( m => m.val ).ToList();
		System.Action<cgSimpleMove> callback = m_callback;
		m_callback = null;
		callback( Moves[0] );
	}

	// The value for the side to move; with no legal move it is mated in check, else stalemate.
	int search( int depth, int alpha, int beta, bool white, int ply )
	{
		if ( depth <= 0 )
		{
			return evaluate( white );
		}
		bool anyLegal = false;
		foreach ( cgSimpleMove m in m_board.findLegalMoves( white ) )
		{
			m_board.move( m );
			if ( !m_board.isChecked( white ) )
			{
				anyLegal = true;
				alpha = System.Math.Max( alpha, -search( depth - 1, -beta, -alpha, !white, ply + 1 ) );
			}
			m_board.revert();
			if ( alpha >= beta )
			{
				return alpha;
			}
		}
		if ( !anyLegal )
		{
			return m_board.isChecked( white ) ? ply - c_mate : 0;
		}
		return alpha;
	}

	int evaluate( bool white )
	{
		int value = 0;
		foreach ( sbyte piece in m_board.squares )
		{
			value += piece > 0 ? s_values[piece] : -s_values[-piece];
		}
		return white ? value : -value;
	}
}
