// DocxPackageWriter half written from its callers (.9.2 permissions, .34.2/.5.2/.6.2 and .33/.4 part images, .30 field marks, .39.2 section header/footer references): the permission id table, lazy accessors over fields the built pieces declare, the header/footer registration.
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

	internal Dictionary<string, Dictionary<string, ImageData2>> GetNestedParts()
	{
		if (imageRecords == null)
		{
			imageRecords = new Dictionary<string, Dictionary<string, ImageData2>>();
		}
		return imageRecords;
	}

	// Records a header/footer under its type and relationship id, as .4's SaveHeaderFootersOfType and .7's WriteHeaderFooter read them.
	private void RegisterHeaderFooter(HeaderFooter headerFooter, WelriTec.Documents.HeaderFooterType type, string key)
	{
		if (!GetHeaderFootersByType().ContainsKey(type))
		{
			GetHeaderFootersByType().Add(type, new Dictionary<string, HeaderFooter>());
		}
		GetHeaderFootersByType()[type].Add(key, headerFooter);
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
