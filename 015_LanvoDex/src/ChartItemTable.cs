/*
 * Stores chart references in slots 1 to 48, and reading an empty slot falls back to a lower filled
 * one.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing;

internal class ChartItemTable
{
	private readonly Hashtable items = new Hashtable();

	internal ChartReferences this[int index]
	{
		get
		{
			if (index < 1 || index > 48)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			object value = items[index];
			if (value == null)
			{
				// Keeps the last filled slot from 1 up to index. With only slot 1 set, index 5
				// returns slot 1, and with none set it returns null.
				for (int i = 1; i <= index; i++)
				{
					if (items[i] != null)
					{
						value = items[i];
					}
				}
			}
			return (ChartReferences)value;
		}
		set
		{
			if (index < 1 || index > 48)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
			}
			items[index] = value;
		}
	}
}
