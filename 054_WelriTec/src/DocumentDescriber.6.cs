/*
 * Turns a section's page setup, columns, tab stops, underline style and paragraph borders into
 * text. Each piece is a control token (controlPrefix plus a string looked up by index), often
 * followed by a number. Each writer fills its own TextBuffer and returns the string, except
 * WriteUnderline, which appends into a buffer the caller supplies. WritePageSetup handles section
 * layout: it writes its own tokens, then appends the output of PageNumberStyleCode, BordersToRtf
 * and WriteColumns. Point values are multiplied by 20 before they are written.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	/// <summary>
	/// Builds the layout tokens for one section. Values equal to the fixed defaults checked below
	/// are left out, so the output carries only what differs from them.
	/// </summary>
	private string WritePageSetup(PageSetup pageSetup)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			// Distances are written only when positive and stay floats, so a zero header distance
			// produces no token at all.
			if (pageSetup.HeaderDistance > 0f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
				buffer.AppendFloat(pageSetup.HeaderDistance * 20f);
			}
			if (pageSetup.FooterDistance > 0f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 4));
				buffer.AppendFloat(pageSetup.FooterDistance * 20f);
			}
			// Alignments other than these four emit nothing.
			switch (pageSetup.VerticalAlignment)
			{
			case PageAlignment.Top:
				buffer.AppendText(controlPrefix + ClipboardData.b("", 15));
				break;
			case PageAlignment.Middle:
				buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
				break;
			case PageAlignment.Justified:
				buffer.AppendText(controlPrefix + ClipboardData.b("", 17));
				break;
			case PageAlignment.Bottom:
				buffer.AppendText(controlPrefix + ClipboardData.b("", 18));
				break;
			}
			if (pageSetup.DifferentFirstPageHeaderFooter)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 19));
			}
			if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 20));
			}
			// Width and height are compared with 612 and 792 points. For example, a width of 595.3
			// points differs, so it is written as Math.Round(11906) = 11906.
			SizeF pageSize = pageSetup.PageSize;
			if (pageSize.Width != 612f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 11));
				buffer.AppendInt((int)Math.Round(pageSize.Width * 20f));
			}
			SizeF pageSize2 = pageSetup.PageSize;
			if (pageSize2.Height != 792f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 12));
				buffer.AppendInt((int)Math.Round(pageSize2.Height * 20f));
			}
			// Left and right margins are omitted at 90 points and top and bottom at 72, so a
			// 72-point left margin is written as 1440.
			if (pageSetup.Margins.Left != 90f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 5));
				buffer.AppendInt((int)Math.Round(pageSetup.Margins.Left * 20f));
			}
			if (pageSetup.Margins.Right != 90f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 6));
				buffer.AppendInt((int)Math.Round(pageSetup.Margins.Right * 20f));
			}
			if (pageSetup.Margins.Top != 72f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 7));
				buffer.AppendInt((int)Math.Round(pageSetup.Margins.Top * 20f));
			}
			if (pageSetup.Margins.Bottom != 72f)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 8));
				buffer.AppendInt((int)Math.Round(pageSetup.Margins.Bottom * 20f));
			}
			// Gutter and default tab width are always written, even when zero, as rounded
			// integers.
			buffer.AppendText(controlPrefix + ClipboardData.b("", 9));
			buffer.AppendInt((int)Math.Round(pageSetup.Margins.Gutter * 20f));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			buffer.AppendInt((int)Math.Round(pageSetup.DefaultTabWidth * 20f));
			// Two tokens, the start number and the numbering style code appear only when numbering
			// restarts; otherwise the section carries none of them.
			if (pageSetup.RestartPageNumbering)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 21));
				buffer.AppendText(controlPrefix + ClipboardData.b("", 22));
				buffer.AppendInt(pageSetup.PageStartingNumber);
				buffer.AppendText(this.PageNumberStyleCode(pageSetup.PageNumberStyle));
			}
			// This token and the line pitch are written every time, and the pitch stays a float
			// rather than being rounded.
			buffer.AppendText(controlPrefix + ClipboardData.b("", 23));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 13));
			buffer.AppendFloat(pageSetup.LinePitch * 20f);
			if (pageSetup.PitchType == GridPitchType.LinesOnly)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 24));
			}
			// Borders and columns come last; the columns are read from the section that owns this
			// page setup.
			buffer.AppendText(BordersToRtf(pageSetup.Borders));
			buffer.AppendText(this.WriteColumns((pageSetup.OwnerBase as Section).Columns));
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Maps a numbering style to its token. Any style other than the four listed falls through to
	/// the token at index 2.
	/// </summary>
	private string PageNumberStyleCode(PageNumberStyle style)
	{
		switch (style)
		{
		case PageNumberStyle.RomanUpper:
			return controlPrefix + ClipboardData.b("", 1);
		case PageNumberStyle.RomanLower:
			return controlPrefix + ClipboardData.b("", 0);
		case PageNumberStyle.LetterUpper:
			return controlPrefix + ClipboardData.b("", 4);
		case PageNumberStyle.LetterLower:
			return controlPrefix + ClipboardData.b("", 3);
		default:
			return controlPrefix + ClipboardData.b("", 2);
		}
	}

	/// <summary>
	/// Returns an empty string for a section with no columns. Otherwise it writes the column count,
	/// then per-column data where the widths differ.
	/// </summary>
	private string WriteColumns(ColumnCollection columns)
	{
		if (columns.Count == 0)
		{
			return string.Empty;
		}
		using (TextBuffer buffer = new TextBuffer())
		{
			PageSetup pageSetup = columns.OwnerSection.PageSetup;
			buffer.AppendText(controlPrefix + ClipboardData.b("", 31));
			buffer.AppendInt(columns.Count);
			// Per-column width and spacing are written only when widths are unequal and there is
			// more than one column, so a single column never gets them.
			if (!pageSetup.EqualColumnWidth && columns.Count != 1)
			{
				int num = 0;
				int count = columns.Count;
				while (num < count)
				{
					Column column = columns[num];
					buffer.AppendText(controlPrefix + ClipboardData.b("", 33));
					// Column numbers are written one-based, so the first column is 1.
					buffer.AppendInt(num + 1);
					buffer.AppendText(controlPrefix + ClipboardData.b("", 34));
					buffer.AppendFloat(column.Width * 20f);
					buffer.AppendText(controlPrefix + ClipboardData.b("", 35));
					buffer.AppendFloat(column.Space * 20f);
					num++;
				}
			}
			// The token for a line between columns is appended after all column data, and only
			// when that setting is on.
			if (pageSetup.ColumnsLineBetween)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 32));
			}
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Appends the underline token straight into the caller's buffer. Styles without a case here
	/// append nothing.
	/// </summary>
	private void WriteUnderline(UnderlineStyle style, TextBuffer buffer)
	{
		switch (style)
		{
		case UnderlineStyle.None:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 6));
			break;
		case UnderlineStyle.Single:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 7));
			break;
		case UnderlineStyle.Words:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 8));
			break;
		case UnderlineStyle.Double:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 9));
			break;
		case UnderlineStyle.Dotted:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			break;
		case UnderlineStyle.Thick:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 11));
			break;
		case UnderlineStyle.Dash:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 13));
			break;
		case UnderlineStyle.DashLong:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 14));
			break;
		case UnderlineStyle.Wavy:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 15));
			break;
		case UnderlineStyle.WavyDouble:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
			break;
		case UnderlineStyle.WavyHeavy:
			buffer.AppendText(controlPrefix + ClipboardData.b("", 17));
			break;
		}
	}

	/// <summary>
	/// Writes each tab stop as optional justification and leader tokens followed by its position
	/// token. A tab with no matching justification or leader case contributes only its position. An
	/// empty collection yields an empty string.
	/// </summary>
	private string WriteTabs(TabCollection tabs)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			if (tabs.Count > 0)
			{
				int i = 0;
				int count = tabs.Count;
				while (i < count)
				{
					Tab tab = tabs[i];
					switch (tab.Justification)
					{
					case TabJustification.Centered:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 43));
						break;
					case TabJustification.Right:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 42));
						break;
					case TabJustification.Decimal:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 44));
						break;
					}
					switch (tab.TabLeader)
					{
					case TabLeader.Dotted:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 46));
						break;
					case TabLeader.Hyphenated:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 45));
						break;
					case TabLeader.Single:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 47));
						break;
					case TabLeader.Heavy:
						buffer.AppendText(controlPrefix + ClipboardData.b("", 48));
						break;
					}
					buffer.AppendText(controlPrefix + ClipboardData.b("", 37));
					// The position in points is multiplied by 20, so a 36-point tab writes 720.
					buffer.AppendFloat(tab.Position * 20f);
					i++;
				}
			}
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Writes a side only when either of its two format keys is set, in the order top, left,
	/// bottom, right. Each side is a side token followed by BorderToRtf output for that border,
	/// called with false as the second argument.
	/// </summary>
	private string WriteParagraphBorders(ParagraphFormat format)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			Borders borders = format.Borders;
			if (format.HasValue(59) || format.HasValue(63))
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 39));
				buffer.AppendText(this.BorderToRtf(borders.Top, false));
			}
			if (format.HasValue(57) || format.HasValue(61))
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 40));
				buffer.AppendText(this.BorderToRtf(borders.Left, false));
			}
			if (format.HasValue(60) || format.HasValue(64))
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 44));
				buffer.AppendText(this.BorderToRtf(borders.Bottom, false));
			}
			if (format.HasValue(58) || format.HasValue(62))
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 43));
				buffer.AppendText(this.BorderToRtf(borders.Right, false));
			}
			return buffer.ToString();
		}
	}
}
