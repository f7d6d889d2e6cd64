/*
 * Pairs one glyph name with an integer code, either parsed from a resource line or passed in
 * directly. The name's code points are fetched from GlyphNameTable on every call to Values,
 * FirstValue or IsMultiValued; they are not cached.
 */
using LanvoDex.Attachments;
using LanvoDex.HtmlConverter.Qt;
using System;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Texts;

internal class GlyphCodeEntry
{
	private string label;

	private int code;

	public GlyphCodeEntry(string line)
	{
		int stringId = 19;
		// The split is on single spaces, so the line must be exactly a name, one space and a
		// number. A doubled space gives three parts and throws. int.Parse throws when the second
		// part is not an integer.
		string[] parts = line.Split(' ');
		if (parts.Length != 2)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", stringId), line));
		}
		SetLabel(parts[0]);
		SetCode(int.Parse(parts[1]));
	}

	public GlyphCodeEntry(string name, int value)
	{
		int stringId = 14;
		SetLabel(name);
		// The name is checked before the code is stored, and only the first code point
		// GlyphNameTable returns for it is tested against zero.
		if (FirstValue() == 0)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", stringId));
		}
		SetCode(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		return label;
	}

	private void SetLabel(string value)
	{
		label = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Code()
	{
		return code;
	}

	private void SetCode(int value)
	{
		code = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsMultiValued()
	{
		// This is true when GlyphNameTable returns more than one code point for the label.
		return Values().Length > 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FirstValue()
	{
		return Values()[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int[] Values()
	{
		return GlyphNameTable.GetCodePointsByName(Label());
	}
}
