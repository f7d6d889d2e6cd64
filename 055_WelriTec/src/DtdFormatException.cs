using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

/// <summary>
/// The exception that is thrown when a document type definition is malformed.
/// </summary>
[Serializable]
internal class DtdFormatException : Exception
{
	private string parserMessage;
    /// <summary>
    /// Initializes a new instance of the DtdFormatException class.
    /// </summary>
    public DtdFormatException()
    { 
    }

    /// <summary>
    /// Initializes a new instance of the DtdFormatException class with a specified error
    /// message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public DtdFormatException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the DtdFormatException class with a specified error
    /// message and error context.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="parser">The error context that supplies the details.</param>
    public DtdFormatException(string message, ErrorContext parser)
        : base(message)
    {
        if (parser != null)
        {
            parserMessage = parser.GetParserWarnings();
        }
        
    }

    /// <summary>
    /// Initializes a new instance of the DtdFormatException class with a specified error
    /// message and a reference to the inner exception that is the cause of
    /// this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception. If the
    /// innerException parameter is not a null reference, the current exception is
    /// raised in a catch block that handles the inner exception.
    /// </param>
    public DtdFormatException(string message, Exception innerException)
        : base(message, innerException)
    { 
    }

    /// <summary>
    /// Constructor needed for serialization 
    /// when exception propagates from a remoting server to the client.
    /// </summary>
    /// <param name="info">Serialization information.</param>
    /// <param name="context">Stream context.</param>
    protected DtdFormatException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
        if (info != null)
        {
            parserMessage = info.GetString("ParserMessage");
        }
    }

    /// <summary>
    /// Gets the details taken from the error context. 
    /// </summary>
    public string GetDetails()
    {
        return parserMessage;
    }

    /// <summary>
    /// Sets the info.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <exception cref="ArgumentNullException"><paramref name="info"/>is a null reference</exception>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
        StreamingContext context)
    { 
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }
        info.AddValue("ParserMessage", parserMessage); 
        base.GetObjectData(info, context);
    }

}
