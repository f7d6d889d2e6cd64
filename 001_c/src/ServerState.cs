/*
 * Prints an unhandled exception with a local timestamp and appends it to error_log.txt, ignoring
 * any failure while doing so.
 */
using System;

namespace c
{
	public class ServerState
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
				// A null exception throws on ToString, so nothing is printed or logged.
				string error_string = "Unhandled Exception at " + now.ToString() + ":\r\n" + exception.ToString() + "\r\n" ;
				Console.WriteLine( error_string );
				System.IO.File.AppendAllText( "error_log.txt", error_string + "\r\n" );
			}
			catch( Exception )
			{
			}
		}
	}
}
