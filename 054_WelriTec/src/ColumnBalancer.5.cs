/*
 * Computes the rectangle a line of text may use when a floating item overlaps it, chosen by the
 * item's wrapping style and then its wrapping type. One method takes the line bounds, client
 * bounds, paragraph and a move-down flag, and returns either a moved and resized copy of the line
 * bounds or an empty rectangle. It reads shared layout state through inherited accessors (layout
 * area, current formatter, line info, layouter). In some wrap cases it also records the item's
 * bottom through GeometryHelper.SetBottom. A last step moves the result right by the formatter's
 * positive indent when the line has no items yet.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ColumnBalancer : LayoutBase2
{
    /// <summary>
    /// maxY caps how far the Both case may move the line down, and lineHeight only sets the height
    /// of the frame look-ahead strip; an empty rectangle is returned for every case that yields no
    /// area.
    /// </summary>
    private RectangleF ComputeWrapRectangle(FloatingItem floatingItem, RectangleF lineBounds, RectangleF clientBounds, Paragraph paragraph, bool canMoveDown, float lineHeight, float maxY)
    {
        // The paragraph's horizontal distance is the gap kept between the item's right edge and
        // the text; a null paragraph or a negative value gives 0.
        float distance = 0f;
        if (paragraph != null)
        {
            distance = ((BaseDocumentFormatter)((LayoutItem2)paragraph).GetLayoutInfo()).GetHorizontalDistance();
        }
        distance = distance > 0f ? distance : 0f;
        PointF location = lineBounds.Location;
        RectangleF result = lineBounds;
        RectangleF itemBounds = floatingItem.GetBounds();

        // An item with empty bounds occupies no space, so the result is empty before any style is
        // checked.
        if (itemBounds.IsEmpty)
        {
            result = default(RectangleF);
        }
        else
        {
            TextWrappingStyle wrappingStyle = floatingItem.GetWrapFormat().GetTextWrappingStyle();
            // These three styles return an empty rectangle instead of a narrowed line.
            if (wrappingStyle == TextWrappingStyle.Behind
                || wrappingStyle == TextWrappingStyle.Inline
                || wrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                result = default(RectangleF);
            }
            else if (wrappingStyle == TextWrappingStyle.TopAndBottom)
            {
                location.Y = (float)GetCurrentFormatter().GetFormat().GetDistanceBelow() + floatingItem.GetBounds().Bottom;
                // If the layout area's client left lies right of the line start, X snaps to it,
                // and the width loses the offset between the two client lefts.
                if (GetLayoutArea().GetClientBounds().X > location.X)
                {
                    location.X = GetLayoutArea().GetClientBounds().X;
                    result.Width = clientBounds.Width - (GetLayoutArea().GetClientBounds().X - clientBounds.X);
                }
                result = new RectangleF(location, new SizeF(result.Width, result.Height - floatingItem.GetBounds().Height - (float)GetCurrentFormatter().GetFormat().GetDistanceAbove()));
            }
            else
            {
                // Body text is bounded by the page margins, but inside a table cell the indented
                // client edges are used instead, so the left and right tests below compare against
                // the cell.
                bool isCelllayout = paragraph != null && paragraph.IsInCell;
                float left = GetLayouter().GetPageLayout().GetPageSetup().Margins.Left;
                float indentedLeft = left + (paragraph != null ? paragraph.Format.LeftIndent : 0f);
                float right = GetLayouter().GetPageLayout().GetPageSetup().PageSize.Width - GetLayouter().GetPageLayout().GetPageSetup().Margins.Right;
                float indentedRight = clientBounds.Right - (paragraph != null ? paragraph.Format.RightIndent : 0f);
                if (isCelllayout)
                {
                    right = indentedRight;
                    left = indentedLeft;
                }

                TextWrappingType textWrappingType = floatingItem.GetWrapFormat().GetTextWrappingType();
                switch (textWrappingType)
                {
                    // First case: the item hugs the left edge and its right stays within the right
                    // bound, with a tolerance of 1, so text runs to its right.
                    case TextWrappingType.Both:
                        RectangleF dleft = floatingItem.GetBounds();
                        if (dleft.X <= left && location.X <= GetLayoutArea().GetClientBounds().X
                            && FloatComparer.Compare(floatingItem.GetBounds().Right, right, 1f) <= 0)
                        {
                            // For example, with client width 400, item right 150, result.Left 72
                            // and distance 9, X becomes 159 and the width 400 − 78 − 9 = 313; a
                            // width of zero or less gives an empty result.
                            location.X = floatingItem.GetBounds().Right + distance;
                            result.Width = clientBounds.Width - (floatingItem.GetBounds().Right - result.Left) - distance;
                            if (result.Width > 0f)
                            {
                                result = new RectangleF(location, new SizeF(result.Width, result.Height));
                            }
                            else
                            {
                                result = default(RectangleF);
                            }
                            break;
                        }

                        // Reached when the item extends to or past the right bound and the line
                        // starts right of the item's left, or the line and the item both sit at or
                        // left of the left bound.
                        if (floatingItem.GetBounds().Right >= right
                            && (location.X > floatingItem.GetBounds().X
                                || (location.X <= floatingItem.GetBounds().X && location.X <= left && floatingItem.GetBounds().X <= left)))
                        {
                            // A full-width item at the left, or a table spanning to the right
                            // bound, pushes the line below the item; the height shrinks by how far
                            // the item's bottom lies below the line top.
                            if ((floatingItem.GetBounds().X <= left
                                    && (location.X <= floatingItem.GetBounds().X || floatingItem.GetBounds().Right >= right))
                                || (location.X > floatingItem.GetBounds().X
                                    && floatingItem.GetBounds().Right >= right
                                    && floatingItem.GetEntity() is Table))
                            {
                                location.Y = floatingItem.GetBounds().Bottom;
                                result = new RectangleF(location, new SizeF(result.Width, result.Height - (floatingItem.GetBounds().Bottom - result.Y)));
                            }
                            else if (canMoveDown && !isCelllayout
                                && floatingItem.GetBounds().Right >= right
                                && floatingItem.GetBounds().X > left)
                            {
                                // Moving down sets Y to the client top plus 12, capped by maxY,
                                // and restarts at indentedLeft; the width grows by the old X minus
                                // indentedLeft, and the height changes by old Y minus new Y, so a
                                // move down shortens it.
                                location.Y = Math.Min(maxY, clientBounds.Y + 12f);
                                location.X = indentedLeft;
                                result = new RectangleF(location, new SizeF(result.Width + (result.X - indentedLeft), result.Height + (result.Y - location.Y)));
                            }
                            else
                            {
                                // Otherwise the line starts at the item's right edge, losing the
                                // overlap from its width.
                                result.Width = result.Width - (floatingItem.GetBounds().Right - location.X);
                                location.X = floatingItem.GetBounds().Right;
                                result = new RectangleF(location, new SizeF(result.Width, result.Height));
                            }

                            // Only with wrapping enabled and a Through or Tight style is the
                            // item's bottom recorded through GeometryHelper.
                            if (floatingItem.IsWrapEnabled()
                                && (wrappingStyle == TextWrappingStyle.Through || wrappingStyle == TextWrappingStyle.Tight))
                            {
                                GeometryHelper.SetBottom(floatingItem.GetBounds().Bottom);
                            }
                        }
                        else if (canMoveDown && !isCelllayout
                            && floatingItem.GetBounds().Right > right
                            && floatingItem.GetEntity() is TextBox)
                        {
                            location.Y = Math.Min(maxY, location.Y + 12f);
                            location.X = indentedLeft;
                            result = new RectangleF(location, new SizeF(result.Width + (result.X - indentedLeft), result.Height + (result.Y - location.Y)));
                        }
                        else if (location.X > floatingItem.GetBounds().X
                            && location.X < floatingItem.GetBounds().Right
                            && floatingItem.GetBounds().Right < right
                            && !(GetDocumentObject() is DocumentBase
                                && (GetDocumentObject() as DocumentBase).PreviousSibling is TextRange
                                && ((GetDocumentObject() as DocumentBase).PreviousSibling as TextRange).Text.Contains(BookmarkStart.GetString("", 0))
                                && ((GetDocumentObject() as DocumentBase).PreviousSibling as TextRange).Text.Length == 1))
                        {
                            location.X = floatingItem.GetBounds().Right + distance;
                            result.Width = indentedRight - floatingItem.GetBounds().Right - distance;
                            result = new RectangleF(location, result.Size);
                        }
                        else if (!floatingItem.IsFrame() || !(floatingItem.GetEntity() is Paragraph))
                        {
                            result = default(RectangleF);
                        }
                        else
                        {
                            Paragraph frameParagraph = floatingItem.GetEntity() as Paragraph;
                            // The threshold is 74 plus the frame paragraph's left border space and
                            // line width; a frame whose left lies at least that far from the
                            // client left gives an empty result.
                            float minimumGap = 74f;
                            minimumGap += frameParagraph.Format.Borders.Left.Space + frameParagraph.Format.Borders.Left.LineWidth;
                            if (!(floatingItem.GetBounds().X - clientBounds.X < minimumGap))
                            {
                                result = default(RectangleF);
                                break;
                            }

                            // A strip one line tall, starting at the frame's right edge, is probed
                            // for another floating item; its width is the client width minus the
                            // frame's right, or 0 if that would not be positive.
                            RectangleF remaining = new RectangleF(
                                floatingItem.GetBounds().Right,
                                location.Y,
                                clientBounds.Width > floatingItem.GetBounds().Right ? clientBounds.Width - floatingItem.GetBounds().Right : 0f,
                                lineHeight);
                            FloatingItem nextItem = GetLayouter().GetPageLayout().FindIntersectingItem(remaining, LayoutObject);
                            // With no second item found, a frame overhanging the client right
                            // sends the line below it, offset by FrameHorizontalDistanceFromText
                            // divided by 20 unless the line already starts at the client left;
                            // otherwise text goes beside the frame.
                            if (nextItem.GetBounds().IsEmpty)
                            {
                                if (clientBounds.Right < floatingItem.GetBounds().Right)
                                {
                                    if (location.X != clientBounds.X)
                                    {
                                        location.X = clientBounds.X + frameParagraph.Format.FrameHorizontalDistanceFromText / 20f;
                                    }
                                    location.X += distance;
                                    location.Y = floatingItem.GetBounds().Bottom;
                                }
                                else
                                {
                                    location.X = floatingItem.GetBounds().Right + distance;
                                    result.Width = clientBounds.Right - floatingItem.GetBounds().Right - distance;
                                }
                                result = new RectangleF(location, result.Size);
                            }
                            else
                            {
                                // A second item found in the strip is run back through
                                // MeasureParagraph with the strip as the client bounds, and the
                                // outcome decides the placement below.
                                RectangleF measured = MeasureParagraph(nextItem, lineBounds, remaining, paragraph, canMoveDown, lineHeight);
                                if (measured.IsEmpty)
                                {
                                    location.X = floatingItem.GetBounds().Right + distance;
                                    result.Width = clientBounds.Right - floatingItem.GetBounds().Right - distance;
                                    result = new RectangleF(location, result.Size);
                                }
                                else if (nextItem.GetBounds().Bottom - floatingItem.GetBounds().Bottom > 1f)
                                {
                                    location.Y = floatingItem.GetBounds().Bottom;
                                    result = new RectangleF(location, result.Size);
                                }
                                else if (measured.Right > clientBounds.Right)
                                {
                                    result = new RectangleF(measured.Location, new SizeF(clientBounds.Right - measured.Left, measured.Height));
                                }
                                else
                                {
                                    result = measured;
                                }
                            }
                        }
                        break;
                    case TextWrappingType.Left:
                        location.X = GetLayoutArea().GetClientBounds().X;
                        // The width equals the item's left minus X. For example, with item left
                        // 300 and client X 72, the text width is 228.
                        result.Width = floatingItem.GetBounds().Right - floatingItem.GetBounds().Width - location.X;
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;
                    case TextWrappingType.Right:
                        if (GetLayoutArea().GetClientBounds().X <= floatingItem.GetBounds().Right)
                        {
                            // The space to the item's right within the client bounds: with width
                            // 400, client X 72 and item right 250 it is 222. Zero or less means no
                            // room beside the item, so the line moves below it at the layout-area
                            // left.
                            float availableWidth = clientBounds.Width - (floatingItem.GetBounds().Right - clientBounds.Location.X);
                            if (availableWidth > 0f)
                            {
                                location.X = floatingItem.GetBounds().Right;
                                result.Width = availableWidth;
                            }
                            else
                            {
                                location.X = GetLayoutArea().GetClientBounds().X;
                                location.Y = floatingItem.GetBounds().Bottom;
                                result.Width = clientBounds.Width - (GetLayoutArea().GetClientBounds().X - clientBounds.Location.X);
                                if (floatingItem.IsWrapEnabled()
                                    && (wrappingStyle == TextWrappingStyle.Through || wrappingStyle == TextWrappingStyle.Tight))
                                {
                                    GeometryHelper.SetBottom(floatingItem.GetBounds().Bottom);
                                }
                            }
                        }
                        else
                        {
                            // An item ending left of the layout-area start does not narrow the
                            // line; only the offset between the client lefts is removed.
                            location.X = GetLayoutArea().GetClientBounds().X;
                            result.Width = clientBounds.Width - (GetLayoutArea().GetClientBounds().X - clientBounds.Location.X);
                        }
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;
                    case TextWrappingType.Largest:
                        // bl is the room left of the item and bmp the room to its right. For
                        // example, with left 72, item spanning 200 to 300 and client width 450, bl
                        // is 128 and bmp is 450 − 128 − 100 = 222, so the right side wins.
                        float bl = floatingItem.GetBounds().Left - left;
                        float bmp = clientBounds.Width - bl - floatingItem.GetBounds().Width;
                        // On a tie the left side is chosen; its width is cut by 1 and by any
                        // offset of the layout-area start past the left bound.
                        if (bl >= bmp)
                        {
                            location.X = GetLayoutArea().GetClientBounds().X;
                            if (location.X > left)
                            {
                                result.Width = bl - (location.X - left) - 1f;
                            }
                            else
                            {
                                result.Width = bl - 1f;
                            }
                        }
                        else if (GetLayoutArea().GetClientBounds().X <= floatingItem.GetBounds().Right)
                        {
                            location.X = floatingItem.GetBounds().Right;
                            result.Width = bmp;
                        }
                        else
                        {
                            location.X = GetLayoutArea().GetClientBounds().X;
                            // When the layout area starts right of the item, the right-side width
                            // loses that offset.
                            result.Width = bmp - (GetLayoutArea().GetClientBounds().X - floatingItem.GetBounds().Right);
                        }
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;
                    default:
                        result = default(RectangleF);
                        break;
                }
            }
        }

        // The indent applies only to a non-empty result that does not start at the layout-area
        // left, while the line has no items and the current formatter reports a positive indent; X
        // moves right and the width shrinks by that indent.
        if (!result.IsEmpty
            && result.X != GetLayoutArea().GetClientBounds().X
            && GetLineInfo().GetItems().Count == 0
            && GetCurrentFormatter() is BaseDocumentFormatter
            && ((BaseDocumentFormatter)GetCurrentFormatter()).HasIndent()
            && ((BaseDocumentFormatter)GetCurrentFormatter()).GetIndent() > 0f)
        {
            result = new RectangleF(result.X + ((BaseDocumentFormatter)GetCurrentFormatter()).GetIndent(), result.Y, result.Width - ((BaseDocumentFormatter)GetCurrentFormatter()).GetIndent(), result.Height);
        }
        return result;
    }
}
