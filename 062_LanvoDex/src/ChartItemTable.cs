/*
 * Holds entries for positions 1 to 48, throwing ArgumentException for any position outside that
 * range.
 */
using System;
using System.Collections;

internal class ChartItemTable
{
	private readonly Hashtable items = new Hashtable();

	internal sprἪ GetItem(int index)
	{
		if (index < 1 || index > 48)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
		}
		object item = items[index];
		if (item == null)
		{
			// An empty position takes the nearest set one below it: with only 1 set, GetItem(5)
			// returns that entry, and with none set it returns null.
			for (int i = 1; i <= index; i++)
			{
				if (items[i] != null)
				{
					item = items[i];
				}
			}
		}
		return (sprἪ)item;
	}

	internal void SetItem(int index, sprἪ value)
	{
		if (index < 1 || index > 48)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
		}
		items[index] = value;
	}
}
