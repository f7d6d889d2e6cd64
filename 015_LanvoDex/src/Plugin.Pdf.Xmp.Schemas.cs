/*
 * Defines the Dublin Core XMP schema bound to an XmpMetadata instance. Each accessor gets a string
 * by number from PdfNamedAction.b and passes it to an inherited helper, either with an
 * XmpArrayType (Bag or Seq) or on its own. The three setters reject null before writing anything.
 * GetArrayValue picks Bag or Seq depending on what the schema's XML already holds.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class DublinCoreXmpSchema : XmpSchema
{
	protected internal DublinCoreXmpSchema(XmpMetadata metadata) : base(metadata)
	{
	}

	[SpecialName]
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.DublinCoreSchema;
	}

	[SpecialName]
	protected override string GetPrefix()
	{
		return PdfNamedAction.b(string.Empty, 6);
	}

	[SpecialName]
	protected override string GetNamespaceUri()
	{
		return PdfNamedAction.b(string.Empty, 12);
	}

	[SpecialName]
	public spr᭭ GetBagArray()
	{
		return ᜀ(PdfNamedAction.b(string.Empty, 0), XmpArrayType.Bag);
	}

	[SpecialName]
	public string GetTextValue()
	{
		return ᜆ(PdfNamedAction.b(string.Empty, 18)).ᜆ();
	}

	[SpecialName]
	public void SetTextValue(string A_0)
	{
		int key = 13;
		// Null is refused before any lookup or write, so a failed call changes nothing; the
		// exception's parameter name is the same looked-up string used as the key.
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		ᜆ(PdfNamedAction.b(string.Empty, key)).ᜀ(A_0);
	}

	[SpecialName]
	public spr᭭ GetArrayValue()
	{
		spr᭭ result;
		int key = 10;
		// This is a plain substring test over the whole inner XML: if entry 10's string appears
		// anywhere, the array is read as Bag, otherwise (as in a fresh schema) as Seq.
		if (XmlData.InnerXml.Contains(PdfNamedAction.b(string.Empty, key)))
		{
			result = ᜀ(PdfNamedAction.b(string.Empty, key), XmpArrayType.Bag);
		}
		else
		{
			result = ᜀ(PdfNamedAction.b(string.Empty, key), XmpArrayType.Seq);
		}
		return result;
	}

	[SpecialName]
	public spr᭭ GetSeqArray()
	{
		// Uses the same entry 10 as GetArrayValue but always asks for Seq, whatever the XML holds.
		return ᜀ(PdfNamedAction.b(string.Empty, 10), XmpArrayType.Seq);
	}

	[SpecialName]
	public sprℜ GetSimpleNode()
	{
		return ᜅ(PdfNamedAction.b(string.Empty, 1));
	}

	[SpecialName]
	public string GetSimpleValue()
	{
		return ᜆ(PdfNamedAction.b(string.Empty, 9)).ᜆ();
	}

	[SpecialName]
	public void SetSimpleValue(string A_0)
	{
		int key = 5;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		ᜆ(PdfNamedAction.b(string.Empty, key)).ᜀ(A_0);
	}

	[SpecialName]
	public spr᭭ GetBagItem()
	{
		// Entry 5 is the same key SetSimpleValue writes to, here requested as a Bag.
		return ᜀ(PdfNamedAction.b(string.Empty, 5), XmpArrayType.Bag);
	}

	[SpecialName]
	public spr᭭ GetBagList()
	{
		return ᜀ(PdfNamedAction.b(string.Empty, 8), XmpArrayType.Bag);
	}

	[SpecialName]
	public sprℜ GetNodeValue()
	{
		return ᜅ(PdfNamedAction.b(string.Empty, 15));
	}

	[SpecialName]
	public string GetNodeText()
	{
		return ᜆ(PdfNamedAction.b(string.Empty, 14)).ᜆ();
	}

	[SpecialName]
	public void SetNodeText(string A_0)
	{
		int key = 12;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		ᜆ(PdfNamedAction.b(string.Empty, key)).ᜀ(A_0);
	}

	[SpecialName]
	public spr᭭ GetBagEntry()
	{
		return ᜀ(PdfNamedAction.b(string.Empty, 11), XmpArrayType.Bag);
	}

	[SpecialName]
	public sprℜ GetSimpleEntry()
	{
		return ᜅ(PdfNamedAction.b(string.Empty, 17));
	}

	[SpecialName]
	public spr᭭ GetBagEntries()
	{
		return ᜀ(PdfNamedAction.b(string.Empty, 16), XmpArrayType.Bag);
	}

	protected override void CreateEntity()
	{
		int key = 14;
		// Base setup runs before the write below, which uses entry 14's string as both key and
		// value.
		base.CreateEntity();
		ᜆ(PdfNamedAction.b(string.Empty, key)).ᜀ(PdfNamedAction.b(string.Empty, key));
	}
}
