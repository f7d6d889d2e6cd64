/*
 * Computes the rectangle that paragraph text may occupy beside one floating shape, starting from a
 * candidate rectangle and the last empty area. Behind, Inline and InFrontOfText shapes, and shapes
 * with empty bounds, yield an empty rectangle. TopAndBottom moves the region below the shape, and
 * the remaining styles branch on the wrap side (Both, Left, Right, Largest) against page or cell
 * edges. A final step shifts a non-empty result right by a paragraph-level offset under several
 * conditions.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
	private RectangleF ComputeWrapRegion(CellLayout floatShape, RectangleF rect, RectangleF lastPosEmpty, Paragraph para, bool isFirst, float setEmpty, float layoutBottom)
	{
		float spacing = 0f;
		if (para != null)
		{
			spacing = (((IHasIdentity)para).Identity() as ParagraphLayoutInfo).paz();
		}
		// A negative spacing from the paragraph layout info is clamped to zero, so it can never
		// pull text into the shape.
		spacing = spacing > 0f ? spacing : 0f;
		PointF location = rect.Location;
		RectangleF result = rect;
		RectangleF b = floatShape.Bounds();
		if (b.IsEmpty
			|| floatShape.Style().hih() == TextWrappingStyle.Behind
			|| floatShape.Style().hih() == TextWrappingStyle.Inline
			|| floatShape.Style().hih() == TextWrappingStyle.InFrontOfText)
		{
			result = default(RectangleF);
		}
		else if (floatShape.Style().hih() == TextWrappingStyle.TopAndBottom)
		{
			location.Y = (float)oxj().__nc6f3ac57944a531490cd3990().ipt() + floatShape.Bounds().Bottom;
			if (oxk().tmv().X > location.X)
			{
				location.X = oxk().tmv().X;
				result.Width = lastPosEmpty.Width - (oxk().tmv().X - lastPosEmpty.X);
			}
			result = new RectangleF(location, new SizeF(result.Width, result.Height - floatShape.Bounds().Height - (float)oxj().__nc6f3ac57944a531490cd3990().ipx()));
		}
		else
		{
			RectangleF contextBounds = (oxc as LayoutContext2).gno();
			float gutter = oxl().eij().lif().GutterAtTop ? 0f : (oxl().eij().lih() as Section).SectPr.agwi();
			bool inCell = para != null && para.IsInCell;
			float leftEdge = oxl().eij().lig().Margins.Left;
			if (gutter > 0f && FloatComparer.cnf(contextBounds.Left - leftEdge, gutter, 0.005f) == 0)
			{
				leftEdge += gutter;
			}
			float indentedLeft = leftEdge + ((para != null) ? para.Format.LeftIndent : 0f);
			SizeF PageSize = oxl().eij().lig().PageSize;
			float rightEdge = PageSize.Width - oxl().eij().lig().Margins.Right;
			if (gutter > 0f && FloatComparer.cnf(rightEdge - contextBounds.Right, gutter, 0.005f) == 0)
			{
				rightEdge -= gutter;
			}
			float indentedRight = lastPosEmpty.Right - ((para != null) ? para.Format.RightIndent : 0f);
			// Inside a table cell the paragraph's own indented bounds replace the page margins.
			if (inCell)
			{
				rightEdge = indentedRight;
				leftEdge = indentedLeft;
			}
			switch (floatShape.Style().hii())
			{
			case TextWrappingType.Both:
				// Shape hugs the left edge and ends before the right edge (1-point tolerance), so
				// text goes to its right, e.g. result.Left 72, shape Right 172, empty width 468,
				// spacing 9 gives X 181 and width 359.
				if (floatShape.Bounds().X <= leftEdge && location.X <= oxk().tmv().X && FloatComparer.cnf(floatShape.Bounds().Right, rightEdge, 1f) <= 0)
				{
					location.X = floatShape.Bounds().Right + spacing;
					float width = floatShape.Bounds().Right - result.Left;
					result.Width = lastPosEmpty.Width - width - spacing;
					if (result.Width > 0f)
					{
						result = new RectangleF(location, new SizeF(result.Width, result.Height));
					}
					else
					{
						// No room remains to the right, so the shape blocks the whole line.
						result = default(RectangleF);
					}
				}
				else if (floatShape.Bounds().Right >= rightEdge
					&& (location.X > floatShape.Bounds().X || (location.X <= leftEdge && floatShape.Bounds().X <= leftEdge)))
				{
					// A shape spanning the full width pushes the region below it when it starts at
					// the left edge, or when it is a table and text already lies past its left.
					if (floatShape.Bounds().X <= leftEdge || (location.X > floatShape.Bounds().X && floatShape.Owner() is Table))
					{
						location.Y = floatShape.Bounds().Bottom;
						float height = result.Height - (floatShape.Bounds().Bottom - result.Y);
						result = new RectangleF(location, new SizeF(result.Width, height));
					}
					else if (isFirst && !inCell && floatShape.Bounds().X > leftEdge)
					{
						// The first line outside a cell drops 12 points below the empty area's
						// top, capped at layoutBottom, and is widened back to the indented left
						// edge.
						location.Y = Math.Min(layoutBottom, lastPosEmpty.Y + 12f);
						location.X = indentedLeft;
						float width = result.Width + (result.X - indentedLeft);
						float height = result.Height + (result.Y - location.Y);
						result = new RectangleF(location, new SizeF(width, height));
					}
					else
					{
						result.Width = result.Width - (floatShape.Bounds().Right - location.X);
						location.X = floatShape.Bounds().Right;
						result = new RectangleF(location, new SizeF(result.Width, result.Height));
					}
					// Split shapes with Through or Tight styles report their bottom to owx before
					// the region is returned.
					if (floatShape.IsSplit() && (floatShape.Style().hih() == TextWrappingStyle.Through || floatShape.Style().hih() == TextWrappingStyle.Tight))
					{
						owx.isr(floatShape.Bounds().Bottom);
					}
				}
				else if (isFirst && !inCell && floatShape.Bounds().Right > rightEdge && floatShape.Owner() is TextBox)
				{
					location.Y = Math.Min(layoutBottom, location.Y + 12f);
					location.X = indentedLeft;
					float width = result.Width + (result.X - indentedLeft);
					float height = result.Height + (result.Y - location.Y);
					result = new RectangleF(location, new SizeF(width, height));
				}
				else
				{
					// Text wraps to the shape's right only when the current X lies inside the
					// shape's span and the shape ends before the right edge.
					bool wrapsRight = false;
					if (location.X > floatShape.Bounds().X && location.X < floatShape.Bounds().Right && floatShape.Bounds().Right < rightEdge)
					{
						DocumentBase fieldOwner = FindFieldRange() as DocumentBase;
						TextRange previousText = (fieldOwner != null) ? fieldOwner.PreviousSibling as TextRange : null;
						// When the preceding text range is exactly one character and contains the
						// string from BookmarkStart.b, right-wrapping is suppressed.
						bool isSingleMark = previousText != null && previousText.Text.Contains(BookmarkStart.b("", 10)) && previousText.Text.Length == 1;
						wrapsRight = !isSingleMark;
					}
					if (wrapsRight)
					{
						location.X = floatShape.Bounds().Right + spacing;
						result.Width = indentedRight - floatShape.Bounds().Right - spacing;
						result = new RectangleF(location, result.Size);
					}
					else if (floatShape.IsLocked() && floatShape.Owner() is Paragraph)
					{
						Paragraph framePara = floatShape.Owner() as Paragraph;
						// A framed paragraph is treated as adjacent when its X is within 74 points
						// plus its left border space and line width of the empty area, e.g. 74 + 4
						// + 0.5 = 78.5.
						float frameLimit = 74f;
						frameLimit += framePara.Format.Borders.Left.Space + framePara.Format.Borders.Left.LineWidth;
						if (floatShape.Bounds().X - lastPosEmpty.X < frameLimit)
						{
							float remaining = (lastPosEmpty.Width > floatShape.Bounds().Right) ? lastPosEmpty.Width - floatShape.Bounds().Right : 0f;
							RectangleF nextArea = new RectangleF(floatShape.Bounds().Right, location.Y, remaining, setEmpty);
							// A second shape is looked up in the area right of this one, with
							// height setEmpty, to decide whether text fits between both shapes.
							CellLayout nextShape = oxl().eij().lhj(nextArea, oya);
							if (!nextShape.Bounds().IsEmpty)
							{
								RectangleF nextRegion = GetParagraphBounds(nextShape, rect, nextArea, para, isFirst, setEmpty);
								if (nextRegion.IsEmpty)
								{
									location.X = floatShape.Bounds().Right + spacing;
									result.Width = lastPosEmpty.Right - floatShape.Bounds().Right - spacing;
									result = new RectangleF(location, result.Size);
								}
								else if (nextShape.Bounds().Bottom - floatShape.Bounds().Bottom > 1f)
								{
									location.Y = floatShape.Bounds().Bottom;
									result = new RectangleF(location, result.Size);
								}
								else if (nextRegion.Right > lastPosEmpty.Right)
								{
									// A region overrunning the empty area is clipped to its right
									// edge.
									result = new RectangleF(nextRegion.Location, new SizeF(lastPosEmpty.Right - nextRegion.Left, nextRegion.Height));
								}
								else
								{
									result = nextRegion;
								}
							}
							else if (lastPosEmpty.Right < floatShape.Bounds().Right)
							{
								if (location.X != lastPosEmpty.X)
								{
									// The frame's horizontal distance is divided by 20 before
									// being added, e.g. 180 gives a 9-point offset.
									location.X = lastPosEmpty.X + framePara.Format.FrameHorizontalDistanceFromText / 20f;
								}
								location.X += spacing;
								location.Y = floatShape.Bounds().Bottom;
								result = new RectangleF(location, result.Size);
							}
							else
							{
								location.X = floatShape.Bounds().Right + spacing;
								result.Width = lastPosEmpty.Right - floatShape.Bounds().Right - spacing;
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
				break;
			case TextWrappingType.Left:
				location.X = oxk().tmv().X;
				// Right minus Width is the shape's Left, so the width is the gap from the start X
				// to the shape, e.g. Left 200 and X 72 give 128.
				result.Width = floatShape.Bounds().Right - floatShape.Bounds().Width - location.X;
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
				break;
			case TextWrappingType.Right:
				if (oxk().tmv().X <= floatShape.Bounds().Right)
				{
					// Width left after the shape, e.g. empty area at X 72 with width 468 and shape
					// Right 200 gives 340; zero or less moves text below the shape.
					float available = lastPosEmpty.Width - (floatShape.Bounds().Right - lastPosEmpty.Location.X);
					if (available > 0f)
					{
						location.X = floatShape.Bounds().Right;
						result.Width = available;
					}
					else
					{
						location.X = oxk().tmv().X;
						location.Y = floatShape.Bounds().Bottom;
						result.Width = lastPosEmpty.Width - (oxk().tmv().X - lastPosEmpty.Location.X);
						if (floatShape.IsSplit() && (floatShape.Style().hih() == TextWrappingStyle.Through || floatShape.Style().hih() == TextWrappingStyle.Tight))
						{
							owx.isr(floatShape.Bounds().Bottom);
						}
					}
				}
				else
				{
					location.X = oxk().tmv().X;
					result.Width = lastPosEmpty.Width - (oxk().tmv().X - lastPosEmpty.Location.X);
				}
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
				break;
			case TextWrappingType.Largest:
			{
				// Compares the space on each side of the shape, e.g. leftEdge 72, shape Left 200
				// and Width 100, empty width 468 give left 128 and right 240, so text goes right.
				float leftSpace = floatShape.Bounds().Left - leftEdge;
				float rightSpace = lastPosEmpty.Width - leftSpace - floatShape.Bounds().Width;
				if (leftSpace >= rightSpace)
				{
					location.X = oxk().tmv().X;
					if (location.X > leftEdge)
					{
						// The extra 1 point keeps left-side text from touching the shape.
						result.Width = leftSpace - (location.X - leftEdge) - 1f;
					}
					else
					{
						result.Width = leftSpace - 1f;
					}
				}
				else if (oxk().tmv().X <= floatShape.Bounds().Right)
				{
					location.X = floatShape.Bounds().Right;
					result.Width = rightSpace;
				}
				else
				{
					location.X = oxk().tmv().X;
					// When the start X is already past the shape, the right space is reduced by
					// that overshoot.
					result.Width = rightSpace - (oxk().tmv().X - floatShape.Bounds().Right);
				}
				result = new RectangleF(location, new SizeF(result.Width, result.Height));
				break;
			}
			default:
				result = default(RectangleF);
				break;
			}
		}
		// A non-empty region that does not start at oxk().tmv().X is shifted right by pce(), and
		// narrowed by the same amount, only when oxm().iub() is empty and pbw() holds.
		if (!result.IsEmpty && result.X != oxk().tmv().X && oxm().iub().Count == 0 && oxj() is ParagraphLayoutInfo && (oxj() as ParagraphLayoutInfo).pbw() && (oxj() as ParagraphLayoutInfo).pce() > 0f)
		{
			result = new RectangleF(result.X + (oxj() as ParagraphLayoutInfo).pce(), result.Y, result.Width - (oxj() as ParagraphLayoutInfo).pce(), result.Height);
		}
		return result;
	}
}
