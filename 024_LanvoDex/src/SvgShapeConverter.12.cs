/*
 * Turns one text node into a drawn text element on a layout target, keeping a running pen position
 * in OffsetX and OffsetY that each drawn run advances by its measured width. Both builders parse
 * the parent's text style first and then the node's, and shift the pen for alignment. They then
 * hand off to LayoutText when a font in the aait cache matches, or build a single run through
 * CreateTextRun. That run is mirrored against the page height and may then get a transform parsed
 * from an attribute. Any exception ends the call silently.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{
	/// <summary>
	/// The order of the checks picks the path. A standard font named on the node is cached once and
	/// drawn by LayoutText. Otherwise the first cached font in the node's font list is used.
	/// Otherwise the text gets stroke, case and spacing changes and is drawn as one run.
	/// </summary>
	internal void BuildAppearance(ConfigNode node, LayoutElement2 target, SizeF size)
	{
		try
		{
			// The parent style is passed in as the base, so attributes on the node override
			// inherited values.
			TextStyle2 textStyle = this.ParseTextState(node.Parent, null, size);
			textStyle = this.ParseTextState(node, textStyle, size);
			// Alignment moves OffsetX before any branch reads it, so every path below draws from
			// the shifted position.
			this.OffsetForAlignment(node, textStyle);
			// Both the attribute and membership in StandardFontNames are needed; a standard font
			// without the attribute falls through to the later paths.
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("㺜", 11)) && ComponentBase2.StandardFontNames.Contains(textStyle.FontName))
			{
				// aait holds one GlyphFontMetrics per font name, so the glyph table is copied only
				// on the first use of each font.
				if (!aait.ContainsKey(textStyle.FontName))
				{
					GlyphFontMetrics glyphFontMetrics = new GlyphFontMetrics();
					DefaultComponent defaultComponent = new DefaultComponent();
					Hashtable hashtable = new Hashtable();
					if (textStyle.FontName == LanvoDex.Actions.PdfNamedAction.b("搜", 11))
					{
						hashtable = defaultComponent.GetFirstGlyphTable();
					}
					else if (textStyle.FontName == LanvoDex.Actions.PdfNamedAction.b("掜", 11))
					{
						hashtable = defaultComponent.GetThirdGlyphTable();
					}
					else if (textStyle.FontName == LanvoDex.Actions.PdfNamedAction.b("摜", 11))
					{
						hashtable = defaultComponent.GetSecondGlyphTable();
					}
					else
					{
						// A standard font outside the three compared names leaves without drawing
						// anything and without advancing OffsetX.
						return;
					}
					glyphFontMetrics.FontName = textStyle.FontName;
					glyphFontMetrics.FamilyName = defaultComponent.Family.ToString();
					foreach (DictionaryEntry item in hashtable)
					{
						// Keys are compared by their string form, so a second key with the same
						// text is skipped instead of making Add throw.
						if (!glyphFontMetrics.Outlines.ContainsKey(item.Key.ToString()))
						{
							glyphFontMetrics.Outlines.Add(item.Key.ToString(), ((AttributeEntry)item.Value).Data);
						}
					}
					aait.Add(textStyle.FontName, glyphFontMetrics);
				}
				LayoutText(node, target, size, textStyle.FontName, textStyle, OffsetX, OffsetY);
				return;
			}
			// Hashtable enumeration order is unspecified, so when several cached fonts appear in
			// the node's list, any one of them may be chosen.
			foreach (DictionaryEntry item in aait)
			{
				string fontKey = item.Key.ToString();
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("揜", 11)))
				{
					System.Collections.ArrayList arrayList = new System.Collections.ArrayList(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("揜", 11)].ToString().Split(new string[1]
					{
						LanvoDex.Actions.PdfNamedAction.b("援", 11)
					}, StringSplitOptions.RemoveEmptyEntries));
					if (arrayList.Contains(fontKey))
					{
						LayoutText(node, target, size, fontKey, textStyle, OffsetX, OffsetY);
						return;
					}
				}
			}
			string text = node.InnerText.Trim();
			float x = OffsetX;
			float y = OffsetY;
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 11)))
			{
				textStyle.StrokeColor = SvgShapeConverter.ParseColor(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 11)].ToString());
			}
			// This runs after the parent's colour is applied, so the node's own value wins when
			// both are set.
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 11)))
			{
				textStyle.StrokeColor = SvgShapeConverter.ParseColor(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 11)].ToString());
			}
			// A matching parent value upper-cases the text and divides the size by 1.3, so 13
			// becomes 10; Math.Abs keeps the result non-negative.
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("㞜", 11)) && node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("㞜", 11)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("䆜", 11)))
			{
				text = text.ToUpper();
				textStyle.FontSize = Math.Abs(textStyle.FontSize / 1.3f);
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("憜", 11)))
			{
				float targetWidth = this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("憜", 11)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 11), node);
				float textWidth = MeasureTextWidth(text, textStyle);
				// The extra width is spread over the gaps between characters: a target of 100 and
				// text 80 wide with 5 characters gives (100-80)/4 = 5. For one character the float
				// division gives Infinity, but CreateTextRun ignores spacing when the text has
				// fewer than two characters.
				if (targetWidth > textWidth)
				{
					textStyle.LineSpacing = (targetWidth - textWidth) / (text.Length - 1);
				}
			}
			// Fonts named in FieldNames are drawn by WriteEntries instead of as a single run.
			string[] array = FieldNames;
			foreach (string name in array)
			{
				if (textStyle.FontName == name)
				{
					WriteEntries(node, target, text, x, y, textStyle, size);
					return;
				}
			}
			TextElement2 textElement = CreateTextRun(textStyle, text, x, y);
			// The matrix (1,0,0,-1,0,height) mirrors y and shifts it by the page height, so with
			// height 800 a y of 100 lands at 700.
			textElement.Apply(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, size.Height));
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 11)))
			{
				// MatrixOrder.Append applies the node's transform after the mirror.
				TransformMatrix2 transformMatrix = GeometryHelper.ToTransformMatrix(BuildTransformMatrix(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 11)].ToString(), size));
				textElement.GetMatrix().Multiply(transformMatrix, MatrixOrder.Append);
			}
			target.Add3(textElement);
			// Advancing the pen lets the next sibling text node continue where this one ended.
			OffsetX += MeasureTextWidth(text, textStyle);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Embedded TrueType bytes in FontDataByName take priority over the font factory. Fill and
	/// stroke both use StrokeColor.
	/// </summary>
	private TextElement2 CreateTextRun(TextStyle2 style, string text, float x, float y)
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (style.IsHidden)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (style.IsBold)
		{
			fontStyle |= FontStyle.Bold;
		}
		FontDescriptor2 font;
		if (FontDataByName.ContainsKey(style.FontName))
		{
			ContentElement contentElement = new ByteArraySource2((byte[])FontDataByName[style.FontName]);
			TrueTypeFontParser parser = new TrueTypeFontParser();
			font = new FontDescriptor2(style.FontSize, fontStyle, parser.Load(contentElement, style.FontName));
		}
		else
		{
			font = ResolveFont(style, fontStyle);
		}
		TextElement2 textElement = new TextElement2(font, ArgbColor.Parse(style.StrokeColor), ArgbColor.Parse(style.StrokeColor), new PointF(x, y), text, font.MeasureString(text), 0f);
		// LineSpacing is checked first and returns early, so a style with both values set never
		// gets CharSpacing applied.
		if (style.LineSpacing != 0f && text.Length > 1)
		{
			float width = font.MeasureString(text).Width;
			if (style.LineSpacing == width)
			{
				return textElement;
			}
			// Each glyph's advance is cut by the same share of the difference: width 120,
			// LineSpacing 100 and 5 characters give (120-100)/4 = 5, taken off every glyph
			// including the last.
			float reduction = (width - style.LineSpacing) / (float)(text.Length - 1);
			StyleSheet2.GlyphPathBuilder builder = new StyleSheet2.GlyphPathBuilder();
			foreach (char c in text)
			{
				float charWidth = (float)font.GetMetrics().GetCharWidth(c, font.GetSize());
				builder.AddGlyph(null, charWidth - reduction, 0f, 0f);
			}
			textElement.Apply(builder.Build());
			return textElement;
		}
		if (style.CharSpacing != 0f && text.Length > 1)
		{
			StyleSheet2.GlyphPathBuilder builder = new StyleSheet2.GlyphPathBuilder();
			foreach (char c in text)
			{
				float charWidth = (float)font.GetMetrics().GetCharWidth(c, font.GetSize());
				// CharSpacing is added to every glyph's advance, the last one included.
				builder.AddGlyph(null, charWidth + style.CharSpacing, 0f, 0f);
			}
			textElement.Apply(builder.Build());
		}
		return textElement;
	}

	/// <summary>
	/// MeasureTextWidth also uses this factory lookup, even for names present in FontDataByName.
	/// </summary>
	private static FontDescriptor2 ResolveFont(TextStyle2 style, FontStyle fontStyle)
	{
		return ((FontFactory)FontFactory3.GetInstance()).CreateFont(style.FontName, style.FontSize, fontStyle);
	}

	/// <summary>
	/// Unlike BuildAppearance, parent attributes first replace OffsetX and OffsetY and then add to
	/// them. A node whose parent sets these starts from that position, not from where the previous
	/// run ended.
	/// </summary>
	internal void BuildMultilineAppearance(ConfigNode node, LayoutElement2 target, SizeF size)
	{
		try
		{
			TextStyle2 textStyle = this.ParseTextState(node.Parent, null, size);
			textStyle = this.ParseTextState(node, textStyle, size);
			string text = node.InnerText.Trim();
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				OffsetX = this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 6), node);
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				OffsetX += this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 6), node);
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				OffsetY = this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 6), node);
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				OffsetY += this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 6), node);
			}
			// Alignment runs after the position is set, so it shifts from the start given by the
			// parent.
			this.OffsetForAlignment(node, textStyle);
			float x = OffsetX;
			float y = OffsetY;
			foreach (DictionaryEntry item in aait)
			{
				string fontKey = item.Key.ToString();
				if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
				{
					System.Collections.ArrayList arrayList = new System.Collections.ArrayList(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString().Split(new string[1]
					{
						LanvoDex.Actions.PdfNamedAction.b("慜", 6)
					}, StringSplitOptions.RemoveEmptyEntries));
					if (arrayList.Contains(fontKey))
					{
						LayoutText(node, target, size, fontKey, textStyle, OffsetX, OffsetY);
						return;
					}
				}
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)) && node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				text = text.ToUpper();
				textStyle.FontSize = Math.Abs(textStyle.FontSize / 1.3f);
			}
			if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				// The parent value is stored directly as LineSpacing, which CreateTextRun compares
				// against the run's natural width.
				textStyle.LineSpacing = this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), LanvoDex.Actions.PdfNamedAction.b("慜", 6), node);
			}
			TextElement2 textElement = CreateTextRun(textStyle, text, x, y);
			textElement.Apply(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, size.Height));
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 6)))
			{
				TransformMatrix2 transformMatrix = GeometryHelper.ToTransformMatrix(BuildTransformMatrix(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 6)].ToString(), size));
				textElement.GetMatrix().Multiply(transformMatrix, MatrixOrder.Append);
			}
			target.Add3(textElement);
			// The advance uses the same width measure as alignment, so a following run starts
			// right after this one.
			OffsetX += MeasureTextWidth(text, textStyle);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// For one parent value the pen moves left by half the trimmed text width, and for the other by
	/// the full width. With width 60 at x 200 the text starts at 170 or 140. Any other value leaves
	/// OffsetX unchanged.
	/// </summary>
	private void OffsetForAlignment(ConfigNode node, TextStyle2 style)
	{
		if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("慜", 7)))
		{
			if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 7)].ToString() == LanvoDex.Actions.PdfNamedAction.b("慜", 7))
			{
				float num = MeasureTextWidth(node.InnerText.Trim(), style);
				OffsetX -= num / 2f;
			}
			if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("慜", 7)].ToString() == LanvoDex.Actions.PdfNamedAction.b("慜", 7))
			{
				float num2 = MeasureTextWidth(node.InnerText.Trim(), style);
				OffsetX -= num2;
			}
		}
	}

	/// <summary>
	/// Width is always measured in the regular style, whatever the bold or italic flags. A null
	/// font is retried under another name, and any exception returns 0, which makes alignment and
	/// the pen advance no-ops.
	/// </summary>
	private static float MeasureTextWidth(string text, TextStyle2 style)
	{
		try
		{
			FontDescriptor2 font = ResolveFont(style, FontStyle.Regular);
			if (font == null)
			{
				font = ((FontFactory)FontFactory3.GetInstance()).CreateFont(LanvoDex.Actions.PdfNamedAction.b("慜", 6), style.FontSize, FontStyle.Regular);
			}
			return font.MeasureString(text).Width;
		}
		catch (Exception)
		{
			return 0f;
		}
	}
}
