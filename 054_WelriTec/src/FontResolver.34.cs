/*
 * Turns font requests from character formatting into cached FontHandle objects, and derives a few
 * drawing and layout values for documents. ResolveFontVariant checks the requested family against
 * fixed names, can cut a style marker out of the name and add the matching style flag, then hands
 * over to LookupCachedFont. LookupCachedFont builds the font through FontBuilder, retries with an
 * alternative name when the built family does not match, and caches the result under a key of
 * family, size and style. ApplyFontSubstitution swaps in the document's substitute family. Other
 * helpers pick a font name by script hint, map alignment, build border pens and work out the text
 * width left inside a table cell.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Documents;
internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Creates a Font object from a given string with italic or/and blod sytle.
	/// </summary>
	/// <param name="strFontFamily">The fontname.</param>
	/// <param name="emSize">font size</param>
	/// <param name="fs">font style</param>
	/// <param name="charFormat">The CharacterFormat</param>
	private FontHandle ResolveFontVariant(string strFontFamily, float emSize, FontStyle fs, CharacterFormat charFormat)
	{
		string sFontNormalName;
		string sFontItalicBloadName;
		FontHandle font;

		// The lowercase copy is used only for comparisons and for finding the marker; substrings
		// are cut from strFontFamily, so the caller's casing is kept.
		string fontName = strFontFamily.ToLower();
		if (fontName == BookmarkStart.b("", 11))
		{
			return this.GetFontByName(BookmarkStart.b("", 11), emSize, fs, charFormat);
		}

		if (fontName == BookmarkStart.b("", 11))
		{
			return this.GetFontByName(BookmarkStart.b("", 11), emSize, fs, charFormat);
		}

		if (fontName.Contains(BookmarkStart.b("廩壢嶋岍崏忑庛幩妻嬫嚭崏幩恪嗈崼監夝", 11)))
		{
			// The style flag is added before lookup, so it becomes part of both the cache key and
			// the built font.
			fs |= FontStyle.Bold;
			// Keeps the trimmed text before the first marker; e.g. a prefix " Arial, " becomes
			// "Arial," here and "Arial" after the trailing-punctuation step below.
			sFontNormalName = strFontFamily.Substring(0, fontName.IndexOf(BookmarkStart.b("廩壢嶋岍崏忑庛幩妻嬫嚭崏幩恪嗈崼監夝", 11))).Trim();
			// Trim can leave an empty string when the marker starts the name, and indexing an
			// empty string would throw.
			if (sFontNormalName.Length > 0)
			{
				// Only one trailing punctuation character is removed, so "Arial,," keeps one
				// comma.
				if (char.IsPunctuation(sFontNormalName[sFontNormalName.Length - 1]))
				{
					sFontNormalName = sFontNormalName.Substring(0, sFontNormalName.Length - 1);
				}
			}

			if (sFontNormalName.Length > 0)
			{
				// Likewise only one leading punctuation character is dropped.
				if (char.IsPunctuation(sFontNormalName[0]))
				{
					sFontNormalName = sFontNormalName.Substring(1, sFontNormalName.Length - 1);
				}
			}

			// The full original name goes in as the alternative, so LookupCachedFont can try it
			// when the shortened family does not build a matching font.
			return this.LookupCachedFont(sFontNormalName, strFontFamily, emSize, fs);
		}

		if (fontName.Contains(BookmarkStart.b("廩壢嶋岍崏忑庛幩妻嬫嚭崏幩恪嗈崼監夝", 11)))
		{
			// Same name cutting as the bold branch, with the italic flag added instead.
			fs |= FontStyle.Italic;
			sFontItalicBloadName = strFontFamily.Substring(0, fontName.IndexOf(BookmarkStart.b("廩壢嶋岍崏忑庛幩妻嬫嚭崏幩恪嗈崼監夝", 11))).Trim();
			if (sFontItalicBloadName.Length > 0)
			{
				if (char.IsPunctuation(sFontItalicBloadName[sFontItalicBloadName.Length - 1]))
				{
					sFontItalicBloadName = sFontItalicBloadName.Substring(0, sFontItalicBloadName.Length - 1);
				}
			}

			if (sFontItalicBloadName.Length > 0)
			{
				if (char.IsPunctuation(sFontItalicBloadName[0]))
				{
					sFontItalicBloadName = sFontItalicBloadName.Substring(1, sFontItalicBloadName.Length - 1);
				}
			}

			return this.LookupCachedFont(sFontItalicBloadName, strFontFamily, emSize, fs);
		}

		if (string.IsNullOrEmpty(strFontFamily))
		{
			font = this.GetFontByName(BookmarkStart.b("", 11), emSize, fs, charFormat);
		}
		else
		{
			font = this.GetFontByName(strFontFamily, emSize, fs, charFormat);
		}

		// Substitution runs only on this plain path; the marker branches return before reaching
		// it.
		this.ApplyFontSubstitution(charFormat, strFontFamily, ref font);
		return font;
	}

	/// <summary>
	/// Replaces the font by the document's substitute for the given font name.
	/// </summary>
	/// <param name="charFormat">The CharacterFormat object.</param>
	/// <param name="fontName">The fontname.</param>
	/// <param name="font">The destination.</param>
	private void ApplyFontSubstitution(CharacterFormat charFormat, string fontName, ref FontHandle font)
	{
		// Substitutes only when a document exists, its table has an entry for this name, and the
		// built font's family differs from the requested name; e.g. a request for "Foo" that built
		// "Arial", with Foo mapped to "Bar", is re-resolved as "Bar" at the same size and style.
		if (charFormat.Document != null && charFormat.Document.FontSubstitutionTable.ContainsKey(fontName) && fontName != font.GetFamilyName())
		{
			font = this.GetFontByName(charFormat.Document.FontSubstitutionTable[fontName], font.GetSize(), font.GetStyle(), charFormat);
		}
	}

	/// <summary>
	/// Creates a Font object from a given string with italic or/and blod sytle.
	/// </summary>
	/// <param name="strFontFamily">The fontname.</param>
	/// <param name="emSize">font size</param>
	/// <param name="fs">font style</param>
	/// <param name="charFormat">The CharacterFormat</param>
	private FontHandle GetFontByName(string strFontFamily, float emSize, FontStyle fs, CharacterFormat charFormat)
	{
		// Passing the name twice makes the two names equal, so LookupCachedFont skips its retry
		// with an alternative.
		return this.LookupCachedFont(strFontFamily, strFontFamily, emSize, fs);
	}

	/// <summary>
	/// Creates a Font object from a given string with italic or/and blod sytle.
	/// </summary>
	/// <param name="strFontFamily">The fontname.</param>
	/// <param name="altFontFamily">The fontname tried when the first one is not available.</param>
	/// <param name="emSize">font size</param>
	/// <param name="fs">font style</param>
	private FontHandle LookupCachedFont(string strFontFamily, string altFontFamily, float emSize, FontStyle fs)
	{
		FontHandle fontTemp;
		string fontName;

		// A hit under the requested name returns at once without building a font.
		string key = this.BuildFontKey(strFontFamily, emSize, fs);
		if (this.GetFontCache().ContainsKey(key))
			return this.GetFontCache()[key];

		fontTemp = this.CreateFont(strFontFamily, emSize, fs);
		fontName = strFontFamily.ToLower();

		// A mismatch is either the fixed name or a family that differs, ignoring case, from the
		// one requested.
		if (fontTemp.GetFamilyName().ToLower() == BookmarkStart.b("", 6) || !fontTemp.GetFamilyName().ToLower().Equals(fontName))
		{
			// Retries only with a non-empty alternative that differs from the first name; this
			// Equals is case-sensitive.
			if (!string.IsNullOrEmpty(altFontFamily) && !strFontFamily.Equals(altFontFamily))
			{
				fontTemp = this.CreateFont(altFontFamily, emSize, fs);
				// fontName follows the retry so the next check compares against the alternative.
				fontName = altFontFamily.ToLower();
			}
		}

		// When still mismatched, the entry for the requested name in GetCachedFonts is marked
		// used, trying the name plus style name first and the bare lowercase name second.
		if (fontTemp.GetFamilyName().ToLower() == BookmarkStart.b("", 6) || !fontTemp.GetFamilyName().ToLower().Equals(fontName))
		{
			if (this.GetCachedFonts().Count > 0)
			{
				// The alternative is preferred as the requested name when it is given.
				string requestedName = !string.IsNullOrEmpty(altFontFamily) ? altFontFamily : strFontFamily;
				string tempKey = string.Concat(requestedName.ToLower(), this.GetStyleName(fs));

				if (this.GetCachedFonts().ContainsKey(tempKey))
				{
					this.GetCachedFonts()[tempKey].MarkUsed();
				}
				else if (this.GetCachedFonts().ContainsKey(requestedName.ToLower()))
				{
					this.GetCachedFonts()[requestedName.ToLower()].MarkUsed();
				}
			}
		}

		// The result is stored under the family actually built, not the one requested, so a
		// request for an absent family is found by the first check next time only if BuildFontKey
		// yields the same key for both names.
		key = this.BuildFontKey(fontTemp.GetFamilyName(), emSize, fs);
		// An existing entry for that key is kept; the new handle is still returned but not stored.
		if (!this.GetFontCache().ContainsKey(key))
			this.GetFontCache().Add(key, fontTemp);

		return fontTemp;
	}

	/// <summary>
	/// Creates a Font object from a given string with italic or/and blod sytle.
	/// </summary>
	/// <param name="strFontFamily">The fontname.</param>
	/// <param name="emSize">font size</param>
	/// <param name="fs">font style</param>
	private FontHandle CreateFont(string strFontFamily, float emSize, FontStyle fs)
	{
		// Each call builds a new handle; caching is done by LookupCachedFont.
		return new FontBuilder(strFontFamily, emSize, fs).Build();
	}

	/// <summary>
	/// Creates a Font object from a given system font.
	/// </summary>
	/// <param name="font">The system font.</param>
	private FontHandle FromSystemFont(Font font)
	{
		// The system font's name, size and style go through the same cache as document fonts.
		return this.LookupCachedFont(font.Name, font.Name, font.Size, font.Style);
	}

	/// <summary>
	/// Gets the font name of CharacterFormat
	/// </summary>
	/// <param name="charFormat">The charaterFormat object.</param>
	/// <param name="fontTypeHint">The type of contains text.</param>
	private string GetFontNameFromFormat(CharacterFormat charFormat, FontTypeHint fontTypeHint)
	{
		string fontName;
		if (charFormat != null)
		{
			fontName = charFormat.FontName;
			// FontName is the default; only the East Asian and complex-script hints switch to
			// their own names.
			switch (fontTypeHint)
			{
				case FontTypeHint.EastAsia:
					fontName = charFormat.FontNameFarEast;
					break;
				case FontTypeHint.ComplexScript:
					fontName = charFormat.FontNameBidi;
					break;
			}
		}
		else
		{
			return BookmarkStart.b("", 3);
		}

		return fontName;
	}

	/// <summary>
	/// Gets the font name of the character metrics
	/// </summary>
	/// <param name="metrics">The character metrics.</param>
	/// <param name="fontTypeHint">The type of contains text.</param>
	private string GetFontNameFromProvider(CharacterMetrics metrics, FontTypeHint fontTypeHint)
	{
		string fontName;
		if (metrics != null)
		{
			fontName = metrics.GetAsciiFontName();
			// The ASCII name is the default; East Asian and complex-script hints pick their own
			// names.
			switch (fontTypeHint)
			{
				case FontTypeHint.EastAsia:
					fontName = metrics.GetFarEastFontName();
					break;
				case FontTypeHint.ComplexScript:
					fontName = metrics.GetBidiFontName();
					break;
			}
		}
		else
		{
			return metrics.FallbackFontName;
		}

		return fontName;
	}

	/// <summary>
	/// Gets GDI+ TextAlignment corresponding to Doc's HorizontalAlignment.
	/// </summary>
	/// <param name="paragraphFormat">Paragraph format to check.</param>
	/// <returns>Returns paragrpah's alignment.</returns>
	private StringAlignment GetStringAlignment(ParagraphFormat paragraphFormat)
	{
		// Only Right and Center change the result; every other alignment stays Near.
		StringAlignment result = StringAlignment.Near;
		if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Right)
		{
			result = StringAlignment.Far;
		}
		else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Center)
		{
			result = StringAlignment.Center;
		}
		return result;
	}

	/// <summary>
	/// Get Pen from border
	/// </summary>
	/// <param name="border"></param>
	private Pen CreateBorderPen(Border border)
	{
		Color color = Color.Black;
		// An empty color or ARGB value zero falls back to black.
		if (!border.Color.IsEmpty && border.Color.ToArgb() != 0)
		{
			color = border.Color;
		}

		Pen pen = new Pen(color, border.LineWidth);
		switch (border.BorderType)
		{
			case BorderStyle.Double:
				// Double borders are at least 1.5 wide; the compound array draws two bands each
				// 30% of the width with a 40% gap, e.g. width 1.5 gives 0.45, 0.6 and 0.45.
				pen.Width = (pen.Width < 1.5f) ? 1.5f : pen.Width;
				pen.CompoundArray = new float[4]
				{
					0f,
					0.3f,
					0.7f,
					1f
				};
				break;
			case BorderStyle.Triple:
				// Width is set to 1.5 whatever LineWidth is, with bands over the outer 10% on each
				// side.
				pen.Width = 1.5f;
				pen.CompoundArray = new float[4]
				{
					0f,
					0.1f,
					0.9f,
					1f
				};
				break;
			case BorderStyle.Dot:
				// Dash values scale with pen width: at width 2 this draws 2-unit dots with 4-unit
				// gaps.
				pen.DashPattern = new float[2]
				{
					1f,
					2f
				};
				break;
			case BorderStyle.DashSmallGap:
				pen.DashPattern = new float[2]
				{
					3f,
					3f
				};
				break;
			case BorderStyle.DashLargeGap:
				pen.DashPattern = new float[2]
				{
					3f,
					5f
				};
				break;
			case BorderStyle.DotDash:
				pen.DashPattern = new float[4]
				{
					4f,
					3f,
					1f,
					3f
				};
				break;
			case BorderStyle.DotDotDash:
				pen.DashPattern = new float[6]
				{
					8f,
					3f,
					1f,
					3f,
					1f,
					3f
				};
				break;
			case BorderStyle.Outset:
				pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
				break;
			case BorderStyle.Inset:
				pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
				break;
		}

		// Square caps extend each end by half the pen width.
		pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
		pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
		return pen;
	}

	/// <summary>
	/// Finds the owning paragraph (through an inline content control when present), then its table
	/// cell (through a block content control when present), and returns the cell's layout width
	/// minus cell insets and the paragraph's borders and indents.
	/// </summary>
	internal float GetAvailableWidth(DocumentObject documentObject)
	{
		Paragraph paragraph;
		if (documentObject.Owner is SDTInlineContent)
		{
			paragraph = ((SDTInlineContent)documentObject.Owner).OwnerParagraph;
		}
		else
		{
			paragraph = documentObject.Owner as Paragraph;
		}

		TableCell ownerTableCell;
		if (paragraph.Owner is SDTContent)
		{
			ownerTableCell = ((SDTContent)paragraph.Owner).GetOwnerTableCell();
		}
		else
		{
			ownerTableCell = paragraph.OwnerTextBody as TableCell;
		}

		CellBorderFormat cellFormat = ((DocumentElement2)ownerTableCell).GetLayoutFormat() as CellBorderFormat;
		float cellSpacing = 0f;
		// Cell spacing counts only when positive; it is taken off each side's padding-plus-border
		// inset.
		if (ownerTableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			cellSpacing = ownerTableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;
		}

		float tableCellWidth = cellFormat.GetCellWidth();
		CellPadding cellPadding = ((DocumentElement2)ownerTableCell).GetLayoutFormat();
		// E.g. padding 5 and border 1 with spacing 2 give an inset of 4 per side, so a 100-wide
		// cell leaves 92.
		float leftInset = (float)(cellPadding.GetPaddings().GetLeft() + cellPadding.GetBorders().GetLeft() - cellSpacing);
		float rightInset = (float)(cellPadding.GetPaddings().GetRight() + cellPadding.GetBorders().GetRight() - cellSpacing);
		float topInset = (float)(cellPadding.GetPaddings().GetTop() + cellPadding.GetBorders().GetTop() - cellSpacing);
		float bottomInset = (float)(cellPadding.GetPaddings().GetBottom() + cellPadding.GetBorders().GetBottom() - cellSpacing);
		tableCellWidth = tableCellWidth - leftInset - rightInset;

		// For a text range in a cell with a non-default text direction, the usable length is the
		// cell's layout height minus top and bottom insets.
		if (ownerTableCell.CellFormat.TextDirection != default(TextDirection) && documentObject is TextRange)
		{
			tableCellWidth = (float)(((DocumentElement2)ownerTableCell).GetLayoutFormat() as CellLayout).GetHeight() - topInset - bottomInset;
		}

		BoxMetrics paragraphMetrics = ((DocumentElement2)paragraph).GetLayoutFormat() as BoxMetrics;
		// Both paragraph borders and the right indent always come off; the left indent only when
		// IncludesLeftIndent is true.
		if (paragraphMetrics.IncludesLeftIndent())
		{
			tableCellWidth -= (float)(paragraphMetrics.GetBorders().GetLeft() + paragraphMetrics.GetBorders().GetRight() + paragraphMetrics.GetLeftIndent() + paragraphMetrics.GetRightIndent());
		}
		else
		{
			tableCellWidth -= (float)(paragraphMetrics.GetBorders().GetLeft() + paragraphMetrics.GetBorders().GetRight() + paragraphMetrics.GetRightIndent());
		}

		return tableCellWidth;
	}
}
