using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

/// <summary>
/// Represents an exception that carries the name of the document it relates to.
/// </summary>
[Serializable()]
internal class SerializableDataException : Exception
{
    private string _docName;
    /// <summary>
    /// Initializes a new instance of the <see cref="T:SerializableDataException"/> class.
    /// </summary>
    public SerializableDataException() : base() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="T:SerializableDataException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public SerializableDataException(string message) : base(message) { }
    /// <summary>
    /// Initializes a new instance of the <see cref="T:SerializableDataException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="doc">The doc.</param>
    public SerializableDataException(string message, ErrorDetails doc) : base(message)
    {
        if (doc != null)
            _docName = doc.GetDocName();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:SerializableDataException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public SerializableDataException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:SerializableDataException"/> class.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    protected SerializableDataException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        if (info != null)
            this._docName = info.GetString("_docName");
    }

    /// <summary>
    /// Gets the name of the exception doc.
    /// </summary>
    public string GetErrorDetails()
    {
        return _docName;
    }

    /// <summary>
    /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic).</exception>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
            throw new ArgumentNullException("info");
        info.AddValue("_docName", _docName);
        base.GetObjectData(info, context);
    }
}
