using UnityEngine;

/**
 * Скрипт поворота камеры вокруг доски
 */
public class cCamera : MonoBehaviour
{
	public  Transform m_target;        // Данная камера будет следить за данным объектом
	private float m_dist = 0.25f;      // Расстояние от объектов до камеры
	private float m_curAngleX = 65;    // Текущий угол по оси X
	private float m_curAngleY = 180;   // Текущий угол по оси Y
	
	private bool  m_lookFromWhite = true;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if ( Input.GetMouseButton(1) || Input.GetMouseButton(2) )
		{
			// Вращение камерой при помощи мыши:
			// Движение по оси Y регулирует наклон
			// Движение по оси X поворачивает камеру
			
			float moveSpeed = 500;
			// Mouse axes are scaled by deltaTime and 500, so drag speed stays frame-rate
			// independent; vertical drag inverts pitch.
			m_curAngleX -= Input.GetAxis( "Mouse Y" ) * Time.deltaTime * moveSpeed;
        	m_curAngleY += Input.GetAxis( "Mouse X" ) * Time.deltaTime * moveSpeed;
		}
		else
		{
			// Или камера вращайется при помощи клавиатуры:
			// Клавиши wasd или курсора регулируют наклон и вращение
			
			float moveSpeed = 50;
			if ( Input.GetKey( KeyCode.A ) || Input.GetKey( KeyCode.LeftArrow ) )
			{
				// Keyboard rotation runs at 50 degrees per second; left/right and up/down are each
				// exclusive per frame.
				m_curAngleY -= Time.deltaTime * moveSpeed;
			}
			else if ( Input.GetKey( KeyCode.D ) || Input.GetKey( KeyCode.RightArrow ) )
			{
				m_curAngleY += Time.deltaTime * moveSpeed;
			}
			
			if ( Input.GetKey( KeyCode.W ) || Input.GetKey( KeyCode.UpArrow ) )
			{
				m_curAngleX += Time.deltaTime * moveSpeed;
			}
			else if ( Input.GetKey( KeyCode.S ) || Input.GetKey( KeyCode.DownArrow ) )
			{
				m_curAngleX -= Time.deltaTime * moveSpeed;
			}
		}
		
		// ограничия наклона
		if ( m_curAngleX > 80 )
		{
			// Pitch is clamped to 10..80 degrees so the camera never goes under the board or
			// straight overhead.
			m_curAngleX = 80;
		}
		else if ( m_curAngleX < 10 )
		{
			m_curAngleX = 10;
		}
		
		// получение кватернеона по углам глобальных координат.
		// кватернион - это комбинация из углов по трём осям координат
		Quaternion quat = Quaternion.Euler( m_curAngleX, m_curAngleY, 0 );
		
		// получение вектора в направлении
		Vector3 dir = quat * Vector3.forward;
		
		// передвигает позицию активного объекта
		transform.position = m_target.position - dir * m_dist;
		
		// Поварачивает камеру на объект
		transform.LookAt( m_target );
	}
	
	/** Разворачивает доску вокруг своей оси */
	public void flipCamera()
	{
		// Flipping only toggles the side flag; resetCamera applies it, so both steps are needed.
		m_lookFromWhite = !m_lookFromWhite;
		resetCamera();
	}
	
	/** Сбрасывает поворот камеры на угол по умолчанию */
	public void resetCamera()
	{
		m_curAngleX = 65;
		if ( m_lookFromWhite )
		{
			// Yaw 180 views from White's side, 0 from Black's; pitch always returns to 65.
			m_curAngleY = 180;
		}
		else
		{
			m_curAngleY = 0;
		}
	}
}
