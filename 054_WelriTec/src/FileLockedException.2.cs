/*
 * Serializable ApplicationException that passes a caller-supplied message and inner exception
 * straight to its base.
 */
using System;

[Serializable]
internal class FileLockedException : ApplicationException
{
	private const string DefaultMessage = "Access denied because another caller has the file open and locked.";

	private const string MessageFormat = "Access denied because another caller has the file open and locked. {0}.";

	public FileLockedException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
