/*
 * An exception for fatal errors that hands its message, and any inner exception, unchanged to
 * DocumentException's constructors.
 */
using System;
using System.Runtime.CompilerServices;

internal class FatalErrorException : DocumentException
{
	public FatalErrorException(string A_0) : base(A_0)
	{
	}

	public FatalErrorException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}

	private const string DefaultMessage = "Fatal error";
}
