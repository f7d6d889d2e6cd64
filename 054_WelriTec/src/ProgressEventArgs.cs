/*
 * Carries a progress report as event data. Position, total and message are fixed at construction.
 * The cancelled flag starts false and can be changed with SetCancelled, and GetCancelled reads
 * back from the same instance whatever a handler set.
 */
using System;

internal class ProgressEventArgs : EventArgs
{
	private int position;

	private int total;

	private String message;

	private bool cancelled;

	public ProgressEventArgs(int position, int total, String message)
	{
		this.position = position;
		this.total = total;
		this.message = message;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPosition()
	{
		 return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetTotal()
	{
		 return total;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public String GetMessage()
	{
		 return message;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetCancelled()
	{
		 return cancelled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCancelled(bool value)
	{
		 cancelled = value;
	}
}
