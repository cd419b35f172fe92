/*
 * Each test builds positions directly on cgBoard, plays the strictly legal moves that
 * findStrictLegalMoves returns, and uses revert to check that each special move is fully undone.
 * The engine is driven by stepping frames until it reports its choice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The chess rules and the computer player that the game rests on.
public class RulesTests
{
	// Eight rows from rank 8 down, K Q R B N P white, lower case black, '.' empty.
	static cgBoard position( string rows, bool whiteToMove )
	{
		// Square 0 is a8 and square 63 is h1, because the rows are read from rank 8 down.
		cgBoard board = new cgBoard() { whiteTurnToMove = whiteToMove };
		string squares = rows.Replace( "/", string.Empty );
		for ( int i = 0; i < 64; ++i )
		{
			// IndexOf plus one maps P R N B Q K to 1 to 6, and '.' to 0, meaning empty. For
			// example 'r' becomes 2 and is then negated to -2.
			int type = "PRNBQK".IndexOf( char.ToUpper( squares[i] ) ) + 1;
			board.squares[i] = (sbyte)( char.IsLower( squares[i] ) ? -type : type );
		}
		return board;
	}

	static cgSimpleMove find( cgBoard board, string from, string to )
	{
		// Returns the first strictly legal move for the side to move between the two named
		// squares, or null when there is none.
		return board.findStrictLegalMoves( board.whiteTurnToMove ).Find( m => cgGlobal.SquareNames[m.from] == from && cgGlobal.SquareNames[m.to] == to );
	}

	const string c_castling = "r...k..r/pppppppp/......../......../......../......../PPPPPPPP/R...K..R";

	[Fact]
	public void castlingMovesTheRookAndIsRefusedWhenNotAllowed()
	{
		cgBoard board = position( c_castling, true );
		cgSimpleMove castle = find( board, "e1", "g1" );
		board.move( castle );
		Assert.Equal( 2, board.squares[cgGlobal.IndexFromCellName( "f1" )] );
		board.revert();
		Assert.Equal( 2, board.squares[cgGlobal.IndexFromCellName( "h1" )] );

		// A bishop on f1 blocks the short castle.
		Assert.Null( find( position( c_castling.Replace( "R...K..R", "R...KB.R" ), true ), "e1", "g1" ) );
		// With the f-pawns gone, the black rook on f8 attacks f1, and castling across that square
		// is refused.
		Assert.Null( find( position( c_castling.Replace( "r...k..r/pppppppp", "r...kr../ppppp.pp" ).Replace( "PPPPPPPP", "PPPPP.PP" ), true ), "e1", "g1" ) );
		// On the reverted board the long castle is still offered.
		Assert.NotNull( find( board, "e1", "c1" ) );
		// Moving the king, or the h-rook, away and back, with Black moving in between, removes the
		// short castle even though the pieces stand where they started.
		foreach ( string[] there in new string[][] { new string[] { "e1", "f1", "f1", "e1" }, new string[] { "h1", "g1", "g1", "h1" } } )
		{
			board = position( c_castling, true );
			board.move( find( board, there[0], there[1] ) );
			board.move( find( board, "a7", "a6" ) );
			board.move( find( board, there[2], there[3] ) );
			board.move( find( board, "a6", "a5" ) );
			Assert.Null( find( board, "e1", "g1" ) );
		}
	}

	[Fact]
	public void enPassantOnlyRightAfterTheDoubleStepAndTakesThePawn()
	{
		// Black is to move, so the double step comes first and the e5 pawn can answer it.
		cgBoard board = position( "....k.../...p..../......../....P.../......../......../......../....K...", false );
		board.move( find( board, "d7", "d5" ) );
		cgSimpleMove enPassant = find( board, "e5", "d6" );
		Assert.IsType<cgEnPassantMove>( enPassant );
		board.move( enPassant );
		Assert.Equal( 0, board.squares[cgGlobal.IndexFromCellName( "d5" )] );
		board.revert();
		Assert.Equal( -1, board.squares[cgGlobal.IndexFromCellName( "d5" )] );

		// After one pair of other moves the en passant capture is no longer offered.
		board.move( find( board, "e1", "e2" ) );
		board.move( find( board, "e8", "e7" ) );
		Assert.Null( find( board, "e5", "d6" ) );
	}

	[Fact]
	public void promotionMakesAQueenAndRevertGivesPawnAndCaptureBack()
	{
		// The c7 pawn captures the knight on d8 and promotes. A queen is 5 and a black knight is
		// -3.
		cgBoard board = position( "...nk.../..P...../......../......../......../......../......../....K...", true );
		cgSimpleMove promotion = find( board, "c7", "d8" );
		board.move( promotion );
		Assert.True( promotion.queened );
		Assert.Equal( 5, board.squares[cgGlobal.IndexFromCellName( "d8" )] );
		board.revert();
		Assert.Equal( 1, board.squares[cgGlobal.IndexFromCellName( "c7" )] );
		Assert.Equal( -3, board.squares[cgGlobal.IndexFromCellName( "d8" )] );

		// The piece on screen then shows the queen's model alone.
		cUnit unit = new GameObject().AddComponent<cUnit>();
		// After queened, only model index 4 of the twelve stays active.
		unit.m_models = Enumerable.Range( 0, 12 ).Select( i => new GameObject() ).ToArray();
		unit.setType( cgChessPieceScript.Type.WhitePawn );
		unit.queened();
		Assert.Equal( new int[] { 4 }, Enumerable.Range( 0, 12 ).Where( i => unit.m_models[i].active ) );
	}

	[Fact]
	public void checkMateAndStalemate()
	{
		// In the mate, the king on b6 guards the queen. findLegalMoves still lists moves, so only
		// findStrictLegalMoves excludes moves that leave the king in check.
		cgBoard mate = position( "k......./.Q....../.K....../......../......../......../......../........", false );
		Assert.True( mate.isChecked( false ) );
		Assert.Empty( mate.findStrictLegalMoves( false ) );
		Assert.NotEmpty( mate.findLegalMoves( false ) );

		cgBoard stalemate = position( "k......./......../.Q....../......../......../......../......../.K......", false );
		Assert.False( stalemate.isChecked( false ) );
		Assert.Empty( stalemate.findStrictLegalMoves( false ) );

		// The e2 bishop is pinned by the e7 rook. verifyLegality rejects e2-d3 and leaves the
		// bishop on 52.
		cgBoard pinned = position( "....k.../....r.../......../......../......../......../....B.../....K...", true );
		Assert.False( pinned.verifyLegality( new cgSimpleMove() { from = 52, to = 43 } ) );
		Assert.Equal( 4, pinned.squares[52] );
	}

	static cgSimpleMove think( cgBoard board, bool asWhite )
	{
		// Both search depths are set to 2 so that the tests search the same depth.
		cgEngine engine = new GameObject().AddComponent<cgEngine>();
		engine.SearchDepthWeak = 2;
		engine.SearchDepthStrong = 2;
		List<cgSimpleMove> played = new List<cgSimpleMove>();
		// MakeMove reports its choice through the callback, and the loop steps 0.05 s frames until
		// it does. Single checks that the callback fires once.
		engine.MakeMove( board, asWhite, played.Add );
		while ( played.Count == 0 )
		{
			PlayerLoop.Frame( 0.05f );
		}
		Assert.Single( played );
		return played[0];
	}

	[Fact]
	public void engineMatesInOneAndTakesAHangingQueen()
	{
		// Ra8 is mate along the back rank. Afterwards board.moves is empty, so the search leaves
		// the board unchanged.
		cgBoard board = position( "......k./.....ppp/......../......../......../......../......../R.....K.", true );
		cgSimpleMove m = think( board, true );
		Assert.Equal( "a8", cgGlobal.SquareNames[m.to] );
		Assert.Empty( board.moves );

		// The e4 pawn can take the queen on d5. The think progress ends at 1.
		board = position( "....k.../......../......../...q..../....P.../......../......../....K...", true );
		Assert.Equal( "d5", cgGlobal.SquareNames[think( board, true ).to] );
		Assert.Equal( 1, cGame.m_cpuThinkProgress );
	}
}
