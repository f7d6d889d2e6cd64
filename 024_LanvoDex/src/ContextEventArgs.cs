/*
 * Event data that carries one non-null ParseContext, rejected at construction when null.
 */
using System;

internal class ContextEventArgs : EventArgs
{
	private ParseContext context;

	internal ContextEventArgs(ParseContext state)
	{
		if (state == null)
			throw new ArgumentNullException("state");

		this.context = state;
	}

	internal ParseContext Context
	{
		get { return this.context; }
	}
}
