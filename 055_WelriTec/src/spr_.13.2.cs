/*
 * Serializes a document's default formatting and a character format's font choices to XML through
 * the shared xmlWriter. The defaults method opens two nested elements and fills the inner one. It
 * uses the document's default character format if there is one, and otherwise the standard font
 * names and two style font sizes. It then writes paragraph defaults if present, then the latent
 * styles, then further writers chosen by which named styles are absent. The font method writes one
 * element of attributes, and for each script slot a theme name wins over an explicit font name.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprố : IDisposable
{
	private void WriteDefaults()
	{
		xmlWriter.WriteStartElement(BookmarkStart.b("焀晢敲漆瑩橯獯瑰楮䭯潰瑳獲楴瑰", 15), BookmarkStart.b("", 15));
		xmlWriter.WriteStartElement(BookmarkStart.b("扡瑬敲", 15), BookmarkStart.b("", 15));
		// When a default character format exists, its run properties replace the whole fallback
		// block, so the standard fonts and sizes below are written only when it is null.
		bool flag = this.document.DefCharFormat != null;
		if (flag)
		{
			this.WriteRunProperties(this.document.DefCharFormat);
		}
		else
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("慬敮", 15), BookmarkStart.b("", 15));
			// The font element appears only if at least one of the four standard names is
			// non-empty, and each attribute appears only for its own non-empty name.
			bool flag2 = !string.IsNullOrEmpty(this.document.StandardAsciiFont) || !string.IsNullOrEmpty(this.document.StandardFarEastFont) || !string.IsNullOrEmpty(this.document.StandardNonFarEastFont) || !string.IsNullOrEmpty(this.document.StandardBidiFont);
			if (flag2)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("潣浭牯䭴䡦噡捥", 15), BookmarkStart.b("", 15));
				bool flag3 = !string.IsNullOrEmpty(this.document.StandardAsciiFont);
				if (flag3)
				{
					xmlWriter.WriteAttributeString(BookmarkStart.b("慬数", 15), BookmarkStart.b("慬敮", 15), this.document.StandardAsciiFont);
				}
				bool flag4 = !string.IsNullOrEmpty(this.document.StandardFarEastFont);
				if (flag4)
				{
					xmlWriter.WriteAttributeString(BookmarkStart.b("献慬敮", 15), BookmarkStart.b("敶摜", 15), this.document.StandardFarEastFont);
				}
				bool flag5 = !string.IsNullOrEmpty(this.document.StandardNonFarEastFont);
				if (flag5)
				{
					xmlWriter.WriteAttributeString(BookmarkStart.b("献慬敮", 15), BookmarkStart.b("敶摜", 15), this.document.StandardNonFarEastFont);
				}
				bool flag6 = !string.IsNullOrEmpty(this.document.StandardBidiFont);
				if (flag6)
				{
					xmlWriter.WriteAttributeString(BookmarkStart.b("献慬敮", 15), BookmarkStart.b("敶摜", 15), this.document.StandardBidiFont);
				}
				xmlWriter.WriteEndElement();
			}
			// A size of zero counts as unset and skips the element. Otherwise the value is doubled
			// before writing, so 11 is written as "22".
			float size = this.GetStyleFontSize(this.document, 3);
			bool flag7 = size != 0f;
			if (flag7)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("獳䙹", 15), BookmarkStart.b("", 15));
				xmlWriter.WriteAttributeString(BookmarkStart.b("慬敮", 15), BookmarkStart.b("敶摜", 15), (size * 2f).ToString());
				xmlWriter.WriteEndElement();
			}
			// Same zero check and doubling for the size looked up with key 62.
			size = this.GetStyleFontSize(this.document, 62);
			bool flag8 = size != 0f;
			if (flag8)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15), (size * 2f).ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
		// Closes the inner element opened before the character defaults, so the next element
		// becomes its sibling inside the outermost one.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
		// The wrapping element is written even when there are no paragraph defaults. Only the
		// child element and its properties depend on the value being non-null.
		bool flag9 = this.document.aam != null;
		if (flag9)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("潬正灟牡敧灵潲", 15), BookmarkStart.b("", 15));
			this.WriteParagraphProperties(this.document.aam, null);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		// Closes the outermost element before the latent styles, so they follow as siblings rather
		// than children.
		xmlWriter.WriteEndElement();
		this.WriteLatentStyles();
		// Each following writer runs only when the style names it checks are missing from the
		// collection. An empty collection also triggers this first writer.
		bool flag10 = this.document.Styles.Count == 0 || this.document.Styles.FindByName(BookmarkStart.b("潂摵役潎啮敳摥䴳档", 15)) == null;
		if (flag10)
		{
			this.WriteElementTree();
		}
		// Runs only when the document has no table style.
		bool flag11 = !this.HasTableStyle();
		if (flag11)
		{
			this.WriteFullDocument();
		}
		bool flag12 = this.document.Styles.FindByName(BookmarkStart.b("潈椤湥乴摥䰴獩", 15)) == null && this.document.Styles.FindByName(BookmarkStart.b("桂慥病㤱", 15)) == null;
		if (flag12)
		{
			this.WriteCompactDocument();
		}
		bool flag13 = this.document.Styles.FindByName(BookmarkStart.b("桂慥病㤲", 15)) == null && this.document.Styles.FindByName(BookmarkStart.b("焀䱤ᬠ", 15)) == null;
		if (flag13)
		{
			this.WriteFormattingXml();
		}
	}

	private void WriteFonts(CharacterFormat characterFormat)
	{
		// Returns before opening any element when the format carries no formatting, so no empty
		// font element is produced.
		bool flag = this.HasAnyFormatting(characterFormat);
		if (!flag)
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("慬敮", 4), BookmarkStart.b("", 4));
		// Each theme attribute needs both a non-empty theme name and its matching key set in the
		// format.
		bool flag2 = !string.IsNullOrEmpty(characterFormat.AsciiTheme) && characterFormat.HasValue(225);
		if (flag2)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("漢潦整䭶慴祳敬", 4), BookmarkStart.b("慬敮", 4), characterFormat.AsciiTheme);
		}
		bool flag3 = !string.IsNullOrEmpty(characterFormat.EastAsiaTheme) && characterFormat.HasValue(226);
		if (flag3)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("杅獡䅳楩呴敨", 4), BookmarkStart.b("慬敮", 4), characterFormat.EastAsiaTheme);
		}
		bool flag4 = !string.IsNullOrEmpty(characterFormat.HAnsiTheme) && characterFormat.HasValue(227);
		if (flag4)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("畈獡呴敨", 4), BookmarkStart.b("慬敮", 4), characterFormat.HAnsiTheme);
		}
		bool flag5 = !string.IsNullOrEmpty(characterFormat.CsTheme) && characterFormat.HasValue(228);
		if (flag5)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("献味敨", 4), BookmarkStart.b("慬敮", 4), characterFormat.CsTheme);
		}
		// An explicit font name is written only when the theme for the same slot is empty. For
		// example, with both AsciiTheme and FontNameAscii set, only the theme attribute is
		// written.
		bool flag6 = string.IsNullOrEmpty(characterFormat.AsciiTheme) && !string.IsNullOrEmpty(characterFormat.FontNameAscii) && characterFormat.HasValue(68);
		if (flag6)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("慬数", 4), BookmarkStart.b("慬敮", 4), characterFormat.FontNameAscii);
		}
		bool flag7 = string.IsNullOrEmpty(characterFormat.EastAsiaTheme) && !string.IsNullOrEmpty(characterFormat.FontNameFarEast) && characterFormat.HasValue(69);
		if (flag7)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("献慬敮", 4), BookmarkStart.b("敶摜", 4), characterFormat.FontNameFarEast);
		}
		bool flag8 = string.IsNullOrEmpty(characterFormat.HAnsiTheme) && !string.IsNullOrEmpty(characterFormat.FontNameNonFarEast) && characterFormat.HasValue(70);
		if (flag8)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("献慬敮", 4), BookmarkStart.b("敶摜", 4), characterFormat.FontNameNonFarEast);
		}
		bool flag9 = string.IsNullOrEmpty(characterFormat.CsTheme) && !string.IsNullOrEmpty(characterFormat.FontNameBidi) && characterFormat.HasValue(61);
		if (flag9)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("牢摩潉湣敬", 4), BookmarkStart.b("慬敮", 4), characterFormat.FontNameBidi);
		}
		// The hint attribute is written only when key 72 is set, and a value outside the three
		// listed cases writes no attribute.
		bool flag10 = characterFormat.HasValue(72);
		if (flag10)
		{
			string str = BookmarkStart.b("漢潦整栮晴卟爰楄瑳", 4);
			switch (characterFormat.IdctHintValue)
			{
			case IdctHint.Default:
				xmlWriter.WriteAttributeString(str, BookmarkStart.b("える", 4), BookmarkStart.b("", 4));
				break;
			case IdctHint.EastAsia:
				xmlWriter.WriteAttributeString(str, BookmarkStart.b("える", 4), BookmarkStart.b("", 4));
				break;
			case IdctHint.ComplexScript:
				xmlWriter.WriteAttributeString(str, BookmarkStart.b("える", 4), BookmarkStart.b("", 4));
				break;
			}
		}
		// Closes the font element opened after the formatting check, so every path that gets past
		// that check leaves the writer balanced.
		xmlWriter.WriteEndElement();
	}
}
