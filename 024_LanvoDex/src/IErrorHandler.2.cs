using System;

/// <summary>
/// Provides a mechanism for handling exceptions
/// </summary>
internal interface IErrorHandler
{
    /// <summary>
    /// Returns a value chosen by the handler for the given error code and exception.
    /// </summary>
    object Handle(int code, Exception exception);
}
