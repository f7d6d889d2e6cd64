#region Using Directives

using System;

#endregion

/// <summary>
/// Summary description for FatalErrorException.
/// </summary>
internal class FatalErrorException : CoreException
{
    private const string DefaultMessage = "Fatal error";

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="FatalErrorException"/> class.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    public FatalErrorException(string errorMessage) : base(errorMessage) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FatalErrorException"/> class.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <param name="innerException">The inner exception.</param>
    public FatalErrorException(string errorMessage, Exception innerException) : base(errorMessage, innerException) { }
    #endregion
}
