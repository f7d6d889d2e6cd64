/*
 * Reads, holds and writes a font header table. Read takes every field from the reader in a fixed
 * order and rejects any input whose Version or MagicNumber differs from the one accepted value.
 * Write emits the same fields in the same order, so a table that is read and then written keeps
 * its layout. The helpers read the loca format flag and the style bits.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class FontHeaderTable : TableRecord
{
	internal static FontHeaderTable Read(BinaryFontReader reader)
	{
		FontHeaderTable table = new FontHeaderTable();
		uint version = table.Version = reader.ᜆ();
		// Only this one version value is accepted, and any other throws before more is read.
		if (version != 65536u)
		{
			throw new NotSupportedException(PdfNamedAction.b("", 13));
		}
		table.FontRevision = reader.ᜆ();
		table.CheckSumAdjustment = reader.ᜆ();
		table.MagicNumber = reader.ᜆ();
		// Reading stops with NotSupportedException when the magic value does not match.
		if (table.MagicNumber != 1594834165u)
		{
			throw new NotSupportedException(PdfNamedAction.b("", 13));
		}
		table.Flags = reader.ᜈ();
		table.UnitsPerEm = reader.ᜈ();
		table.Created = reader.ᜁ();
		table.Modified = reader.ᜁ();
		table.XMin = reader.ᜅ();
		table.YMin = reader.ᜅ();
		table.XMax = reader.ᜅ();
		table.YMax = reader.ᜅ();
		table.MacStyle = reader.ᜈ();
		table.LowestRecPpem = reader.ᜈ();
		table.FontDirectionHint = reader.ᜅ();
		table.IndexToLocFormat = reader.ᜅ();
		table.GlyphDataFormat = reader.ᜅ();
		return table;
	}

	[SpecialName]
	internal bool IsShortLocaFormat()
	{
		// Only 0 counts as short, so any nonzero value reads as the long format.
		return this.IndexToLocFormat == 0;
	}

	[SpecialName]
	internal void SetShortLocaFormat(bool isShort)
	{
		// Only 0 or 1 is ever stored, which keeps IsShortLocaFormat consistent with this setter.
		this.IndexToLocFormat = (short)(isShort ? 0 : 1);
	}

	[SpecialName]
	internal FontStyle ComputeFontStyle()
	{
		// Bits 0, 1 and 2 of MacStyle map to Bold, Italic and Underline, and higher bits are
		// ignored; for example, MacStyle 3 gives Bold | Italic.
		FontStyle fontStyle = FontStyle.Regular;
		fontStyle |= (((this.MacStyle & 1) != 0) ? FontStyle.Bold : FontStyle.Regular);
		fontStyle |= (((this.MacStyle & 2) != 0) ? FontStyle.Italic : FontStyle.Regular);
		return fontStyle | (((this.MacStyle & 4) != 0) ? FontStyle.Underline : FontStyle.Regular);
	}

	internal override void Write(BinaryFontWriter writer)
	{
		// The order must mirror Read field for field, or the written table will not read back the
		// same.
		writer.ᜀ(this.Version);
		writer.ᜀ(this.FontRevision);
		writer.ᜀ(this.CheckSumAdjustment);
		writer.ᜀ(this.MagicNumber);
		// Unsigned 16-bit fields are widened to int for the writer call.
		writer.ᜁ((int)this.Flags);
		writer.ᜁ((int)this.UnitsPerEm);
		writer.ᜀ(this.Created);
		writer.ᜀ(this.Modified);
		writer.ᜃ(this.XMin);
		writer.ᜃ(this.YMin);
		writer.ᜃ(this.XMax);
		writer.ᜃ(this.YMax);
		writer.ᜁ((int)this.MacStyle);
		writer.ᜁ((int)this.LowestRecPpem);
		writer.ᜃ(this.FontDirectionHint);
		writer.ᜃ(this.IndexToLocFormat);
		writer.ᜃ(this.GlyphDataFormat);
	}

	internal uint CheckSumAdjustment;

	internal long Created;

	internal ushort Flags;

	internal short FontDirectionHint;

	internal short GlyphDataFormat;

	internal short IndexToLocFormat;

	internal ushort LowestRecPpem;

	internal ushort MacStyle;

	internal uint MagicNumber;

	internal long Modified;

	internal uint FontRevision;

	internal ushort UnitsPerEm;

	internal uint Version;

	internal short XMax;

	internal short XMin;

	internal short YMax;

	internal short YMin;
}
