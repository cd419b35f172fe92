using UnityEngine;

/**
 * Вызывает скрипт указанного объекта, когда кнопку нажали
 */
public class cButton : MonoBehaviour
{
	public GameObject m_target;
	public string  m_functionName = "onButtonClick";
	public string  m_value        = string.Empty;
	
	void OnClick()
	{
		// SendMessage with DontRequireReceiver means a target lacking m_functionName silently
		// ignores the click.
		m_target.SendMessage( m_functionName, m_value, SendMessageOptions.DontRequireReceiver );
	}
}
