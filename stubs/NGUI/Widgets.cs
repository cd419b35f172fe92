// Small replacement of the three NGUI widgets the game uses (not NGUI's code).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float m_value;

	// Setting the value, from code or by the player, sends it to the receiver.
	public float sliderValue
	{
		get { return m_value; }
		set
		{
			m_value = value;
			if ( eventReceiver != null )
			{
				eventReceiver.SendMessage( functionName, value, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
