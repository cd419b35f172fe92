using UnityEngine;
using System.Collections.Generic;

/**
 * Скрипт основного интерфейса игры, запускает шахматный движок и проигрывает сообщения на экран
 */
public class cGame : MonoBehaviour 
{
	/** Визульаное представление головоломки */
	public GameObject    m_board3D;
	public GameObject    m_probe;
	public GameObject    m_cellPlane;
	public GameObject    m_cursor3D;
	
	public GameObject    m_unitPrefab;
	public GameObject    m_unitPrefab2D;
	public UILabel   m_timeLabel;
	public UISlider  m_cpuThinkBar;
	public Camera        m_cam;
	public GameObject    m_winPause;
	
	public GameObject    m_winMatchDone;
	
	public GameObject    m_checkMessage;
	
	public  AudioClip m_moveSnd;
	public  AudioClip m_checkSnd;
	public  AudioClip m_winSnd;
	public  AudioClip m_loseSnd;
	
	private GameObject[] m_cells = new GameObject[64];
	private List<cUnit> m_units;
	private cUnit       m_selectedUnit;         // Выбранная фигура
	private bool[]      m_isPlayerHuman;
	private bool        m_isCPUTurnMade;
	
	public static float m_cpuThinkProgress;     // Сколько процентов ушло на расчёт хода (0 - 1)
	public static int m_activeCell = -1;
	
	private cgBoard m_abstractBoard;  // Абстрактная доска
	
	private cgEngine m_engine;          // Не пустая, если скрипт вызывает шахматный движок 
	private int    m_numTurnsMade;
	private bool   m_isWhiteTurn = true;
	private float  m_gameTime;
	private cCamera m_camScript;
	private cLog   m_log;
	
	private bool m_isGameDone = false;
	
	private float m_waitAfterMove = 0;
	
	/** Вызывается при загрузке уровня. Инициализирует переменные */
	void Start() 
	{
		cGlobal.init();
		
		m_isGameDone = false;
	
		m_log = GetComponent<cLog>();
		m_log.clearLog();
		
		m_abstractBoard = new cgBoard();
		
		m_engine = GetComponent<cgEngine>();
		m_numTurnsMade = 0;
		m_isWhiteTurn  = true;
		
		// Difficulty 0 is easy, 1 normal, anything else hard; the loader clamps it to 0..2.
		if ( cGlobal.m_gameData.m_difficulty == 0 )
		{
			m_engine.SearchDepthWeak = 3;
			m_engine.SearchDepthStrong = 4;
			Debug.Log( "Easy mode activated!" );
		}
		else if ( cGlobal.m_gameData.m_difficulty == 1 )
		{
			m_engine.SearchDepthWeak = 4;
			m_engine.SearchDepthStrong = 4;
			Debug.Log( "Normal mode activated!" );
		}
		else
		{
			m_engine.SearchDepthWeak = 4;
			m_engine.SearchDepthStrong = 5;
			Debug.Log( "Hard mode activated!" );
		}
		
		// Copied so undo and turn checks use the settings from when this scene started.
		m_isPlayerHuman = new bool[] { cGlobal.m_gameData.m_isPlayerHuman[0], cGlobal.m_gameData.m_isPlayerHuman[1] };
		
		m_isCPUTurnMade = false;
		
		m_camScript = m_cam.GetComponent<cCamera>();
		
		// Only a human Black against a computer White flips the view; two humans keep White's
		// view.
		if ( m_isPlayerHuman[1] && !m_isPlayerHuman[0] )
		{
			// Чёрный = реал, небелый = cpu
			// На экране:  белые cpu сверху,  черные-реал снизу
			// Камера разворачивается
			m_camScript.flipCamera();
		}
		
		m_gameTime = 0;
		
		// A non-empty saved move list means a game to resume: replaying each move rebuilds board
		// and log before units are placed.
		if ( cGlobal.m_gameData.m_moves.Count > 0 )
		{
			m_gameTime = cGlobal.m_gameData.m_gameTime;
			m_isWhiteTurn = cGlobal.m_gameData.m_isWhiteTurn;
			
			foreach ( cgSimpleMove move in cGlobal.m_gameData.m_moves )
			{
				m_abstractBoard.move( move );
				m_log.updateLog( move );
			}
		}
		
		// Cells must exist before placeUnits, since placing a unit reads m_cells.
		createCells();
		placeUnits();
		
		m_waitAfterMove = 0;
		
		m_cpuThinkBar.transform.parent.gameObject.SetActive( false );
	}

	/** Каждый кадр. Вызывает ИИ, если пришёл его ход*/
	void Update() 
	{
		if ( m_isGameDone )
		{
			return;
		}
		
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			onPause();
		}
		
		// While paused, the clock, AI and input all stop.
		if ( m_winPause.active )
		{
			return;
		}
		
		// After each move input is ignored for 0.3 seconds, letting the move animate and sound
		// play.
		m_waitAfterMove -= Time.deltaTime;
		
		if ( m_waitAfterMove > 0 )
		{
			return;
		}
		
		// Keys 1, 2 and 3 end the game at once as White win, Black win or draw.
		if ( Input.GetKeyDown( KeyCode.Alpha1 ) )
		{
			gameOver( true, false );
		}
		else if ( Input.GetKeyDown( KeyCode.Alpha2 ) )
		{
			gameOver( false, true );
		}
		else if ( Input.GetKeyDown( KeyCode.Alpha3 ) )
		{
			gameOver( false, false );
		}
		
		// Отображает игровое время
		m_gameTime += Time.deltaTime;
		// Time is mirrored into global data every frame so a save holds the current clock.
		cGlobal.m_gameData.m_gameTime = m_gameTime;
		int min = (int) (m_gameTime / 60);
		int sec =(int) (m_gameTime - min * 60);
		
		if ( min < 10 )
		{
			m_timeLabel.text = "0"+min;
		}
		else
		{
			m_timeLabel.text = string.Empty + min;
		}
		
		m_timeLabel.text += ":";
		
		if ( sec < 10 )
		{
			m_timeLabel.text += "0"+sec;
		}
		else
		{
			m_timeLabel.text += string.Empty + sec;
		}
		
		int playerIndex = 1;
		if ( m_isWhiteTurn )
		{
			playerIndex = 0;
		}
		
		// Index 0 is White, 1 Black; a false entry means the computer plays that side.
		if ( !m_isPlayerHuman[playerIndex] )
		{
			// Была выбрана однопользовательская игра, и сейчас ход ИИ
			// Отображается индикатор, сколько режим думает над ходом (в процентах)
			m_cpuThinkBar.sliderValue = m_cpuThinkProgress;
			m_cursor3D.SetActive( false );
			
			// The flag stops MakeMove starting again every frame while the engine thinks; the
			// callback clears it.
			if ( !m_isCPUTurnMade )
			{
				// Если ход ИИ ещё не был сделан, то 
				m_engine.MakeMove( m_abstractBoard, m_isWhiteTurn, _engineCallback );
				m_isCPUTurnMade = true;
				m_cpuThinkBar.transform.parent.gameObject.SetActive( true );
			}
		}
		else
		{
			// Был выбран многопользовательский режим,
			// или сейчас ход реального человека
			m_cpuThinkBar.transform.parent.gameObject.SetActive( false );
			m_cpuThinkBar.sliderValue = 0;
			// m_activeCell is -1 when no cell is under the mouse; clicks only count on a cell.
			if ( m_activeCell >= 0 )
			{
				m_cursor3D.SetActive( true );
				m_cursor3D.transform.position = m_cells[m_activeCell].transform.position;
				
				if ( Input.GetMouseButtonDown(0) )
				{
					onClickOnBoard();
				}
			}
			
			Ray ray = m_cam.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit;
			// The probe follows the board hit point just above its surface; missing the board
			// clears the hover cell.
			if ( Physics.Raycast( ray, out hit, 1000 ) )
			{
				Vector3 v = m_board3D.transform.InverseTransformPoint( hit.point );
				v.y = 0.001f;
				m_probe.transform.localPosition = v;
			}
			else
			{
				if ( m_activeCell >= 0 )
				{
					m_cursor3D.SetActive( false );
					m_activeCell = -1;
				}
			}
		}
	}
	
	/** Получает центр клетки в трёхмерных координатах */
	private Vector3 getCellCenter( int index )
	{
		// 3D-sizes of cell
		float cellSizeX = 0.027796434f;
		// Cells are not quite square; index 0 sits at the positive x edge and x falls as the file
		// grows. Example: index 9 is x 1, y 1.
		float cellSizeY = 0.027880069f;
		
		int y = index / 8;
		int x = index - 8 * y;
		
		return new Vector3( 0.09733547f - x * cellSizeX, 0, -0.09792194f + y * cellSizeY );
	}
	
	/** Получает центр клетки в двухмерных координатах */
	public static Vector2 getCellCenter2D( int index )
	{
		int y = index / 8;
		int x = index - 8 * y;
		
		// 2D layout: 26 units per cell, rows going downward; index 10 maps to (52, -26).
		return new Vector2( x * 26, -y * 26 );
	}
	
	/** Создаёт клетки на доске */
	private void createCells()
	{
		for ( int i = 0; i < m_cells.Length; ++i )
		{
			GameObject ob = (GameObject) Instantiate( m_cellPlane );
			// Clones go to the template's grandparent, so hiding the template later leaves them
			// visible.
			ob.transform.parent = m_cellPlane.transform.parent.parent;
			
			Vector3 center = getCellCenter( i );
			center.y = 0.0001f;	// Под фигурками
			ob.transform.localPosition = center;
			
			// Клетки подсвечиваются только при выборе фигуры,
			// по этому пока отключаю их
			ob.GetComponent<MeshRenderer>().enabled = false;
			
			cgSquareScript script = ob.AddComponent<cgSquareScript>();
			// The cell's uniqueName is the square name; all unit and move lookups compare against
			// it.
			script.uniqueName = cgGlobal.PosToString( i );
			ob.name = string.Empty + i;
			m_cells[i] = ob;
		}
		
		m_cellPlane.SetActive( false );
	}
	
	/** Размещает фигуры на шахматной доске */
	private void placeUnits()
	{
		// Old units are destroyed before rebuilding, so undo can redraw the whole board from the
		// abstract position.
		if ( m_units != null )
		{
			while ( m_units.Count > 0 )
			{
				m_units[0].destroy();
				m_units.RemoveAt( 0 );
			}
		}
		
		m_units = new List<cUnit>();
		
		for ( int i = 0; i < m_abstractBoard.squares.Count; ++i )
		{
			sbyte type = m_abstractBoard.squares[i];
			if ( type == 0 )
			{
				continue;
			}

			// Each piece is looked up by square name and converted back to an index in
			// placeUnitAt.
			m_units.Add( placeUnitAt( (cgChessPieceScript.Type) type, cgGlobal.SquareNames[i] ) );
		}
		
		m_unitPrefab2D.SetActive( false );
	}

	/** Ставит фигуру на указанное поле */
	private cUnit placeUnitAt( cgChessPieceScript.Type type, string cellName )
	{
		int index = cgGlobal.IndexFromCellName( cellName );
		
		GameObject ob = (GameObject)Instantiate( m_unitPrefab );
		ob.transform.parent = m_unitPrefab.transform.parent.parent;
		GameObject ob2D = (GameObject)Instantiate( m_unitPrefab2D );
		ob2D.SetActive( true );
		ob2D.transform.parent = m_unitPrefab2D.transform.parent;
		ob2D.transform.localScale = new Vector3( 26, 26, 1 );
		
		cUnit unit = ob.GetComponent<cUnit>();
		unit.m_model2D = ob2D.GetComponent<UISprite>();
		unit.setType    ( type );
		unit.moveToSquareImmediately( m_cells[index].GetComponent<cgSquareScript>() );
		
		return unit;
	}
	
	/** Юзер щёлкнул по доске. В зависимости от того, есть ли у юзера выделенная фигура,
	 * выделяет фигуру или перемещает выделенную фигуру в указанную клетку */
	private void onClickOnBoard()
	{
		removeHighlightedCells();
		
		// A click either selects a piece or, with one selected, tries a move; highlights are
		// cleared first either way.
		cgSquareScript square = m_cells[m_activeCell].GetComponent<cgSquareScript>();
		cUnit unit = getUnitOnCell( square.uniqueName );
		
		if ( m_selectedUnit == null )
		{
			// Если юзер ещё не выделил какую-либо фигуру
			// + Если данный клик попал на фигуру, то выделяем её
			// + Если данный клик попал на пустую клетку, то ничего не делаем
			if ( unit )
			{
				onSelectUnit( unit );
			}
		}
		else
		{
			// Если юзер уже выделил фигуру, то возможны следующие варианты развития событий
			// + Если данный клик попал на клетку, в которую можно переместить выделенную
			// фигуру, перемещаем её и передаём ончередь сопернику
			// + Если данный клик на данную клетку переместить фигуру нельзя, то
			// выделяем новую фигуру (если клик был на пустую клетку, то выделение
			// снимается)
			
			cgSimpleMove recommendedMove = null;
			List<cgSimpleMove> moves = m_abstractBoard.findStrictLegalMoves( m_abstractBoard.whiteTurnToMove );
			foreach ( cgSimpleMove move in moves )
			{
				// Only strictly legal moves for the side to move match; if several share from and
				// to, the last one found is used.
				if ( m_selectedUnit.m_square.uniqueName == cgGlobal.SquareNames[move.from] && square.uniqueName == cgGlobal.SquareNames[move.to] )
				{
					recommendedMove = move;
				}
			}
			
			// Selection is dropped before moving so a failed target can reselect another piece in
			// one click.
			m_selectedUnit = null;
			if ( recommendedMove != null )
			{
				_makeMove( recommendedMove );
			}
			else if ( unit != null )
			{
				onSelectUnit( unit );
			}
		}
	}
	
	/** Выделяет указанную фигуру и выделет клетки, в которую можно переместить указанную фигуру */
	private void onSelectUnit( cUnit u )
	{
		m_selectedUnit = u;
		
		List<cgSimpleMove> moves = m_abstractBoard.findStrictLegalMoves( m_abstractBoard.whiteTurnToMove );
		foreach ( cgSimpleMove move in moves )
		{
			if ( cgGlobal.SquareNames[move.from] == u.m_square.uniqueName )
			{
				// Target cells of the selected piece are lit, plus its own cell.
				getCellByName( cgGlobal.SquareNames[move.to] ).GetComponent<MeshRenderer>().enabled = true;
			}
		}
		
		getCellByName( u.m_square.uniqueName ).GetComponent<MeshRenderer>().enabled = true;
	}
	
	/** Скрывет выделенные в данный момент клетки, в которую можно переместить выделенную фигуру */
	private void removeHighlightedCells()
	{
		foreach ( GameObject ob in m_cells )
		{
			ob.GetComponent<MeshRenderer>().enabled = false;
		}
	}
	
	/** Срабатывает, когда ИИ сделал ход */
	private void _engineCallback( cgSimpleMove move )
	{
		string log = m_engine.Moves.Count + " moves found. ";
		
		cgSimpleMove recommendedMove = move;
		
		// With at least three candidates the AI picks the first or second at random (max is
		// exclusive), so play varies.
		if ( m_engine.Moves.Count >= 3 )
		{
			// Выбираем лучший или почти лучший ход для ИИ
			int selectIndex = Random.Range( 0, 2 );
			recommendedMove = m_engine.Moves[ selectIndex ];
			log += "Select move with index: " + selectIndex;
		}
		
		Debug.Log( log );
		
		// An illegal engine choice is removed and the first remaining one retried; if none remain,
		// game end is checked.
		if ( m_abstractBoard.verifyLegality( recommendedMove ) )
		{
			_makeMove( recommendedMove );
			m_isCPUTurnMade = false;
		}
		else
		{
			m_engine.Moves.Remove( recommendedMove );
			if ( m_engine.Moves.Count > 0 )
			{
				_engineCallback( m_engine.Moves[0] );
			}
			else
			{
				_checkGameOver();
			}
		}
	}
	
	/** Делает ход и проверяет, конец ли игры */
	private void _makeMove( cgSimpleMove move )
	{
		m_numTurnsMade++;	
		
		// The abstract board moves first; visual units then follow by square name.
		m_abstractBoard.move( move );
		
		// A unit on the target square is captured before the mover arrives, so getUnitOnCell finds
		// the right one.
		if ( getUnitOnCell(cgGlobal.SquareNames[move.to]) != null )
		{
			makeUnitDead( getUnitOnCell(cgGlobal.SquareNames[move.to]) );
		}

		cUnit u = getUnitOnCell(cgGlobal.SquareNames[move.from]);
		if ( u == null )
		{
			Debug.Log( "Error: Can't find any unit on cell "+cgGlobal.SquareNames[move.from] );
		}
		cgSquareScript cell = getCellByName(cgGlobal.SquareNames[move.to]);
		if ( u )
		{
			u.moveToSquare( cell );
		}
		
		// Promotion uses u, which the error log above shows may be null.
		if ( move.queened )
		{
			u.queened();
		}
		
		// Castling's second piece and the en passant victim, off the target square, are handled
		// separately.
		if ( move is cgCastlingMove )
		{
			// Если ход является рокировкой, то дополнительно перемещаем ладью
			cUnit rook = getUnitOnCell( cgGlobal.SquareNames[ (move as cgCastlingMove).secondFrom ] );
			if ( rook )
			{
				rook.moveToSquare( getCellByName(cgGlobal.SquareNames[(move as cgCastlingMove).secondTo])  );
			}
		}
		else if ( move is cgEnPassantMove )
		{
			// Если ход является взятием на проходе, убираем взятую фигуру с доски
			cUnit pawn = getUnitOnCell( cgGlobal.SquareNames[ (move as cgEnPassantMove).attackingSquare ] );
			makeUnitDead( pawn );
		}
		
		// После хода сменился игрок, и abstractBoard.whiteTurnToMove
		// возвращает значение для нового игрока 
		m_isWhiteTurn = m_abstractBoard.whiteTurnToMove;
		cGlobal.m_gameData.m_isWhiteTurn = m_isWhiteTurn;
		
		playSound( m_moveSnd );
		
		// The move is saved before the game-over check; gameOver clears the list, so a finished
		// game does not resume.
		cGlobal.m_gameData.m_moves.Add( move );
		_checkGameOver();
		m_log.updateLog( move );
		
		m_cpuThinkProgress = 0;
		
		m_waitAfterMove = 0.3f;
	}
	

	/** Проверяет, осталось ли ещё что-либо группе игроков, чей ходил был последним */
	private void _checkGameOver()
	{
		// isChecked uses the side now to move, the one that may be mated.
		bool isCheck = m_abstractBoard.isChecked( m_isWhiteTurn );
		
		List<cgSimpleMove> legalMoveList = m_abstractBoard.findLegalMoves( m_abstractBoard.whiteTurnToMove );
		// Iterating backward lets RemoveAt drop moves verifyLegality rejects without skipping any.
		for ( int i = legalMoveList.Count; i > 0; --i )
		{
			if ( !m_abstractBoard.verifyLegality( legalMoveList[i-1] ) )
			{
				legalMoveList.RemoveAt( i - 1 );
			}
		}
		
		if ( legalMoveList.Count == 0 && isCheck )
		{
			// Шах и мат. 
			gameOver( !m_isWhiteTurn, m_isWhiteTurn );
			
			// In human-vs-human mate always plays the win sound; else the win sound only when the
			// mated side is the computer.
			if ( m_isPlayerHuman[0] && m_isPlayerHuman[1] )
			{
				playSound( m_winSnd );
			}
			else if ( (m_isPlayerHuman[1] && m_isWhiteTurn) || (m_isPlayerHuman[0] && !m_isWhiteTurn) )
			{
				playSound( m_winSnd );
			}
			else
			{
				playSound( m_loseSnd );
			}
		}
		else if ( isCheck )
		{
			// Шах
			if ( (m_isPlayerHuman[0] && m_isWhiteTurn) || (m_isPlayerHuman[1] && !m_isWhiteTurn) )
			{
				playSound( m_checkSnd );
				m_checkMessage.SetActive( true );
				Debug.Log( "CHECK!!!" );
			}
		}
		else if ( legalMoveList.Count == 0 && !isCheck )
		{
			// Пат
			gameOver( false, false );
			playSound( m_loseSnd );
		}
	}
	
	
	/// <summary>
	/// Dead units and units with no square are skipped; returns null when the square is empty.
	/// </summary>
	private cUnit getUnitOnCell( string nm )
	{
		// Возвращает фигуру, если одна стоит на данной клетке (по индексной строке clickedCell)
		foreach ( cUnit u in m_units )
		{
			if ( !u.m_isDead && u.m_square != null && u.m_square.uniqueName == nm )
			{
				return u;
			}
		}
		
		return null;
	}
	
	private cgSquareScript getCellByName( string nm )
	{
		for ( int i = 0; i < m_cells.Length; ++i )
		{
			cgSquareScript script = m_cells[i].GetComponent<cgSquareScript>();
			if ( script.uniqueName == nm )
			{
				return script;
			}
		}
		
		Debug.Log( "ERROR: getCellByName  can't find cell with name '" + nm + "'!" );
		
		return null;
	}
	
	/** Убирает фигуру с экрана */
	private void makeUnitDead( cUnit unit )
	{
		unit.die();
	}
	
	/** Воспроизводит указанный звук */
	private void playSound( AudioClip clip )
	{
		AudioSource src = GetComponent<AudioSource>();
		src.clip = clip;
		src.Play();
	}
	
	
	/** Срабатывает, когда ставится мат или пат. Отображает окно победы, если это нужно */
	private void gameOver( bool whiteWin, bool blackWin )
	{
		// Saved moves are cleared so a finished game is not resumed at next launch.
		cGlobal.m_gameData.m_moves = new List<cgSimpleMove>();
		
		m_isGameDone = true;
		
		m_cpuThinkBar.transform.parent.gameObject.SetActive( false );
		
		m_winMatchDone.SetActive( true );
		m_winMatchDone.GetComponent<cEndGameWindow>().show( whiteWin, blackWin, m_gameTime, m_abstractBoard );
	}
	
	/** Переворачивает камеру, показывает комнанду с другой стороны */
	private void onFlipCamera()
	{
		m_camScript.flipCamera();
	}
	
	private void onPause()
	{
		m_winPause.SetActive( !m_winPause.active );
	}
	
	private void onResume()
	{
		onPause();
	}
	
	private void onRestart()
	{
		Debug.Log( "Game Restarted" );
		cGlobal.m_gameData.m_moves = new List<cgSimpleMove>();
		cGlobal.m_gameData.m_gameTime = 0;
		Application.LoadLevel( "game" );
	}
	
	private void onMainMenu()
	{
		Application.LoadLevel( "menu" );
	}
	
	private void onUndo()
	{
		// Two humans undo one move; against the computer two, returning the turn to the human.
		if ( m_isPlayerHuman[0] && m_isPlayerHuman[1] )
		{
			// Если два человека играют, то отозвать можно только один ход
			m_abstractBoard.revert();
		}
		else
		{
			// Если есть ИИ, отзываем два хода, так как ИИ нужно не только отозвать сделанный ход,
			// но и свой следующий
			m_abstractBoard.revert(); // ИИ
			m_abstractBoard.revert(); // Человек
		}
		
		m_isWhiteTurn = m_abstractBoard.whiteTurnToMove;
		cGlobal.m_gameData.m_isWhiteTurn = m_isWhiteTurn;
		
		// The whole view, log and saved move list are rebuilt from the reverted board instead of
		// patching units.
		placeUnits();
		
		m_log.clearLog();
		
		cGlobal.m_gameData.m_moves = new List<cgSimpleMove>();
		
		foreach ( cgSimpleMove move in m_abstractBoard.moves )
		{
			m_log.updateLog( move );
			cGlobal.m_gameData.m_moves.Add( move );
		}
	}
}
