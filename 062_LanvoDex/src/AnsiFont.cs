/*
 * Represents a single-byte font whose character range grows as text passes through CollectChars,
 * which marks each used code and widens the first and last bounds. Writing emits the font
 * dictionary first, and that step builds the widths object from FontSubtype. FontSubtype lists one
 * entry for every code between the bounds. The widths object and the embedded font writer are then
 * written after the dictionary. Initialize sets the display name from the base font name plus a
 * suffix chosen by the bold and italic bits.
 */
using System;
internal class AnsiFont : FontBase3
{
	private const int MaxCharCode = 256;

	private char lastChar;

	private EmbeddedFontWriter fontFile;

	private sprỳ widths;

	/// <summary>
	/// Indexed directly by character code: 257 slots cover codes 0 to 256, the same limit
	/// IsLatinText accepts.
	/// </summary>
	private bool[] usedChars = new bool[257];

	/// <summary>
	/// Starts at 256 while lastChar starts at 0, so the first collected character sets both bounds.
	/// With nothing collected the range is empty and FontSubtype emits no entries.
	/// </summary>
	private char firstChar = 'Ā';

	internal AnsiFont(FontContext2 context, string fontName, System.Drawing.FontStyle style)
		: base(context, fontName, style, false)
	{
		fontFile = new EmbeddedFontWriter(context, this);
	}

	/// <summary>
	/// Can be called repeatedly: marks accumulate and the bounds only widen. Example: "CA" followed
	/// by "B" gives bounds 65 to 67 with all three codes marked.
	/// </summary>
	internal void CollectChars(string text)
	{
		char ch = '\0';
		int i = 0;
		for (i = 0; i < text.Length; i++)
		{
			ch = text[i];
			usedChars[ch] = true;
			if (ch < firstChar)
			{
				firstChar = ch;
			}
			if (ch > lastChar)
			{
				lastChar = ch;
			}
		}
	}

	/// <summary>
	/// widths is assigned inside WriteFontDictionary, so that call has to run before widths.Write.
	/// </summary>
	public override void Write(CrossReferenceWriter writer)
	{
		WriteFontDictionary(writer);
		widths.Write(writer);
		fontFile.Write(writer);
	}

	private void WriteFontDictionary(CrossReferenceWriter writer)
	{
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("LNuZoRkRosNDDvtsN", 6));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("LNuZoRkRosNBoDDvtsN", 6));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("CoBLLERyzsNzkzRROE", 6), displayName));
		writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), firstChar);
		writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), lastChar);
		// The widths are computed here from the range collected so far, so characters collected
		// after this point are not in them.
		widths = new sprỳ(owner, this.FontSubtype());
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), widths.ResourceKey);
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), fontFile.ResourceKey);
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("DDNaRknLDDvtBNaZnkuD", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("RRtEskzwNtLos", 6));
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}

	protected override void Initialize()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(GetBaseFontName());
		// Only the bold and italic bits are kept, so underline or strikeout never change the
		// suffix, and a regular style appends nothing.
		switch (fontStyle & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
		{
		case System.Drawing.FontStyle.Bold:
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("zBkRtkNLLL", 10));
			break;
		case System.Drawing.FontStyle.Italic:
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("zBkRtkNLLLL", 10));
			break;
		case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("zBkRtkNLLLLL", 10));
			break;
		}
		displayName = stringBuilder.ToString();
	}

	internal override string FontSubtype()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("BTETRNRzcMz", 5));
		// Writes one entry per code from firstChar to lastChar, and unused codes inside the range
		// get a placeholder. Example: with 'A' and 'C' used, three entries are written and code 66
		// gets the placeholder.
		for (char ch = firstChar; ch <= lastChar; ch = (char)(ch + 1))
		{
			if (!usedChars[ch])
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
			}
			else
			{
				Bounds3 bounds = metrics.ᜌ().ᜃ(ch);
				stringBuilder.Append(ToGlyphUnits(bounds.GetRight()));
			}
			// The separator goes between entries only, not after the last one.
			if (ch < lastChar)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("EROt", 5));
			}
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("ttTETRNRzc", 5));
		return stringBuilder.ToString();
	}

	private string GetBaseFontName()
	{
		string name = metrics.ᜤ();
		// When the first metrics lookup returns null, the name comes from a second metrics value
		// with a Replace applied.
		if (name == null)
		{
			name = metrics.hhq().Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
		}
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEmbeddable()
	{
		return false;
	}

	/// <summary>
	/// Returns true for an empty string. The bound of 256 matches the last index of usedChars.
	/// </summary>
	internal static bool IsLatinText(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] > 256)
			{
				return false;
			}
		}
		return true;
	}
}
