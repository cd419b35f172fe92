/*
 * Each test plays the built example as a user would, through the splash, menus, board clicks,
 * keys, camera controls and saving. It checks the printed scenes and the save.xml left in the
 * test's data folder. Several tests run the program more than once on the same folder, so the save
 * written by one run is what the next run starts from.
 */
using System.IO;
using System.Linq;
using Xunit;

// One test for each thing a player does, played through the example as a player plays.
public class GameplayTests
{
	Player m_player = new Player();

	/// <summary>
	/// The start script, usually the new-game script, is sent before the test's own lines in the
	/// same run.
	/// </summary>
	string play( string[] start, params string[] lines )
	{
		return m_player.play( start.Concat( lines ).ToArray() );
	}

	[Fact]
	public void splashWritesDefaultSaveAndOpensMenu()
	{
		// The logo shows first and the menu after 3.2 seconds. By then a default save with White
		// as the human side exists.
		string output = m_player.play( "show", "wait 3.2", "show" );
		Assert.Matches( "scene: logo(.|\n)*scene: menu", output );
		Assert.Contains( "<white>True</white>", m_player.save() );

		// Truncated XML is written over the save. The next run still reaches the menu, and the
		// save holds the default again.
		File.WriteAllText( Path.Combine( m_player.m_dataDir, "save.xml" ), "<data>\n<white>" );
		Assert.Contains( "scene: menu", m_player.play( "wait 3.2", "show" ) );
		Assert.Contains( "<white>True</white>", m_player.save() );
	}

	[Fact]
	public void menuPanelsGoBackAndExitSaves()
	{
		// Back returns from the side panel to the difficulty panel, and MainMenu returns to the
		// first panel. Exit prints "Game saved" as the last output.
		string output = m_player.play( "wait 3.2", "show", "button NewGame", "show", "button Easy", "show", "button Back", "button MainMenu", "show", "button Exit", "show" );
		string[] buttons = Player.lines( output, "buttons:" );
		Assert.Equal( new string[] { "buttons: NewGame Exit", "buttons: PlayerVsPlayer Easy Normal Hard MainMenu", "buttons: PlayWhite PlayBlack Back", "buttons: NewGame Exit" }, buttons );
		Assert.EndsWith( "Game saved\n", output );
	}

	[Fact]
	public void newGameAsBlackKeepsDifficultyAndFlipsView()
	{
		// Choosing Black puts the camera on the negative z side. The save keeps difficulty 1
		// together with the sides.
		string output = m_player.play( "wait 3.2", "button NewGame", "button Normal", "button PlayBlack", "wait 0.2", "show" );
		Assert.Contains( "Normal mode activated!", output );
		Assert.Contains( "camera: 0.000 0.227 -0.106", output );
		Assert.Contains( "<difficulty>1</difficulty>\n<white>False</white>\n<black>True</black>", m_player.save() );
	}

	[Fact]
	public void humanSelectsAndMovesAPiece()
	{
		// The last click uses a name that isn't a cell index, and the program prints an error
		// instead of failing.
		string output = play( Player.s_newGame, "click 52", "show", "click 36", "wait 0.4", "show", "click Board" );
		Assert.Contains( "lit: e4 e3 e2", output );
		Assert.Contains( "4 . . . . P . . .", output );
		Assert.Contains( "Log1: 1. e2-e4", output );
		Assert.Contains( "sound: move", output );
		Assert.Contains( "Error: invalid cell name Board", output );
	}

	[Fact]
	public void computerThinksOverFramesAndMoves()
	{
		// The 0.2 second wait catches the think bar partway. The computer opening as White finds
		// the 20 legal first moves and plays a one- or two-step pawn or knight move.
		string output = m_player.play( "wait 3.2", "button NewGame", "button Easy", "button PlayBlack", "wait 0.2", "show", "wait 2", "show" );
		Assert.Contains( "ThinkBar: 0.15", output );
		Assert.Matches( "20 moves found. Select move with index: [01]", output );
		Assert.Matches( "Log1: 1. [a-h][12]-[a-h][34]", output );
	}

	[Fact]
	public void mateOpensEndWindowAndKeysEndTheGame()
	{
		// Fool's mate: the wait before d8-h4 sets the end clock to 00:02. Continue closes the end
		// window back to the menu. In the following two-human game, key Alpha1 ends the game as a
		// White win.
		string[] commands = Player.moves( "f2-f3", "e7-e5", "g2-g4" ).Append( "wait 2" ).Concat( Player.moves( "d8-h4" ) ).Concat( new string[] { "show", "button Continue", "wait 0.1", "show", "button NewGame", "button PlayerVsPlayer", "wait 0.2", "key Alpha1", "show" } ).ToArray();
		string output = play( Player.s_newGame, commands );
		Assert.Contains( "Black Win!", output );
		Assert.Matches( "EndBoard:\n(.|\n)*4 . . . . . . P q", output );
		Assert.Contains( "EndTime: 00:02", output );
		Assert.Contains( "sound: win", output );
		Assert.Contains( "buttons: NewGame Exit", output );
		Assert.Contains( "Result: White wins", output );

		// Closed on the mating move, the game isn't saved to continue.
		m_player.play( Player.s_newGame.Concat( Player.moves( "f2-f3", "e7-e5", "g2-g4", "d8-h4" ).SkipLast( 1 ) ).ToArray() );
		Assert.DoesNotContain( "move", m_player.save() );
	}

	[Fact]
	public void pauseResumeFlipRestartAndMainMenu()
	{
		// One game is paused, resumed, flipped to Black's view, then restarted, then left for the
		// main menu.
		string[] commands = Player.moves( "e2-e4" ).Concat( new string[] { "button Pause", "show", "button Resume", "button Flip", "wait 0.1", "show", "button Pause", "button Restart", "wait 0.1", "show", "button Pause", "button MainMenu", "wait 0.1", "show" } ).ToArray();
		string output = play( Player.s_newGame, commands );
		// While paused, the Pause button stays listed after the pause panel's buttons.
		Assert.Contains( "buttons: Resume Restart MainMenu Pause", output );
		Assert.Contains( "camera: 0.000 0.227 -0.106", output );
		Assert.Contains( "Game Restarted", output );
		// Matching only after "Game Restarted" shows that the restart cleared the log before the
		// menu opened.
		Assert.Matches( "Log1: \n(.|\n)*scene: menu", output.Substring( output.IndexOf( "Game Restarted" ) ) );
	}

	[Fact]
	public void cameraTurnsAndTiltStaysInRange()
	{
		// W for one second raises the camera to its top limit (y 0.246, z 0.043). DownArrow for
		// two seconds reaches the mirrored bottom limit. Dragging turns it around the vertical
		// axis: x 0.104 and z 0.223 keep the horizontal radius of about 0.246.
		string output = play( Player.s_newGame, "hold W 1", "show", "hold DownArrow 2", "show", "drag 1 0", "show" );
		Assert.Contains( "camera: -0.000 0.246 0.043", output );
		Assert.Contains( "camera: -0.000 0.043 0.246", output );
		Assert.Contains( "camera: 0.104 0.043 0.223", output );
	}

	[Fact]
	public void logShowsNewestMovesAndScrolls()
	{
		// Log entries are numbered by half-move and the view holds the newest six. After eight
		// moves Log1 shows entry 3; ScrollUp shows 2, ScrollDown shows 3 again, and the slider at
		// 1 goes back to entry 1.
		string[] commands = Player.moves( "a2-a3", "a7-a6", "b2-b3", "b7-b6", "c2-c3", "c7-c6", "d2-d3", "d7-d6" ).Concat( new string[] { "show", "button ScrollUp", "show", "button ScrollDown", "show", "slide LogSlider 1", "show" } ).ToArray();
		string[] first = Player.lines( play( Player.s_newGame, commands ), "Log1:" );
		Assert.Equal( new string[] { "Log1: 3. b2-b3", "Log1: 2. a7-a6", "Log1: 3. b2-b3", "Log1: 1. a2-a3" }, first );
	}

	[Fact]
	public void clockCountsAndStopsWhilePaused()
	{
		// Escape pauses, so the three seconds waited while paused add nothing: 00:02 stays 00:02,
		// and one more second after Resume gives 00:03.
		string output = play( Player.s_newGame, "wait 2", "show", "key Escape", "wait 3", "show", "button Resume", "wait 1", "show" );
		string[] times = Player.lines( output, "Time:" );
		Assert.Equal( new string[] { "Time: 00:02", "Time: 00:02", "Time: 00:03" }, times );
	}

	[Fact]
	public void savedGameWithCastlingAndEnPassantContinues()
	{
		// The rows show White castled short (rook f1, king g1) and the e-pawn's en passant capture
		// on d6 taking d5, then promoting on b8.
		string[] board = { "8 r Q b q k b n r", "5 . . . . . . p .", "1 R N B Q . R K ." };
		string output = play( Player.s_newGame, Player.moves( "e2-e4", "a7-a6", "e4-e5", "d7-d5", "e5-d6", "h7-h6", "g1-f3", "h6-h5", "f1-c4", "h5-h4", "e1-g1", "g7-g6", "d6-c7", "g6-g5", "c7-b8" ).Append( "show" ).ToArray() );
		Assert.All( board, row => Assert.Contains( row, output ) );
		// Squares are saved as indices from a8 = 0: e1 is 60, g1 is 62, h1 is 63 and f1 is 61. For
		// the en passant move, e5 is 28, d6 is 19 and d5 is 27.
		Assert.Contains( "<castling_move secondFrom = '63' secondTo = '61' from = '60' to = '62'", m_player.save() );
		Assert.Contains( "<enpassant_move attackingSquare = '27' from = '28' to = '19'", m_player.save() );

		// A new run continues the saved game with the same board, log, clock, and Black to move.
		// Clicking e8 lights the king and d7, which the d-pawn emptied.
		output = m_player.play( "wait 3.2", "button Continue", "wait 0.1", "show", "click 4", "show" );
		Assert.All( board, row => Assert.Contains( row, output ) );
		Assert.Contains( "Log6: 15. c7-b8", output );
		Assert.Contains( "Time: 00:03", output );
		Assert.Contains( "lit: e8 d7", output );
	}

	[Fact]
	public void keyHSavesNumberedScreenshots()
	{
		// Two presses of H write scr00.png, which the test expects to be empty, and then
		// scr01.png, numbering the second file instead of overwriting the first.
		m_player.play( "wait 0.1", "key H", "wait 0.1", "key H" );
		Assert.Equal( 0, new FileInfo( Path.Combine( m_player.m_dataDir, "scr00.png" ) ).Length );
		Assert.True( File.Exists( Path.Combine( m_player.m_dataDir, "scr01.png" ) ) );
	}
}
