/*
 * Exception that carries only a message, passed unchanged to ApplicationException.
 */
using System;

internal class DocumentProcessingException : System.ApplicationException
{
	internal DocumentProcessingException(string message) : base(message)
	{
	}
}
