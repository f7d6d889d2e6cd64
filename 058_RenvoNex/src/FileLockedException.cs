/*
 * An IOException subtype for a file that is open and locked, whose message-only constructor
 * appends the given text to a fixed prefix.
 */
using System;
using System.IO;

[Serializable]
class FileLockedException : IOException
{
	#region Constructors

	public FileLockedException()
		: base("The file open and locked.")
	{
	}

	public FileLockedException(string message)
		: base(string.Format("The file open and locked. {0}.", message))
	{
	}

	/// <summary>
	/// This overload passes the message through unchanged, without that prefix.
	/// </summary>
	public FileLockedException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	#endregion
}
