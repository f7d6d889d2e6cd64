// DocxPackageWriter half written from its callers (.9.2 permissions, .34.2/.5.2/.6.2 and .33/.4 part images, .30 field marks): the permission id table, lazy accessors over fields the built pieces declare (the header/footer registration .39.2 calls is .41.2's, which is built).
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter
{
	// w:permStart/w:permEnd: the id written for each permission range, by the range's own id.
	private Dictionary<string, int> aliasIndexes = new Dictionary<string, int>();

	internal Dictionary<string, Dictionary<string, ImageReference>> PartEntryMap()
	{
		if (imageRecordsByPart == null)
		{
			imageRecordsByPart = new Dictionary<string, Dictionary<string, ImageReference>>();
		}
		return imageRecordsByPart;
	}

	internal Dictionary<string, Dictionary<string, ImageData>> GetNestedParts()
	{
		if (imageRecords == null)
		{
			imageRecords = new Dictionary<string, Dictionary<string, ImageData>>();
		}
		return imageRecords;
	}

	// The innermost field still open, or null when none is.
	private Field PeekPendingField()
	{
		if (activeFields != null && activeFields.Count > 0)
		{
			return activeFields.Peek();
		}
		return null;
	}
}
