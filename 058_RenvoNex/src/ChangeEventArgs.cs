/*
 * Event data carrying two ExpandFlags values, the previous and current endpoint, which are fixed
 * by the constructor and exposed only through read-only properties.
 */
using System;

internal sealed class ChangeEventArgs : EventArgs
{
	private ExpandFlags currentEndpoint;

	private ExpandFlags previousEndpoint;

	public ChangeEventArgs(ExpandFlags previousEndpoint, ExpandFlags currentEndpoint)
	{
		this.previousEndpoint = previousEndpoint;
		this.currentEndpoint = currentEndpoint;
	}

	public ExpandFlags CurrentEndpoint
	{
		get
		{
			return this.currentEndpoint;
		}
	}

	public ExpandFlags PreviousEndpoint
	{
		get
		{
			return this.previousEndpoint;
		}
	}
}
