/*
 * Event data holding one non-null IStreamSource, fixed at construction.
 */
using System;
using LanvoDex.Actions;

internal class PayloadEventArgs : EventArgs
{
	private IStreamSource payload;

	[System.Runtime.CompilerServices.SpecialName]
	public IStreamSource Payload()
	{
		return this.payload;
	}

	public PayloadEventArgs(IStreamSource source)
	{
		int num = 19;
		// A null source throws ArgumentNullException, so Payload never returns null.
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		this.payload = source;
	}
}
