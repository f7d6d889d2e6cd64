using System;

/// <summary>
/// The exception that is thrown when a character map cannot be processed.
/// </summary>
internal class CmapException : System.ApplicationException
{
    #region Constructors

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapException()
    {
    }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    #endregion
}


#region CmapFormatException
/// <summary>
/// The exception that is thrown when a character map has an invalid format.
/// </summary>
internal class CmapFormatException : CmapException
{
    #region Constructors

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapFormatException()
    { }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapFormatException(string message)
        : base(message)
    { }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapFormatException(string message, System.Exception innerException)
        : base(message, innerException)
    { }

    /// <summary>
    /// Creates a new exception.
    /// </summary>
    public CmapFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    { }
    #endregion
}
#endregion
