/*
 * Formatting helpers for ordinal places, minutes:seconds:milliseconds times and random uppercase
 * strings.
 */
using System;

using UnityEngine;

public static class GI_StringUtility
{
    public static string FormatPosition( int num )
    {
        int i = Mathf.Abs( num % 100 );
        int j = i % 10;
        // Picks a two-letter suffix: 11–13 and last digits 0 or 4–9 take "th", and 1–3 take st, nd
        // or rd; e.g. 22 gives "22nd", 112 gives "112th".
        return num.ToString( ) + "thstndrd".Substring( ( i > 10 && i < 14 || j > 3 ? 0 : j * 2 ), 2 );
    }
	
	
	// This function formats a time to minutes:seconds:milliseconds
	public static string FormatTime( float time )
	{
		int timeInSeconds		= (int)time;
		int minutes				= timeInSeconds / 60;
		int seconds				= timeInSeconds % 60;
		
		// Only whole seconds and milliseconds are kept: 125.5 seconds gives "02:05:500".
		int timeInMS			= ( int )( time * 1000 );
		timeInMS				%= 1000;
		
		return( string.Format( "{0:00}:{1:00}:{2:000}", minutes, seconds, timeInMS ) );
	}
	
	
	private static string	_chars	= "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	
	public static string RandomString( int size )
	{
		char[ ]	buffer	= new char[ size ];
		
		for ( int i = 0; i < size; i++ )
		{
			buffer[ i ]	= _chars[ UnityEngine.Random.Range( 0, _chars.Length ) ];
		}
		
		return( new string( buffer ) );
	}
}
