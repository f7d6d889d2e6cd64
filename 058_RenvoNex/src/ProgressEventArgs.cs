/*
 * Event data carrying one read-only message that is set at construction.
 */
using System;

internal class ProgressEventArgs : EventArgs
{
	string message;

	public ProgressEventArgs(string message)
	{
		this.message = message;
	}

	public string Message
	{
		get { return message; }
	}
}
