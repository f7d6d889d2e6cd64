// Written from its callers (EncodedWordEncoder, ClientSettings): an operation made in a state that does not allow it.
using System;

internal class InvalidStateException : InvalidOperationException
{
	public InvalidStateException() : base("The operation is not valid in the current state.")
	{
	}

	public InvalidStateException(string message) : base(message)
	{
	}
}
