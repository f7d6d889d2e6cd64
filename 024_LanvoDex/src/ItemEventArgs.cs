using LanvoDex.Actions;
using System;

internal class ItemEventArgs : EventArgs
{
	public BrilaLioWriter Item()
	{
		return this.item;
	}

	public ItemEventArgs(BrilaLioWriter item)
	{
		bool isNull = item == null;
		if (isNull)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		this.item = item;
	}

	private BrilaLioWriter item;
}
