/*
 * Exposes typed properties over named entries of an XMP structure. Each accessor looks up an entry
 * through ceb and reads or writes it as a float or string. Data is stored as base64 text and
 * converted in both directions. InitializeEntities adds no entries.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.ColorSpace;

internal class XmpFieldStructure : XmpStructure
{
	protected override string GetPrefix
	{
		get
		{
			int num = 9;
			return PdfICCColor.b("·ÖÂÊÅ¯¾¹àÍÏ³Ê£³Á", num);
		}
	}

	protected override string GetNamespaceUri
	{
		get
		{
			int num = 15;
			return PdfICCColor.b("·ÖÂÊÅ¯¾¹àÍÏ³Ê£³Á", num);
		}
	}

	public float Width
	{
		get
		{
			int num = 0;
			// rxy returns the entry's value as a float, and the setter stores a float through rxx.
			return ceb(PdfICCColor.b("Ï­Ü·³¡¾´§¶¹", num)).rxy();
		}
		set
		{
			int num = 6;
			ceb(PdfICCColor.b("ÏÜ®³ÀÀ½º¼ÀÁ", num)).rxx(value);
		}
	}

	public float Height
	{
		get
		{
			int num = 9;
			return ceb(PdfICCColor.b("ÑÈ²³ÀÛÇ", num)).rxy();
		}
		set
		{
			int num = 10;
			ceb(PdfICCColor.b("ÑÈ²³ÀÛÇ", num)).rxx(value);
		}
	}

	public string Title
	{
		get
		{
			int num = 7;
			return ceb(PdfICCColor.b("ÇÇÇÈÅÊÎ", num)).rxw();
		}
		set
		{
			int num = 6;
			if (Title == null)
			{
				throw new ArgumentNullException(PdfICCColor.b("", num));
			}
			ceb(PdfICCColor.b("ÇÇÇÈÅÊÎ", num)).rxx(value);
		}
	}

	public byte[] Data
	{
		get
		{
			int num = 2;
			// Convert.FromBase64String throws FormatException if the stored text is not valid
			// base64.
			return Convert.FromBase64String(ceb(PdfICCColor.b("ÜÝÞÛÜÝàÏÏÒÝÜÛØ", num)).rxw());
		}
		set
		{
			int num = 2;
			if (Data == null)
			{
				throw new ArgumentNullException(PdfICCColor.b("", num));
			}
			// The bytes are encoded with Convert.ToBase64String before storing, so the getter's
			// decode reverses this.
			ceb(PdfICCColor.b("ÜÝÞÛÜÝàÏÏÒÝÜÛØ", num)).rxx(Convert.ToBase64String(value));
		}
	}

	/// <summary>
	/// Passes all arguments to XmpStructure unchanged.
	/// </summary>
	internal XmpFieldStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
		: base(A_0,A_1,A_2,A_3,A_4,A_5)
	{
	}

	protected override void InitializeEntities()
	{
	}
}
