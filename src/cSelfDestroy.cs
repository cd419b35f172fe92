using UnityEngine;

public class cSelfDestroy : MonoBehaviour {
    public float m_lifeTime = 3.0f;
	// Update is called once per frame
	void Update () {
        m_lifeTime -= Time.deltaTime;
        if( m_lifeTime <= 0 )
        {
            // Reset before hiding so a reactivated object gets a full three seconds again.
            m_lifeTime = 3.0f;
            gameObject.SetActive( false );
        }
	}
}
