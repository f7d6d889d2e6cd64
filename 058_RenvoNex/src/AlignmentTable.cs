using RenvoNex.Implementation.IO.Common;

/// <summary>
/// The HTML attribute value converters (no copy holds the class; written from the callers). WordMarkupConverter.ParseLength
/// and HtmlWriter (the CSS name of a paragraph alignment) call Parse and Entries; TokenStreamReader's converters (the
/// Create* that LexerTables' keyword entries attach to each attribute) call gah/gai/gaj/gak/gal. What each one parses is
/// given by the attributes LexerTables attaches it to, and the value kind by how HtmlWriter reads the property back:
/// color/bgcolor -> a colour (AsColor); dir -> rtl as true (AsBool); face -> the first family name, href/name/src -> the
/// text, each as a name handle through the document (GetPacket(value).GetText()); size -> HTML font units, relative when
/// signed; start/colspan/rowspan -> an integer (AsInt); width/height -> a length (AsCount pixels); align -> the TextAlign
/// index (Entries); valign -> the MetaVerticalAlign index; target -> the LinkTarget index; lang -> the culture's locale id.
/// A length is a number with an optional unit: none or "px" pixels (HTML attribute lengths), pt, pc, in, cm, mm;
/// percentages and font-relative units give no absolute length (Undefined). A value that does not parse gives Undefined.
/// </summary>
internal static class AlignmentTable
{
	[System.Flags]
	internal enum NameOptions
	{
		None = 0,
		/// <summary>The value is a length.</summary>
		Length = 1,
		/// <summary>An HTML font size (1..7, or +N/-N relative).</summary>
		Filtered = 2,
		/// <summary>A whole number.</summary>
		Trimmed = 4,
		/// <summary>A length (as Length).</summary>
		Compact = 8
	}

	/// <summary>Operand kinds (Operand's doc): an enumeration index, an integer.</summary>
	private const byte EnumKind = 5;
	private const byte IntegerKind = 7;

	internal struct AlignmentName
	{
		internal string CssName;

		internal AlignmentName(string cssName)
		{
			CssName = cssName;
		}
	}

	/// <summary>CSS text-align names by alignment value (the named twin TextAlign: Left 0, Center 1, Right 2, Justify 3).</summary>
	internal static readonly AlignmentName[] Entries = new AlignmentName[]
	{
		new AlignmentName("left"),
		new AlignmentName("center"),
		new AlignmentName("right"),
		new AlignmentName("justify")
	};

	internal static Operand Parse(CharSegment segment, NameOptions options)
	{
		string text = segment.ToString().Trim();
		int end = 0;
		while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || (end == 0 && (text[end] == '-' || text[end] == '+'))))
		{
			end++;
		}
		double number;
		if (end == 0 || !double.TryParse(text.Substring(0, end), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
		{
			return Operand.Undefined;
		}
		string unit = text.Substring(end).Trim().ToLowerInvariant();
		int value = (int)number;
		switch (unit)
		{
			case "":
			case "px":
				return new Operand(LengthUnits.Pixels, value);
			case "pt":
				return new Operand(LengthUnits.Points, value);
			case "pc":
				return new Operand(LengthUnits.Picas, value);
			case "in":
				return new Operand(LengthUnits.Inches, value);
			case "cm":
				return new Operand(LengthUnits.Centimeters, value);
			case "mm":
				return new Operand(LengthUnits.Millimeters, value);
			default:
				return Operand.Undefined;
		}
	}

	/// <summary>color, bgcolor: "#rrggbb", "#rgb", six hex digits without '#', or a colour name the framework knows.</summary>
	internal static Operand gah(CharSegment segment, bool reserved, bool lenient)
	{
		string text = segment.ToString().Trim();
		if (text.Length == 0)
		{
			return Operand.Undefined;
		}
		string hex = text[0] == '#' ? text.Substring(1) : text;
		uint rgb;
		if ((hex.Length == 6 || hex.Length == 3) && uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out rgb))
		{
			if (hex.Length == 3)
			{
				uint r3 = (rgb >> 8) & 15;
				uint g3 = (rgb >> 4) & 15;
				uint b3 = rgb & 15;
				return new Operand(new Color(r3 * 17, g3 * 17, b3 * 17));
			}
			return new Operand(new Color((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255));
		}
		System.Drawing.Color known = System.Drawing.Color.FromName(text);
		if (known.IsKnownColor)
		{
			return new Operand(new Color(known.R, known.G, known.B));
		}
		return Operand.Undefined;
	}

	/// <summary>size (Filtered), start/colspan/rowspan (Trimmed), width/height (Compact).</summary>
	internal static Operand gah(CharSegment segment, NameOptions options)
	{
		string text = segment.ToString().Trim();
		int value;
		switch (options)
		{
			case NameOptions.Filtered:
				if (text.Length != 0 && int.TryParse(text, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value))
				{
					bool relative = text[0] == '+' || text[0] == '-';
					return new Operand(relative ? LengthUnits.RelativeHtmlFontUnits : LengthUnits.HtmlFontUnits, value);
				}
				return Operand.Undefined;
			case NameOptions.Trimmed:
				if (int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
				{
					return new Operand(IntegerKind, value);
				}
				return Operand.Undefined;
			default:
				return Parse(segment, NameOptions.Length);
		}
	}

	/// <summary>href, name, src: the text as a name handle of the document being built.</summary>
	internal static Operand gah(CharSegment segment, BaseCodec codec)
	{
		string text = segment.ToString().Trim();
		return codec.LookupCached(false, text);
	}

	/// <summary>valign: top, middle (or center), bottom as the MetaVerticalAlign index.</summary>
	internal static Operand gah(CharSegment segment)
	{
		switch (segment.ToString().Trim().ToLowerInvariant())
		{
			case "top":
				return new Operand(EnumKind, (int)MetaVerticalAlign.Top);
			case "middle":
			case "center":
				return new Operand(EnumKind, (int)MetaVerticalAlign.Center);
			case "bottom":
				return new Operand(EnumKind, (int)MetaVerticalAlign.Bottom);
			default:
				return Operand.Undefined;
		}
	}

	/// <summary>dir: rtl as true, ltr as false.</summary>
	internal static Operand gai(CharSegment segment)
	{
		switch (segment.ToString().Trim().ToLowerInvariant())
		{
			case "rtl":
				return new Operand(true);
			case "ltr":
				return new Operand(false);
			default:
				return Operand.Undefined;
		}
	}

	/// <summary>face: the first family of the list, unquoted, as a name handle.</summary>
	internal static Operand gaj(CharSegment segment, BaseCodec codec)
	{
		string text = segment.ToString();
		int comma = text.IndexOf(',');
		if (comma >= 0)
		{
			text = text.Substring(0, comma);
		}
		return codec.LookupCached(false, text.Trim().Trim('"', '\'').Trim());
	}

	/// <summary>align: left, center (or middle), right, justify as the TextAlign index.</summary>
	internal static Operand gaj(CharSegment segment)
	{
		switch (segment.ToString().Trim().ToLowerInvariant())
		{
			case "left":
				return new Operand(EnumKind, (int)RenvoNex.Implementation.IO.Common.TextAlign.Left);
			case "center":
			case "middle":
				return new Operand(EnumKind, (int)RenvoNex.Implementation.IO.Common.TextAlign.Center);
			case "right":
				return new Operand(EnumKind, (int)RenvoNex.Implementation.IO.Common.TextAlign.Right);
			case "justify":
				return new Operand(EnumKind, (int)RenvoNex.Implementation.IO.Common.TextAlign.Justify);
			default:
				return Operand.Undefined;
		}
	}

	/// <summary>lang: the locale id of the culture the tag names.</summary>
	internal static Operand gak(CharSegment segment)
	{
		string text = segment.ToString().Trim();
		if (text.Length == 0)
		{
			return Operand.Undefined;
		}
		try
		{
			return new Operand(IntegerKind, System.Globalization.CultureInfo.GetCultureInfo(text).LCID);
		}
		catch (System.ArgumentException)
		{
			return Operand.Undefined;
		}
	}

	/// <summary>target: _self, _top, _blank, _parent as the LinkTarget index.</summary>
	internal static Operand gal(CharSegment segment)
	{
		switch (segment.ToString().Trim().ToLowerInvariant())
		{
			case "_self":
				return new Operand(EnumKind, (int)LinkTarget.Self);
			case "_top":
				return new Operand(EnumKind, (int)LinkTarget.Top);
			case "_blank":
				return new Operand(EnumKind, (int)LinkTarget.Blank);
			case "_parent":
				return new Operand(EnumKind, (int)LinkTarget.Parent);
			default:
				return Operand.Undefined;
		}
	}
}
