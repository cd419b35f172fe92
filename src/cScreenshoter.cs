/*
 * Pressing H saves a numbered PNG screenshot into the persistent data path. The object survives
 * scene loads, so the numbering keeps counting up.
 */
using UnityEngine;

public class cScreenshoter : MonoBehaviour
{
    int m_index = 0;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void Update()
    {
        if( Input.GetKeyDown( KeyCode.H ) )
        {
            string name = "scr";
            // Pads to two digits below 10, e.g. scr03.png.
            if( m_index < 10 ) name += "0";
            name += m_index + ".png";
            m_index++;
            Application.CaptureScreenshot( Application.persistentDataPath + "/" + name );
        }
    }
}
