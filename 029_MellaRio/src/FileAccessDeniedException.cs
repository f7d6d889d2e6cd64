/*
 * Exception for a file that could not be accessed because it is already open, carrying a message
 * and an inner exception.
 */
using System;

[Serializable]
internal class FileAccessDeniedException : ApplicationException
{
	private const string AccessDeniedMessage = "File Access denied, file has been opened.";

	private const string AccessDeniedFormat = "File Access denied, file has been opened. {0}.";

	public FileAccessDeniedException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
