// The example host: does Unity's part. It builds each scene's objects in code, runs the frames,
// turns typed lines into the player's input and prints the screen as text.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Each PlayerLoop.Frame advances the game by this many seconds, and every wait is rounded to
	/// whole frames. For example, "wait 1" runs 20 frames and "wait 0.07" runs one, because 1.4
	/// rounds to 1.
	/// </summary>
	const float c_frameTime = 0.05f;

	public static void Main( string[] args )
	{
		// The first command-line argument, if given, is the save folder. Without one, the folder
		// is Chess3D under the local application data folder. It is created up front so that files
		// can be written there.
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Chess3D" );
		Directory.CreateDirectory( Application.persistentDataPath );
		// buildScene creates each scene's objects by scene name. It is handed over before the
		// first scene is loaded.
		PlayerLoop.buildScene = buildScene;
		PlayerLoop.LoadScene( "logo" );
		string line;
		// Reading stops when the game asks to quit or the input ends, since ReadLine returns null
		// at the end. Blank lines split into no words and are skipped.
		while ( !Application.quitRequested && ( line = Console.ReadLine() ) != null )
		{
			string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
			if ( words.Length > 0 )
			{
				command( words );
			}
		}
		// Each GameObject gets exactly one Transform when it is built, so this reaches every
		// active object once. Objects that are inactive in the hierarchy are not found and get no
		// OnApplicationQuit.
		foreach ( Transform t in UnityEngine.Object.FindObjectsOfType<Transform>() )
		{
			t.gameObject.SendMessage( "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// The first word picks the action, and unknown words do nothing. A missing argument throws
	/// IndexOutOfRangeException, and a number that does not parse throws FormatException.
	/// </summary>
	static void command( string[] words )
	{
		switch ( words[0] )
		{
			case "wait":
				frames( float.Parse( words[1] ) );
				break;
			case "key":
			case "hold":
				// The name must match a KeyCode member exactly, or Enum.Parse throws. "key Space"
				// holds the key for one frame, and "hold Space 2" holds it for 40 frames.
				KeyCode key = Enum.Parse<KeyCode>( words[1] );
				Input.keys.Add( key );
				Input.keysDown.Add( key );
				frames( words.Length > 2 ? float.Parse( words[2] ) : c_frameTime );
				Input.keys.Remove( key );
				break;
			case "drag":
				// Mouse button 1 is held at the given x and y for one frame.
				Input.mouseButtons[1] = true;
				Input.mouseX = float.Parse( words[1] );
				Input.mouseY = float.Parse( words[2] );
				frames( c_frameTime );
				Input.mouseButtons[1] = false;
				break;
			case "click":
				// Rays hit nothing here, so the host itself tells every probe that it touches the
				// named object's collider. If the object is missing, inactive or has no Collider,
				// only the left-button press happens.
				Collider touched = GameObject.Find( words[1] )?.GetComponent<Collider>();
				if ( touched != null )
				{
					foreach ( cProbeTrigger probe in UnityEngine.Object.FindObjectsOfType<cProbeTrigger>() )
					{
						probe.gameObject.SendMessage( "OnTriggerStay", touched, SendMessageOptions.DontRequireReceiver );
					}
				}
				Input.mouseButtons[0] = Input.mouseButtonsDown[0] = true;
				frames( c_frameTime );
				Input.mouseButtons[0] = false;
				break;
			case "button":
				// Names repeat across panels, such as MainMenu and Continue. Only active buttons
				// are found, so hidden windows are skipped, and the first match in creation order
				// gets OnClick. A frame runs even when no button matches.
				UnityEngine.Object.FindObjectsOfType<cButton>().FirstOrDefault( b => b.name == words[1] )?.gameObject.SendMessage( "OnClick", null, SendMessageOptions.DontRequireReceiver );
				frames( c_frameTime );
				break;
			case "slide":
				// Every active slider with that name gets the value. Setting sliderValue also
				// sends it to the slider's event receiver.
				foreach ( UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>().Where( s => s.name == words[1] ) )
				{
					slider.sliderValue = float.Parse( words[2] );
				}
				frames( c_frameTime );
				break;
			case "show":
				show();
				break;
			case "quit":
				Application.Quit();
				break;
		}
	}

	static void frames( float seconds )
	{
		// Quitting during a frame stops the remaining frames.
		for ( int i = 0; i < Math.Round( seconds / c_frameTime ) && !Application.quitRequested; ++i )
		{
			PlayerLoop.Frame( c_frameTime );
		}
	}

	static void show()
	{
		Console.WriteLine( "scene: " + Application.loadedLevelName );
		// One 8×8 grid is printed per parent of named sprites, so each 2D board prints separately.
		// Sprites with no name are left out.
		foreach ( IGrouping<Transform, UISprite> group in UnityEngine.Object.FindObjectsOfType<UISprite>().Where( s => !string.IsNullOrEmpty( s.spriteName ) ).GroupBy( s => s.transform.parent ) )
		{
			char[][] rows = Enumerable.Range( 0, 8 ).Select( r => "........".ToCharArray() ).ToArray();
			foreach ( UISprite sprite in group )
			{
				// Sprite names are WPawn, BKnight, ...: the letter of the piece, lower case for Black.
				char letter = sprite.spriteName == "WKnight" || sprite.spriteName == "BKnight" ? 'N' : sprite.spriteName[1];
				Vector3 p = sprite.transform.localPosition;
				// One square is 26 units, with rank 8 at y = 0 and rows going down. For example,
				// localPosition (52, -78) gives row 3, column 2, which prints as c5. A position
				// off the 8×8 grid throws.
				rows[(int)Math.Round( -p.y / 26 )][(int)Math.Round( p.x / 26 )] = sprite.spriteName[0] == 'B' ? char.ToLower( letter ) : letter;
			}
			Console.WriteLine( group.Key.name + ":" );
			for ( int r = 0; r < 8; ++r )
			{
				Console.WriteLine( ( 8 - r ) + " " + string.Join( " ", rows[r] ) );
			}
			Console.WriteLine( "  a b c d e f g h" );
		}
		// Lit squares are those whose MeshRenderer is enabled, listed by uniqueName.
		Console.WriteLine( "lit: " + string.Join( " ", UnityEngine.Object.FindObjectsOfType<cgSquareScript>().Where( c => c.GetComponent<MeshRenderer>().enabled ).Select( c => c.uniqueName ) ) );
		foreach ( UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>() )
		{
			Console.WriteLine( label.name + ": " + label.text );
		}
		foreach ( UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>() )
		{
			Console.WriteLine( slider.name + ": " + slider.sliderValue.ToString( "0.00" ) );
		}
		Console.WriteLine( "buttons: " + string.Join( " ", UnityEngine.Object.FindObjectsOfType<cButton>().Select( b => b.name ) ) );
		foreach ( Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>() )
		{
			Vector3 p = cam.transform.position;
			Console.WriteLine( "camera: " + p.x.ToString( "0.000" ) + " " + p.y.ToString( "0.000" ) + " " + p.z.ToString( "0.000" ) );
		}
		foreach ( AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where( s => s.isPlaying ) )
		{
			Console.WriteLine( "sound: " + source.clip.name );
		}
	}

	/// <summary>
	/// The new object is registered at once, so Find and FindObjectsOfType see it. A null parent
	/// leaves it at the root.
	/// </summary>
	static GameObject make( string name, GameObject parent )
	{
		GameObject ob = new GameObject() { name = name };
		if ( parent != null )
		{
			ob.transform.parent = parent.transform;
		}
		return ob;
	}

	static T add<T>( string name, GameObject parent ) where T : Component, new()
	{
		// AddComponent sends Awake before returning, so Awake runs before the caller sets any
		// fields.
		return make( name, parent ).AddComponent<T>();
	}

	static GameObject button( string name, GameObject parent, GameObject target, string function )
	{
		cButton b = add<cButton>( name, parent );
		b.m_target = target;
		b.m_functionName = function;
		return b.gameObject;
	}

	static UILabel label( string name, GameObject parent, string text )
	{
		UILabel l = add<UILabel>( name, parent );
		l.text = text;
		return l;
	}

	/// <summary>
	/// A deactivated object also hides all its children from Find, FindObjectsOfType and the
	/// commands.
	/// </summary>
	static GameObject hidden( GameObject ob )
	{
		ob.SetActive( false );
		return ob;
	}

	/// <summary>
	/// Any other scene name builds nothing.
	/// </summary>
	static void buildScene( string scene )
	{
		if ( scene == "logo" )
		{
			add<cLogo>( "Logo", null );
		}
		else if ( scene == "menu" )
		{
			GameObject menu = make( "Menu", null );
			cMenu m = menu.AddComponent<cMenu>();
			GameObject main = make( "MainPanel", menu );
			GameObject modes = make( "GameModesPanel", menu );
			GameObject colour = make( "ColourPanel", menu );
			m.m_menus = new GameObject[] { main, modes, colour };
			m.m_continueButton = button( "Continue", main, menu, "onContinueGame" );
			button( "NewGame", main, menu, "onNewGame" );
			button( "Exit", main, menu, "onExit" );
			button( "PlayerVsPlayer", modes, menu, "onPlayerVsPlayer" );
			button( "Easy", modes, menu, "onEasy" );
			button( "Normal", modes, menu, "onNormal" );
			button( "Hard", modes, menu, "onHard" );
			button( "MainMenu", modes, menu, "onMainMenu" );
			button( "PlayWhite", colour, menu, "onPlayWhite" );
			button( "PlayBlack", colour, menu, "onPlayBlack" );
			button( "Back", colour, menu, "onBackToGameModes" );
		}
		else if ( scene == "game" )
		{
			buildGame();
		}
	}

	static void buildGame()
	{
		GameObject game = make( "Game", null );
		cGame g = game.AddComponent<cGame>();
		cLog log = game.AddComponent<cLog>();
		game.AddComponent<cgEngine>();
		game.AddComponent<AudioSource>();

		g.m_board3D = make( "Board", null );
		// The Collider lets "click Board" report the board to the probe.
		g.m_board3D.AddComponent<Collider>();
		g.m_cellPlane = make( "Cell", make( "Cells", g.m_board3D ) );
		g.m_cellPlane.AddComponent<MeshRenderer>();
		g.m_cellPlane.AddComponent<Collider>();
		cUnit unit = add<cUnit>( "Unit", make( "Units", g.m_board3D ) );
		// There are twelve hidden children, one per sprite name, white first and then black, in
		// the same order as the names.
		unit.m_models = new string[] { "WPawn", "WRook", "WKnight", "WBishop", "WQueen", "WKing", "BPawn", "BRook", "BKnight", "BBishop", "BQueen", "BKing" }.Select( n => hidden( make( n, unit.gameObject ) ) ).ToArray();
		// Instantiate copies this whole tree, and m_models is remapped to point at the copy's own
		// children.
		g.m_unitPrefab = unit.gameObject;
		g.m_probe = add<cProbeTrigger>( "Probe", g.m_board3D ).gameObject;
		g.m_cursor3D = make( "Cursor", g.m_board3D );

		GameObject ui = make( "UI", null );
		// Pieces shown on the 2D board print under Board2D. The end window's pieces print under
		// EndBoard.
		g.m_unitPrefab2D = add<UISprite>( "Unit2D", make( "Board2D", ui ) ).gameObject;
		g.m_timeLabel = label( "Time", ui, string.Empty );
		g.m_cpuThinkBar = add<UISlider>( "ThinkBar", make( "ThinkPanel", ui ) );
		g.m_cam = add<Camera>( "Camera", null );
		g.m_cam.gameObject.AddComponent<cCamera>().m_target = g.m_board3D.transform;

		g.m_winPause = make( "PauseWindow", ui );
		button( "Resume", g.m_winPause, game, "onResume" );
		button( "Restart", g.m_winPause, game, "onRestart" );
		button( "MainMenu", g.m_winPause, game, "onMainMenu" );
		hidden( g.m_winPause );

		g.m_winMatchDone = make( "EndWindow", ui );
		cEndGameWindow end = g.m_winMatchDone.AddComponent<cEndGameWindow>();
		// All three headers are named Result and differ only in their text.
		end.m_headers = new GameObject[] { label( "Result", g.m_winMatchDone, "White wins" ).gameObject, label( "Result", g.m_winMatchDone, "Black wins" ).gameObject, label( "Result", g.m_winMatchDone, "Draw" ).gameObject };
		end.m_timeLabel = label( "EndTime", g.m_winMatchDone, string.Empty );
		end.m_prefab2D = add<UISprite>( "EndUnit2D", make( "EndBoard", g.m_winMatchDone ) ).gameObject;
		button( "Continue", g.m_winMatchDone, g.m_winMatchDone, "onContinue" );
		hidden( g.m_winMatchDone );

		g.m_checkMessage = hidden( label( "CheckMessage", ui, "Check!" ).gameObject );
		g.m_checkMessage.AddComponent<cSelfDestroy>();

		button( "Pause", ui, game, "onPause" );
		button( "Undo", ui, game, "onUndo" );
		button( "Flip", ui, game, "onFlipCamera" );
		button( "ScrollUp", ui, game, "onScrollUp" );
		button( "ScrollDown", ui, game, "onScrollDown" );
		log.m_logLabels = Enumerable.Range( 1, 6 ).Select( i => label( "Log" + i, ui, string.Empty ) ).ToArray();
		log.m_logSlider = add<UISlider>( "LogSlider", ui );
		// Every change to the log slider sends its value to Game as onSlider.
		log.m_logSlider.eventReceiver = game;
		log.m_logSlider.functionName = "onSlider";

		// The clips carry only names, which "show" prints for each playing source.
		g.m_moveSnd = new AudioClip() { name = "move" };
		g.m_checkSnd = new AudioClip() { name = "check" };
		g.m_winSnd = new AudioClip() { name = "win" };
		g.m_loseSnd = new AudioClip() { name = "lose" };
	}
}
