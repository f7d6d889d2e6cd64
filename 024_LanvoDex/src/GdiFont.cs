/// <summary>
/// Holds the logical font fields of a metafile font object, filled by one of two ReadFont
/// overloads. The MetafileReader2 form reads 16-bit fields, and the MetafileReader form reads
/// 32-bit fields with the object handle first. Both pass the face name through SetFaceName, which
/// may shrink height and trim the name. CreateFont then hands FontFactory3 the face name, an em
/// size derived from height and a style built from weight and the flags.
/// </summary>
internal class GdiFont : IGdiObjectInfo
{
	public const string DefaultFaceName = "Microsoft Sans Serif";

	public const float DefaultEmSize = 12f;

	private int charSet;

	private int escapement;

	private string faceName;

	private System.Drawing.FontStyle fontStyle;

	private int objectHandle;

	private int height;

	private bool italic;

	private bool strikeout;

	private bool underline;

	private int weight;

	internal GdiFont()
	{
		int key = 10;
		height = 0;
		escapement = 0;
		weight = 0;
		fontStyle = System.Drawing.FontStyle.Regular;
		italic = false;
		underline = false;
		strikeout = false;
		faceName = LanvoDex.Actions.PdfNamedAction.b("", key);
	}

	internal System.Text.Encoding CharsetEncoding
	{
		get
		{
			int codepage = CodePageMapper.abqs(CharSet, 1252);
			return System.Text.Encoding.GetEncoding(codepage);
		}
	}

	internal float Size
	{
		get
		{
			return escapement / 10f;
		}
	}

	internal string FaceName
	{
		get
		{
			return faceName;
		}
		set
		{
			faceName = value;
		}
	}

	internal int CharSet
	{
		get
		{
			return charSet;
		}
	}

	LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType IGdiObjectInfo.ObjectType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font;
		}
	}

	public int ObjectHandle
	{
		get
		{
			return objectHandle;
		}
		set
		{
			objectHandle = value;
		}
	}

	internal void ReadFont(MetafileReader2 reader)
	{
		height = reader.ReadInt16();
		// Skipped fields here and below are read only to keep the stream in step with the fixed
		// record layout.
		reader.ReadInt16();
		escapement = reader.ReadInt16();
		reader.ReadInt16();
		weight = reader.ReadInt16();
		italic = reader.ReadBoolean();
		underline = reader.ReadBoolean();
		strikeout = reader.ReadBoolean();
		charSet = reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		// charSet is read earlier in this method because CharsetEncoding uses it to choose the
		// code page for this 32-byte face name.
		SetFaceName(reader.ReadString(32, CharsetEncoding));
	}

	internal void ReadFont(MetafileReader reader)
	{
		objectHandle = reader.ReadInt32();
		height = reader.ReadInt32();
		reader.ReadInt32();
		escapement = reader.ReadInt32();
		reader.ReadInt32();
		weight = reader.ReadInt32();
		italic = reader.ReadBoolean();
		underline = reader.ReadBoolean();
		strikeout = reader.ReadBoolean();
		charSet = reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		reader.ReadByte();
		SetFaceName(reader.ReadUnicodeString(32));
	}

	private void SetFaceName(string name)
	{
		name = GeneralUtils.EncodeChars(name);
		name = TextEncodingHelper.NormalizeName(name);
		faceName = name;
		ApplyFaceNamePrefix();
	}

	private void ApplyFaceNamePrefix()
	{
		int key = 12;
		// When the name starts with the string this call returns, height is scaled by 0.8 before
		// being passed to ajqz (20 becomes 16.0), and the first character of the name is cut off.
		if (faceName.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			height = MathUtil2.ajqz(height * 0.8);
			faceName = faceName.Substring(1, faceName.Length - 1);
		}
	}

	internal FontDescriptor2 CreateFont()
	{
		int key = 10;
		return FontFactory3.xbv().__n5feceb66ffc86f38d952786c(faceName, GetEmSize(), GetFontStyle(), LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	private System.Drawing.FontStyle GetFontStyle()
	{
		// The computed style is stored back into fontStyle, so once any flag is set, later calls
		// return it unchanged; weight 700 with italic set gives Bold | Italic.
		if (fontStyle != System.Drawing.FontStyle.Regular)
		{
			return fontStyle;
		}
		if (weight >= 700)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if (italic)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		if (underline)
		{
			fontStyle |= System.Drawing.FontStyle.Underline;
		}
		if (strikeout)
		{
			fontStyle |= System.Drawing.FontStyle.Strikeout;
		}
		return fontStyle;
	}

	private float GetEmSize()
	{
		// The sign of height is dropped, so -16 and 16 both give 16; zero falls back to
		// DefaultEmSize.
		if (height != 0)
		{
			return System.Math.Abs(height);
		}
		return 12f;
	}
}
