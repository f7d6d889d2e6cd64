/*
 * Parses the OS/2 metrics table from a big-endian reader, taking fields in the table's on-disk
 * order and stopping according to its version number. Version 0 data ends after WinDescent,
 * version 1 adds the two code-page range words, and later versions add the fields from x-height
 * through max context. Anything not read stays zero. The query methods test bits of the selection,
 * code-page and Unicode-range words to report typo-metric use, symbol encoding, CJK coverage and a
 * drawing style.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class Os2Table
{
	private const ushort UseTypoMetricsFlag = 128;
	private const uint SymbolCodePageFlag = 2147483648u;
	private const uint CjkUnicodeRangeMask = 770703360u;
	internal byte[] VendorId;
	internal ushort Selection;
	internal ushort FsType;
	internal byte[] Panose;
	internal short CapHeight;
	internal short FamilyClass;
	internal short TypoAscender;
	internal short TypoDescender;
	internal short TypoLineGap;
	internal short XHeight;
	internal uint CodePageRange1;
	internal uint CodePageRange2;
	internal uint UnicodeRange1;
	internal uint UnicodeRange2;
	internal uint UnicodeRange3;
	internal uint UnicodeRange4;
	internal ushort BreakChar;
	internal ushort DefaultChar;
	internal ushort FirstCharIndex;
	internal ushort LastCharIndex;
	internal ushort MaxContext;
	internal ushort WeightClass;
	internal ushort WidthClass;
	internal ushort WinAscent;
	internal ushort WinDescent;
	internal ushort Version;
	internal short AvgCharWidth;
	internal short StrikeoutPosition;
	internal short StrikeoutSize;
	internal short SubscriptXOffset;
	internal short SubscriptXSize;
	internal short SubscriptYOffset;
	internal short SubscriptYSize;
	internal short SuperscriptXOffset;
	internal short SuperscriptXSize;
	internal short SuperscriptYOffset;
	internal short SuperscriptYSize;

	/// <summary>
	/// The read order must match the table layout exactly, because moving any one line shifts every
	/// field read after it.
	/// </summary>
	internal Os2Table(BigEndianReader2 reader)
	{
		Version = reader.ReadUInt16();
		AvgCharWidth = reader.ReadInt16();
		WeightClass = reader.ReadUInt16();
		WidthClass = reader.ReadUInt16();
		FsType = reader.ReadUInt16();
		SubscriptXSize = reader.ReadInt16();
		SubscriptYSize = reader.ReadInt16();
		SubscriptXOffset = reader.ReadInt16();
		SubscriptYOffset = reader.ReadInt16();
		SuperscriptXSize = reader.ReadInt16();
		SuperscriptYSize = reader.ReadInt16();
		SuperscriptXOffset = reader.ReadInt16();
		SuperscriptYOffset = reader.ReadInt16();
		StrikeoutSize = reader.ReadInt16();
		StrikeoutPosition = reader.ReadInt16();
		FamilyClass = reader.ReadInt16();
		Panose = reader.ReadByteArray(10);
		UnicodeRange1 = reader.ReadUInt32();
		UnicodeRange2 = reader.ReadUInt32();
		UnicodeRange3 = reader.ReadUInt32();
		UnicodeRange4 = reader.ReadUInt32();
		VendorId = reader.ReadByteArray(4);
		Selection = reader.ReadUInt16();
		FirstCharIndex = reader.ReadUInt16();
		LastCharIndex = reader.ReadUInt16();
		TypoAscender = reader.ReadInt16();
		TypoDescender = reader.ReadInt16();
		TypoLineGap = reader.ReadInt16();
		WinAscent = reader.ReadUInt16();
		WinDescent = reader.ReadUInt16();
		// Version is unsigned, so this branch is taken only for version 0; CodePageRange1 then
		// stays 0, so IsSymbolFont reports false.
		if (Version <= 0)
		{
			return;
		}
		CodePageRange1 = reader.ReadUInt32();
		CodePageRange2 = reader.ReadUInt32();
		if (Version > 1)
		{
			XHeight = reader.ReadInt16();
			CapHeight = reader.ReadInt16();
			DefaultChar = reader.ReadUInt16();
			BreakChar = reader.ReadUInt16();
			MaxContext = reader.ReadUInt16();
		}
	}

	[SpecialName]
	internal bool HasCjkRanges()
	{
		return FlagHelper.IsSet(UnicodeRange2, 770703360u);
	}

	[SpecialName]
	internal bool UseTypoMetrics()
	{
		return FlagHelper.IsSet(Selection, (ushort)128);
	}

	[SpecialName]
	internal bool IsSymbolFont()
	{
		return FlagHelper.IsSet(CodePageRange1, 2147483648u);
	}

	/// <summary>
	/// Maps selection bits to a style: bit 0 is italic, bit 1 underline, bit 4 strikeout and bit 5
	/// bold, with all other bits ignored. For example, a Selection of 33 (bits 0 and 5) yields Bold
	/// | Italic.
	/// </summary>
	[SpecialName]
	internal FontStyle GetFontStyle()
	{
		FontStyle fontStyle = FontStyle.Regular;
		if ((Selection & 1) != 0)
		{
			fontStyle |= FontStyle.Italic;
		}
		if ((Selection & 2) != 0)
		{
			fontStyle |= FontStyle.Underline;
		}
		if ((Selection & 16) != 0)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if ((Selection & 32) != 0)
		{
			fontStyle |= FontStyle.Bold;
		}
		return fontStyle;
	}
}
