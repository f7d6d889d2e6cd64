/*
 * Works out the rectangle left for a line of text beside one floating item on the page. Items with
 * an empty rectangle or a Behind, Inline or InFrontOfText style give an empty result, and
 * TopAndBottom moves the line below the item. Other styles first set left and right limits from
 * the page margins, the gutter or the cell indents, then branch on the wrapping side. For a frame
 * paragraph, the Both branch may look up a second floating item with lie() and measure it with
 * MeasureParagraphBounds. A last step can push a non-empty result right by pcz().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingObjectLayouter : LayoutBase2
{
	private RectangleF GetWrappedBounds(FloatingItem floatingItem, RectangleF bounds, RectangleF clientArea, Paragraph paragraph, bool isFirstLine, float height, float maxY)
	{
		// The gap kept between the item and the text comes from the paragraph's metrics; with no
		// paragraph it is zero.
		float distance = ((paragraph != null) ? (((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as BoxMetrics).pbu() : 0f);
		// The negated test also turns NaN into zero, along with negative values.
		if (!(distance > 0f))
		{
			distance = 0f;
		}
		PointF location = bounds.Location;
		RectangleF result = bounds;
		RectangleF floatingBounds = floatingItem.hjl();
		if (floatingBounds.IsEmpty || floatingItem.hjn().hix() == TextWrappingStyle.Behind || floatingItem.hjn().hix() == TextWrappingStyle.Inline || floatingItem.hjn().hix() == TextWrappingStyle.InFrontOfText)
		{
			result = default(RectangleF);
		}
		else if (floatingItem.hjn().hix() == TextWrappingStyle.TopAndBottom)
		{
			// The line starts below the item's bottom plus the iqj() amount.
			location.Y = (float)oye().__nc6f3ac57944a531490cd3990().iqj() + floatingItem.hjl().Bottom;
			// Starting at tnq().X keeps the right edge at the client area's right: with client X
			// 72, width 468 and tnq().X 100, the width becomes 440 and the right edge stays at
			// 540.
			if (oyf().tnq().X > location.X)
			{
				location.X = oyf().tnq().X;
				result.Width = clientArea.Width - (oyf().tnq().X - clientArea.X);
			}
			// The height loses the item's height and the iqn() amount.
			result = new RectangleF(location, new SizeF(result.Width, result.Height - floatingItem.hjl().Height - (float)oye().__nc6f3ac57944a531490cd3990().iqn()));
		}
		else
		{
			RectangleF contentBounds = (oxx as LayoutPage).ContentBounds2();
			float gutter;
			if (!oyg().eiz().lja().GutterAtTop)
			{
				gutter = (oyg().eiz().ljc() as Section).SectPr.agxf();
			}
			else
			{
				gutter = 0f;
			}
			bool isInCell = paragraph != null && paragraph.IsInCell;
			float left = oyg().eiz().ljb().Margins.Left;
			// The gutter widens the left limit only when content bounds minus margin equals the
			// gutter within 0.005: margin 72, gutter 36 and content left 108 give a left of 108.
			if (gutter > 0f && FloatComparer.cnw(contentBounds.Left - left, gutter, 0.005f) == 0)
			{
				left += gutter;
			}
			float indentedLeft = left + ((paragraph != null) ? paragraph.Format.LeftIndent : 0f);
			float right = oyg().eiz().ljb().PageSize.Width - oyg().eiz().ljb().Margins.Right;
			if (gutter > 0f && FloatComparer.cnw(right - contentBounds.Right, gutter, 0.005f) == 0)
			{
				right -= gutter;
			}
			// This right limit comes from the client area, not from the page size.
			float indentedRight = clientArea.Right - ((paragraph != null) ? paragraph.Format.RightIndent : 0f);
			// Inside a cell, the paragraph's indented limits replace the page limits.
			if (isInCell)
			{
				right = indentedRight;
				left = indentedLeft;
			}
			TextWrappingType wrappingType = floatingItem.hjn().hiy();
			if (wrappingType == TextWrappingType.Both)
			{
				// The item starts at or before the left limit and ends within the right limit (1
				// point of tolerance), so text goes to its right. Item right 200, distance 9,
				// result left 72 and width 468 give X 209 and width 468 - 128 - 9 = 331.
				if (floatingItem.hjl().X <= left && location.X <= oyf().tnq().X && FloatComparer.cnw(floatingItem.hjl().Right, right, 1f) <= 0)
				{
					location.X = floatingItem.hjl().Right + distance;
					float covered = floatingItem.hjl().Right - result.Left;
					result.Width = clientArea.Width - covered - distance;
					// Zero or negative width leaves no room, so the result is empty.
					if (result.Width > 0f)
					{
						result = new RectangleF(location, new SizeF(result.Width, result.Height));
					}
					else
					{
						result = default(RectangleF);
					}
				}
				else if (floatingItem.hjl().Right >= right && (location.X > floatingItem.hjl().X || (location.X <= left && floatingItem.hjl().X <= left)))
				{
					// moveBelow decides whether the line drops beneath an item that reaches the
					// right limit.
					bool moveBelow = false;
					if (floatingItem.hjl().X <= left)
					{
						moveBelow = location.X <= floatingItem.hjl().X || floatingItem.hjl().Right >= right;
					}
					if (!moveBelow)
					{
						// A table that starts left of the line and reaches the right limit also
						// pushes the line below it.
						moveBelow = location.X > floatingItem.hjl().X && floatingItem.hjl().Right >= right && floatingItem.hjo() is Table;
					}
					if (moveBelow)
					{
						location.Y = floatingItem.hjl().Bottom;
						// Only the height below the item's bottom is kept.
						float remainingHeight = result.Height - (floatingItem.hjl().Bottom - result.Y);
						result = new RectangleF(location, new SizeF(result.Width, remainingHeight));
					}
					else if (isFirstLine && !isInCell && floatingItem.hjl().Right >= right && floatingItem.hjl().X > left)
					{
						// The line moves down 12, capped at maxY, and back to indentedLeft. With
						// result X 150 and indentedLeft 90 the width grows by 60, and moving Y
						// from 100 to 112 cuts the height by 12.
						location.Y = Math.Min(maxY, clientArea.Y + 12f);
						location.X = indentedLeft;
						float newWidth = result.Width + (result.X - indentedLeft);
						float newHeight = result.Height + (result.Y - location.Y);
						result = new RectangleF(location, new SizeF(newWidth, newHeight));
					}
					else
					{
						result.Width = result.Width - (floatingItem.hjl().Right - location.X);
						location.X = floatingItem.hjl().Right;
						result = new RectangleF(location, new SizeF(result.Width, result.Height));
					}
					// For Through or Tight items where hjx() holds, the layout context's minimum
					// height is raised to the item's bottom.
					if (floatingItem.hjx() && (floatingItem.hjn().hix() == TextWrappingStyle.Through || floatingItem.hjn().hix() == TextWrappingStyle.Tight))
					{
						CurrentLayoutContext.MinimumHeight(floatingItem.hjl().Bottom);
					}
				}
				else if (isFirstLine && !isInCell && floatingItem.hjl().Right > right && floatingItem.hjo() is TextBox)
				{
					// Same shift as above for a text box, but measured from the current Y, not the
					// client top.
					location.Y = Math.Min(maxY, location.Y + 12f);
					location.X = indentedLeft;
					float newWidth = result.Width + (result.X - indentedLeft);
					float newHeight = result.Height + (result.Y - location.Y);
					result = new RectangleF(location, new SizeF(newWidth, newHeight));
				}
				else
				{
					bool isLoneMarker = false;
					// besideItem holds when the line starts inside the item's horizontal span and
					// the item ends before the right limit.
					bool besideItem = location.X > floatingItem.hjl().X && location.X < floatingItem.hjl().Right && floatingItem.hjl().Right < right;
					if (besideItem && ozc() is DocumentBase && (ozc() as DocumentBase).PreviousSibling is TextRange)
					{
						TextRange previous = (ozc() as DocumentBase).PreviousSibling as TextRange;
						// A previous run that is exactly one character and contains the given
						// marker string blocks the beside-item shift.
						isLoneMarker = previous.Text.Contains(BookmarkStart.b("", 11)) && previous.Text.Length == 1;
					}
					if (besideItem && !isLoneMarker)
					{
						location.X = floatingItem.hjl().Right + distance;
						result.Width = indentedRight - floatingItem.hjl().Right - distance;
						result = new RectangleF(location, result.Size);
					}
					else if (floatingItem.hjv() && floatingItem.hjo() is Paragraph)
					{
						Paragraph frameParagraph = floatingItem.hjo() as Paragraph;
						// A frame paragraph is handled only when its X lies less than 74 plus its
						// left border space and width from the client left; otherwise the result
						// is empty.
						float frameIndent = 74f;
						frameIndent += frameParagraph.Format.Borders.Left.Space + frameParagraph.Format.Borders.Left.LineWidth;
						if (floatingItem.hjl().X - clientArea.X < frameIndent)
						{
							float nextWidth;
							// The search width clamps at zero when the item reaches past the
							// client width.
							if (clientArea.Width > floatingItem.hjl().Right)
							{
								nextWidth = clientArea.Width - floatingItem.hjl().Right;
							}
							else
							{
								nextWidth = 0f;
							}
							RectangleF nextArea = new RectangleF(floatingItem.hjl().Right, location.Y, nextWidth, height);
							// Looks for another floating item in the strip right of this one and
							// measures its own wrap area.
							FloatingItem nextItem = oyg().eiz().lie(nextArea, oyv);
							if (!nextItem.hjl().IsEmpty)
							{
								RectangleF nextBounds = MeasureParagraphBounds(nextItem, bounds, nextArea, paragraph, isFirstLine, height);
								// If the second item leaves no wrap area, text sits right of the
								// first item.
								if (nextBounds.IsEmpty)
								{
									location.X = floatingItem.hjl().Right + distance;
									result.Width = clientArea.Right - floatingItem.hjl().Right - distance;
									result = new RectangleF(location, result.Size);
								}
								else if (nextItem.hjl().Bottom - floatingItem.hjl().Bottom > 1f)
								{
									location.Y = floatingItem.hjl().Bottom;
									result = new RectangleF(location, result.Size);
								}
								else if (nextBounds.Right > clientArea.Right)
								{
									// The second item's area is clipped at the client area's
									// right.
									result = new RectangleF(nextBounds.Location, new SizeF(clientArea.Right - nextBounds.Left, nextBounds.Height));
								}
								else
								{
									result = nextBounds;
								}
							}
							else
							{
								if (clientArea.Right < floatingItem.hjl().Right)
								{
									if (location.X != clientArea.X)
									{
										// The frame's horizontal distance from text is divided by
										// 20 before it offsets X.
										location.X = clientArea.X + frameParagraph.Format.FrameHorizontalDistanceFromText / 20f;
									}
									location.X += distance;
									location.Y = floatingItem.hjl().Bottom;
								}
								else
								{
									location.X = floatingItem.hjl().Right + distance;
									result.Width = clientArea.Right - floatingItem.hjl().Right - distance;
								}
								result = new RectangleF(location, result.Size);
							}
						}
						else
						{
							result = default(RectangleF);
						}
					}
					else
					{
						result = default(RectangleF);
					}
				}
			}
			else if (wrappingType == TextWrappingType.Left)
			{
				location.X = oyf().tnq().X;
				// Right minus Width is the item's left edge, so text fills up to it: item X 300
				// and tnq().X 72 give width 228.
				result.Width = floatingItem.hjl().Right - floatingItem.hjl().Width - location.X;
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
			}
			else if (wrappingType == TextWrappingType.Right)
			{
				if (oyf().tnq().X <= floatingItem.hjl().Right)
				{
					// The width right of the item: client X 72, width 468 and item right 400 give
					// 140.
					float available = clientArea.Width - (floatingItem.hjl().Right - clientArea.Location.X);
					if (available > 0f)
					{
						location.X = floatingItem.hjl().Right;
						result.Width = available;
					}
					else
					{
						location.X = oyf().tnq().X;
						// No room to the right, so the line restarts at tnq().X below the item.
						location.Y = floatingItem.hjl().Bottom;
						result.Width = clientArea.Width - (oyf().tnq().X - clientArea.Location.X);
						if (floatingItem.hjx() && (floatingItem.hjn().hix() == TextWrappingStyle.Through || floatingItem.hjn().hix() == TextWrappingStyle.Tight))
						{
							CurrentLayoutContext.MinimumHeight(floatingItem.hjl().Bottom);
						}
					}
				}
				else
				{
					location.X = oyf().tnq().X;
					result.Width = clientArea.Width - (oyf().tnq().X - clientArea.Location.X);
				}
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
			}
			else if (wrappingType == TextWrappingType.Largest)
			{
				// Largest picks the wider side: left 72, item left 200 and width 100 in width 468
				// give leftSpace 128 and rightSpace 240, so text goes right.
				float leftSpace = floatingItem.hjl().Left - left;
				float rightSpace = clientArea.Width - leftSpace - floatingItem.hjl().Width;
				if (leftSpace >= rightSpace)
				{
					location.X = oyf().tnq().X;
					if (location.X > left)
					{
						// One point is kept clear of the item, less any part already used left of
						// tnq().X.
						result.Width = leftSpace - (location.X - left) - 1f;
					}
					else
					{
						result.Width = leftSpace - 1f;
					}
				}
				else if (oyf().tnq().X <= floatingItem.hjl().Right)
				{
					location.X = floatingItem.hjl().Right;
					result.Width = rightSpace;
				}
				else
				{
					location.X = oyf().tnq().X;
					// When text already starts past the item, the space between the item's right
					// and tnq().X is taken off rightSpace.
					result.Width = rightSpace - (oyf().tnq().X - floatingItem.hjl().Right);
				}
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
			}
			else
			{
				result = default(RectangleF);
			}
		}
		// When the result does not start at tnq().X, oyh() has no children, and oye() is
		// BoxMetrics with pcr() set and pcz() positive, X moves right by pcz() while the right
		// edge stays.
		if (!result.IsEmpty && result.X != oyf().tnq().X && oyh().Children().Count == 0 && oye() is BoxMetrics && (oye() as BoxMetrics).pcr() && (oye() as BoxMetrics).pcz() > 0f)
		{
			result = new RectangleF(result.X + (oye() as BoxMetrics).pcz(), result.Y, result.Width - (oye() as BoxMetrics).pcz(), result.Height);
		}
		return result;
	}
}
