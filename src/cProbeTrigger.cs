/*
 * Records the board cell under this probe by parsing the touching collider's name as an integer.
 * Names that aren't numbers are logged and ignored.
 */
using UnityEngine;

public class cProbeTrigger : MonoBehaviour {
    void OnTriggerStay( Collider other )
    {
        try
        {
            cGame.m_activeCell = int.Parse( other.name );
        }
        catch
        {
            Debug.Log( "Error: invalid cell name " + other.name );
        }
    }
}
