// Replaces the chess rules asset's board (not the asset's code): the position, the moves by the rules, legality and take-back.
using System.Collections.Generic;

public class cgBoard
{
	// Piece types as in cgChessPieceScript.Type: positive white, negative black, 0 empty.
	public List<sbyte> squares;
	public bool whiteTurnToMove = true;
	public List<cgSimpleMove> moves = new List<cgSimpleMove>();

	// Rook directions first, then bishop directions; a king and a queen use all eight.
	static readonly int[] s_directions = { 1, 0, -1, 0, 0, 1, 0, -1, 1, 1, 1, -1, -1, 1, -1, -1 };
	static readonly int[] s_knightJumps = { 1, 2, 2, 1, 2, -1, 1, -2, -1, -2, -2, -1, -2, 1, -1, 2 };

	public cgBoard()
	{
		squares = new List<sbyte>( new sbyte[64] );
		sbyte[] backRow = { 2, 3, 4, 5, 6, 4, 3, 2 };
		for ( int i = 0; i < 8; ++i )
		{
			squares[i] = (sbyte)-backRow[i];
			squares[8 + i] = -1;
			squares[48 + i] = 1;
			squares[56 + i] = backRow[i];
		}
	}

	public void move( cgSimpleMove m )
	{
		sbyte piece = squares[m.from];
		m.capturedType = squares[m.to];
		squares[m.to] = m.queened ? (sbyte)( piece > 0 ? 5 : -5 ) : piece;
		squares[m.from] = 0;
		if ( m is cgCastlingMove )
		{
			cgCastlingMove c = (cgCastlingMove)m;
			squares[c.secondTo] = squares[c.secondFrom];
			squares[c.secondFrom] = 0;
		}
		else if ( m is cgEnPassantMove )
		{
			squares[( (cgEnPassantMove)m ).attackingSquare] = 0;
		}
		moves.Add( m );
		whiteTurnToMove = !whiteTurnToMove;
	}

	public void revert()
	{
		if ( moves.Count == 0 )
		{
			return;
		}
		cgSimpleMove m = moves[moves.Count - 1];
		moves.RemoveAt( moves.Count - 1 );
		whiteTurnToMove = !whiteTurnToMove;
		sbyte side = (sbyte)( squares[m.to] > 0 ? 1 : -1 );
		squares[m.from] = m.queened ? side : squares[m.to];
		squares[m.to] = m.capturedType;
		if ( m is cgCastlingMove )
		{
			cgCastlingMove c = (cgCastlingMove)m;
			squares[c.secondFrom] = squares[c.secondTo];
			squares[c.secondTo] = 0;
		}
		else if ( m is cgEnPassantMove )
		{
			squares[( (cgEnPassantMove)m ).attackingSquare] = (sbyte)-side;
		}
	}

	// Every move of that side by the pieces' rules; whether it leaves its own king in check is not asked.
	public List<cgSimpleMove> findLegalMoves( bool white )
	{
		List<cgSimpleMove> list = new List<cgSimpleMove>();
		int s = white ? 1 : -1;
		for ( int i = 0; i < 64; ++i )
		{
			int type = squares[i] * s;
			int f = i % 8;
			int r = i / 8;
			if ( type == 1 )
			{
				addPawnMoves( list, i, f, r, s );
			}
			else if ( type == 3 )
			{
				for ( int d = 0; d < 16; d += 2 )
				{
					addMove( list, i, f + s_knightJumps[d], r + s_knightJumps[d + 1], s );
				}
			}
			else if ( type > 0 )
			{
				// Rooks use the first four directions, bishops the last four, kings and queens all.
				for ( int d = type == 4 ? 8 : 0; d < ( type == 2 ? 8 : 16 ); d += 2 )
				{
					int distance = 1;
					while ( addMove( list, i, f + distance * s_directions[d], r + distance * s_directions[d + 1], s ) && type != 6 )
					{
						++distance;
					}
				}
				if ( type == 6 && i == ( white ? 60 : 4 ) && !isAttacked( i, !white ) )
				{
					addCastling( list, i, i + 3, s );
					addCastling( list, i, i - 4, s );
				}
			}
		}
		return list;
	}

	// Adds the move when the square is on the board and not the mover's own; true when the square was empty.
	bool addMove( List<cgSimpleMove> list, int from, int f, int r, int s )
	{
		if ( !onBoard( f, r ) || squares[r * 8 + f] * s > 0 )
		{
			return false;
		}
		list.Add( new cgSimpleMove() { from = (byte)from, to = (byte)( r * 8 + f ) } );
		return squares[r * 8 + f] == 0;
	}

	void addPawnMoves( List<cgSimpleMove> list, int from, int f, int r, int s )
	{
		int ahead = r - s;
		if ( squares[ahead * 8 + f] == 0 )
		{
			addPawnMove( list, from, ahead * 8 + f );
			if ( r == ( s > 0 ? 6 : 1 ) && squares[( ahead - s ) * 8 + f] == 0 )
			{
				addPawnMove( list, from, ( ahead - s ) * 8 + f );
			}
		}
		for ( int side = -1; side <= 1; side += 2 )
		{
			if ( onBoard( f + side, ahead ) && squares[ahead * 8 + f + side] * s < 0 )
			{
				addPawnMove( list, from, ahead * 8 + f + side );
			}
		}
		// En passant only right after the opposing pawn's double step beside this pawn.
		if ( moves.Count > 0 )
		{
			cgSimpleMove last = moves[moves.Count - 1];
			if ( squares[last.to] == -s && ( last.to - last.from == 16 || last.from - last.to == 16 ) && last.to / 8 == r && ( last.to % 8 - f == 1 || f - last.to % 8 == 1 ) )
			{
				list.Add( new cgEnPassantMove() { from = (byte)from, to = (byte)( ( last.from + last.to ) / 2 ), attackingSquare = last.to } );
			}
		}
	}

	void addPawnMove( List<cgSimpleMove> list, int from, int to )
	{
		list.Add( new cgSimpleMove() { from = (byte)from, to = (byte)to, queened = to < 8 || to > 55 } );
	}

	// Castling while neither the king nor that rook has moved, the squares between are empty and the
	// king does not pass over an attacked square.
	void addCastling( List<cgSimpleMove> list, int king, int rook, int s )
	{
		int step = rook > king ? 1 : -1;
		if ( squares[rook] != 2 * s )
		{
			return;
		}
		for ( int i = king + step; i != rook; i += step )
		{
			if ( squares[i] != 0 )
			{
				return;
			}
		}
		foreach ( cgSimpleMove m in moves )
		{
			if ( m.from == king || m.from == rook || m.to == rook )
			{
				return;
			}
		}
		if ( !isAttacked( king + step, s < 0 ) )
		{
			list.Add( new cgCastlingMove() { from = (byte)king, to = (byte)( king + 2 * step ), secondFrom = (byte)rook, secondTo = (byte)( king + step ) } );
		}
	}

	public bool verifyLegality( cgSimpleMove m )
	{
		bool white = squares[m.from] > 0;
		move( m );
		bool legal = !isChecked( white );
		revert();
		return legal;
	}

	public List<cgSimpleMove> findStrictLegalMoves( bool white )
	{
		return findLegalMoves( white ).FindAll( verifyLegality );
	}

	public bool isChecked( bool white )
	{
		int king = squares.IndexOf( (sbyte)( white ? 6 : -6 ) );
		return king >= 0 && isAttacked( king, !white );
	}

	static bool onBoard( int f, int r )
	{
		return f >= 0 && f <= 7 && r >= 0 && r <= 7;
	}

	sbyte pieceAt( int f, int r )
	{
		return onBoard( f, r ) ? squares[r * 8 + f] : (sbyte)0;
	}

	bool isAttacked( int square, bool byWhite )
	{
		int s = byWhite ? 1 : -1;
		int f = square % 8;
		int r = square / 8;
		if ( pieceAt( f - 1, r + s ) == s || pieceAt( f + 1, r + s ) == s )
		{
			return true;
		}
		for ( int d = 0; d < 16; d += 2 )
		{
			if ( pieceAt( f + s_knightJumps[d], r + s_knightJumps[d + 1] ) == 3 * s || pieceAt( f + s_directions[d], r + s_directions[d + 1] ) == 6 * s )
			{
				return true;
			}
			int distance = 1;
			sbyte piece = 0;
			while ( piece == 0 && onBoard( f + distance * s_directions[d], r + distance * s_directions[d + 1] ) )
			{
				piece = pieceAt( f + distance * s_directions[d], r + distance * s_directions[d + 1] );
				++distance;
			}
			// Rooks attack along the first four directions, bishops along the last four, queens along all.
			if ( piece == 5 * s || piece == ( d < 8 ? 2 : 4 ) * s )
			{
				return true;
			}
		}
		return false;
	}
}
