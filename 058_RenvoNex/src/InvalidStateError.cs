// Written from its caller (Channel2's owner bookkeeping): the error for a pooled stream in a state it should never
// reach.
using System;

internal class InvalidStateError : InvalidOperationException
{
	internal InvalidStateError() : base("The pooled connection is in an invalid state.")
	{
	}
}
