/*
 * Defines internal exceptions for abandoning a parse, both deriving from ApplicationException.
 * Every constructor only forwards its arguments to the base class, including the serialization
 * constructor that rebuilds an instance from stored data.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// An exception class internally used by the library
/// </summary>
internal class ParseAbortException :ApplicationException
{
   
    public ParseAbortException()
        : base()
    { }


    public ParseAbortException(string msg)
        : base(msg)
    { }

    /// <summary>
    /// Keeps the wrapped exception as InnerException, so the original cause and its stack trace
    /// stay reachable.
    /// </summary>
    public ParseAbortException(string msg, Exception inner)
        : base(msg, inner)
    { }

    /// <summary>
    /// Constructor for serialization.
    /// </summary>
    public ParseAbortException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }
}

/// <summary>
/// Deriving from ParseAbortException means any catch for ParseAbortException also receives this
/// type.
/// </summary>
internal class InternalParseException : ParseAbortException
{
    public InternalParseException()
        : base()
    { }

    public InternalParseException(string msg)
        : base(msg)
    { }

    public InternalParseException(string msg, Exception inner)
        : base(msg, inner)
    { }

    #region Serialization implementation
    /// <summary>
    /// Constructor for serialization.
    /// </summary>
    public InternalParseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }
    #endregion
}
