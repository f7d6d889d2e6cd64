/*
 * Turns text nodes of a parsed SVG-style tree into positioned text runs that are added to a
 * drawing element. Both entry points first build a text state by applying the parent's styles and
 * then the node's own. They then shift the shared OffsetX for alignment. A node is handed to
 * LayoutText when it uses a font held in PageTable; otherwise BuildTextRun makes a single run.
 * Each built run is flipped into page coordinates, optionally transformed and added, and OffsetX
 * is then advanced by the measured width so the next node continues where this one ended.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Any exception from styling, measuring or building is caught and discarded, so a failing node
	/// adds nothing to the element and leaves OffsetX as it stood when the failure happened.
	/// </summary>
	internal void RenderTextBlock(SvgElementNode node, DrawingElement element, SizeF pageSize)
	{
		try
		{
			TextState state = ApplyStyle(node.ParentNode, null, pageSize);
			// Parent styles go first and the node's own second, so values set on the node override
			// inherited ones.
			state = ApplyStyle(node, state, pageSize);
			AdjustOffsetForAlignment(node, state);
			if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)) && ActionRegistry.NamedActionKeys.Contains(state.FontName))
			{
				// PageTable keeps one FontInfo per font name, so the glyph table is copied only
				// the first time a font is met on this painter.
				if (!PageTable.ContainsKey(state.FontName))
				{
					FontInfo info = new FontInfo();
					DefaultComponent component = new DefaultComponent();
					Hashtable table;
					if (state.FontName == PdfNamedAction.b("", 14))
					{
						table = component.GetFirstGlyphTable();
					}
					else if (state.FontName == PdfNamedAction.b("", 14))
					{
						table = component.GetSecondGlyphTable();
					}
					else if (state.FontName == PdfNamedAction.b("", 14))
					{
						table = component.GetThirdGlyphTable();
					}
					else
					{
						return;
					}
					info.FontName = state.FontName;
					info.Ratio = component.Ratio.ToString();
					// Keys already present are skipped, so two entries whose keys have the same
					// string form keep the first value instead of making Add throw.
					foreach (DictionaryEntry entry in table)
					{
						if (!info.Glyphs.ContainsKey(entry.Key.ToString()))
						{
							info.Glyphs.Add(entry.Key.ToString(), ((GlyphEntry)entry.Value).Value);
						}
					}
					PageTable.Add(state.FontName, info);
				}
				LayoutText(node, element, pageSize, state.FontName, state, OffsetX, OffsetY);
				return;
			}
			// A node whose style lists several names, split on a separator, goes to LayoutText
			// with the first cached PageTable font that appears in that list.
			foreach (DictionaryEntry entry in PageTable)
			{
				string name = entry.Key.ToString();
				if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)))
				{
					ArrayList names = new ArrayList(node.Styles[PdfNamedAction.b("", 14)].ToString().Split(new string[] { PdfNamedAction.b("", 14) }, StringSplitOptions.RemoveEmptyEntries));
					if (names.Contains(name))
					{
						LayoutText(node, element, pageSize, name, state, OffsetX, OffsetY);
						return;
					}
				}
			}
			string text = node.Content.Trim();
			float x = OffsetX;
			float y = OffsetY;
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				state.StrokeColor = ParseColor(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString());
			}
			// Checked after the parent, so a color set on the node itself wins.
			if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				state.StrokeColor = ParseColor(node.Styles[PdfNamedAction.b("", 14)].ToString());
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)) && node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString().Equals(PdfNamedAction.b("", 14)))
			{
				text = text.ToUpper();
				// Example: a 13-point size becomes 10 points, and Math.Abs keeps the size positive
				// if the style produced a negative one.
				state.FontSize = Math.Abs(state.FontSize / 1.3f);
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				// When the parent gives a width larger than the measured text, the surplus is
				// spread over the gaps between characters. For example, an available width of 120,
				// a text width of 100 and 5 characters give a CharSpacing of 5.
				float available = ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
				float width = MeasureTextWidth(text, state);
				if (available > width)
				{
					float extra = available - width;
					state.CharSpacing = extra / (text.Length - 1);
				}
			}
			// Fonts named in FontNames go through AppendLayoutEntry instead of a direct run, and
			// OffsetX is not advanced on that path.
			foreach (string fontName in FontNames)
			{
				if (state.FontName == fontName)
				{
					AppendLayoutEntry(node, element, text, x, y, state, pageSize);
					return;
				}
			}
			TextRun5 run = BuildTextRun(state, text, x, y);
			// The matrix maps y to pageSize.Height minus y, turning a y axis that grows downward
			// into one that grows upward. With a height of 792, a run at y 100 lands at 692.
			run.Apply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageSize.Height));
			if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				TransformMatrix matrix = MatrixConverter.FromValues(ParseTransform(node.Styles[PdfNamedAction.b("", 14)].ToString(), pageSize));
				// Appending applies the node's own transform after the flip.
				run.Source.Multiply(matrix, MatrixOrder.Append);
			}
			element.Add(run);
			OffsetX += MeasureTextWidth(text, state);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Uses an embedded font built from FontFiles when bytes are stored under the font name, and
	/// the shared font cache otherwise. The stroke color serves as both color arguments. A non-zero
	/// CharSpacing takes precedence, so word spacing is then not applied.
	/// </summary>
	private TextRun5 BuildTextRun(TextState state, string text, float x, float y)
	{
		FontStyle style = FontStyle.Regular;
		if (state.Bold)
		{
			style |= FontStyle.Italic;
		}
		if (state.Italic)
		{
			style |= FontStyle.Bold;
		}
		FontMetrics2 font;
		if (FontFiles.ContainsKey(state.FontName))
		{
			ContentPart source = new ByteStreamSource2((byte[])FontFiles[state.FontName]);
			FontBuilder builder = new FontBuilder();
			font = new FontMetrics2(state.FontSize, style, builder.Build(source, state.FontName));
		}
		else
		{
			font = CreateFont(state, style);
		}
		SizeF textSize = font.MeasureStringSize(text);
		TextRun5 result = new TextRun5(font, ColorValue.Create(state.StrokeColor), ColorValue.Create(state.StrokeColor), new PointF(x, y), text, textSize, 0f);
		if (!state.CharSpacing.Equals(0f) && text.Length > 1)
		{
			float textWidth = font.MeasureStringSize(text).Width;
			// If the spacing equals the whole measured width, the run keeps its default advances.
			if (state.CharSpacing.Equals(textWidth))
			{
				return result;
			}
			// Each per-character advance is the glyph width minus this shift. For example, a text
			// width of 100, a CharSpacing of 40 and 5 characters give a shift of 15.
			float shift = (textWidth - state.CharSpacing) / (text.Length - 1);
			ReportDocument.PathBuilder advances = new ReportDocument.PathBuilder();
			foreach (char ch in text)
			{
				float charWidth = font.Family().GetCharWidth(ch, font.Size());
				advances.Add((ReportDocument.PageMetrics)null, charWidth - shift, 0f, 0f);
			}
			result.Apply(advances.Build());
			return result;
		}
		// Word spacing is added to every character's advance. Single-character or empty text keeps
		// the default advances.
		if (state.WordSpacing.Equals(0f) || text.Length <= 1)
		{
			return result;
		}
		ReportDocument.PathBuilder spacedAdvances = new ReportDocument.PathBuilder();
		foreach (char ch in text)
		{
			float charWidth = font.Family().GetCharWidth(ch, font.Size());
			spacedAdvances.Add((ReportDocument.PageMetrics)null, charWidth + state.WordSpacing, 0f, 0f);
		}
		result.Apply(spacedAdvances.Build());
		return result;
	}

	private static FontMetrics2 CreateFont(TextState state, FontStyle style)
	{
		return NamedActionCache.Instance().GetFont(state.FontName, state.FontSize, style);
	}

	/// <summary>
	/// Unlike RenderTextBlock, this sets OffsetX and OffsetY absolutely from one parent style each
	/// and then adds a second parent offset to each. Its character spacing comes straight from a
	/// parent style instead of from fitting a width.
	/// </summary>
	internal void RenderFieldRuns(SvgElementNode node, DrawingElement element, SizeF pageSize)
	{
		try
		{
			TextState state = ApplyStyle(node.ParentNode, null, pageSize);
			state = ApplyStyle(node, state, pageSize);
			string text = node.Content.Trim();
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				OffsetX = ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				OffsetX += ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				OffsetY = ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				OffsetY += ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
			}
			// Alignment runs after the offsets are set, so the shift applies to the new position.
			AdjustOffsetForAlignment(node, state);
			float x = OffsetX;
			float y = OffsetY;
			foreach (DictionaryEntry entry in PageTable)
			{
				string name = entry.Key.ToString();
				if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)))
				{
					ArrayList names = new ArrayList(node.Styles[PdfNamedAction.b("", 14)].ToString().Split(new string[] { PdfNamedAction.b("", 14) }, StringSplitOptions.RemoveEmptyEntries));
					if (names.Contains(name))
					{
						LayoutText(node, element, pageSize, name, state, OffsetX, OffsetY);
						return;
					}
				}
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)) && node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString().Equals(PdfNamedAction.b("", 14)))
			{
				text = text.ToUpper();
				state.FontSize = Math.Abs(state.FontSize / 1.3f);
			}
			if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				state.CharSpacing = ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 14)].ToString(), PdfNamedAction.b("", 14), node);
			}
			TextRun5 run = BuildTextRun(state, text, x, y);
			run.Apply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageSize.Height));
			if (node.Styles.ContainsKey(PdfNamedAction.b("", 14)))
			{
				TransformMatrix matrix = MatrixConverter.FromValues(ParseTransform(node.Styles[PdfNamedAction.b("", 14)].ToString(), pageSize));
				run.Source.Multiply(matrix, MatrixOrder.Append);
			}
			element.Add(run);
			OffsetX += MeasureTextWidth(text, state);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Subtracts half the measured width for one alignment value and the full width for another.
	/// For example, text 60 points wide moves left by 30 or by 60. Without the parent style, the
	/// offset is left unchanged.
	/// </summary>
	private void AdjustOffsetForAlignment(SvgElementNode node, TextState state)
	{
		if (!node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 12)))
		{
			return;
		}
		if (node.ParentNode.Styles[PdfNamedAction.b("", 12)].ToString() == PdfNamedAction.b("", 12))
		{
			float width = MeasureTextWidth(node.Content.Trim(), state);
			OffsetX -= width / 2f;
		}
		if (node.ParentNode.Styles[PdfNamedAction.b("", 12)].ToString() == PdfNamedAction.b("", 12))
		{
			float width = MeasureTextWidth(node.Content.Trim(), state);
			OffsetX -= width;
		}
	}

	/// <summary>
	/// Falls back to Arial when the cache returns no font, and returns 0 on any exception, so
	/// callers always get a number for their offset arithmetic.
	/// </summary>
	private static float MeasureTextWidth(string text, TextState state)
	{
		float result;
		try
		{
			FontMetrics2 obj = CreateFont(state, FontStyle.Regular);
			if (obj == null)
			{
				obj = NamedActionCache.Instance().GetFont("Arial", state.FontSize, FontStyle.Regular);
			}
			SizeF sizeF = obj.MeasureStringSize(text);
			result = sizeF.Width;
		}
		catch (Exception)
		{
			result = 0f;
		}
		return result;
	}
}
