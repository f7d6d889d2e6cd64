/*
 * Holds the fields of a font metrics table read in fixed order from a BinaryStreamReader, and
 * higher table versions carry extra fields at the end. Derived properties test bit masks on the
 * stored ranges and flags. GetFontStyle turns selection bits into a System.Drawing FontStyle.
 */
using System.Drawing;

internal class FontHeaderTable
{
	private const ushort UseTypoMetricsFlag = 128;

	private const uint SymbolCodePageFlag = 2147483648u;

	private const uint CjkUnicodeRangeMask = 770703360u;

	internal byte[] VendorId;

	internal ushort SelectionFlags;

	internal ushort TypeFlags;

	internal byte[] Panose;

	internal short CapHeight;

	internal short FamilyClass;

	internal short TypoAscender;

	internal short TypoDescender;

	internal short TypoLineGap;

	internal short XHeight;

	internal uint OffsetX;

	internal uint CodePageRange2;

	internal uint UnicodeRange1;

	internal uint UnicodeRange2;

	internal uint UnicodeRange3;

	internal uint UnicodeRange4;

	internal ushort BreakChar;

	internal ushort LookupCount;

	internal ushort FirstCharIndex;

	internal ushort LastCharIndex;

	internal ushort MaxContext;

	internal ushort WeightClass;

	internal ushort WidthClass;

	internal ushort WinAscent;

	internal ushort WinDescent;

	internal ushort Version;

	internal short AverageCharWidth;

	internal short StrikeoutPosition;

	internal short StrikeoutSize;

	internal short Right;

	internal short SubscriptXSize;

	internal short SubscriptYOffset;

	internal short Top;

	internal short MinBound;

	internal short Slant;

	internal short SuperscriptYOffset;

	internal short Kerning;

	/// <summary>
	/// The field order here must match the stored layout, and Panose and VendorId take arrays of 10
	/// and 4 bytes.
	/// </summary>
	internal FontHeaderTable(BinaryStreamReader reader)
	{
		Version = reader.gmg();
		AverageCharWidth = reader.gmf();
		WeightClass = reader.gmg();
		WidthClass = reader.gmg();
		TypeFlags = reader.gmg();
		SubscriptXSize = reader.gmf();
		Top = reader.gmf();
		Right = reader.gmf();
		SubscriptYOffset = reader.gmf();
		Slant = reader.gmf();
		Kerning = reader.gmf();
		MinBound = reader.gmf();
		SuperscriptYOffset = reader.gmf();
		StrikeoutSize = reader.gmf();
		StrikeoutPosition = reader.gmf();
		FamilyClass = reader.gmf();
		Panose = reader.gmf(10);
		UnicodeRange1 = reader.gme();
		UnicodeRange2 = reader.gme();
		UnicodeRange3 = reader.gme();
		UnicodeRange4 = reader.gme();
		VendorId = reader.gmf(4);
		SelectionFlags = reader.gmg();
		FirstCharIndex = reader.gmg();
		LastCharIndex = reader.gmg();
		TypoAscender = reader.gmf();
		TypoDescender = reader.gmf();
		TypoLineGap = reader.gmf();
		WinAscent = reader.gmg();
		WinDescent = reader.gmg();
		// Version 0 stops after WinDescent, and version 1 adds the two 32-bit fields. Version 2 or
		// above also reads XHeight through MaxContext; otherwise those fields stay zero.
		if (Version > 0)
		{
			OffsetX = reader.gme();
			CodePageRange2 = reader.gme();
			if (Version > 1)
			{
				XHeight = reader.gmf();
				CapHeight = reader.gmf();
				LookupCount = reader.gmg();
				BreakChar = reader.gmg();
				MaxContext = reader.gmg();
			}
		}
	}

	internal bool HasExtendedTable
	{
		get
		{
			// True only when the UnicodeRange2 mask check passes and Version is 1, 2 or 3; version
			// 0, or 4 and above, gives false.
			if (!BitUtilities.rfv(UnicodeRange2, CjkUnicodeRangeMask))
			{
				return false;
			}
			if (Version >= 4)
			{
				return false;
			}
			return Version > 0;
		}
	}

	internal bool IsCondensed
	{
		get
		{
			return BitUtilities.rfv(SelectionFlags, UseTypoMetricsFlag);
		}
	}

	internal bool HasHighBit
	{
		get
		{
			return BitUtilities.rfv(OffsetX, SymbolCodePageFlag);
		}
	}

	internal FontStyle GetFontStyle()
	{
		// Example: SelectionFlags 0x21 sets bits 0x01 and 0x20, giving Italic | Bold, and other
		// bits are ignored.
		FontStyle fontStyle = FontStyle.Regular;
		fontStyle |= (((SelectionFlags & 1) != 0) ? FontStyle.Italic : FontStyle.Regular);
		fontStyle |= (((SelectionFlags & 2) != 0) ? FontStyle.Underline : FontStyle.Regular);
		fontStyle |= (((SelectionFlags & 0x10) != 0) ? FontStyle.Strikeout : FontStyle.Regular);
		fontStyle |= (((SelectionFlags & 0x20) != 0) ? FontStyle.Bold : FontStyle.Regular);
		return fontStyle;
	}
}
