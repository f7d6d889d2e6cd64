/*
 * Exception raised when code tries to change data held read-only.
 */
using System;

[Serializable] 
internal class ReadOnlyDataException : ApplicationException
{
    private const string DefaultMessage = "Can't modify read-only data. ";

    /// <summary>
    /// The parameterless form uses the default message.
    /// </summary>
    public ReadOnlyDataException() : this(DefaultMessage)
    {
    }

    public ReadOnlyDataException(string message) : base(message)
    {
    }
}
