// Replaces the chess rules asset's moves, piece types and square script (not the asset's code).
using UnityEngine;

public class cgChessPieceScript
{
	public enum Type
	{
		BlackKing = -6, BlackQueen, BlackBishop, BlackKnight, BlackRook, BlackPawn,
		WhitePawn = 1, WhiteRook, WhiteKnight, WhiteBishop, WhiteQueen, WhiteKing
	}
}

public class cgSquareScript : MonoBehaviour
{
	public string uniqueName;
}

public class cgSimpleMove
{
	public byte from;
	public byte to;
	public sbyte capturedType;
	public sbyte positionalVal;
	public int val;
	public bool queened;
}

public class cgCastlingMove : cgSimpleMove
{
	// The rook's squares.
	public byte secondFrom;
	public byte secondTo;
}

public class cgEnPassantMove : cgSimpleMove
{
	// The square of the pawn taken.
	public byte attackingSquare;
}
