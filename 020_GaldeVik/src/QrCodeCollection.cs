/*
 * A List of QrCodeLocator objects with indexed get and set helpers and array copying, adding no
 * rules of its own.
 */
using System.Collections.Generic;

[System.Reflection.DefaultMember("Item")]
internal class QrCodeCollection : List<QrCodeLocator>
{
	internal QrCodeCollection()
	{
	}

	internal QrCodeCollection(int capacity)
		: base(capacity)
	{
	}

	internal QrCodeLocator[] AsArray()
	{
		return ToArray();
	}

	internal QrCodeLocator GetItem(int index)
	{
		return base[index];
	}

	internal void SetItem(int index, QrCodeLocator item)
	{
		base[index] = item;
	}
}
