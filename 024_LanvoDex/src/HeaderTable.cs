/*
 * Reads and writes a fixed-layout binary header of seventeen fields, checking two of them against
 * constants while reading. It also exposes two derived views: a short-loca-format flag taken from
 * ahrm and a font style built from flag bits in ahro. ReadFrom and WriteContent visit the fields
 * in the same order.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

internal partial class HeaderTable : ContentSerializer
{
	[SpecialName]
	internal bool ShortLocaFormat()
	{
		// Short format means exactly ahrm == 0; any nonzero value, not just 1, reads as long.
		return ahrm == 0;
	}

	[SpecialName]
	internal void ShortLocaFormat(bool A_0)
	{
		// true stores 0 and false stores 1.
		ahrm = (short)(A_0 ? 0 : 1);
	}

	[SpecialName]
	internal FontStyle Style()
	{
		// Bits 1, 2 and 4 of ahro map to Bold, Italic and Underline; for example ahro = 3 gives
		// Bold | Italic, and 0 gives Regular.
		FontStyle fontStyle = FontStyle.Regular;
		fontStyle |= ((ahro & 1) != 0) ? FontStyle.Bold : FontStyle.Regular;
		fontStyle |= ((ahro & 2) != 0) ? FontStyle.Italic : FontStyle.Regular;
		return fontStyle | (((ahro & 4) != 0) ? FontStyle.Underline : FontStyle.Regular);
	}

	internal static HeaderTable ReadFrom(BinaryInput A_0)
	{
		HeaderTable header = new HeaderTable();
		header.ahrt = A_0.abrp();
		// Reading stops at the first mismatch. The version must equal 65536 and ahrp must equal
		// the second constant, otherwise NotSupportedException reports the value read.
		if (header.ahrt != 65536)
		{
			throw new NotSupportedException("Unexpected version: " + header.ahrt);
		}
		header.ahrr = A_0.abrp();
		header.ahrh = A_0.abrp();
		header.ahrp = A_0.abrp();
		if (header.ahrp != 1594834165)
		{
			throw new NotSupportedException("Unsupported platform:" + header.ahrp.ToString("X", CultureInfo.InvariantCulture));
		}
		// Field order must match WriteContent exactly; adding or moving a field needs the same
		// change in both methods, with matching read and write widths.
		header.ahrj = A_0.abrr();
		header.ahrs = A_0.abrr();
		header.ahri = A_0.abrs();
		header.ahrq = A_0.abrs();
		header.ahrv = A_0.abrq();
		header.ahrx = A_0.abrq();
		header.ahru = A_0.abrq();
		header.ahrw = A_0.abrq();
		header.ahro = A_0.abrr();
		header.ahrn = A_0.abrr();
		header.ahrk = A_0.abrq();
		header.ahrm = A_0.abrq();
		header.ahrl = A_0.abrq();
		return header;
	}

	internal override void WriteContent(BigEndianWriter2 A_0)
	{
		// Nothing is validated here; values are written as stored, in ReadFrom's order.
		A_0.abrh(ahrt);
		A_0.abrh(ahrr);
		A_0.abrh(ahrh);
		A_0.abrh(ahrp);
		A_0.abrh(ahrj);
		A_0.abrh(ahrs);
		A_0.abrh(ahri);
		A_0.abrh(ahrq);
		A_0.abrj(ahrv);
		A_0.abrj(ahrx);
		A_0.abrj(ahru);
		A_0.abrj(ahrw);
		A_0.abrh(ahro);
		A_0.abrh(ahrn);
		A_0.abrj(ahrk);
		A_0.abrj(ahrm);
		A_0.abrj(ahrl);
	}
}
