/*
 * Lays out one line box: LayoutPage moves each visible child vertically by its baseline offset
 * minus its character position. It records how far children are raised or lowered, then sets the
 * box height from the paragraph's line-spacing rule and document-grid pitch, and finally calls
 * ArrangeChildren. AdjustPageHeight and ExtendPage shift the whole box horizontally by an offset
 * plus the width of trailing spaces. MeasureTextWidth finds that width by trimming trailing spaces
 * from the last children, and this permanently changes their text and bounds.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class LayoutBox : IDisposable
{
	public bool LayoutPage(DrawingContext2 context)
	{
		LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
		bool result = false;
		bool snapToGrid = false;
		float linePitch = 0f;
		float lineSpacing = 0f;
		// Both minimums start at float.MaxValue so the first child sets them; if every child is
		// skipped they stay there, which the check before ShiftChildren tests.
		float minShiftedTop = float.MaxValue;
		float minTop = float.MaxValue;
		float maxRaise = 0f;
		float maxLower = 0f;
		bool hasRaised = false;
		bool hasLowered = false;
		bool hasUnshifted = false;
		bool hasSpecial = false;
		bool hasSpecialShift = false;
		float specialShift = 0f;
		double height;
		double top;
		double extent;
		MeasureExtents(context, out height, out top, out extent);
		// The measured height is capped at the current bounds height, and top is capped at that
		// height.
		if (height > bounds.Height)
		{
			height = bounds.Height;
		}
		if (top > height)
		{
			top = height;
		}
		LineMetrics metrics = Metrics;
		// A tall extent replaces the ascent: with font size 10 and extent 13 the ratio is 1.3,
		// above 1.2, so the ascent becomes 13.
		if (extent / Metrics.GetFontSize() > 1.2f)
		{
			metrics.SetAscent(extent);
		}
		Paragraph paragraph = null;
		// An ItemSlice uses its root paragraph; if that root is not a Paragraph, the rule stays
		// Multiple with zero spacing and no grid.
		if (Element is Paragraph || Element is ItemSlice)
		{
			if (Element is Paragraph)
			{
				paragraph = Element as Paragraph;
			}
			else
			{
				paragraph = (Element as ItemSlice).Root() as Paragraph;
			}
			if (paragraph != null)
			{
				ParagraphFormat2 format = Element.GetFormat() as ParagraphFormat2;
				lineSpacingRule = format.GetLineSpacingRule();
				lineSpacing = Math.Abs(format.GetLineSpacing());
				if (format.SnapToGrid())
				{
					Section section = paragraph.GetOwnerSection();
					// Grid snapping applies only when the pitch type is neither None nor
					// SnapToChars; the pitch is rounded to two decimals.
					if (section != null && section.PageSetup.PitchType != GridPitchType.None && section.PageSetup.PitchType != GridPitchType.SnapToChars)
					{
						snapToGrid = true;
						linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
					}
				}
			}
		}
		for (int i = 0; i < Children.Count; i++)
		{
			LayoutBox child = Children[i];
			// Hidden children are neither shifted nor counted in the top minimums.
			if (child == null || child.Element.GetFormat().IsHidden())
			{
				continue;
			}
			double offset = CalculateBaselineOffset(paragraph, metrics, context, child);
			float position = 0f;
			if (child.Element is ParagraphBase)
			{
				if (child.Element.GetFormat().IsSpecial())
				{
					hasSpecial = true;
				}
				CharFormat charFormat = ((FormatHolder)(child.Element as ParagraphBase).CharacterFormat).GetCharFormat() as CharFormat;
				// A positive position marks raised text and a negative one lowered text. maxLower
				// and specialShift keep the most negative value, with special negative shifts
				// tracked apart.
				position = charFormat.GetPosition();
				if (position == 0f)
				{
					hasUnshifted = true;
				}
				else if (position > 0f)
				{
					hasRaised = true;
					maxRaise = Math.Max(maxRaise, position);
				}
				else if (!child.Element.GetFormat().IsSpecial())
				{
					hasLowered = true;
					maxLower = Math.Min(maxLower, position);
				}
				else
				{
					hasSpecialShift = true;
					specialShift = Math.Min(specialShift, position);
				}
				// Raised text moves up: an offset of 12 with position 3 shifts the child down only
				// 9.
				offset -= position;
			}
			child.Shift(0.0, offset, true);
			float childTop = child.Bounds.Top;
			if (position == 0f)
			{
				minTop = Math.Min(minTop, childTop);
			}
			else
			{
				minShiftedTop = Math.Min(minShiftedTop, childTop);
			}
		}
		// keepBottom holds only when no child was raised, lowered or specially shifted.
		bool keepBottom = !hasRaised && !hasLowered && !hasSpecialShift;
		// With AtLeast and no shifts, the height grows to the lowest visible child bottom, but
		// never below lineSpacing.
		if (lineSpacingRule == LineSpacingRule.AtLeast && keepBottom)
		{
			float bottom = bounds.Bottom;
			for (int j = 0; j < Children.Count; j++)
			{
				if (Children[j].Element != null && !Children[j].Element.GetFormat().IsHidden() && bottom < Children[j].Bounds.Bottom)
				{
					bottom = Children[j].Bounds.Bottom;
				}
			}
			float newHeight = bottom - bounds.Top;
			newHeight = Math.Max(newHeight, lineSpacing);
			bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, newHeight);
		}
		else if ((lineSpacingRule == LineSpacingRule.AtLeast || lineSpacingRule == LineSpacingRule.Multiple) && !keepBottom)
		{
			// A zero Height falls back to the current bounds height.
			float lineHeight = (Height == 0f) ? bounds.Height : Height;
			cursor.SetRaise(maxRaise);
			cursor.SetLower(Math.Abs(maxLower));
			metrics.SetRaise(maxRaise);
			metrics.SetLower(Math.Abs(maxLower));
			float newTop = Math.Min(minTop, minShiftedTop);
			// The children are moved so the topmost one sits at bounds.Top again.
			if (newTop != float.MaxValue && newTop != bounds.Top)
			{
				ShiftChildren(0.0, bounds.Top - newTop, true);
			}
			float raise = maxRaise;
			float lower = Math.Abs(maxLower);
			float specialLower = Math.Abs(specialShift);
			// When every shifted child is raised, the raise is reduced by the descent and clamped
			// at zero: raise 5 with descent 3 leaves 2.
			if (hasRaised && !hasLowered && !hasUnshifted)
			{
				raise -= (float)Metrics.GetDescent();
				raise = (raise < 0f) ? 0f : raise;
			}
			else if (!hasRaised && hasLowered && !hasUnshifted)
			{
				lower -= (float)Metrics.GetAscent();
				lower = (lower < 0f) ? 0f : lower;
			}
			if (hasSpecialShift)
			{
				specialLower -= (float)Metrics.GetAscent();
				specialLower = (specialLower < 0f) ? 0f : specialLower;
				lower = Math.Max(lower, specialLower);
			}
			float spacing = raise + lower;
			if (spacing < 0f)
			{
				spacing = 0f;
			}
			switch (lineSpacingRule)
			{
			case LineSpacingRule.AtLeast:
				if (snapToGrid)
				{
					float currentHeight = (float)Math.Round((double)bounds.Height, 2);
					float gridHeight = (float)Math.Round((double)((float)metrics.GetHeight() + spacing), 2);
					// Growth is rounded up past the next pitch multiple: pitch 18 and height 20
					// leave remainder 2, giving 36; a zero remainder adds a whole pitch.
					if (gridHeight - currentHeight > 0.01)
					{
						float remainder = gridHeight % linePitch;
						gridHeight += linePitch - remainder;
						bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, gridHeight));
					}
				}
				else
				{
					float newHeight = (float)metrics.GetHeight() + spacing;
					newHeight = Math.Max(newHeight, lineSpacing);
					bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, newHeight));
				}
				break;
			case LineSpacingRule.Multiple:
				if (snapToGrid)
				{
					float currentHeight = bounds.Height;
					float gridHeight = (float)metrics.GetHeight() + spacing;
					// If the total metrics height fits the current bounds, gridHeight equals the
					// current height, so the difference is zero and the height stays.
					if (!(metrics.GetTotalHeight() > bounds.Height))
					{
						gridHeight = bounds.Height;
					}
					if (gridHeight - currentHeight > 0.01)
					{
						float remainder = gridHeight % linePitch;
						gridHeight += linePitch - remainder;
						bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, gridHeight));
					}
				}
				else
				{
					float newHeight = lineHeight;
					if (!hasSpecial)
					{
						newHeight += spacing;
					}
					else
					{
						// For special children: line height 20 and extent 14 give a base of 6;
						// with ascent 10 and raise 2, 12 is below 14, so the height becomes 14 + 6
						// + lower.
						float baseHeight = newHeight - (float)extent;
						float raisedAscent = raise + (float)Metrics.GetAscent();
						if (raisedAscent < extent)
						{
							newHeight = (float)extent + baseHeight + lower;
						}
						else
						{
							newHeight = baseHeight + (float)Metrics.GetAscent();
							newHeight += spacing;
						}
					}
					bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, newHeight));
				}
				break;
			}
		}
		// Children are arranged only after the final bounds are set.
		ArrangeChildren();
		return result;
	}

	public void AdjustPageHeight(DrawingContext2 context, double offset)
	{
		// The sum is halved, so offset 10 with 4 of trailing-space width shifts the box by 7.
		offset += MeasureTextWidth(context);
		offset /= 2.0;
		Shift(offset, 0.0, true);
	}

	public void ExtendPage(DrawingContext2 context, double offset)
	{
		offset += MeasureTextWidth(context);
		Shift(offset, 0.0, true);
	}

	private double MeasureTextWidth(DrawingContext2 context)
	{
		double num = 0.0;
		int trimmed = 0;
		if (Children.Count <= 0)
		{
			return num;
		}
		int count = Children.Count;
		// The scan runs from the last child backwards and returns at the first child holding
		// non-space content.
		for (int i = count - 1; i >= 0; i--)
		{
			LayoutBox item = Children[i];
			FieldBox box = item.Element as FieldBox;
			if (box != null && box.GetText() != null)
			{
				// The text is refreshed before trimming, and the trimmed text is kept; the width
				// saved is the old width minus the new measure.
				box.UpdateText();
				int length = box.GetText().Length;
				box.SetText(box.GetText().TrimEnd(' '));
				trimmed = length - box.GetText().Length;
				if (trimmed > 0)
				{
					SizeF size = box.Measure(context);
					float width = item.Bounds.Width - size.Width;
					num += width;
					item.Bounds = new RectangleF(item.Bounds.X, item.Bounds.Y, size.Width, item.Bounds.Height);
				}
				// If the text was all spaces, the scan continues to the previous child; otherwise
				// it stops here.
				if (trimmed != length)
				{
					return num;
				}
				continue;
			}
			if (item.Element is ContentFrame && item.Element is TextRange)
			{
				TextRange textRange = item.Element as TextRange;
				string text = textRange.Text;
				trimmed = text.Length - text.TrimEnd(' ').Length;
				if (trimmed > 0)
				{
					SizeF sizeF = context.MeasureString(textRange, textRange.Text.TrimEnd(' '));
					float width = item.Bounds.Width - sizeF.Width;
					num += width;
					item.Bounds = new RectangleF(item.Bounds.X, item.Bounds.Y, sizeF.Width, item.Bounds.Height);
				}
				if (trimmed != text.Length)
				{
					return num;
				}
				continue;
			}
			// An inline picture, text box or OLE object ends the scan; floating ones are passed
			// over.
			if (item.Element is DocPicture && (item.Element as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return num;
			}
			if (item.Element is TextBox && (item.Element as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return num;
			}
			if (item.Element is DocOleObject && (item.Element as DocOleObject).OlePicture != null && (item.Element as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return num;
			}
		}
		return num;
	}
}
