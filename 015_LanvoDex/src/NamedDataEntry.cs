/*
 * Reads an ASN.1 structure of fixed shape. Child 0 supplies a small count. Child 1 is a nested
 * node whose three children give an object identifier string, an AlgorithmIdentifier and a raw
 * body. Everything is read once in the constructor and exposed through getters, and EntryData
 * returns the stored array itself.
 */
using LanvoDex.General;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Conversion;
using LanvoDex.Conversion.OFD;
using LanvoDex.Conversion.OFD.Exceptions;
using LanvoDex.Conversion.OFD.Fields;
using LanvoDex.Conversion.OFD.Fields.Annotations;
using LanvoDex.Conversion.OFD.Fields.Content;
using LanvoDex.Conversion.OFD.Fields.Outline;
using LanvoDex.Conversion.OFD.Templates;
using LanvoDex.Conversion.PDF.Descriptor;
using LanvoDex.Conversion.PDF.General.PageLayout;
using LanvoDex.Conversion.PDF.General.PageMode;
using LanvoDex.Exporting.Text;
using LanvoDex.Exporting.XML;
using LanvoDex.Fdf;
using LanvoDex.Fields;
using LanvoDex.Forms;
using LanvoDex.General.Render.Graphics;
using LanvoDex.Generic;

internal class NamedDataEntry : Asn1Object
{
	private int entryCount;

	private string entryName;

	private AlgorithmIdentifier entryValue;

	private byte[] entryData;

	public int EntryCount()
	{
		return entryCount;
	}

	public string EntryName()
	{
		return entryName;
	}

	public AlgorithmIdentifier EntryValue()
	{
		return entryValue;
	}

	public byte[] EntryData()
	{
		return entryData;
	}

	public NamedDataEntry(Asn1Object source)
		: base(source)
	{
		// Only the first body byte is used, so the count lies between 0 and 255. A body starting
		// with 0x03 gives 3, and an empty body throws.
		entryCount = source.GetChild(0).EncodeBody()[0];
		// The code expects child 1 to hold at least three children in this order.
		Asn1Object child = source.GetChild(1);
		entryName = child.GetChild(0).GetObjectIdentifier();
		entryValue = new AlgorithmIdentifier(child.GetChild(1));
		entryData = child.GetChild(2).EncodeBody();
	}
}
