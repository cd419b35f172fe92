/*
 * Holds the settings and move list shared by all scenes and keeps them in an XML save file in the
 * persistent data folder. A flag limits init to a single run, which creates two helper GameObjects
 * and calls loadGame. loadGame starts from defaults and copies in whatever the file supplies. If
 * the file cannot be opened or parsed, the defaults are written back with saveGame. Each saved
 * move is one element whose name picks the move subclass and whose attributes hold its fields.
 */
using UnityEngine;
using	System.Xml;
using	System.Xml.Serialization;
using	System.Collections.Generic;
using System.IO;

/**
 * Класс с глобальными данными для всех сцен
 */
public class cGlobal
{
	/// <summary>
	/// Set on the first init call, so later scene loads neither reload the save nor add the helper
	/// objects again.
	/// </summary>
	private static bool m_isInit = false;
	
	public static int m_difficulty = 0;   // Сложность
	
	public class cGameData
	{
		public int m_difficulty;
		public bool[] m_isPlayerHuman;
		public List<cgSimpleMove> m_moves;
		public float m_gameTime;
		
		/** Чей сейчас ход. Необходим при загрузке сохранённой игры */
		public bool m_isWhiteTurn = true;
		
		public cGameData()
		{
			m_isPlayerHuman = new bool[] { true, false };
			m_difficulty = 0;
			m_moves = new List<cgSimpleMove>();
			m_gameTime = 0;
			m_isWhiteTurn = true;
		}
	}
	
	/// <summary>
	/// Starts out with defaults, so scenes can read it before init. loadGame replaces it with a
	/// fresh instance.
	/// </summary>
	public static cGameData m_gameData = new cGameData();
	
	/** Инициализирует игровые данные */
	public static void init()
	{
		if ( m_isInit )
		{
			return;
		}
		
		m_isInit = true;
		
		new GameObject() { name = "QuitListener" }.AddComponent<cQuitListener>();
		new GameObject() { name = "Screenshoter" }.AddComponent<cScreenshoter>();
		
		loadGame();
	}

	
	/** Загружает оффлайн сохранения, применяя сохранение в локальном файле */
	private static void loadGame()
	{
		// Beginning from defaults means any element missing from the file keeps its default value,
		// and moves are never appended to an earlier list.
		m_gameData = new cGameData();
		StreamReader f = null;
		try
		{
			f = new StreamReader( getSaveFileName() );
		}
		catch ( FileNotFoundException )
		{
			// Не удалось загрузить сохранения игры - сохраняем игру с пустыми параметрами
			saveGame();
			return;
		}
		catch ( System.IO.IsolatedStorage.IsolatedStorageException )
		{
			// Same recovery as a missing file: the defaults just created are written to disk.
			saveGame();
			return;
		}
		string xml = string.Empty;
		while ( !f.EndOfStream )
		{
			// ReadLine strips line terminators, so a newline is added back between lines.
			xml += f.ReadLine() + "\n";
		}
		f.Close();
		
		XmlDocument doc = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities named in the file.
		doc.XmlResolver = null;
		try
		{
			doc.LoadXml( xml );
		}
		catch ( XmlException )
		{
			// A truncated or empty save is written anew with the defaults.
			saveGame();
			return;
		}
		
		XmlNodeList nodes = doc.GetElementsByTagName( "data" );
		// Only the direct children of the first data element are read, and element names not
		// matched below are skipped.
		foreach ( XmlNode n in nodes[0].ChildNodes )
		{
			if ( n.NodeType == XmlNodeType.Comment )
			{
				continue;
			}
			
			if ( n.Name == "white" )
			{
				m_gameData.m_isPlayerHuman[0] = bool.Parse( n.InnerText );
				continue;
			}
			
			if ( n.Name == "black" )
			{
				m_gameData.m_isPlayerHuman[1] = bool.Parse( n.InnerText );
				continue;
			}
			
			if ( n.Name == "isWhiteTurn" )
			{
				m_gameData.m_isWhiteTurn = bool.Parse( n.InnerText );
				continue;
			}
			
			if ( n.Name == "gameTime" )
			{
				m_gameData.m_gameTime = float.Parse( n.InnerText );
				continue;
			}
			
			if ( n.Name == "difficulty" )
			{
				m_gameData.m_difficulty = int.Parse( n.InnerText );
				// Clamped to the three levels cGame.Start handles; for example 5 becomes 2 and -1
				// becomes 0.
				if ( m_gameData.m_difficulty < 0 )
				{
					m_gameData.m_difficulty = 0;
				}
				else if ( m_gameData.m_difficulty > 2 )
				{
					m_gameData.m_difficulty = 2;
				}
				continue;
			}
			
			if ( n.Name == "simple_move" || n.Name == "castling_move" || n.Name == "enpassant_move" )
			{
				// The subclass is chosen before any attribute is applied, so parseMoveAttribute
				// can fill subclass-only fields. Attributes that belong to another subclass are
				// ignored.
				cgSimpleMove move = new cgSimpleMove();
				if ( n.Name == "castling_move" )
				{
					move = new cgCastlingMove();
				}
				else if ( n.Name == "enpassant_move" )
				{
					move = new cgEnPassantMove();
				}
				
				for ( int i = 0; i < n.Attributes.Count; ++i )
				{
					parseMoveAttribute( move, n.Attributes[i].Name, n.Attributes[i].InnerText );
				}
				
				m_gameData.m_moves.Add( move );
			}
		}
		
		Debug.Log( "Game loaded" );
	}
	
	/** Сохраняет текущее состояние игры в файл. Сохранения перезаписывается оффлайн игра возобновит
	 * в том состоянии, на котором она была закрыта */
	public static void saveGame()
	{
		StreamWriter f = new StreamWriter( getSaveFileName() );
		f.WriteLine( "<?xml version='1.0' encoding='windows-1251' ?>" );
		f.WriteLine( "<data>" );
		f.WriteLine( "<difficulty>" + m_gameData.m_difficulty + "</difficulty>" );
		f.WriteLine( "<white>" + m_gameData.m_isPlayerHuman[0] + "</white>" );
		f.WriteLine( "<black>" + m_gameData.m_isPlayerHuman[1] + "</black>" );
		f.WriteLine( "<gameTime>" + m_gameData.m_gameTime + "</gameTime>" );
		f.WriteLine( "<isWhiteTurn>" + m_gameData.m_isWhiteTurn + "</isWhiteTurn>" );
		
		// Moves are written in the order played, because cGame.Start replays them in that order to
		// rebuild the position.
		foreach ( cgSimpleMove move in m_gameData.m_moves )
		{
			f.WriteLine( getMoveAsString( move ) );
		}
		
		f.WriteLine( "</data>" );
		f.Close();
		Debug.Log( "Game saved" );
	}
	
	/** Возвращает полный путь к файлу сохранений */
	private static string getSaveFileName()
	{
		return Application.persistentDataPath + "/save.xml";
	}
	
	/** Превращает данный ход в XML-строку */
	public static string getMoveAsString( cgSimpleMove move )
	{
		// Subclass attributes come before the shared ones. For example, an en passant move from 36
		// to 43 with attackingSquare 35 starts as <enpassant_move attackingSquare = '35' from =
		// '36' to = '43'. The parser does not depend on attribute order.
		string s = "<simple_move";
		
		if ( move is cgCastlingMove )
		{
			s = "<castling_move";
			s += " secondFrom = '" + (move as cgCastlingMove).secondFrom + "'";
			s += " secondTo = '" + (move as cgCastlingMove).secondTo + "'";
		}
		else if ( move is cgEnPassantMove )
		{
			s = "<enpassant_move";
			s += " attackingSquare = '" + (move as cgEnPassantMove).attackingSquare + "'";
		}
		
		s += " from = '" + move.from + "'";
		s += " to = '" + move.to + "'";
		s += " capturedType = '" + move.capturedType + "'";
		s += " positionalVal = '" + move.positionalVal + "'";
		s += " val = '" + move.val + "'";
		s += " queened = '" + move.queened + "'";
		
		s += " />";
		return s;
	}
	
	/** Выдергивает аттрибуты в XML-строчке хода для дальнейшего применения в игре */
	private static void parseMoveAttribute( cgSimpleMove move, string nm, string content )
	{
		if ( nm == "secondFrom" )
		{
			if ( move is cgCastlingMove )
			{
				(move as cgCastlingMove).secondFrom = (byte) int.Parse( content );
			}
		}
		else if ( nm == "secondTo" )
		{
			if ( move is cgCastlingMove )
			{
				(move as cgCastlingMove).secondTo = (byte) int.Parse( content );
			}
		}
		else if ( nm == "attackingSquare" )
		{
			if ( move is cgEnPassantMove )
			{
				(move as cgEnPassantMove).attackingSquare = (byte) int.Parse( content );
			}
		}
		else if ( nm == "from" )
		{
			// The unchecked byte cast keeps only the low eight bits of the parsed number, so 260
			// would become 4.
			move.from = (byte) int.Parse( content );
		}
		else if ( nm == "to" )
		{
			move.to = (byte) int.Parse( content );
		}
		else if ( nm == "capturedType" )
		{
			// Parsed as int and then narrowed to sbyte, so negative values written by
			// getMoveAsString round-trip.
			move.capturedType = (sbyte) int.Parse( content );
		}
		else if ( nm == "positionalVal" )
		{
			move.positionalVal = (sbyte) int.Parse( content );
		}
		else if ( nm == "val" )
		{
			move.val = int.Parse( content );
		}
		else if ( nm == "queened" )
		{
			move.queened = bool.Parse( content );
		}
	}
}
