/*
 * Holds font metrics and flags read from a ByteStreamReader in one fixed field order, and answers
 * style and signature queries from them. The constructor reads a base block for every record, then
 * up to two more blocks depending on version, so fields in skipped blocks stay zero. GetFontStyle,
 * IsItalic and HasAltName each test bits of one flag word, and IsValidSignature combines a range
 * mask with the version.
 */
using WelriTec;
using System.Drawing;

internal class FontInfo
{
	private const ushort ItalicFlag = 0x80;

	private const uint AltNameFlag = 0x80000000u;

	private const uint SignatureMask = 770703360u;

	internal byte[] encodedSignature;

	internal ushort fontFlags;

	internal ushort altNameLength;

	internal byte[] panose;

	internal short leftBearing;

	internal short shiftMetric;

	internal short tailMetricA;

	internal short tailMetricB;

	internal short tailMetricC;

	internal short extraMetric;

	internal uint coreFlags;

	internal uint extendedFlags;

	internal uint signatureLow;

	internal uint unicodeRanges;

	internal uint codePageLow;

	internal uint codePageHigh;

	internal ushort reservedA;

	internal ushort reservedB;

	internal ushort reservedC;

	internal ushort reservedD;

	internal ushort reservedE;

	internal ushort pitchFamily;

	internal ushort weightValue;

	internal ushort extraA;

	internal ushort extraB;

	internal ushort version;

	internal short charsetId;

	internal short offsetMetric;

	internal short baselineMetric;

	internal short ascentMetric;

	internal short descentMetric;

	internal short secondaryAscent;

	internal short rightBearing;

	internal short kerningMetric;

	internal short leadingMetric;

	internal short heightMetric;

	internal short maxWidthMetric;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="reader">stream reader</param>
	internal FontInfo(ByteStreamReader reader)
	{
		// The read order is the record layout: going by the target types, jtm yields a ushort, jtl
		// a short, jtk a uint and jtj(n) n bytes, so moving any line shifts every later field.
		version = reader.jtm();
		charsetId = reader.jtl();
		pitchFamily = reader.jtm();
		weightValue = reader.jtm();
		altNameLength = reader.jtm();
		descentMetric = reader.jtl();
		rightBearing = reader.jtl();
		ascentMetric = reader.jtl();
		secondaryAscent = reader.jtl();
		leadingMetric = reader.jtl();
		maxWidthMetric = reader.jtl();
		kerningMetric = reader.jtl();
		heightMetric = reader.jtl();
		baselineMetric = reader.jtl();
		offsetMetric = reader.jtl();
		shiftMetric = reader.jtl();
		panose = reader.jtj(10);
		signatureLow = reader.jtk();
		unicodeRanges = reader.jtk();
		codePageLow = reader.jtk();
		codePageHigh = reader.jtk();
		encodedSignature = reader.jtj(4);
		fontFlags = reader.jtm();
		reservedC = reader.jtm();
		reservedD = reader.jtm();
		tailMetricA = reader.jtl();
		tailMetricB = reader.jtl();
		tailMetricC = reader.jtl();
		extraA = reader.jtm();
		extraB = reader.jtm();
		// Version 0 ends here, leaving coreFlags, extendedFlags and the later fields at zero.
		if (version <= 0)
		{
			return;
		}
		coreFlags = reader.jtk();
		extendedFlags = reader.jtk();
		if (version <= 1)
		{
			return;
		}
		// Reached only when version is 2 or more.
		extraMetric = reader.jtl();
		leftBearing = reader.jtl();
		reservedB = reader.jtm();
		reservedA = reader.jtm();
		reservedE = reader.jtm();
	}

	internal bool IsValidSignature()
	{
		// True only for version 1, 2 or 3 when unicodeRanges shares at least one bit with
		// SignatureMask; version 0 or 4 and up gives false.
		if (!BitZalnenor.HasAnyBit(unicodeRanges, SignatureMask))
		{
			return false;
		}
		if (version >= 4)
		{
			return false;
		}
		return version > 0;
	}

	internal bool IsItalic()
	{
		return BitZalnenor.HasAnyBit(fontFlags, ItalicFlag);
	}

	internal bool HasAltName()
	{
		// For version 0 coreFlags is never read, so this is false.
		return BitZalnenor.HasAnyBit(coreFlags, AltNameFlag);
	}

	internal FontStyle GetFontStyle()
	{
		FontStyle style = FontStyle.Regular;
		// Each set bit adds one style; for example fontFlags 0x21 gives Italic | Bold, and bits
		// other than 1, 2, 0x10 and 0x20 are ignored.
		if ((fontFlags & 1) != 0)
		{
			style |= FontStyle.Italic;
		}
		if ((fontFlags & 2) != 0)
		{
			style |= FontStyle.Underline;
		}
		if ((fontFlags & 0x10) != 0)
		{
			style |= FontStyle.Strikeout;
		}
		if ((fontFlags & 0x20) != 0)
		{
			style |= FontStyle.Bold;
		}
		return style;
	}
}
