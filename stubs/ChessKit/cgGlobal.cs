// Replaces the chess rules asset's square names (not the asset's code): index 0 is a8, 7 h8, 8 a7, ..., 63 h1.
using System;

public class cgGlobal
{
	public static string[] SquareNames = makeNames();

	static string[] makeNames()
	{
		string[] names = new string[64];
		for ( int i = 0; i < 64; ++i )
		{
			names[i] = (char)( 'a' + i % 8 ) + string.Empty + ( 8 - i / 8 );
		}
		return names;
	}

	public static string PosToString( int index )
	{
		return SquareNames[index];
	}

	public static int IndexFromCellName( string name )
	{
		return Array.IndexOf( SquareNames, name );
	}
}
