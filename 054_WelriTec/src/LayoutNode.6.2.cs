/*
 * Lays out one line of content vertically and horizontally. LayoutBlock measures the content,
 * moves each child down by a computed offset adjusted for its character position (raised or
 * lowered text), and then may recompute dne's height from the line state plus the extra room that
 * text needs, rounding up to the section's line pitch when grid snapping applies. CenterOffset and
 * ShiftOffset move the node sideways. Each first calls TrimTrailingSpaces, which strips trailing
 * spaces from the last text children and returns the width this frees, so the alignment offset
 * includes it.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
	public bool LayoutBlock(LayoutContext context)
	{
		LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
		bool result = false;
		bool snapToGrid = false;
		float linePitch = 0f;
		float minimumHeight = 0f;
		float raisedTop = float.MaxValue;
		float baseTop = float.MaxValue;
		float maxRaise = 0f;
		float maxLower = 0f;
		bool hasRaised = false;
		bool hasLowered = false;
		bool hasBaseline = false;
		bool hasSpanning = false;
		bool hasSpanningLowered = false;
		float spanningLower = 0f;
		Paragraph paragraph = null;

		if (GetSource() is Paragraph)
		{
			paragraph = GetSource() as Paragraph;
		}
		else if (GetSource() is EmbeddedItem)
		{
			paragraph = (GetSource() as EmbeddedItem).GetLayoutInfo() as Paragraph;
		}

		double contentHeight;
		double contentAscent;
		double textHeight;
		MeasureContent(context, out contentHeight, out contentAscent, out textHeight);
		// Clamp the measured values so the content height never exceeds dne's height and the
		// ascent never exceeds the content height.
		if (contentHeight > dne.Height)
		{
			contentHeight = dne.Height;
		}
		if (contentAscent > contentHeight)
		{
			contentAscent = contentHeight;
		}

		LayoutState state;
		// A line state with no extent yet is replaced by a fresh one from the context, but only
		// when a paragraph was found.
		if (GetLineState().GetExtent() <= 0d && paragraph != null)
		{
			state = context.CreateState(paragraph);
		}
		else
		{
			state = GetLineState();
		}
		// Example: textHeight 15 over a base height of 12 gives 1.25, which is above 1.2, so the
		// state's height becomes 15.
		if (textHeight / GetLineState().GetBaseHeight() > 1.2f)
		{
			state.SetHeight(textHeight);
		}

		if (paragraph != null)
		{
			// The spacing format comes from GetSource()'s layout info, not from the paragraph. The
			// minimum height is the absolute value of the line spacing.
			ParagraphLayoutFormat format = GetSource().GetLayoutInfo() as ParagraphLayoutFormat;
			lineSpacingRule = format.GetLineSpacingRule();
			minimumHeight = Math.Abs(format.GetLineSpacing());
			if (format.UsesGrid())
			{
				Section section = paragraph.GetSection();
				// Grid snapping applies only for pitch types other than NoGrid and SnapToChars.
				// The pitch is rounded to two decimals.
				if (section != null && section.PageSetup.PitchType != GridPitchType.NoGrid && section.PageSetup.PitchType != GridPitchType.SnapToChars)
				{
					snapToGrid = true;
					linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
				}
			}
		}

		for (int index = 0; index < GetChildren().Count; index++)
		{
			LayoutNode child = GetChildren().ItemAt(index);
			// Null and excluded children are neither moved nor counted toward any of the flags.
			if (child == null || child.GetSource().GetLayoutInfo().IsExcluded())
			{
				continue;
			}
			double offset = ComputeParagraphHeight(paragraph, state, context, child);
			float position = 0f;
			if (child.GetSource() is ParagraphBase || child.GetSource() is TextRun)
			{
				if (child.GetSource().GetLayoutInfo().IsSpanning())
				{
					hasSpanning = true;
				}
				// A text run reads its character format from its owner item.
				ParagraphBase item = child.GetSource() is ParagraphBase ? child.GetSource() as ParagraphBase : (child.GetSource() as TextRun).GetOwnerItem() as ParagraphBase;
				CharFormat charFormat = ((FormatHolder)item.CharacterFormat).GetFormat() as CharFormat;
				// Zero means baseline, positive means raised and negative means lowered. maxLower
				// and spanningLower keep the most negative value, and lowered spanning text is
				// tracked apart from other lowered text.
				position = charFormat.GetPosition();
				if (position == 0f)
				{
					hasBaseline = true;
				}
				else if (position > 0f)
				{
					hasRaised = true;
					maxRaise = Math.Max(maxRaise, position);
				}
				else if (!child.GetSource().GetLayoutInfo().IsSpanning())
				{
					hasLowered = true;
					maxLower = Math.Min(maxLower, position);
				}
				else
				{
					hasSpanningLowered = true;
					spanningLower = Math.Min(spanningLower, position);
				}
				// Subtracting the position gives raised text a smaller downward move. For example,
				// offset 10 with position 3 moves the child by 7.
				offset -= position;
			}
			child.MoveAll(0d, offset, true);
			// After the move, baseline tops and shifted tops are tracked separately. Both start at
			// float.MaxValue and stay there if no such child exists.
			float top = child.GetBounds().Top;
			if (position == 0f)
			{
				baseTop = Math.Min(baseTop, top);
			}
			else
			{
				raisedTop = Math.Min(raisedTop, top);
			}
		}

		bool baselineOnly = !hasRaised && !hasLowered && !hasSpanningLowered;

		// Other spacing rules, and Multiple with only baseline text, leave dne's height unchanged.
		if (lineSpacingRule == LineSpacingRule.AtLeast || (lineSpacingRule == LineSpacingRule.Multiple && !baselineOnly))
		{
			if (baselineOnly)
			{
				// Reached only under AtLeast. dne grows to the lowest child bottom, but is never
				// shorter than minimumHeight.
				float bottom = dne.Bottom;
				for (int index = 0; index < GetChildren().Count; index++)
				{
					LayoutNode child = GetChildren().ItemAt(index);
					if (child.GetSource() == null || child.GetSource().GetLayoutInfo().IsExcluded())
					{
						continue;
					}
					if (bottom < child.GetBounds().Bottom)
					{
						bottom = child.GetBounds().Bottom;
					}
				}
				float height = bottom - dne.Top;
				height = Math.Max(height, minimumHeight);
				dne = new RectangleF(dne.X, dne.Y, dne.Width, height);
			}
			else
			{
				// A height hint of zero means dne's own height is used.
				float availableHeight = GetHeightHint() == 0f ? dne.Height : GetHeightHint();
				dnx.SetMaxRaise((double)maxRaise);
				dnx.SetMaxLower((double)Math.Abs(maxLower));
				state.SetMaxRaise((double)maxRaise);
				state.SetMaxLower((double)Math.Abs(maxLower));
				float topMost = Math.Min(baseTop, raisedTop);
				// Shift all children so the topmost one sits at dne.Top.
				if (topMost != float.MaxValue && topMost != dne.Top)
				{
					MoveChildren(0d, (double)(dne.Top - topMost), true);
				}

				float extra = 0f;
				float raise = maxRaise;
				float lower = Math.Abs(maxLower);
				float spanning = Math.Abs(spanningLower);
				// With only raised text, the top reserve absorbs part of the raise. For example, a
				// raise of 6 and a reserve of 4 leave 2, floored at 0. The lowered-only case does
				// the same with the bottom reserve.
				if (hasRaised && !hasLowered && !hasBaseline)
				{
					raise -= (float)GetLineState().GetTopReserve();
					if (raise < 0f)
					{
						raise = 0f;
					}
				}
				else if (!hasRaised && hasLowered && !hasBaseline)
				{
					lower -= (float)GetLineState().GetBottomReserve();
					if (lower < 0f)
					{
						lower = 0f;
					}
				}
				// Lowered spanning text is reduced by the bottom reserve, and the larger of it and
				// the normal lowering is kept.
				if (hasSpanningLowered)
				{
					spanning -= (float)GetLineState().GetBottomReserve();
					if (spanning < 0f)
					{
						spanning = 0f;
					}
					lower = Math.Max(lower, spanning);
				}
				extra = raise + lower;
				if (extra < 0f)
				{
					extra = 0f;
				}

				switch (lineSpacingRule)
				{
				case LineSpacingRule.AtLeast:
					if (snapToGrid)
					{
						float currentHeight = (float)Math.Round((double)dne.Height, 2);
						float newHeight = (float)Math.Round((double)((float)state.GetHeight() + extra), 2);
						if (newHeight - currentHeight > 0.01)
						{
							// Example: height 20 plus extra 4 gives 24. With a pitch of 18, the
							// remainder is 6, so 12 is added and the result is 36.
							float remainder = newHeight % linePitch;
							newHeight += linePitch - remainder;
							dne = new RectangleF(dne.Location, new SizeF(dne.Width, newHeight));
						}
					}
					else
					{
						float height = (float)state.GetHeight() + extra;
						height = Math.Max(height, minimumHeight);
						dne = new RectangleF(new PointF(dne.X, dne.Y), new SizeF(dne.Width, height));
					}
					break;
				case LineSpacingRule.Multiple:
					if (snapToGrid)
					{
						float previousHeight = dne.Height;
						float newHeight = (float)state.GetHeight() + extra;
						// When the state's total height already fits in dne, the height is kept
						// and no growth happens.
						if (state.GetTotalHeight() <= dne.Height)
						{
							newHeight = dne.Height;
						}
						if (newHeight - previousHeight > 0.01)
						{
							float remainder = newHeight % linePitch;
							newHeight += linePitch - remainder;
							dne = new RectangleF(dne.Location, new SizeF(dne.Width, newHeight));
						}
					}
					else
					{
						float height = availableHeight;
						if (hasSpanning)
						{
							// baseline is the room left above the text within the available
							// height. If the raise plus the bottom reserve is less than the text
							// height, the height becomes text plus that room plus the lowering.
							// Otherwise it becomes that room plus the bottom reserve plus extra.
							float baseline = height - (float)textHeight;
							if (raise + (float)GetLineState().GetBottomReserve() < textHeight)
							{
								height = (float)textHeight + baseline + lower;
							}
							else
							{
								height = baseline + (float)GetLineState().GetBottomReserve();
								height += extra;
							}
						}
						else
						{
							height += extra;
						}
						dne = new RectangleF(new PointF(dne.X, dne.Y), new SizeF(dne.Width, height));
					}
					break;
				}
			}
		}

		// Children are laid out on every path. The method returns false in all cases.
		LayoutChildren();
		return result;
	}

	public void CenterOffset(LayoutContext context, double offset)
	{
		// The trimmed width is added before halving. For example, offset 10 with 4 trimmed moves
		// the node by 7.
		offset += TrimTrailingSpaces(context);
		offset /= 2d;
		MoveAll(offset, 0d, true);
	}

	public void ShiftOffset(LayoutContext context, double offset)
	{
		offset += TrimTrailingSpaces(context);
		MoveAll(offset, 0d, true);
	}

	/// <summary>
	/// Walks the children from last to first. It stops at the first child holding non-space text,
	/// or at an inline picture, text box or OLE picture. Any other child is passed over.
	/// </summary>
	private double TrimTrailingSpaces(LayoutContext context)
	{
		double trimmedWidth = 0d;
		int trimmedCount = 0;
		if (GetChildren().Count <= 0)
		{
			return trimmedWidth;
		}
		int count = GetChildren().Count;
		for (int index = count - 1; index >= 0; index--)
		{
			LayoutNode child = GetChildren().ItemAt(index);
			TextRun run = child.GetSource() as TextRun;
			if (run != null && run.GetText() != null)
			{
				run.GetOwnerItem();
				int length = run.GetText().Length;
				string text = run.GetText();
				// This changes the run's text itself. The child's width is then re-measured from
				// the shorter text.
				run.SetText(text.TrimEnd(' '));
				trimmedCount = length - run.GetText().Length;
				if (trimmedCount > 0)
				{
					SizeF size = run.Measure(context);
					trimmedWidth += child.GetBounds().Width - size.Width;
					child.SetBounds(new RectangleF(child.GetBounds().X, child.GetBounds().Y, size.Width, child.GetBounds().Height));
				}
				// A run made only of spaces lets the walk continue to the previous child.
				if (trimmedCount != length)
				{
					return trimmedWidth;
				}
			}
			else if (child.GetSource() is LayoutTextRange)
			{
				TextRange textRange = child.GetSource() as TextRange;
				string text = textRange.Text;
				trimmedCount = text.Length - text.TrimEnd(' ').Length;
				if (trimmedCount > 0)
				{
					// The range's text is not changed. Only the child's bounds shrink to the
					// measured width of the trimmed text.
					SizeF size = context.MeasureText(textRange, textRange.Text.TrimEnd(' '));
					trimmedWidth += child.GetBounds().Width - size.Width;
					child.SetBounds(new RectangleF(child.GetBounds().X, child.GetBounds().Y, size.Width, child.GetBounds().Height));
				}
				if (trimmedCount != text.Length)
				{
					return trimmedWidth;
				}
			}
			else
			{
				// An inline object ends the walk, so spaces before it are kept.
				if (child.GetSource() is DocPicture && (child.GetSource() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
				{
					return trimmedWidth;
				}
				if (child.GetSource() is TextBox && (child.GetSource() as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
				{
					return trimmedWidth;
				}
				if (child.GetSource() is DocOleObject)
				{
					DocOleObject oleObject = child.GetSource() as DocOleObject;
					if (oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
					{
						return trimmedWidth;
					}
				}
			}
		}
		return trimmedWidth;
	}
}
