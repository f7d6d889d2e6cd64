/*
 * Turns an integer code and an exception into an untyped object result.
 */
using System;

internal interface IExceptionMapper
{
    object Map(int code, System.Exception exception);
}
