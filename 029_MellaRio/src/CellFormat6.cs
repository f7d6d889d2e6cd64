/*
 * Keeps fourteen formatting booleans that BuildFlags packs into a 16-bit word and ApplyFlags
 * unpacks again. It also holds two raw words, Packed and Options, whose bit fields are read and
 * written by small accessor pairs. Options starts at 1024, so IsCustom is true for a new instance
 * until it is cleared.
 */
using System;
using System.Collections;

internal class CellFormat6
{
	internal ushort Packed;

	internal bool Bold;

	internal bool Italic;

	internal bool Strikeout;

	internal bool Shadow;

	internal bool WrapText;

	internal bool Underlined;

	internal bool Indented;

	internal bool Rotated;

	internal bool Shrink;

	internal bool Hidden;

	internal bool Outlined;

	internal bool Merged;

	internal bool Protected;

	internal bool Vertical;

	internal ushort Options = 1024;

	internal ArrayList Items = new ArrayList();

	private void ResetFlags()
	{
		Bold = false;
		Italic = false;
		Strikeout = false;
		Shadow = false;
		WrapText = false;
		Underlined = false;
		Indented = false;
		Rotated = false;
		Shrink = false;
		Hidden = false;
		Outlined = false;
		Merged = false;
		Protected = false;
		Vertical = false;
	}

	/// <summary>
	/// Each true field sets one bit, from 1 for Bold up to 4096 for Protected, with Vertical at
	/// 16384, and bit 8192 is never set. For example, Bold and Merged together give 2049.
	/// </summary>
	internal ushort BuildFlags()
	{
		ushort flags = 0;
		if (Bold)
		{
			flags |= 1;
		}
		if (Italic)
		{
			flags |= 2;
		}
		if (Strikeout)
		{
			flags |= 4;
		}
		if (Shadow)
		{
			flags |= 8;
		}
		if (WrapText)
		{
			flags |= 16;
		}
		if (Underlined)
		{
			flags |= 32;
		}
		if (Indented)
		{
			flags |= 64;
		}
		if (Rotated)
		{
			flags |= 128;
		}
		if (Shrink)
		{
			flags |= 256;
		}
		if (Hidden)
		{
			flags |= 512;
		}
		if (Outlined)
		{
			flags |= 1024;
		}
		if (Merged)
		{
			flags |= 2048;
		}
		if (Protected)
		{
			flags |= 4096;
		}
		if (Vertical)
		{
			flags |= 16384;
		}
		return flags;
	}

	internal void ApplyFlags(ushort flags)
	{
		// Clearing first means a bit missing from the input turns its field off instead of keeping
		// an earlier value; bit 8192 in the input is ignored.
		ResetFlags();
		if ((flags & 1) > 0)
		{
			Bold = true;
		}
		if ((flags & 2) > 0)
		{
			Italic = true;
		}
		if ((flags & 4) > 0)
		{
			Strikeout = true;
		}
		if ((flags & 8) > 0)
		{
			Shadow = true;
		}
		if ((flags & 16) > 0)
		{
			WrapText = true;
		}
		if ((flags & 32) > 0)
		{
			Underlined = true;
		}
		if ((flags & 64) > 0)
		{
			Indented = true;
		}
		if ((flags & 128) > 0)
		{
			Rotated = true;
		}
		if ((flags & 256) > 0)
		{
			Shrink = true;
		}
		if ((flags & 512) > 0)
		{
			Hidden = true;
		}
		if ((flags & 1024) > 0)
		{
			Outlined = true;
		}
		if ((flags & 2048) > 0)
		{
			Merged = true;
		}
		if ((flags & 4096) > 0)
		{
			Protected = true;
		}
		if ((flags & 16384) > 0)
		{
			Vertical = true;
		}
	}

	internal ushort Span()
	{
		// Reads the low ten bits of Options and reports any value above 255 as 0xFFFE. For
		// example, Options 1024 + 300 returns 0xFFFE, while 1024 + 40 returns 40.
		ushort num = (ushort)(Options & 0x3FF);
		if (num > 255)
		{
			return 0xFFFE;
		}
		return num;
	}

	internal void Span(ushort value)
	{
		Options |= (ushort)(value & 0x3FF);
	}

	internal byte Code()
	{
		return (byte)(Packed & 0xF);
	}

	internal void Code(byte value)
	{
		Packed |= value;
	}

	internal byte Attributes()
	{
		return (byte)(Packed & 0xFFC0);
	}

	internal void Attributes(byte value)
	{
		Packed |= (ushort)(value << 6);
	}

	internal bool IsCustom()
	{
		return (Options & 0x400) > 0;
	}

	internal void IsCustom(bool value)
	{
		if (value)
		{
			Options |= 1024;
			return;
		}
		Options &= 0xFBFF;
	}
}
