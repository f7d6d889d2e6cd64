/*
 * Render draws one layout node by calling Render on each of its child layouters in order, so
 * nested layouters are drawn recursively from the top down. For each child it decides whether to
 * draw it as is, rotated about its centre, or clipped to a computed rectangle, based on whether
 * the child is a table, a framed table row, a cell inside a cell, a framed paragraph or a
 * paragraph with exact line spacing. Every transform or clip is applied in one of two ways:
 * through the save, set and restore calls on context.ᜍ() when context.byc() is true, or otherwise
 * through a GDI+ Graphics obtained from context.ᜐ(). Each change is undone right after the child
 * is drawn, so later siblings never inherit it. The child loop is bracketed by
 * ParentCell.ᜀ(context, this) before it and ParentCell.ᜁ(context, this) after it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;

internal partial class ContentLayouter : IDisposable
{
    public void Render(spr᪽ context)
    {
        // When ᜌ() is true nothing is drawn and every branch returns early. The only possible
        // effect is that dna records the current clip bounds, and that happens only for an inline
        // text box while context.byc() is false.
        if (ᜌ())
        {
            Table textBoxTable = ParentCell as Table;
            if (textBoxTable == null || !textBoxTable.IsTextBox)
                return;
            WelriTec.Fields.TextBox textBox = textBoxTable.TextBox as WelriTec.Fields.TextBox;
            if (textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != TextWrappingStyle.Inline)
                return;
            if (!context.byc())
                dna = new Nullable<RectangleF>(context.ᜐ().ClipBounds);
            return;
        }

        ParentCell.ᜀ(context, this);
        // For a Section parent whose dpe() equals this value, context.ᜍ(this) runs before any
        // child is drawn.
        if (ParentCell is Section && dpe() == BookmarkStart.b("", 15))
            context.ᜍ(this);

        // The count is read once before the loop, and null entries are skipped rather than ending
        // the loop.
        int count = ᜈ().Count;
        for (int index = 0; index < count; index++)
        {
            ContentLayouter node = ᜈ().ᜀ(index);
            if (node == null)
                continue;

            // This applies only to the first child of a sprẉ parent, when that child is a table
            // whose first row starts with a TableCell. Each TableCell in that first row then gets
            // ᜆ(true) before the table is drawn.
            if (ParentCell is sprẉ && index == 0 && node.dpj() is Table
                && node.ᜈ().Count > 0
                && node.ᜈ().ᜀ(0).dpj() is TableRow
                && node.ᜈ().ᜀ(0).ᜈ().Count > 0
                && node.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpj() is TableCell)
            {
                foreach (ContentLayouter cell in node.ᜈ().ᜀ(0).ᜈ())
                {
                    if (cell.dpj() is TableCell)
                        cell.ᜆ(true);
                }
            }

            if (node.dpj() is Table)
            {
                Table table = node.dpj() as Table;
                // Rotation is used only when it is non-zero and TextboxRotateText is set. In every
                // other case the table is drawn directly.
                float angle = 0.0f;
                if (table.TextBoxFormat != null && table.TextBoxFormat.Rotation != 0f && table.TextBoxFormat.TextboxRotateText)
                    angle = table.TextBoxFormat.Rotation;
                if (angle == 0f)
                {
                    node.Render(context);
                    continue;
                }

                GraphicsState state = null;
                RectangleF rf = node.dpg();
                if (context.byc())
                {
                    context.ᜍ().ᜀ();
                    AffineMatrix matrix = new AffineMatrix();
                    // Translating to the centre, rotating, then translating back turns the box in
                    // place. For example, rf = (10, 20, 100, 40) has its centre at (60, 40), so
                    // the steps are translate (60, 40), rotate, then translate (-60, -40).
                    matrix.ᜀ(rf.X + rf.Width / 2f, rf.Y + rf.Height / 2f);
                    matrix.ᜀ(angle);
                    matrix.ᜀ(-(rf.X + rf.Width / 2f), -(rf.Y + rf.Height / 2f));
                    ((GraphicsTransformSource)context.ᜍ().ᜅ()).__n844e20388dd97f9e974f1348().ᜏ().ᜀ(matrix.ᜐ(), matrix.__ndaa8f60f065c43639695d66b(), matrix.__n6235e2d6b703075f237d6e78(), matrix.ᜌ(), matrix.ᜊ(), matrix.ᜍ());
                }
                else
                {
                    // The saved state is restored right after drawing so the rotation does not
                    // carry over to later siblings. On the byc() path, the ᜀ() call above is
                    // paired with ᜃ() below in the same way.
                    state = context.ᜐ().Save();
                    context.ᜐ().TranslateTransform(rf.X + rf.Width / 2f, rf.Y + rf.Height / 2f);
                    context.ᜐ().RotateTransform(angle);
                    context.ᜐ().TranslateTransform(-(rf.X + rf.Width / 2f), -(rf.Y + rf.Height / 2f));
                }
                node.Render(context);
                if (context.byc())
                    context.ᜍ().ᜃ();
                else
                    context.ᜐ().Restore(state);
                continue;
            }

            // Rows of a framed table are clipped only when their rectangle had to be changed, and
            // only when this node's own bounds are not empty.
            if (node.dpj() is TableRow && (node.dpj() as TableRow).OwnerTable.IsFrame && !dpg().IsEmpty)
            {
                RectangleF bTableLayoutRect = node.dpg();
                Table tbl = (node.dpj() as TableRow).OwnerTable;
                bool adjusted = false;
                // An Exact frame height that is smaller than the laid-out height caps the height.
                // For example, FrameHeightEx 50 against a rectangle height of 80 gives 50.
                if (tbl.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && tbl.FrameFormat.FrameHeightEx < bTableLayoutRect.Height)
                {
                    bTableLayoutRect.Height = tbl.FrameFormat.FrameHeightEx;
                    adjusted = true;
                }
                // A rectangle starting at or past the table's right or bottom edge is moved back
                // to the table's X or Y.
                if (bTableLayoutRect.X >= tbl.TableBounds.Right)
                {
                    adjusted = true;
                    bTableLayoutRect.X = tbl.TableBounds.X;
                }
                if (bTableLayoutRect.Y >= tbl.TableBounds.Bottom)
                {
                    adjusted = true;
                    bTableLayoutRect.Y = tbl.TableBounds.Y;
                }
                if (!adjusted)
                {
                    node.Render(context);
                    continue;
                }

                // The rectangle is moved by ᜅ() and ᜆ() of ParentCell.ᜁ().ᜠ(), and its width and
                // height are reduced by ᜇ() and ᜃ().
                bTableLayoutRect = new RectangleF(
                    (float)(bTableLayoutRect.X + ParentCell.ᜁ().ᜠ().ᜅ()),
                    (float)(bTableLayoutRect.Y + ParentCell.ᜁ().ᜠ().ᜆ()),
                    (float)(bTableLayoutRect.Width - ParentCell.ᜁ().ᜠ().ᜇ()),
                    (float)(bTableLayoutRect.Height - ParentCell.ᜁ().ᜠ().ᜃ()));
                // Both paths follow the same pattern: open a saved state, intersect the clip with
                // the rectangle, draw, then reset and restore so siblings see the earlier clip
                // again.
                if (context.byc())
                {
                    context.ᜍ().ᜀ();
                    context.ᜍ().ᜀ(bTableLayoutRect);
                    node.Render(context);
                    context.ᜍ().ᜄ();
                    context.ᜍ().ᜃ();
                }
                else
                {
                    GraphicsState state = context.ᜐ().Save();
                    context.ᜐ().SetClip(bTableLayoutRect, CombineMode.Intersect);
                    node.Render(context);
                    context.ᜐ().ResetClip();
                    context.ᜐ().Restore(state);
                }
                continue;
            }

            // This covers a cell nested in a cell. It is skipped for content-control tables, when
            // the row is missing, and when this node's bounds are empty.
            if (ParentCell is TableCell && node.dpj() is TableCell
                && (ParentCell as TableCell).OwnerRow != null
                && !dpg().IsEmpty
                && !(ParentCell as TableCell).OwnerRow.OwnerTable.IsSDTTable)
            {
                TableRow row = (ParentCell as TableCell).OwnerRow;
                RectangleF cellbounds = dpg();
                // An Exactly row clips the cell to the absolute row height. For example, a cell
                // height of 30 with Height -20 gives 20. A zero height, or a cell that starts a
                // vertical merge, keeps its full height.
                if (row.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(row.Height);
                    if (cellbounds.Height > rowHeight && rowHeight != 0f
                        && (node.dpj() as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        cellbounds = new RectangleF(cellbounds.X, cellbounds.Y, cellbounds.Width, rowHeight);
                    }
                }
                // When t.ᜀ ranks node.ᜂ() below cellbounds.X (given 0.005), the left edge moves
                // out to node.ᜂ() while the right edge stays where it was. For example, X 12 and
                // left 10 give a shift of 2, so X becomes 10 and the width grows by 2.
                if (node.dpg().IsEmpty && row.OwnerTable.IsTextBox)
                {
                    float textBoxLeft = node.ᜂ();
                    if (t.ᜀ(textBoxLeft, cellbounds.X, 0.005f) < 0)
                    {
                        float shift = cellbounds.X - textBoxLeft;
                        cellbounds.X = textBoxLeft;
                        cellbounds.Width += shift;
                    }
                }
                // For text-box tables the width and height shrink by ᜇ() and ᜃ(), but only if both
                // stay positive after subtracting the full pairs. The left and top edges are not
                // moved here.
                if (row.OwnerTable.TextBoxFormat != null && ParentCell.ᜁ().ᜠ() != null
                    && cellbounds.Width - (ParentCell.ᜁ().ᜠ().ᜇ() + ParentCell.ᜁ().ᜠ().ᜅ()) > 0d
                    && cellbounds.Height - (ParentCell.ᜁ().ᜠ().ᜆ() + ParentCell.ᜁ().ᜠ().ᜃ()) > 0d)
                {
                    cellbounds = new RectangleF(cellbounds.X, cellbounds.Y,
                        (float)(cellbounds.Width - ParentCell.ᜁ().ᜠ().ᜇ()),
                        (float)(cellbounds.Height - ParentCell.ᜁ().ᜠ().ᜃ()));
                }
                if (context.byc())
                {
                    context.ᜍ().ᜀ();
                    context.ᜍ().ᜀ(cellbounds);
                    node.Render(context);
                    ParentCell.ᜁ(context, this);
                    context.ᜍ().ᜄ();
                    context.ᜍ().ᜃ();
                }
                else
                {
                    GraphicsState state = context.ᜐ().Save();
                    context.ᜐ().SetClip(cellbounds, CombineMode.Intersect);
                    node.Render(context);
                    context.ᜐ().ResetClip();
                    context.ᜐ().Restore(state);
                }
                continue;
            }

            // A child counts as a frame when its first item is not a Paragraph, and its own
            // paragraph, or the paragraph a sprẉ holds through ᜁ(), is framed and is not inside a
            // cell.
            bool isFrame = false;
            if (node.ᜈ().Count > 0 && !(node.ᜈ().ᜀ(0).dpj() is Paragraph))
            {
                Paragraph framePara = node.dpj() as Paragraph;
                Paragraph shapePara = node.dpj() is sprẉ ? (node.dpj() as sprẉ).ᜁ() as Paragraph : null;
                isFrame = (framePara != null && framePara.Format.IsFrame && !framePara.IsInCell)
                    || (shapePara != null && shapePara.Format.IsFrame && !shapePara.IsInCell);
            }
            if (isFrame)
            {
                node.ClampWidth();
                // When node.ᜃ() exists, the width is the larger of that width and the node's own
                // width, while the height stays the node's.
                RectangleF frameBounds = node.ᜃ() != null
                    ? new RectangleF(node.dpg().Location, new SizeF(Math.Max(node.ᜃ().dpg().Width, node.dpg().Width), node.dpg().Height))
                    : node.dpg();
                frameBounds = new RectangleF(
                    (float)(frameBounds.X + ParentCell.ᜁ().ᜠ().ᜅ()),
                    frameBounds.Y,
                    (float)(frameBounds.Width - ParentCell.ᜁ().ᜠ().ᜇ()),
                    frameBounds.Height);
                // The top offset ᜆ() is added only when node.ᜤ() is true, and the height is
                // reduced by ᜃ() only when node.dpc() is true.
                if (node.ᜤ())
                    frameBounds = new RectangleF(frameBounds.X, (float)(frameBounds.Y + ParentCell.ᜁ().ᜠ().ᜆ()), frameBounds.Width, frameBounds.Height);
                if (node.dpc())
                    frameBounds = new RectangleF(frameBounds.X, frameBounds.Y, frameBounds.Width, (float)(frameBounds.Height - ParentCell.ᜁ().ᜠ().ᜃ()));
                if (context.byc())
                {
                    context.ᜍ().ᜀ();
                    context.ᜍ().ᜀ(frameBounds);
                    node.Render(context);
                    context.ᜍ().ᜄ();
                    context.ᜍ().ᜃ();
                }
                else
                {
                    GraphicsState state = context.ᜐ().Save();
                    context.ᜐ().SetClip(frameBounds, CombineMode.Intersect);
                    node.Render(context);
                    context.ᜐ().ResetClip();
                    context.ᜐ().Restore(state);
                }
                continue;
            }

            // Clipping to a computed line box applies only to a paragraph, or to a sprẉ holding a
            // paragraph, whose first item is not of the same kind and whose spacing rule is
            // Exactly. All other children are drawn directly.
            bool exactSpacing = false;
            if (node.ᜈ().Count > 0)
            {
                bool isParagraph = node.dpj() is Paragraph && !(node.ᜈ().ᜀ(0).dpj() is Paragraph);
                bool isShapeParagraph = node.dpj() is sprẉ && (node.dpj() as sprẉ).ᜁ() is Paragraph
                    && !(node.ᜈ().ᜀ(0).dpj() is sprẉ);
                exactSpacing = (isParagraph || isShapeParagraph)
                    && (node.dpj().ᜁ() as LineSpacingFormat).ᝌ() == LineSpacingRule.Exactly;
            }
            if (!exactSpacing)
            {
                node.Render(context);
                continue;
            }

            LineSpacingFormat spacing = node.dpj().ᜁ() as LineSpacingFormat;
            float lineHeight = Math.Abs(spacing.fzx());
            float spaceAfter = spacing.ᝉ();
            float spaceBefore = spacing.ᝎ();
            node.ClampWidth();
            float minTop = node.GetMinTop();
            RectangleF drawBounds = node.ᜃ() != null
                ? new RectangleF(node.dpg().Location, new SizeF(Math.Max(node.ᜃ().dpg().Width, node.dpg().Width), node.dpg().Height))
                : node.dpg();
            // float.MaxValue from GetMinTop means there is no value. Otherwise the top moves down
            // to minTop only when minTop lies more than one line height below the current top.
            if (minTop != float.MaxValue && minTop - drawBounds.Top > lineHeight)
                drawBounds = new RectangleF(new PointF(drawBounds.X, minTop), drawBounds.Size);

            float height;
            // The height depends on ᜤ() and dpc(). With lineHeight 12, spaceBefore 6, ᜆ() 2 and
            // spaceAfter 4: both true moves Y up by 6 and gives height 24, ᜤ() alone gives 20,
            // dpc() alone gives 16, and neither gives 12.
            if (node.ᜤ() && !node.dpc())
            {
                drawBounds.Y = drawBounds.Y - spaceBefore;
                height = lineHeight + spaceBefore + (float)ParentCell.ᜁ().ᜠ().ᜆ();
            }
            else if (!node.ᜤ() && node.dpc())
            {
                height = lineHeight + spaceAfter;
            }
            else if (node.ᜤ() && node.dpc())
            {
                drawBounds.Y = drawBounds.Y - spaceBefore;
                height = lineHeight + spaceBefore + (float)ParentCell.ᜁ().ᜠ().ᜆ() + spaceAfter;
            }
            else
            {
                height = lineHeight;
            }
            drawBounds = new RectangleF(drawBounds.X, drawBounds.Y, drawBounds.Width, height);

            Paragraph pRun = node.dpj() as Paragraph;
            if (pRun != null && pRun.IsInCell)
            {
                TableCell tblCell = pRun.Owner as TableCell;
                // cellArea is empty unless the layouter three ᜃ() levels up holds a TableCell. The
                // left edge comes from node.ᜃ() when its bounds are not empty.
                RectangleF cellArea = node.ᜃ().ᜃ().ᜃ().dpj() is TableCell
                    ? node.ᜃ().ᜃ().ᜃ().dpg()
                    : default(RectangleF);
                RectangleF ownerBounds = (node.dpj() is sprẉ && (node.dpj() as sprẉ).ᜁ() is Paragraph) || node.dpj() is Paragraph
                    ? node.ᜃ().dpg()
                    : default(RectangleF);
                float left = !ownerBounds.IsEmpty ? ownerBounds.X : drawBounds.X;
                TextDirection cellTextDirection = tblCell.CellFormat.TextDirection;
                switch (cellTextDirection)
                {
                    case TextDirection.RightToLeft:
                    case TextDirection.LeftToRight:
                        // For RightToLeft and LeftToRight cells the box is turned: the new width
                        // is the old height, and the new height is the larger of the old width and
                        // the cell height. Any other direction keeps the box as it is.
                        drawBounds = new RectangleF(new PointF(left, drawBounds.Y), new SizeF(drawBounds.Height, Math.Max(drawBounds.Width, cellArea.Height)));
                        break;
                }
            }

            if (context.byc())
            {
                context.ᜍ().ᜀ();
                context.ᜍ().ᜀ(drawBounds);
                node.Render(context);
                context.ᜍ().ᜄ();
                context.ᜍ().ᜃ();
            }
            else
            {
                GraphicsState state = context.ᜐ().Save();
                context.ᜐ().SetClip(drawBounds, CombineMode.Intersect);
                node.Render(context);
                context.ᜐ().ResetClip();
                context.ᜐ().Restore(state);
            }
        }

        // This closes the ParentCell.ᜀ call made before the loop and runs after every child has
        // been handled.
        ParentCell.ᜁ(context, this);
    }
}
