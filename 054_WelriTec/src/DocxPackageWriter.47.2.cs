/*
 * Writes run font settings and a few fixed style records through the shared writer, looking up
 * each qualified name in namespaceMap. ApplyFontProperties first asks HasAnyFontProperty whether
 * anything is set. It then emits a w:rFonts element with one attribute per key present on the
 * CharacterFormat, and passes each explicit font name to RegisterFontName, which adds a
 * lower-cased, flag-suffixed entry to the collection kkw returns. The three Write...Records
 * methods take no input and emit hard-coded sequences of style, rPr, qFormat and rFonts calls with
 * fixed font names. All output follows call order: attributes given by aexr come after the aexu or
 * aext call they belong to and before the next aexs.
 */
using System;
using WelriTec.Documents;

internal partial class DocxPackageWriter : System.IDisposable
{
	private void ApplyFontProperties(WelriTec.Formatting.CharacterFormat format)
	{
		// Writes nothing at all when no font key has a value, and also when format is null, which
		// keeps the format.HasKey calls below from running on null.
		if (!HasAnyFontProperty(format))
		{
			return;
		}
		// Every attribute written below falls between this aexu and the aexs at the end of the
		// method, so new font attributes must be added before that final call.
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		// Theme attributes are written first, then explicit font names, then the hint; each branch
		// writes only when its key is present, so an unset key adds no attribute.
		if (format.HasKey(530))
		{
			writer.aexr("w:asciiTheme", namespaceMap["w:asciiTheme"], format.AsciiTheme);
		}
		if (format.HasKey(550))
		{
			writer.aexr("w:eastAsiaTheme", namespaceMap["w:eastAsiaTheme"], format.EastAsiaTheme);
		}
		if (format.HasKey(540))
		{
			writer.aexr("w:hAnsiTheme", namespaceMap["w:hAnsiTheme"], format.HAnsiTheme);
		}
		if (format.HasKey(560))
		{
			writer.aexr("w:cstheme", namespaceMap["w:cstheme"], format.CsTheme);
		}
		if (format.HasKey(230))
		{
			writer.aexr("w:ascii", namespaceMap["w:ascii"], format.FontNameAscii);
			// Keys 60 and 70 supply the two flags for the ascii, eastAsia and hAnsi names; for
			// example FontNameAscii "Arial" with both keys present registers "arial_ascii_cs".
			RegisterFontName(format.FontNameAscii, format.HasKey(60), format.HasKey(70));
		}
		if (format.HasKey(235))
		{
			writer.aexr("w:eastAsia", namespaceMap["w:eastAsia"], format.FontNameFarEast);
			RegisterFontName(format.FontNameFarEast, format.HasKey(60), format.HasKey(70));
		}
		if (format.HasKey(240))
		{
			writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], format.FontNameNonFarEast);
			RegisterFontName(format.FontNameNonFarEast, format.HasKey(60), format.HasKey(70));
		}
		if (format.HasKey(270))
		{
			writer.aexr("w:cs", namespaceMap["w:cs"], format.FontNameBidi);
			// Key 250 supplies both flags for the complex-script name, so its entry gets both
			// suffixes or neither.
			RegisterFontName(format.FontNameBidi, format.HasKey(250), format.HasKey(250));
		}
		if (format.HasKey(400))
		{
			// A FontTypeHint value other than these three writes no w:hint attribute.
			switch (format.FontTypeHint)
			{
			case FontTypeHint.Default:
				writer.aexr("w:hint", namespaceMap["w:hint"], "default");
				break;
			case FontTypeHint.EastAsia:
				writer.aexr("w:hint", namespaceMap["w:hint"], "eastAsia");
				break;
			case FontTypeHint.ComplexScript:
				writer.aexr("w:hint", namespaceMap["w:hint"], "cs");
				break;
			}
		}
		writer.aexs();
	}

	/// <summary>
	/// Builds an entry from the lower-cased name plus "_ascii" and then "_cs", in that order, and
	/// adds it only if it is absent, so the same font with the same flags is registered once.
	/// fontName must be non-null because ToLower is called on it directly, and ToLower uses the
	/// current culture.
	/// </summary>
	private void RegisterFontName(string fontName, bool markAscii, bool markComplex)
	{
		string text = fontName.ToLower();
		if (markAscii)
		{
			text += "_ascii";
		}
		if (markComplex)
		{
			text += "_cs";
		}
		if (!kkw().Contains(text))
		{
			kkw().Add(text);
		}
	}

	private bool HasAnyFontProperty(WelriTec.Formatting.CharacterFormat format)
	{
		// Checks the same nine keys as the nine branches in ApplyFontProperties, but through
		// HasValue. A key added there and not here would leave a format carrying only that key
		// with no output.
		if (format != null && (format.HasValue(230) || format.HasValue(235) || format.HasValue(240) || format.HasValue(270) || format.HasValue(530) || format.HasValue(550) || format.HasValue(540) || format.HasValue(560) || format.HasValue(400)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Emits a fixed character style with customStyle "1", followed by nested rPr and style content
	/// and five rFonts entries that repeat one font name on every attribute, Cambria through
	/// Garamond.
	/// </summary>
	private void WriteHeaderRecords()
	{
		writer.aext("w:style", "styleId", namespaceMap["w:style"]);
		writer.aexr("w:type", namespaceMap["w:type"], "character");
		writer.aexr("w:customStyle", namespaceMap["w:customStyle"], "1");
		writer.aexu("w:name", namespaceMap["w:name"]);
		writer.aexr("w:name", namespaceMap["w:name"], "Arial");
		writer.aexs();
		writer.aexu("w:qFormat", namespaceMap["w:qFormat"]);
		writer.aexr("w:name", namespaceMap["w:name"], "Arial Black");
		writer.aexs();
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Calibri");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Calibri");
		writer.aexs();
		writer.aexu("w:style", namespaceMap["w:style"]);
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Cambria");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Cambria");
		writer.aexr("w:cs", namespaceMap["w:cs"], "Cambria");
		writer.aexr("w:name", namespaceMap["w:name"], "Cambria");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Cambria Math");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Cambria Math");
		writer.aexr("w:cs", namespaceMap["w:cs"], "Cambria Math");
		writer.aexr("w:name", namespaceMap["w:name"], "Cambria Math");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Comic Sans MS");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Comic Sans MS");
		writer.aexr("w:cs", namespaceMap["w:cs"], "Comic Sans MS");
		writer.aexr("w:name", namespaceMap["w:name"], "Comic Sans MS");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Courier New");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Courier New");
		writer.aexr("w:cs", namespaceMap["w:cs"], "Courier New");
		writer.aexr("w:name", namespaceMap["w:name"], "Courier New");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Garamond");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Garamond");
		writer.aexr("w:cs", namespaceMap["w:cs"], "Garamond");
		writer.aexr("w:name", namespaceMap["w:name"], "Garamond");
		writer.aexs();
		writer.aexs();
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// Emits a shorter fixed character style named Calibri, with an rFonts that sets only the ascii
	/// attribute, followed by empty qFormat and rPr pairs.
	/// </summary>
	private void WriteBodyRecords()
	{
		writer.aext("w:style", "styleId", namespaceMap["w:style"]);
		writer.aexr("w:name", namespaceMap["w:name"], "Calibri");
		writer.aexr("w:type", namespaceMap["w:type"], "character");
		writer.aexr("w:customStyle", namespaceMap["w:customStyle"], "1");
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexr("w:name", namespaceMap["w:name"], "Calibri Light");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Calibri Light");
		writer.aexs();
		writer.aexu("w:qFormat", namespaceMap["w:qFormat"]);
		writer.aexs();
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// Has the same overall shape as WriteHeaderRecords, but with different fixed names. The
	/// strings are written exactly as given, so their case is not normalised here, unlike the
	/// entries RegisterFontName builds.
	/// </summary>
	private void WriteFooterRecords()
	{
		writer.aext("w:style", "styleId", namespaceMap["w:style"]);
		writer.aexr("w:type", namespaceMap["w:type"], "character");
		writer.aexr("w:customStyle", namespaceMap["w:customStyle"], "1");
		writer.aexr("w:name", namespaceMap["w:name"], "calibri");
		writer.aexu("w:qFormat", namespaceMap["w:qFormat"]);
		writer.aexr("w:name", namespaceMap["w:name"], "calibri Light");
		writer.aexs();
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexr("w:name", namespaceMap["w:name"], "ariral");
		writer.aexs();
		writer.aexu("w:qFormat", namespaceMap["w:qFormat"]);
		writer.aexs();
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexs();
		writer.aexu("w:qFormat", namespaceMap["w:qFormat"]);
		writer.aexs();
		writer.aexu("w:rPr", namespaceMap["w:rPr"]);
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "arial");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "arial");
		writer.aexs();
		// Follows with a nested w:style and three rFonts entries that set only ascii and hAnsi,
		// with no cs or name attribute as the header entries have.
		writer.aexu("w:style", namespaceMap["w:style"]);
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "arial black");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Arial Black Normal");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "cambria");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "cambria");
		writer.aexs();
		writer.aexu("w:rFonts", namespaceMap["w:rFonts"]);
		writer.aexr("w:ascii", namespaceMap["w:ascii"], "Courier New");
		writer.aexr("w:hAnsi", namespaceMap["w:hAnsi"], "Courier New");
		writer.aexs();
		writer.aexs();
		writer.aexs();
		writer.aexs();
	}
}
