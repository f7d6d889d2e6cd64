using System;


#region Application Failure
/// <summary>
/// Serializable together with the protected SerializationInfo constructor lets the runtime rebuild
/// this exception after it crosses a serialization boundary; dropping either makes deserialization
/// fail. The class adds no fields, so only the base state is stored; a new field would need writing
/// in GetObjectData and reading back in that constructor.
/// </summary>
[Serializable()]
internal class AppFailureException : Exception
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance with the default message.
    /// </summary>
    public AppFailureException()
        : base("No error.")
    {
    }

    /// <summary>
    /// Initializes a new instance with a user-supplied error message.
    /// </summary>
    /// <param name="_message">The user-supplied error message.</param>
    public AppFailureException(string _message)
        : base(_message)
    {
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="AppFailureException"/> class with serialized
    /// data.
    /// </summary>
    /// <param name="_info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that
    /// holds the serialized object data about the exception being thrown.</param>
    /// <param name="_context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that 
    /// contains contextual information about the source or destination.</param>
    protected AppFailureException(System.Runtime.Serialization.SerializationInfo _info,
        System.Runtime.Serialization.StreamingContext _context) : base(_info, _context)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AppFailureException"/> class with a specified error
    /// message and a reference to the inner exception.
    /// </summary>
    /// <param name="_message">The error message that explains the reason for the exception.</param>
    /// <param name="_inEx">The exception that is the cause of the current exception.</param>
    public AppFailureException(string _message, Exception _inEx)
        : base(_message, _inEx)
    {
    }

    #endregion Constructors
}
#endregion Application Failure
