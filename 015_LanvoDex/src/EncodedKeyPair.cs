/*
 * Parses an ASN.1 object from raw bytes and keeps two byte arrays taken from nodes reached by
 * path. The first array is a body with its leading byte removed, and the second is a whole body.
 * The getters return the stored arrays themselves, so a caller that changes one changes this
 * object.
 */
using System;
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

internal class EncodedKeyPair : Asn1Object
{
	private string firstPath;

	private string secondPath;

	private byte[] firstBytes;

	private byte[] secondBytes;

	public byte[] FirstBytes()
	{
		return firstBytes;
	}

	public byte[] SecondBytes()
	{
		return secondBytes;
	}

	public EncodedKeyPair(byte[] data)
		: base(data)
	{
		firstPath = PdfNamedAction.b("", 1);
		secondPath = PdfNamedAction.b("", 1);
		// The length is one less than the body. For example, a 5-byte body gives a 4-byte array
		// holding bytes 1 through 4. An empty body gives -1, and the allocation on the next line
		// throws.
		int length = Navigate(firstPath).EncodeBody().Length - 1;
		firstBytes = new byte[length];
		Array.Copy(Navigate(firstPath).EncodeBody(), 1, firstBytes, 0, length);
		secondBytes = Navigate(secondPath).EncodeBody();
	}
}
