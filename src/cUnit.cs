/*
 * A chess piece shown both as a 3D model and as a 2D sprite. setType picks which model is visible
 * and names both objects. moveToSquare starts a linear slide that Update advances for both views
 * at once, while moveToSquareImmediately places them at once. die hides the piece and destroy
 * removes both objects.
 */
using UnityEngine;

public class cUnit : MonoBehaviour
{
    public cgSquareScript m_square = null;
    public cgChessPieceScript.Type m_type = cgChessPieceScript.Type.BlackBishop;

    public bool m_isWhite = false;
    public bool m_isDead = false;
    public GameObject[] m_models;
    public UISprite m_model2D;

    float m_t = 0;
    Vector3 m_startPos;
    Vector3 m_targetPos;
    Vector3 m_startPos2D;
    Vector3 m_targetPos2D;
    bool m_isMove = false;
    public void setType( cgChessPieceScript.Type type )
    {
        m_type = type;
        // The sign of the type decides the colour: positive is white and anything else is black.
        if( type > 0 )
        {
            m_isWhite = true;
        }
        else
        {
            m_isWhite = false;
        }
        // White types map to index type-1 and black types to 5-type, e.g. 1 gives 0 and -1 gives
        // 6. m_models must be ordered to match.
        int index = (int)( type - 1 );
        if( type < 0 )
        {
            index = 5 - ( (int)type );
        }
        // A promoted pawn's model is switched off before the new one is switched on.
        foreach( GameObject model in m_models ) model.SetActive( false );
        m_models[index].SetActive( true );
        if( m_model2D )
        {
            m_model2D.spriteName = getUnitName( m_type );
            m_model2D.gameObject.name = m_model2D.spriteName;
        }
        gameObject.name = getUnitName( m_type );
    }
    public void moveToSquareImmediately( cgSquareScript square )
    {
        m_square = square;
        gameObject.transform.localPosition = m_square.gameObject.transform.localPosition;
        int index = cgGlobal.IndexFromCellName( m_square.uniqueName );
        // Unlike setType, assumes m_model2D is set.
        m_model2D.transform.localPosition = cGame.getCellCenter2D( index );
    }
    public void moveToSquare( cgSquareScript square )
    {
        m_square = square;
        m_isMove = true;
        m_t = 0.0f;
        // Captures the current positions, so a move that starts mid-slide continues from where the
        // piece is.
        m_startPos = gameObject.transform.localPosition;
        m_targetPos = m_square.gameObject.transform.localPosition;
        int index = cgGlobal.IndexFromCellName( m_square.uniqueName );
        m_startPos2D = m_model2D.transform.localPosition;
        m_targetPos2D = cGame.getCellCenter2D( index );
    }
    public void queened()
    {
        // Other piece types are left unchanged.
        if( m_type == cgChessPieceScript.Type.BlackPawn )
        {
            setType( cgChessPieceScript.Type.BlackQueen );
        }
        else if( m_type == cgChessPieceScript.Type.WhitePawn )
        {
            setType( cgChessPieceScript.Type.WhiteQueen );
        }
    }
    void Update()
    {
        if( m_isMove )
        {
            // A speed of 4 makes each move take a quarter second. Clamping to 1 lets the equality
            // check stop the move exactly on the target.
            m_t += Time.deltaTime*4;
            if( m_t > 1 ) m_t = 1;
            gameObject.transform.localPosition = m_startPos + m_t * ( m_targetPos - m_startPos );
            m_model2D.transform.localPosition = m_startPos2D + m_t * ( m_targetPos2D - m_startPos2D );
            if( m_t == 1 ) m_isMove = false;
        }
    }
    public static string getUnitName( cgChessPieceScript.Type type )
    {
        // Any type not matched below falls back to "WPawn".
        string name = "WPawn";
        if( type == cgChessPieceScript.Type.WhiteRook ) name = "WRook";
        else if( type == cgChessPieceScript.Type.WhiteKnight ) name = "WKnight";
        else if( type == cgChessPieceScript.Type.WhiteBishop ) name = "WBishop";
        else if( type == cgChessPieceScript.Type.WhiteQueen ) name = "WQueen";
        else if( type == cgChessPieceScript.Type.WhiteKing ) name = "WKing";
        else if( type == cgChessPieceScript.Type.BlackPawn ) name = "BPawn";
        else if( type == cgChessPieceScript.Type.BlackRook ) name = "BRook";
        else if( type == cgChessPieceScript.Type.BlackKnight ) name = "BKnight";
        else if( type == cgChessPieceScript.Type.BlackBishop ) name = "BBishop";
        else if( type == cgChessPieceScript.Type.BlackQueen ) name = "BQueen";
        else if( type == cgChessPieceScript.Type.BlackKing ) name = "BKing";
        return name;
    }
    public void die()
    {
        // Repeated calls do nothing.
        if( m_isDead) return;
        m_isDead = true;
        gameObject.SetActive( false );
        m_model2D.gameObject.SetActive( false );
    }
    public void destroy()
    {
        // The sprite is a separate object, so it is destroyed explicitly along with the piece.
        Destroy( m_model2D.gameObject );
        Destroy( gameObject );
    }
}
