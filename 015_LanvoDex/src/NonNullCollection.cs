/*
 * Collection that rejects null items with ArgumentNullException and returns the index List.Add
 * assigns.
 */
using System;

internal class NonNullCollection : LanvoDex.PdfCollection
{
	public NonNullCollection()
	{
	}

	public int AddNonNull(AutoFieldLayout item)
	{
		if (item == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		return List.Add(item);
	}
}
