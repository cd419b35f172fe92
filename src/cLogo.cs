using UnityEngine;

public class cLogo : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        cGlobal.init();
	}
    float m_time = 0;
	// Update is called once per frame
	void Update ()
    {
        m_time += Time.deltaTime;
        // The splash stays for three seconds before the menu scene loads.
        if( m_time > 3.0f )
        {
            Application.LoadLevel( "menu" );
        }
	}
}
