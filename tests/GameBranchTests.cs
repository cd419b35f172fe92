/*
 * Each test starts the example as a separate process, opens a two-human game through the shared
 * new-game script unless it builds its own, and then checks the printed board rows, lit cells, log
 * lines and messages. Each test gets its own Player and so its own data folder.
 */
using System.Linq;
using Xunit;

// The branches that play rests on, played through the example.
public class GameBranchTests
{
	Player m_player = new Player();

	string play( params string[] commands )
	{
		return m_player.play( Player.s_newGame.Concat( commands ).ToArray() );
	}

	[Fact]
	public void clickOnUnreachableCellSelectsThePieceThereOrNothing()
	{
		// Clicking cell 52 selects the e2 pawn. Clicking d2, which that pawn can't reach, selects
		// the d2 pawn instead and lights d4 d3 d2. Clicking an empty cell it can't reach leaves
		// nothing selected, so the next click on 36 moves nothing.
		string output = play( "click 52", "click 51", "show", "click 28", "show", "click 36", "show" );
		string[] lit = Player.lines( output, "lit:" );
		Assert.Equal( new string[] { "lit: d4 d3 d2", "lit: ", "lit: " }, lit );
		// Only the last scene is checked, to show that rank 2 is still full after the final click.
		Assert.Contains( "2 P P P P P P P P", output.Substring( output.LastIndexOf( "scene" ) ) );
	}

	[Fact]
	public void checkShowsMessageForThreeSeconds()
	{
		// Queen h5 checks the king on e8 along the diagonal that f7-f6 opened. After three seconds
		// the message is gone from the last scene.
		string output = play( Player.moves( "e2-e4", "f7-f6", "d1-h5" ).Concat( new string[] { "show", "wait 3", "show" } ).ToArray() );
		Assert.Contains( "CHECK!!!", output );
		Assert.Contains( "CheckMessage: Check!\n", output );
		Assert.Contains( "sound: check", output );
		Assert.DoesNotContain( "CheckMessage", output.Substring( output.LastIndexOf( "scene" ) ) );
	}

	[Fact]
	public void stalemateIsADraw()
	{
		// Rank 6 of the final position is checked: queen e6, pawn f6, king g6, rook h6.
		string output = play( Player.moves( "e2-e3", "a7-a5", "d1-h5", "a8-a6", "h5-a5", "h7-h5", "h2-h4", "a6-h6", "a5-c7", "f7-f6", "c7-d7", "e8-f7", "d7-b7", "d8-d3", "b7-b8", "d3-h7", "b8-c8", "f7-g6", "c8-e6" ).Append( "show" ).ToArray() );
		Assert.Contains( "Draw!", output );
		Assert.Contains( "Result: Draw", output );
		Assert.Contains( "6 . . . . Q p k r", output );
	}

	[Fact]
	public void undoBetweenHumansTakesBackOneMove()
	{
		// With two humans, Undo takes back only Black's reply. The log keeps 1. e2-e4 and its
		// second line is empty.
		string output = play( Player.moves( "e2-e4", "e7-e5" ).Concat( new string[] { "button Undo", "wait 0.1", "show" } ).ToArray() );
		Assert.Contains( "7 p p p p p p p p", output );
		Assert.Contains( "4 . . . . P . . .", output );
		Assert.Contains( "Log1: 1. e2-e4\nLog2: \n", output );
	}

	[Fact]
	public void undoAgainstComputerTakesBackTwoMoves()
	{
		// After "wait 2" the computer has replied, as "20 moves found." shows. Undo then restores
		// both starting ranks and an empty log.
		string output = m_player.play( new string[] { "wait 3.2", "button NewGame", "button Easy", "button PlayWhite", "wait 0.2" }.Concat( Player.moves( "e2-e4" ) ).Concat( new string[] { "wait 2", "button Undo", "wait 0.1", "show" } ).ToArray() );
		Assert.Contains( "20 moves found.", output );
		Assert.Contains( "2 P P P P P P P P", output );
		Assert.Contains( "7 p p p p p p p p", output );
		Assert.Contains( "Log1: \n", output );
	}
}
