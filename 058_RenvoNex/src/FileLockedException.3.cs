/*
 * An IOException for a locked file: the no-argument and message-only constructors add a fixed
 * notice, while the inner-exception constructor keeps the caller's message as is.
 */
using System;
using System.IO;

#nullable disable

[System.Serializable]
internal class FileLockedException : IOException
{
	public FileLockedException()
		: base("The file open and locked.")
	{
	}

	public FileLockedException(string message)
		: base($"The file open and locked. {message}.")
	{
	}

	public FileLockedException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
