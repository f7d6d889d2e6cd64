/*
 * Computes the height of one laid-out text line and decides whether a floating picture or shape
 * sits outside the text flow. ComputeLineHeight finds the paragraph that owns the line. It picks
 * the tallest font or style info among the line's children and a bulleted list marker, then turns
 * that choice's spacing into a height scaled by the paragraph's line spacing. It records that
 * height on the box and may snap it to the section's line grid. GetLineHeight wraps it and reports
 * whether the rule was Exactly.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentLayouter2 : TableLayoutBase
{
	/// <summary>
	/// Pictures or shapes wrapped in front of or behind text give true. A picture with any other
	/// wrapping falls through to the shape check, and any item that is neither gives false.
	/// </summary>
	private bool ShouldSkipFloatingObject(LayoutItem item)
	{
		DocPicture picture = (object)item as DocPicture;
		if (picture != null
			&& (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind))
		{
			return true;
		}
		ShapeObject shape = (object)item as ShapeObject;
		if (shape == null)
		{
			return false;
		}
		return shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText || shape.TextWrappingStyle == TextWrappingStyle.Behind;
	}

	/// <summary>
	/// isExact is only ever set to true, never cleared. On the early return for a section-end
	/// paragraph, rule stays Multiple and isExact keeps the caller's value.
	/// </summary>
	private float GetLineHeight(LayoutBox3 box, ref bool isExact)
	{
		LineSpacingRule rule = LineSpacingRule.Multiple;
		float height = ComputeLineHeight(box, ref rule);
		if (rule == LineSpacingRule.Exactly)
		{
			isExact = true;
		}
		return height;
	}

	private float ComputeLineHeight(LayoutBox3 box, ref LineSpacingRule rule)
	{
		float height = 0f;
		float baseHeight = 0f;
		float maxInlineHeight = 0f;
		bool hasTallInline = false;
		bool hasMeasuredItem = false;
		bool onlyEmptyIfField = false;
		Font font = null;
		CharacterStyleInfo styleInfo = null;
		float textHeight = 0f;
		float lineSpacing = 0f;
		TextRange textRange = null;

		Paragraph paragraph;
		// The line's container is either the paragraph itself or a layout container whose owner is
		// the paragraph.
		if ((object)box.Container() is Paragraph)
		{
			paragraph = (object)box.Container() as Paragraph;
		}
		else
		{
			paragraph = (object)((object)box.Container() as LayoutContainer).GetOwner() as Paragraph;
		}

		// An empty paragraph that only carries a section end mark gets zero height, and the box
		// and rule are left untouched.
		if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
		{
			return 0f;
		}

		// A line holding only a line break has no text range to measure, so the break's own text
		// range seeds the font or style.
		if (box.Children().Count == 1 && (object)box.Children()[0].Container() is Break)
		{
			Break lineBreak = (object)box.Children()[0].Container() as Break;
			if (lineBreak.BreakType == BreakType.LineBreak)
			{
				if (!GetMeasurer().UsesStyleInfo())
				{
					font = GetMeasurer().CreateFont(lineBreak.TextRange);
				}
				else
				{
					styleInfo = GetMeasurer().CreateStyleInfo(lineBreak.TextRange);
				}
			}
		}

		ParagraphLayoutBox layoutBox = (object)box.Container().GetLayoutInfo() as ParagraphLayoutBox;
		rule = layoutBox.GetLineSpacingRule();
		// For rules other than Multiple the spacing is used directly as the height in points. For
		// Multiple it counts twelfths of a line, so 12 is single and 18 is one and a half.
		lineSpacing = Math.Abs(layoutBox.GetLineSpacing());

		if (rule != LineSpacingRule.Multiple)
		{
			height = lineSpacing;
		}
		else
		{
			// The first child with a text range seeds the font or style, and textIndex marks it so
			// the second loop skips it. The loop stops at that child whether or not its text
			// height is recorded.
			int textIndex = 0;
			for (int i = 0; i < box.Children().Count; i++)
			{
				LayoutItem item = box.Children()[i].Container();
				string text = string.Empty;
				textRange = GetTextRange(item, ref text);
				if (textRange == null)
				{
					continue;
				}

				CharacterFormat format;
				// Ranges that are only whitespace are measured with the paragraph's break format
				// when the paragraph asks for it.
				if (string.IsNullOrEmpty(textRange.Text.Trim()) && paragraph.UsesBreakCharacterFormat())
				{
					format = paragraph.BreakCharacterFormat;
				}
				else
				{
					format = textRange.CharacterFormat;
				}
				RectangleF bounds = default(RectangleF);
				textIndex = i;
				if (!GetMeasurer().UsesStyleInfo())
				{
					font = GetMeasurer().GetFont(textRange, format, ref bounds, true);
				}
				else
				{
					styleInfo = GetMeasurer().GetStyleInfo(textRange, format, ref bounds, true);
				}

				if ((object)item is Field)
				{
					FieldCodeInfo fieldInfo = (object)item.GetLayoutInfo() as FieldCodeInfo;
					if (fieldInfo == null || fieldInfo.IsHidden())
					{
						break;
					}
				}
				if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
				{
					textHeight = box.Children()[i].Bounds().Height;
				}
				break;
			}

			// The second loop scans every child and keeps the tallest font or style. An IF field
			// with zero height seen before any measured child sets onlyEmptyIfField, and any child
			// with height clears it.
			for (int i = 0; i < box.Children().Count; i++)
			{
				LayoutItem item = box.Children()[i].Container();
				RectangleF itemBounds = box.Children()[i].Bounds();
				if (itemBounds.Height <= 0f)
				{
					if ((object)item is IfField && !hasMeasuredItem)
					{
						onlyEmptyIfField = true;
					}
					continue;
				}

				string text = string.Empty;
				textRange = GetTextRange(item, ref text);
				onlyEmptyIfField = false;
				hasMeasuredItem = true;

				// Items without a text range that have no text wrapping feed maxInlineHeight.
				// Their heights here are positive and the maximum starts at zero, so the first
				// such item always sets hasTallInline.
				if (textRange == null)
				{
					if (HasNoTextWrapping(item))
					{
						float itemHeight = itemBounds.Height;
						if (itemHeight > maxInlineHeight)
						{
							hasTallInline = true;
						}
						maxInlineHeight = maxInlineHeight > itemHeight ? maxInlineHeight : itemHeight;
					}
					continue;
				}
				if (i == textIndex || textRange.OwnerParagraph == null)
				{
					continue;
				}

				RectangleF bounds = default(RectangleF);
				float currentHeight = 0f;
				float candidateHeight = 0f;
				Font candidateFont = null;
				CharacterStyleInfo candidateStyle = null;
				CharacterFormat format;
				if (string.IsNullOrEmpty(textRange.Text.Trim()) && paragraph.UsesBreakCharacterFormat())
				{
					format = paragraph.BreakCharacterFormat;
				}
				else
				{
					format = textRange.CharacterFormat;
				}

				if (!GetMeasurer().UsesStyleInfo())
				{
					candidateFont = GetMeasurer().GetFont(textRange, format, ref bounds, true);
					if (font != null)
					{
						currentHeight = GetMeasurer().MeasureLineHeight(font);
					}
					if (candidateFont != null)
					{
						candidateHeight = GetMeasurer().MeasureLineHeight(candidateFont);
					}
				}
				else
				{
					candidateStyle = GetMeasurer().GetStyleInfo(textRange, format, ref bounds, true);
					if (styleInfo != null)
					{
						currentHeight = GetMeasurer().MeasureLineHeight(styleInfo);
					}
					if (candidateStyle != null)
					{
						candidateHeight = GetMeasurer().MeasureLineHeight(candidateStyle);
					}
				}

				if (candidateFont == null && candidateStyle == null)
				{
					continue;
				}
				// A candidate replaces the current font only when it measures strictly taller, so
				// ties keep the earlier one.
				if (!(currentHeight < candidateHeight))
				{
					continue;
				}
				font = candidateFont;
				styleInfo = candidateStyle;

				// A hidden or unparsed field can still supply the taller font, but its bounds
				// never set textHeight.
				if ((object)item is Field)
				{
					FieldCodeInfo fieldInfo = (object)item.GetLayoutInfo() as FieldCodeInfo;
					if (fieldInfo == null || fieldInfo.IsHidden())
					{
						continue;
					}
				}
				if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
				{
					textHeight = box.Children()[i].Bounds().Height;
				}
			}

			// For a bulleted paragraph with a list marker, the marker's format is built from the
			// level's character format layered over the break format. If the marker measures
			// taller, it becomes the font and can raise maxInlineHeight.
			if ((object)box.Container() is Paragraph)
			{
				LayoutItem container = box.Container();
				Paragraph listParagraph = (object)container as Paragraph;
				if (listParagraph.ListFormat != null
					&& listParagraph.ListFormat.ListType == ListType.Bulleted
					&& listParagraph.ListFormat.CurrentListLevel != null
					&& listParagraph.ListFormat.CurrentListLevel.CharacterFormat != null)
				{
					LayoutBox listInfo = (object)container.GetLayoutInfo() as LayoutBox;
					if (listInfo != null && listInfo.HasListMarker())
					{
						CharacterFormat listFormat = new CharacterFormat((IDocument)listParagraph.Document);
						listFormat.ImportContainer(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
						listFormat.ApplyBase(listParagraph.BreakCharacterFormat);
						float currentHeight = 0f;
						float listHeight = 0f;
						Font listFont = null;
						CharacterStyleInfo listStyle = null;

						if (!GetMeasurer().UsesStyleInfo())
						{
							listFont = GetMeasurer().CreateFont(listFormat);
							if (font != null)
							{
								currentHeight = GetMeasurer().MeasureLineHeight(font);
							}
							if (listFont != null)
							{
								listHeight = GetMeasurer().MeasureLineHeight(listFont);
							}
						}
						else
						{
							listStyle = GetMeasurer().CreateStyleInfo(listFormat);
							if (styleInfo != null)
							{
								currentHeight = GetMeasurer().MeasureLineHeight(styleInfo);
							}
							if (listStyle != null)
							{
								listHeight = GetMeasurer().MeasureLineHeight(listStyle);
							}
						}

						if ((listFont != null || listStyle != null) && currentHeight < listHeight)
						{
							font = listFont;
							styleInfo = listStyle;
							maxInlineHeight = maxInlineHeight > listHeight ? maxInlineHeight : listHeight;
						}
					}
				}
			}

			// Falls back to the break format when no child supplied a font or style.
			if (GetMeasurer().UsesStyleInfo())
			{
				if (styleInfo == null)
				{
					styleInfo = GetMeasurer().CreateStyleInfo(paragraph.BreakCharacterFormat);
				}
			}
			else if (font == null)
			{
				font = GetMeasurer().CreateFont(paragraph.BreakCharacterFormat);
			}

			Spacing spacing;
			if (!GetMeasurer().UsesStyleInfo())
			{
				spacing = GetMeasurer().GetSpacing(font);
			}
			else
			{
				spacing = GetMeasurer().GetSpacing(styleInfo);
			}

			// The spacing's top margin is the line's natural height, scaled by the Multiple
			// factor. Base 14 with spacing 18 gives 14 × 1.5 = 21.
			baseHeight = (float)spacing.GetTopMargin();
			height = baseHeight * (lineSpacing / 12f);
			// An inline object taller than the text sets the height. With hasTallInline the extra
			// spacing beyond single line is added on top, so inline 30, base 14 and spacing 24
			// give 30 + 14 × 1 = 44, plus the end margin when the line has visible text.
			if (maxInlineHeight > baseHeight)
			{
				if (!hasTallInline)
				{
					height = maxInlineHeight;
				}
				else
				{
					float lineHeight = maxInlineHeight;
					if (textHeight != 0f)
					{
						lineHeight += (float)spacing.GetEndMargin();
					}
					if (rule != LineSpacingRule.Multiple)
					{
						height = lineHeight;
					}
					else
					{
						height = lineHeight + baseHeight * ((lineSpacing - 12f) / 12f);
					}
				}
			}
		}

		// The box's measured height only ever grows here, and it is stored before any grid
		// snapping.
		box.MeasuredHeight(Math.Max(box.MeasuredHeight(), height));

		// Snapping happens only when the measurer respects the grid, the paragraph snaps to it,
		// the rule is not Exactly, and the section uses a line grid. AtLeast returns the larger of
		// pitch and height, and other non-Multiple rules fall through unchanged.
		if (!GetMeasurer().IgnoresDocumentGrid() && paragraph != null && layoutBox.GetSnapToGrid() && rule != LineSpacingRule.Exactly)
		{
			Section section = paragraph.GetOwnerSection();
			if (section != null
				&& section.PageSetup.PitchType != GridPitchType.NoGrid
				&& section.PageSetup.PitchType != GridPitchType.SnapToChars)
			{
				float pitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
				if (rule != LineSpacingRule.Multiple)
				{
					if (rule == LineSpacingRule.AtLeast)
					{
						return Math.Max(pitch, height);
					}
				}
				else
				{
					// The taller of text and inline height is compared with pitch × lines, using a
					// 0.3 tolerance. If it exceeds that, it rounds up to the next pitch step:
					// pitch 18, height 40 and one line give 40 + (18 − 4) = 54.
					float lines = (float)Math.Round((double)(lineSpacing / 12f), 2);
					float lineHeight = baseHeight >= maxInlineHeight ? baseHeight : maxInlineHeight;
					float gridHeight = pitch * lines;
					if (FloatComparer.Compare(lineHeight, gridHeight, 0.3f) > 0)
					{
						float remainder = lineHeight % pitch;
						return lineHeight + (pitch - remainder);
					}
					// A height above one pitch but within the grid height is rounded up the same
					// way, then raised to at least the grid height.
					if (FloatComparer.Compare(lineHeight, pitch, 0.3f) > 0)
					{
						float remainder = lineHeight % pitch;
						return Math.Max(lineHeight + (pitch - remainder), gridHeight);
					}
					// Otherwise the grid height is used when it reaches a full pitch, and a single
					// pitch when it does not, for example with spacing below single.
					if (FloatComparer.Compare(gridHeight, pitch, 0.3f) >= 0)
					{
						return gridHeight;
					}
					return pitch;
				}
			}
		}

		// A line made only of empty IF fields reports zero, although the box's measured height was
		// already updated. Grid-snapped returns above skip this check.
		if (onlyEmptyIfField)
		{
			return 0f;
		}
		return height;
	}
}
