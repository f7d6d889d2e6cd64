/*
 * Event arguments carrying one IPdfWriter; the constructor rejects null with
 * ArgumentNullException, and Item() returns it.
 */
using LanvoDex.Actions;
using System;

internal class ItemEventArgs : EventArgs
{
	public IPdfWriter Item()
	{
		return this.item;
	}

	public ItemEventArgs(IPdfWriter item)
	{
		bool isNull = item == null;
		if (isNull)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		this.item = item;
	}

	private IPdfWriter item;
}
