/*
 * Maps an integer code and its exception to a result object.
 */
using System;

internal interface IErrorMapper
{
	object Map(int code, Exception error);
}
