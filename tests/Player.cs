using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Runs the built example as a player does: a command script on standard input, a fresh data folder.
public class Player
{
	public string m_dataDir = Directory.CreateTempSubdirectory( "chess" ).FullName;

	public string play( params string[] lines )
	{
		ProcessStartInfo start = new ProcessStartInfo( "dotnet" ) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.ArgumentList.Add( Path.Combine( AppContext.BaseDirectory, "Example.dll" ) );
		start.ArgumentList.Add( m_dataDir );
		using ( Process p = Process.Start( start ) )
		{
			p.StandardInput.Write( string.Join( "\n", lines ) + "\n" );
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	public string save()
	{
		return File.ReadAllText( Path.Combine( m_dataDir, "save.xml" ) );
	}

	// The printed lines that start with prefix, in order.
	public static string[] lines( string output, string prefix )
	{
		return output.Split( '\n' ).Where( l => l.StartsWith( prefix ) ).ToArray();
	}

	// "e2-e4" becomes the two clicks on cells 52 and 36 and a wait for the move to end.
	public static string[] moves( params string[] list )
	{
		return list.SelectMany( m => new string[] { "click " + cgGlobal.IndexFromCellName( m.Substring( 0, 2 ) ), "click " + cgGlobal.IndexFromCellName( m.Substring( 3, 2 ) ), "wait 0.4" } ).ToArray();
	}

	// The splash, then a new game of two humans.
	public static readonly string[] s_newGame = { "wait 3.2", "button NewGame", "button PlayerVsPlayer", "wait 0.2" };
}
