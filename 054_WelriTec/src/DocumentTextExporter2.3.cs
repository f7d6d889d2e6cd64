/*
 * Writes a paragraph's formatting as text. ExportParagraph reads a ParagraphFormat and an optional
 * Paragraph, and appends keyed tokens from ClipboardData.b, each prefixed with the shared newLine
 * field, mixed with numeric values. Point lengths are written as twentieths, by multiplying by 20.
 * ExportSpacing, ExportLineSpacing, AppendTwips and AppendToggle are helpers that produce the
 * spacing part, while style ids come from FontNameMap, which WriteStyleByName fills on demand.
 * Each method builds its text in a disposable TextBuffer and returns it as a string.
 */
using System;
using System.Drawing;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	// Methods
	private string ExportParagraph(WelriTec.Formatting.ParagraphFormat format, WelriTec.Documents.Paragraph paragraph)
	{
		// A null format yields an empty string, so callers can append the result unconditionally;
		// a null paragraph is allowed and only skips the paragraph-specific tokens.
		if (format == null)
		{
			return string.Empty;
		}

		int stringKey = 16;

		using (TextBuffer buffer = new TextBuffer())
		{
			string styleId = string.Empty;
			string styleName = string.Empty;

			if (paragraph != null)
			{
				styleName = paragraph.StyleName;
				// A paragraph with no style name is looked up under a fallback name taken from the
				// keyed string table.
				if (string.IsNullOrEmpty(styleName))
				{
					styleName = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
				}
				// Style ids are registered lazily: an unknown name is written once through
				// WriteStyleByName and the map is checked again; if the name is still missing,
				// styleId stays empty and an empty id is appended later.
				if (!FontNameMap().ContainsKey(styleName))
				{
					WriteStyleByName(styleName);
				}
				if (FontNameMap().ContainsKey(styleName))
				{
					styleId = FontNameMap()[styleName];
				}
				// When the format has Sprms whose vgq() is 0, the document's default paragraph
				// format is exported in its place; the reference check keeps the recursive call
				// from recursing again on the default itself, and the using block disposes the
				// buffer on this early return.
				if (format.Sprms != null
					&& format.Sprms.vgq() == 0
					&& document.DefParaFormat != null
					&& !object.ReferenceEquals(format, document.DefParaFormat))
				{
					return ExportParagraph(document.DefParaFormat, paragraph);
				}
			}

			// styleFormat is read only near the end, to decide whether the contextual-spacing
			// token is written.
			WelriTec.Formatting.ParagraphFormat styleFormat = null;
			if (paragraph != null && !string.IsNullOrEmpty(paragraph.StyleName))
			{
				WelriTec.Documents.Style style = document.Styles.FindByName(paragraph.StyleName);
				WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
				if (paragraphStyle != null && paragraphStyle.ParagraphFormat != null)
				{
					styleFormat = paragraphStyle.ParagraphFormat;
				}
			}

			if (paragraph != null)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			if (format.IsBidi)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			if (paragraph != null)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}

			buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			buffer.Append(styleId);
			buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));

			// hasList is false for a null paragraph, which keeps the list-level lookups below from
			// dereferencing it.
			bool hasList = paragraph != null && paragraph.ListFormat.ListType != WelriTec.Documents.ListType.NoList;

			int firstLineIndent;
			if (hasList)
			{
				// For list paragraphs the list level's first-line indent always replaces the
				// paragraph's own; the cast truncates to whole points before scaling, so 12.7
				// points gives 12 * 20 = 240.
				firstLineIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20;
			}
			else
			{
				firstLineIndent = (int)format.FirstLineIndent * 20;
			}
			buffer.Append(firstLineIndent);
			buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));

			int leftIndent;
			// The list level's left indent is used only when the paragraph's own left indent is
			// exactly zero.
			if (hasList && format.LeftIndent == 0f)
			{
				leftIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20;
			}
			else
			{
				leftIndent = (int)format.LeftIndent * 20;
			}
			buffer.Append(leftIndent);

			int rightIndent = (int)format.RightIndent * 20;
			buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			// The fallback is tested after truncation, so a paragraph right indent of 0.5 points
			// becomes 0 and the list level's right indent is written instead.
			if (rightIndent == 0 && hasList)
			{
				rightIndent = (int)paragraph.ListFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20;
			}
			buffer.Append(rightIndent);
			buffer.Append(FrameFormatToString(format));

			bool isInCell = paragraph != null && paragraph.IsInCell;
			if (isInCell)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}

			buffer.Append(WriteParagraphFormat(format));
			// Passing isInCell matters: inside a table cell, spacing missing from the format is
			// not taken from the document default.
			buffer.Append(ExportSpacing(format, isInCell));

			if (format.vr(6))
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			if (format.vr(10))
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			if (format.vr(12) && format.PageBreakBefore)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			// The outline level is written only when below 9, as its byte value cast to int, so
			// level 2 appends 2.
			if (format.vr(56) && (byte)format.OutlineLevel < 9)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
				buffer.Append((int)(byte)format.OutlineLevel);
			}

			// Each colour is written only when it is not Color.Empty, while the texture code is
			// appended whenever this block runs.
			if (format.ws())
			{
				Color backColor = format.BackColor;
				if (!backColor.IsEmpty)
				{
					buffer.Append(GetColorRef(format.BackColor, string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))));
				}
				Color foreColor = format.ForeColor;
				if (!foreColor.IsEmpty)
				{
					buffer.Append(GetColorRef(format.ForeColor, string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))));
				}
				buffer.Append(GetTextureCode(format.TextureStyle));
			}

			// Exactly one alignment token is appended; any alignment other than these four falls
			// through to the last branch.
			if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			else if (format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Justify)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}
			else
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}

			buffer.Append(GetParagraphListPrefix(paragraph, format));
			buffer.Append(WriteTabs(format.Tabs));

			// Character formatting comes from the paragraph's ParaStyle when present, otherwise
			// from the document default; with neither, nothing is appended.
			if (paragraph != null && paragraph.ParaStyle != null)
			{
				WelriTec.Formatting.CharacterFormat characterFormat = paragraph.ParaStyle.CharacterFormat;
				buffer.Append(CharacterFormatToRtf(characterFormat));
			}
			else if (document.DefCharFormat != null)
			{
				buffer.Append(CharacterFormatToRtf(document.DefCharFormat));
			}

			if (styleFormat != null && styleFormat.IsContextualSpacing)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			}

			// Runs only when the class-level listLevel exceeds 1; mgi receives listLevel before
			// mij is read, and the value read back is appended after the token.
			if (paragraph != null && listLevel > 1)
			{
				paragraph.Format.ParaProps.mgi(listLevel);
				int level = paragraph.Format.ParaProps.mij();
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), level.ToString()));
			}

			// Every paragraph block ends with Environment.NewLine, separate from the newLine field
			// used as a token prefix.
			buffer.Append(Environment.NewLine);
			return buffer.ToString();
		}
	}

	private string ExportSpacing(WelriTec.Formatting.ParagraphFormat format, bool isInCell)
	{
		int stringKey = 17;

		using (TextBuffer buffer = new TextBuffer())
		{
			// Contextual spacing short-circuits: only its token is returned, so before, after,
			// auto and line spacing are all omitted.
			if (format.IsContextualSpacing)
			{
				buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
				return buffer.ToString();
			}

			// Before, after and line spacing each prefer the format's own setting; otherwise the
			// document default is used if it holds that value and the paragraph is not in a cell.
			if (format.vr(8))
			{
				buffer.Append(AppendTwips(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), format.BeforeSpacing));
			}
			else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(8) && !isInCell)
			{
				buffer.Append(AppendTwips(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), document.DefParaFormat.BeforeSpacing));
			}

			if (format.vr(9))
			{
				buffer.Append(AppendTwips(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), format.AfterSpacing));
			}
			else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(9) && !isInCell)
			{
				buffer.Append(AppendTwips(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), document.DefParaFormat.AfterSpacing));
			}

			// The auto-spacing flags have no default fallback and are written only from the format
			// itself.
			if (format.vr(54))
			{
				buffer.Append(AppendToggle(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), format.IsSpacingBeforeAuto));
			}
			if (format.vr(55))
			{
				buffer.Append(AppendToggle(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)), format.IsSpacingAfterAuto));
			}

			if (format.vr(52))
			{
				buffer.Append(ExportLineSpacing(format));
			}
			else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(52) && !isInCell)
			{
				buffer.Append(ExportLineSpacing(document.DefParaFormat));
			}

			return buffer.ToString();
		}
	}

	private string AppendTwips(string prefix, float points)
	{
		// Rounds after scaling, so 6.03 points gives 120.6 and then 121.
		int twips = (int)Math.Round((double)(points * 20f));
		return prefix + twips.ToString();
	}

	private string AppendToggle(string prefix, bool value)
	{
		// Returns the caller's prefix followed by the token for key 9.
		int stringKey = 9;
		if (value)
		{
			return prefix + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
		}
		return prefix + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
	}

	private string ExportLineSpacing(WelriTec.Formatting.ParagraphFormat format)
	{
		int stringKey = 6;

		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
			// Line spacing is rounded to whole points before scaling, so 13.6 gives 14 * 20 = 280;
			// Math.Round's default rounds halves to even, so 12.5 gives 12 * 20 = 240.
			buffer.Append(Math.Round((double)format.LineSpacing) * 20d);

			WelriTec.LineSpacingRule rule = format.LineSpacingRule;
			// AtLeast and Exactly share one suffix branch and Multiple has its own; any other rule
			// leaves only the token and value.
			switch (rule)
			{
				case WelriTec.LineSpacingRule.AtLeast:
				case WelriTec.LineSpacingRule.Exactly:
					buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
					break;
				case WelriTec.LineSpacingRule.Multiple:
					buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
					break;
			}

			return buffer.ToString();
		}
	}
}
