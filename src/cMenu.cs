/*
 * Switches between menu panels and starts or resumes a game through the shared cGlobal state.
 * Panel 0 is the main menu and panel 1 picks the game mode. Choosing a difficulty opens panel 2,
 * where the side is chosen. Starting a game replaces cGlobal.m_gameData and loads the "game"
 * scene, while continuing loads that scene with the existing data.
 */
using UnityEngine;

public class cMenu : MonoBehaviour
{
    public GameObject[] m_menus;
    public GameObject m_continueButton;

	// Use this for initialization
	void Start ()
    {
        cGlobal.init();
        activateMenu( 0 );
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    void activateMenu( int index )
    {
        // Exactly one panel is active afterward, or none if index is out of range.
        for( int i = 0; i < m_menus.Length; ++i )
        {
            if( i == index )
            {
                m_menus[i].SetActive( true );
            }
            else
            {
                m_menus[i].SetActive( false );
            }
        }
        // Continue is offered only when the stored game already has moves.
        if( index == 0 )
        {
            if( cGlobal.m_gameData.m_moves.Count > 0 )
            {
                m_continueButton.SetActive( true );
            }
            else
            {
                m_continueButton.SetActive( false );
            }
        }
    }
    void setDifficulty( int diff )
    {
        cGlobal.m_difficulty = diff;
        // Out-of-range requests are clamped into 0 to 2.
        if( cGlobal.m_difficulty < 0 ) cGlobal.m_difficulty = 0;
        else if( cGlobal.m_difficulty > 2 ) cGlobal.m_difficulty = 2;
        activateMenu( 2 );
    }
    void startNewGame( bool isWhitePlayHuman, bool isBlackPlayHuman )
    {
        cGlobal.m_gameData = new cGlobal.cGameData();
        cGlobal.m_gameData.m_isPlayerHuman[0] = isWhitePlayHuman;
        cGlobal.m_gameData.m_isPlayerHuman[1] = isBlackPlayHuman;
        // Copies the chosen difficulty into the new game data, so later menu changes don't alter a
        // started game.
        cGlobal.m_gameData.m_difficulty = cGlobal.m_difficulty;
        Application.LoadLevel( "game" );
    }
    void onContinueGame()
    {
        Application.LoadLevel( "game" );
    }
    void onNewGame()
    {
         activateMenu( 1 );
    }
    void onExit()
    {
         Application.Quit();
    }
    void onEasy()
    {
        setDifficulty( 0 );
    }
    void onNormal()
    {
        setDifficulty( 1 );
    }
    void onHard()
    {
        setDifficulty( 2 );
    }
    void onPlayerVsPlayer()
    {
        startNewGame( true, true );
    }
    void onMainMenu()
    {
        activateMenu( 0 );
    }
    void onPlayWhite()
    {
        startNewGame( true, false );
    }

    void onPlayBlack()
    {
        startNewGame( false, true );
    }
    void onBackToGameModes()
    {
        activateMenu( 1 );
    }

}
