/*
 * Reports an unhandled exception with a local timestamp to the console and error_log.txt;
 * HandleError has the UnhandledException event's handler signature.
 */
using System;

namespace c
{
	public class ClientState
	{
		public static AppDomain domain = null;
		
		public static void HandleError( object sender, UnhandledExceptionEventArgs e )
		{
			WriteError( e.ExceptionObject );
		}
		
		public static void WriteError( object exception )
		{
			try
			{
				DateTime now = DateTime.Now;
				string error_string = "Unhandled Exception at " + now.ToString() + ":\r\n" + exception.ToString() + "\r\n" ;
				Console.WriteLine( error_string );
				// Relative path, resolved against the current directory; any failure here is
				// swallowed by the catch.
				System.IO.File.AppendAllText( "error_log.txt", error_string + "\r\n" );
			}
			catch( Exception )
			{
			}
		}
	}
}
