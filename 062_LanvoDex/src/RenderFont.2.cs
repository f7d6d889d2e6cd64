/*
 * Draws runs of PDF glyphs with a GDI+ font and pulls the text out of literal "(...)", hex "<...>"
 * and array "[...]" operands of text-showing operators. DrawTextRun draws only when the font
 * viewer has instructions, or is a Type0 font whose first descendant is a CIDFontType2 backed by a
 * CFF TrueType font. Each drawn run adds its measured width to HorizontalOffset, so the next run
 * starts after it. The two extract methods share one way of splitting array operands into
 * segments. The page variant also applies the numbers between segments to the renderer position or
 * a Type3 font matrix, and flushes pending text through LoadState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class RenderFont
{
	/// <summary>
	/// Returns false and draws nothing unless one of the two font cases below holds. Otherwise it
	/// draws the glyph characters as one string and returns true.
	/// </summary>
	private bool DrawTextRun(IList<PDFGlyph> glyphs, GraphicsState state, StyledText style, PageContentRenderer renderer, PointF location, Graphics graphics)
	{
		bool result = false;
		string text = "";
		if (fontViewer.Has_Instructions)
		{
			result = true;
		}
		else if (fontViewer is Type0Font)
		{
			PDFFontViewer descendant = (fontViewer as Type0Font).GetDescendantFont(0);
			if (descendant is CIDFontType2)
			{
				CIDFontType2 cidFont = descendant as CIDFontType2;
				if (cidFont.trueTypeFont != null && cidFont.trueTypeFont.isCFF)
				{
					result = true;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		foreach (PDFGlyph glyph in glyphs)
		{
			text += glyph.Char;
		}
		// Restores the caller's state first, so transforms left over from earlier runs are not
		// carried into this one. The new save, undone at the end, discards this run's
		// ScaleTransform.
		graphics.Restore(state);
		GraphicsState savedState = graphics.Save();
		Font font = null;
		Brush brush = new Pen(style.Color).Brush;
		if (style.Font().IsReady())
		{
			font = style.Font().ResolveFont(renderer.GetFontSize());
		}
		else
		{
			font = style.Font().GetFontWithRefresh(renderer.GetFontSize(), IsResolved());
		}
		float width = style.MeasureWidth(font, text);
		if (fontViewer != null && fontViewer.BaseFont != null && fontViewer.BaseFont.EndsWith(PdfNamedAction.DecryptString("", 16)))
		{
			graphics.DrawString(text, font, brush, location.X, location.Y + HorizontalOffset + style.FontSize);
		}
		else
		{
			// Scaling also scales the drawing coordinates. For example, with width 100 and
			// measured 80 the scale is 0.8. With measured 40, which is not above half the width,
			// the scale stays 1. Fonts without instructions always use 0.975.
			float scale = 1f;
			if (fontViewer.Has_Instructions)
			{
				double measured = MeasureStringLength(style.Text(), style.FontSize, 1f);
				if (measured < width && measured > width / 2f)
				{
					scale = (float)(measured / width);
				}
			}
			else
			{
				scale *= 0.975f;
			}
			graphics.ScaleTransform(scale, scale);
			graphics.DrawString(text, font, brush, location.X + HorizontalOffset, location.Y);
		}
		// Offsets accumulate across calls: runs 30 and 20 wide leave the next run at 50.
		HorizontalOffset += width;
		graphics.Restore(savedState);
		return result;
	}

	internal float HorizontalOffset
	{
		get
		{
			return horizontalOffset;
		}
		set
		{
			horizontalOffset = value;
		}
	}

	/// <summary>
	/// A plain substring test, so any content containing these letters counts. Null or empty
	/// content gives false.
	/// </summary>
	public bool IsTextOperand(string content)
	{
		if (string.IsNullOrEmpty(content))
		{
			return false;
		}
		if (content.Contains("TJ"))
		{
			return true;
		}
		if (content.Contains("Tj"))
		{
			return true;
		}
		return content.Contains(PdfNamedAction.DecryptString("", 12));
	}

	/// <summary>
	/// Creates or overwrites the file. On any exception it writes the error to the console and
	/// returns false.
	/// </summary>
	public bool TrySaveBytes(string path, byte[] data)
	{
		try
		{
			FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
			fileStream.Write(data, 0, data.Length);
			fileStream.Close();
			return true;
		}
		catch (Exception ex)
		{
			Console.WriteLine("Error2: {0}", ex.ToString());
			return false;
		}
	}

	/// <summary>
	/// The operand must be non-empty, because index 0 is read directly. The last character is
	/// dropped as the closing delimiter.
	/// </summary>
	public string ExtractTextFromPage(IContentRenderer renderer, string fontName, string operand)
	{
		string text = string.Empty;
		string remaining = operand;
		string rawText = string.Empty;
		char first = remaining[0];
		if (first == '(')
		{
			remaining = remaining.Substring(1, remaining.Length - 2);
			text = DecodeLiteral(remaining, renderer.IsVisible());
			// Applies only when the resources map this key to a PdfName with the same text. Each
			// character is then cut to its low byte. Unresolved fonts read the bytes as big-endian
			// UTF-16, so 0x00 0x41 gives "A".
			if (resources.ContainsKey(PdfNamedAction.DecryptString("", 14))
				&& resources.GetValue(PdfNamedAction.DecryptString("", 14)) is PdfName
				&& (resources.GetValue(PdfNamedAction.DecryptString("", 14)) as PdfName).GetName() == PdfNamedAction.DecryptString("", 14))
			{
				string unescaped = UnescapeName(text);
				List<byte> bytes = new List<byte>();
				foreach (char ch in unescaped)
				{
					bytes.Add((byte)ch);
				}
				rawText = Encoding.ASCII.GetString(bytes.ToArray());
				if (IsResolved())
				{
					if (text != unescaped && fontName == PdfNamedAction.DecryptString("", 14))
					{
						text = unescaped;
					}
				}
				else
				{
					text = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
				}
			}
		}
		else if (first == '<')
		{
			string hex = remaining.Substring(1, remaining.Length - 2);
			text = DecodeHexPairs(hex);
		}
		else if (first == '[')
		{
			remaining = remaining.Substring(1, remaining.Length - 2);
			// Each pass finds the next segment. It is treated as hex when there is no '(' or when
			// '<' comes before it.
			while (remaining.Length > 0)
			{
				bool isHex = false;
				int start = remaining.IndexOf('(');
				int end = remaining.IndexOf(')');
				int angle = remaining.IndexOf('<');
				if (start < 0 || (angle >= 0 && angle < start))
				{
					start = remaining.IndexOf('<');
					end = remaining.IndexOf('>');
					if (start < 0)
					{
						break;
					}
					isHex = true;
				}
				else if (end > 0)
				{
					// Moves past backslash-escaped ')' to the next ')'. For "(a\)b)" the end moves
					// from 3 to 5. The loop stops early if the text up to the marker parses as a
					// number, or if no later ')' exists.
					while (remaining[end - 1] == '\\')
					{
						int next = remaining.IndexOf(PdfNamedAction.DecryptString("", 14), end);
						float number;
						if (next >= 0 && float.TryParse(remaining.Substring(end + 1, next - end - 1), out number))
						{
							break;
						}
						if (remaining.IndexOf(')', end + 1) < 0)
						{
							break;
						}
						end = remaining.IndexOf(')', end + 1);
					}
				}
				string segment = remaining.Substring(start + 1, end - start - 1);
				int inner = segment.IndexOf('(');
				// An unescaped '(' inside the segment means nested parentheses, so the segment is
				// stretched to the next ')' or, failing that, to the last character.
				if (inner >= 0 && (inner == 0 || segment[inner - 1] != '\\'))
				{
					end = remaining.IndexOf(')', end + 1);
					if (end < 0)
					{
						end = remaining.Length - 1;
					}
					segment = remaining.Substring(start + 1, end - start - 1);
				}
				// Text before the segment is a number adjustment. Text gathered so far is first
				// flushed through LoadState, with the parsed value set via DefaultSize and then
				// reset to 0.
				if (start > 0)
				{
					if (LoadState != null && text.Length > 0)
					{
						float spacing;
						if (float.TryParse(remaining.Substring(0, start), NumberStyles.Float, CultureInfo.InvariantCulture, out spacing))
						{
							DefaultSize(spacing);
						}
						if (IsResolved())
						{
							fallbackFamily = text;
							fallbackStyle = rawText;
							LoadState(fontName, this, text, true);
						}
						else
						{
							LoadState(fontName, this, NormalizeWhitespace(text), true);
						}
						DefaultSize(0f);
						text = string.Empty;
					}
					string adjustment = remaining.Substring(0, start);
					float kerning;
					// Adjustments are in thousandths. A value of 500 shifts a Type3 matrix x
					// translation by -0.5. Other fonts move the renderer's X left by the same
					// amount times the absolute GetOpacity value. The rotated case with descriptor
					// flag 32, outside a PageContentRenderer, subtracts an extra kerning/1000.
					if (float.TryParse(adjustment, NumberStyles.Float, CultureInfo.InvariantCulture, out kerning))
					{
						if (fontViewer is Type3Font)
						{
							Type3Font type3Font = fontViewer as Type3Font;
							if (type3Font.FontMatrix != null)
							{
								float[] elements = type3Font.FontMatrix.Elements;
								float offsetX = elements[4] - kerning / 1000f;
								type3Font.FontMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], offsetX, elements[5]);
							}
						}
						else
						{
							float[] textMatrix = renderer.GetTextMatrix().Elements;
							if (textMatrix[1] > 0f && textMatrix[2] < 0f && fontViewer != null && fontViewer.Descriptor != null && fontViewer.Descriptor.Flags == 32 && !(renderer is PageContentRenderer))
							{
								float x = renderer.GetLocation().X - kerning / 1000f - kerning / 1000f * Math.Abs(renderer.GetOpacity());
								renderer.CurrentPoint(new PointF(x, renderer.GetLocation().Y));
							}
							else
							{
								float x = renderer.GetLocation().X - kerning / 1000f * Math.Abs(renderer.GetOpacity());
								renderer.CurrentPoint(new PointF(x, renderer.GetLocation().Y));
							}
						}
					}
				}
				if (!isHex)
				{
					text += DecodeLiteral(segment, renderer.IsVisible());
				}
				else if (IsResolved())
				{
					text += DecodeHexPairs(segment);
				}
				else
				{
					text += DecodeHexEscapes(segment);
				}
				// Drops everything up to and including the segment's closing delimiter.
				remaining = remaining.Substring(end + 1, remaining.Length - end - 1);
			}
			rawText = text;
		}
		// Records the final text and raw bytes only for resolved fonts.
		if (IsResolved())
		{
			fallbackFamily = text;
			fallbackStyle = rawText;
		}
		return text;
	}

	/// <summary>
	/// Splits operands the same way as ExtractTextFromPage but applies no adjustments and calls no
	/// LoadState. Hex always goes through DecodeHexPairs. Any other first character gives an empty
	/// string.
	/// </summary>
	public string ExtractTextFromForm(PageContentRenderer renderer, string fontName, string operand)
	{
		string text = string.Empty;
		string remaining = operand;
		char first = remaining[0];
		if (first == '(')
		{
			remaining = remaining.Substring(1, remaining.Length - 2);
			text = DecodeLiteral(remaining, renderer.IsSuppressed());
			return text;
		}
		if (first == '<')
		{
			string hex = remaining.Substring(1, remaining.Length - 2);
			text = DecodeHexPairs(hex);
			return text;
		}
		if (first != '[')
		{
			return text;
		}
		remaining = remaining.Substring(1, remaining.Length - 2);
		while (remaining.Length > 0)
		{
			bool isHex = false;
			int start = remaining.IndexOf('(');
			int angle = remaining.IndexOf('<');
			int end = remaining.IndexOf(')');
			if (start < 0 || (angle >= 0 && angle < start))
			{
				start = remaining.IndexOf('<');
				end = remaining.IndexOf('>');
				if (start < 0)
				{
					return text;
				}
				isHex = true;
			}
			else if (end > 0)
			{
				while (remaining[end - 1] == '\\')
				{
					// Here the number check before an escaped ')' looks for "> " rather than the
					// page variant's marker.
					int next = remaining.IndexOf("> ", end);
					float number;
					if (next >= 0 && float.TryParse(remaining.Substring(end + 1, next - end - 1), out number))
					{
						break;
					}
					if (remaining.IndexOf(')', end + 1) < 0)
					{
						break;
					}
					end = remaining.IndexOf(')', end + 1);
				}
			}
			string segment = remaining.Substring(start + 1, end - start - 1);
			int inner = segment.IndexOf('(');
			if (inner >= 0 && (inner == 0 || segment[inner - 1] != '\\'))
			{
				end = remaining.IndexOf(')', end + 1);
				if (end < 0)
				{
					end = remaining.Length - 1;
				}
				segment = remaining.Substring(start + 1, end - start - 1);
			}
			if (!isHex)
			{
				text += DecodeLiteral(segment, renderer.IsSuppressed());
			}
			else
			{
				text += DecodeHexPairs(segment);
			}
			remaining = remaining.Substring(end + 1, remaining.Length - end - 1);
		}
		return text;
	}
}
