using UnityEngine;
using System.Collections.Generic;

/**
 * Конечное окно, отображает победителя и скинов
 */
public class cEndGameWindow : MonoBehaviour
{
	public GameObject[] m_headers;
	public UILabel m_timeLabel;
	public GameObject m_prefab2D;
	
	/** Каждый кадр */
	void Update()
	{
		// While this window is up, any move list that reappears is cleared each frame, so the
		// finished game is not resumed from the save.
		if ( cGlobal.m_gameData.m_moves.Count > 0 )
		{
			cGlobal.m_gameData.m_moves = new List<cgSimpleMove>();
		}
	}
	
	/**
	 * Срабатывает при показе конечного экрана. Отображает победителя, игровое время и скинов
	 * bool whiteWin       - выиграли белые
	 * bool blackWin       - выиграли тёмные
	 * float gameTime      - игровое время в секундах
	 * cgBoard board       - текущая абстрактная доска
	 */
	public void show( bool whiteWin, bool blackWin, float gameTime, cgBoard board )
	{
		// All headers are hidden first so only one of win, loss or draw shows; index 0 is White, 1
		// Black, 2 draw.
		foreach ( GameObject ob in m_headers )
		{
			ob.SetActive( false );
		}
		if ( whiteWin )
		{
			Debug.Log( "White Win!" );
			m_headers[0].SetActive ( true );
		}
		else if ( blackWin )
		{
			Debug.Log( "Black Win!" );
			m_headers[1].SetActive ( true );
		}
		else
		{
			Debug.Log( "Draw!" );
			m_headers[2].SetActive ( true );
		}
		
		// Example: 125.7 seconds gives min 2, sec 5, shown as "02:05"; minutes above 99 simply
		// widen.
		int min = (int) (gameTime / 60);
		int sec =(int) (gameTime - min * 60);
		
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
		
		// Every non-empty square gets a 2D sprite placed on a 26-unit grid, mirroring the final
		// position.
		for ( int i = 0; i < board.squares.Count; ++i )
		{
			sbyte type = board.squares[i];
			if ( type == 0 )
			{
				continue;
			}

			GameObject ob = (GameObject)Instantiate( m_prefab2D );
			ob.transform.parent = m_prefab2D.transform.parent;
			ob.transform.localPosition = cGame.getCellCenter2D( i );
			ob.transform.localScale = new Vector3( 26, 26, 1 );
			UISprite sprite = ob.GetComponent<UISprite>();
			sprite.spriteName = cUnit.getUnitName( (cgChessPieceScript.Type) type );
		}
		// The template is hidden after cloning so it does not show as an extra piece.
		m_prefab2D.SetActive( false );
	}
	
	/** Нажали на кнопку выхода в меню */
	private void onContinue()
	{
		Application.LoadLevel( "menu" );
	}
}
