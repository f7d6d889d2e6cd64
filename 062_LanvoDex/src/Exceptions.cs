/*
 * Defines an internal exception hierarchy rooted at WriteException, which derives from Exception;
 * five subclasses separate format, validation, state, access and operation failures, so callers
 * can catch WriteException to handle all of them or one subclass to handle one kind. Every
 * constructor only forwards its arguments to the base class and adds no state.
 */
using System;
using System.Runtime.Serialization;
internal class WriteException : Exception
{
    public WriteException()
    {
    }

    public WriteException(string message) : base(message)
    {
    }

    public WriteException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Protected constructor that serialization uses to rebuild the exception from
    /// SerializationInfo; each subclass chains its own to this one.
    /// </summary>
    protected WriteException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
internal class AppFormatException : WriteException
{
    public AppFormatException()
    {
    }

    public AppFormatException(string message) : base(message)
    {
    }

    public AppFormatException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected AppFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
internal class AppValidationException : WriteException
{
    public AppValidationException()
    {
    }

    public AppValidationException(string message) : base(message)
    {
    }

    public AppValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected AppValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
/// <summary>
/// Has no constructor taking an inner exception, so it cannot wrap a causing exception;
/// AppAccessException is the same.
/// </summary>
internal class AppStateException : WriteException
{
    public AppStateException()
    {
    }

    public AppStateException(string message) : base(message)
    {
    }

    protected AppStateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
internal class AppAccessException : WriteException
{
    public AppAccessException()
    {
    }

    public AppAccessException(string message) : base(message)
    {
    }

    protected AppAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
/// <summary>
/// Like AppFormatException and AppValidationException, it can carry an inner exception as its
/// cause.
/// </summary>
internal class AppOperationException : WriteException
{
    public AppOperationException()
    {
    }

    public AppOperationException(string message) : base(message)
    {
    }

    public AppOperationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected AppOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
