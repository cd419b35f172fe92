// Stand-in for the Unity engine (not Unity's code): time, input, log, level loading and the frame the host runs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Escape, Alpha1, Alpha2, Alpha3, A, D, H, S, W, LeftArrow, RightArrow, UpArrow, DownArrow
	}

	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}

	public static class Time
	{
		/// <summary>
		/// A writable field here, set by Frame each frame, unlike Unity, where deltaTime is
		/// read-only.
		/// </summary>
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			// Writes to the console, where Unity writes to its own log.
			Console.WriteLine( message );
		}
	}

	// The host sets this state; keys and buttons going down and the axes last one frame.
	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool[] mouseButtons = new bool[3];
		public static bool[] mouseButtonsDown = new bool[3];
		public static float mouseX, mouseY;
		public static Vector3 mousePosition;

		public static bool GetKey( KeyCode key )
		{
			return keys.Contains( key );
		}

		public static bool GetKeyDown( KeyCode key )
		{
			return keysDown.Contains( key );
		}

		public static bool GetMouseButton( int button )
		{
			return mouseButtons[button];
		}

		public static bool GetMouseButtonDown( int button )
		{
			return mouseButtonsDown[button];
		}

		public static float GetAxis( string axisName )
		{
			// Any other axis name gives 0 here, whereas Unity throws for an axis not set up in its
			// input manager.
			return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
		}
	}

	public static class Application
	{
		public static string persistentDataPath;
		public static string loadedLevelName;
		public static bool quitRequested;
		internal static string s_pendingLevel;

		public static void LoadLevel( string name )
		{
			s_pendingLevel = name;
		}

		public static void Quit()
		{
			quitRequested = true;
		}

		// There is no renderer: the screenshot is an empty placeholder file.
		public static void CaptureScreenshot( string path )
		{
			File.WriteAllBytes( path, new byte[0] );
		}
	}

	public static class PlayerLoop
	{
		public static Action<string> buildScene;

		// Destroys every object that DontDestroyOnLoad doesn't keep, then the host builds the scene.
		public static void LoadScene( string name )
		{
			foreach ( GameObject ob in GameObject.s_all.ToArray() )
			{
				if ( ob.transform.parent == null && !ob.m_keep )
				{
					ob.destroy();
				}
			}
			Application.loadedLevelName = name;
			buildScene( name );
		}

		public static void Frame( float deltaTime )
		{
			Time.deltaTime = deltaTime;
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
			foreach ( MonoBehaviour b in behaviours )
			{
				if ( !b.m_started && b && b.gameObject.activeInHierarchy )
				{
					b.m_started = true;
					b.message( "Start", null );
				}
			}
			foreach ( MonoBehaviour b in behaviours )
			{
				if ( b.m_started && b && b.gameObject.activeInHierarchy )
				{
					b.message( "Update", null );
				}
			}
			Input.keysDown.Clear();
			Input.mouseButtonsDown = new bool[3];
			Input.mouseX = Input.mouseY = 0;
			if ( Application.s_pendingLevel != null )
			{
				string level = Application.s_pendingLevel;
				Application.s_pendingLevel = null;
				LoadScene( level );
			}
		}
	}
}
