/*
 * Maps an error code and exception to a result object.
 */
using System;

internal interface IErrorHandler
{
    // Methods
    object HandleError(int code, Exception exception);
}
