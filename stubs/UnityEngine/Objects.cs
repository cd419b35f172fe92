// Stand-in for the Unity engine (not Unity's code): scene objects, components and their messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal virtual bool isDestroyed
		{
			get { return false; }
		}

		public static implicit operator bool( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.isDestroyed;
		}

		/// <summary>
		/// This differs from Unity in four ways. Only a GameObject is accepted, since anything else
		/// fails the cast. The clone keeps the original's name without "(Clone)". Its components
		/// get no Awake. All fields are copied, private ones too, whether serialized or not.
		/// </summary>
		public static Object Instantiate( Object original )
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = ( (GameObject)original ).cloneTree( null, map );
			foreach ( KeyValuePair<Object, Object> pair in map )
			{
				// A component's own fields are copied; references into the hierarchy point at the clones.
				for ( Type t = pair.Key.GetType(); !( pair.Key is GameObject || pair.Key is Transform ) && t != typeof( Component ) && t != typeof( MonoBehaviour ); t = t.BaseType )
				{
					foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						f.SetValue( pair.Value, remap( f.GetValue( pair.Key ), map ) );
					}
				}
			}
			return clone;
		}

		static object remap( object value, Dictionary<Object, Object> map )
		{
			Object[] array = value as Object[];
			if ( array != null )
			{
				array = (Object[])array.Clone();
				for ( int i = 0; i < array.Length; ++i )
				{
					array[i] = (Object)remap( array[i], map );
				}
				return array;
			}
			Object clone;
			if ( value is Object && map.TryGetValue( (Object)value, out clone ) )
			{
				return clone;
			}
			return value;
		}

		/// <summary>
		/// The GameObject and its children are removed at once, and any other object is ignored.
		/// Unity also destroys components and waits until the end of the frame.
		/// </summary>
		public static void Destroy( Object o )
		{
			if ( o is GameObject )
			{
				( (GameObject)o ).destroy();
			}
		}

		public static void DontDestroyOnLoad( Object o )
		{
			GameObject ob = o as GameObject ?? ( (Component)o ).gameObject;
			ob.m_keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach ( GameObject ob in GameObject.s_all )
			{
				if ( ob.activeInHierarchy )
				{
					found.AddRange( ob.m_components.FindAll( c => c is T ).ConvertAll( c => (T)c ) );
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> s_all = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		internal bool m_keep;
		bool m_active = true;
		bool m_destroyed;
		Transform m_transform;

		public GameObject()
		{
			m_transform = AddComponent<Transform>();
			s_all.Add( this );
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool active
		{
			get { return m_active; }
			set { m_active = value; }
		}

		public bool activeInHierarchy
		{
			get { return m_active && ( m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy ); }
		}

		internal override bool isDestroyed
		{
			get { return m_destroyed; }
		}

		public void SetActive( bool value )
		{
			m_active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.m_gameObject = this;
			m_components.Add( c );
			c.message( "Awake", null );
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_components.Find( c => c is T );
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			foreach ( Component c in m_components.ToArray() )
			{
				c.message( methodName, value );
			}
		}

		public static GameObject Find( string name )
		{
			return s_all.Find( ob => ob.name == name && ob.activeInHierarchy );
		}

		internal GameObject cloneTree( Transform parent, Dictionary<Object, Object> map )
		{
			GameObject clone = new GameObject() { name = name, m_active = m_active };
			map[this] = clone;
			map[transform] = clone.transform;
			clone.transform.parent = parent;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			foreach ( Component c in m_components )
			{
				if ( !( c is Transform ) )
				{
					Component copy = (Component)Activator.CreateInstance( c.GetType() );
					copy.m_gameObject = clone;
					clone.m_components.Add( copy );
					map[c] = copy;
				}
			}
			foreach ( Transform child in transform.m_children.ToArray() )
			{
				child.gameObject.cloneTree( clone.transform, map );
			}
			return clone;
		}

		internal void destroy()
		{
			if ( m_destroyed )
			{
				return;
			}
			m_destroyed = true;
			s_all.Remove( this );
			foreach ( Transform child in transform.m_children.ToArray() )
			{
				child.gameObject.destroy();
			}
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		internal override bool isDestroyed
		{
			get { return m_gameObject.isDestroyed; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		// Calls a MonoBehaviour's method of that name, public or not, with the value where it takes one.
		internal void message( string methodName, object value )
		{
			string key = GetType().FullName + "." + methodName;
			MethodInfo m;
			if ( !s_methods.TryGetValue( key, out m ) )
			{
				m = this is MonoBehaviour ? GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ) : null;
				s_methods[key] = m;
			}
			if ( m != null )
			{
				m.Invoke( this, m.GetParameters().Length == 1 ? new object[] { value } : null );
			}
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
	}

	public class Transform : Component
	{
		internal List<Transform> m_children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3( 1, 1, 1 );
		public Vector3 forward = Vector3.forward;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if ( m_parent != null )
				{
					m_parent.m_children.Remove( this );
				}
				m_parent = value;
				if ( value != null )
				{
					value.m_children.Add( this );
				}
			}
		}

		public Vector3 position
		{
			// Only the parents' positions are added, so unlike Unity, parent rotation and scale
			// have no effect here. The same holds for InverseTransformPoint.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Vector3 InverseTransformPoint( Vector3 point )
		{
			return point - position;
		}

		public void LookAt( Transform target )
		{
			forward = ( target.position - position ).normalized;
		}
	}

	public class Camera : Behaviour
	{
		public Ray ScreenPointToRay( Vector3 point )
		{
			// The screen point is ignored, and the ray follows the camera's forward. Unity casts
			// the ray through that point instead.
			return new Ray( transform.position, transform.forward );
		}
	}

	public class Collider : Component
	{
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
	}

	public class AudioClip : Object
	{
	}

	// There is no sound device: Play only marks the clip as playing.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}
}
