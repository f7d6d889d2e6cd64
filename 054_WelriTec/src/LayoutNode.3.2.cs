/*
 * Draws a node and then each of its children, in child order, to either a raster Graphics surface
 * or a vector canvas. For each child it decides whether to draw it directly or inside a saved
 * transform or clip. A deferred node draws nothing; for an inline text-box table on raster output
 * it only stores the current clip bounds in clipBounds. Rotated text-box tables are turned about
 * their centre, and frame rows, table cells, framed paragraphs and exactly spaced paragraph lines
 * are clipped. Any other child is rendered plainly, between the element's BeginRender and
 * EndRender calls.
 */
using WelriTec;

internal partial class LayoutNode : System.IDisposable
{
    /// <summary>
    /// Every Save made here is paired with a Restore after the child renders, so one child's
    /// transform or clip does not carry over into the next sibling or the parent.
    /// </summary>
    public void Render(RenderContext context)
    {
        // A deferred node never reaches BeginRender or the child loop; every path inside this
        // block returns.
        if ( IsDeferred() )
        {
            WelriTec.Table textBoxTable = cell as WelriTec.Table;
            if ( textBoxTable == null || !textBoxTable.IsTextBox )
            {
                return;
            }
            WelriTec.Fields.TextBox textBox = textBoxTable.TextBox as WelriTec.Fields.TextBox;
            // Only inline wrapping counts here; a text box with no ShapeInfo or any other wrapping
            // style returns without recording anything.
            if ( textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline )
            {
                return;
            }
            // Only raster output records the clip; on vector output clipBounds keeps whatever
            // value it already had.
            if ( !context.IsVectorOutput() )
            {
                clipBounds = new System.Nullable<System.Drawing.RectangleF>(context.GetGraphics().ClipBounds);
            }
            return;
        }
        cell.BeginRender(context, this);
        // A Section node is handed to the context only when its type name equals the value
        // returned by BookmarkStart.b, and this happens before any child is drawn.
        if ( cell is WelriTec.Section && GetTypeName() == WelriTec.BookmarkStart.b("", 15) )
        {
            context.AddSectionNode(this);
        }
        // The count is read once, while each child is fetched again by index on every pass; null
        // entries are skipped.
        int count = GetChildren().Count;
        for ( int i = 0; i < count; i++ )
        {
            LayoutNode child = GetChildren().ItemAt(i);
            if ( child == null )
            {
                continue;
            }
            // Applies only when this node's element is a ParagraphFragment and the first child is
            // a table whose first row starts with a cell; later children and later rows are not
            // examined.
            if ( cell is ParagraphFragment && i == 0 && child.GetElement() is WelriTec.Table && child.GetChildren().Count > 0 && child.GetChildren().ItemAt(0).GetElement() is WelriTec.TableRow && child.GetChildren().ItemAt(0).GetChildren().Count > 0 && child.GetChildren().ItemAt(0).GetChildren().ItemAt(0).GetElement() is WelriTec.TableCell )
            {
                foreach ( LayoutNode cellNode in child.GetChildren().ItemAt(0).GetChildren() )
                {
                    // Every TableCell node in that first row is flagged before the table itself
                    // renders further down in this same pass.
                    if ( cellNode.GetElement() is WelriTec.TableCell )
                    {
                        cellNode.SetInTableCell(true);
                    }
                }
            }

            if ( child.GetElement() is WelriTec.Table )
            {
                WelriTec.Table childTable = child.GetElement() as WelriTec.Table;
                float rotation = 0f;
                // A rotation is used only when TextBoxFormat exists, Rotation is nonzero and
                // TextboxRotateText is set; in every other case rotation stays 0 and the table is
                // drawn untransformed.
                if ( childTable.TextBoxFormat != null && childTable.TextBoxFormat.Rotation != 0f && childTable.TextBoxFormat.TextboxRotateText )
                {
                    rotation = childTable.TextBoxFormat.Rotation;
                }
                if ( rotation == 0f )
                {
                    child.Render(context);
                    continue;
                }
                System.Drawing.Drawing2D.GraphicsState rotationState = null;
                // The pivot is the table's centre: translate to it, rotate, translate back. For
                // bounds X=10, Y=20, W=100, H=40 the pivot is (60, 40).
                System.Drawing.RectangleF tableBounds = child.GetBounds();
                float centerX = tableBounds.X + tableBounds.Width / 2f;
                float centerY = tableBounds.Y + tableBounds.Height / 2f;
                if ( !context.IsVectorOutput() )
                {
                    // The raster transform is applied on top of the current one, and the saved
                    // state undoes it after the child renders.
                    rotationState = context.GetGraphics().Save();
                    context.GetGraphics().TranslateTransform(centerX, centerY);
                    context.GetGraphics().RotateTransform(rotation);
                    context.GetGraphics().TranslateTransform(-centerX, -centerY);
                }
                else
                {
                    // On vector output the same translate, rotate, translate sequence is built in
                    // a RotationTransform and handed to the page graphics as six matrix
                    // components; the cast requires the canvas device to be a PdfDevice.
                    context.GetCanvas().Save();
                    RotationTransform transform = new RotationTransform();
                    transform.Translate(centerX, centerY);
                    transform.Rotate(rotation);
                    transform.Translate(-centerX, -centerY);
                    ((PdfDevice) context.GetCanvas().GetDevice()).GetPage().GetGraphics().Transform(transform.GetM11(), transform.GetM12(), transform.GetM21(), transform.GetM22(), transform.GetOffsetX(), transform.GetOffsetY());
                }
                child.Render(context);
                if ( !context.IsVectorOutput() )
                {
                    context.GetGraphics().Restore(rotationState);
                }
                else
                {
                    context.GetCanvas().Restore();
                }
                continue;
            }

            // A frame-table row is clipped only when this node has nonempty bounds and at least
            // one of the three adjustments below applies; otherwise it is drawn unclipped.
            if ( child.GetElement() is WelriTec.TableRow && ( child.GetElement() as WelriTec.TableRow ).OwnerTable.IsFrame && !GetBounds().IsEmpty )
            {
                System.Drawing.RectangleF rowClip = child.GetBounds();
                WelriTec.Table frameTable = ( child.GetElement() as WelriTec.TableRow ).OwnerTable;
                bool clipped = false;
                // Example: with a row height of 50 and an exact FrameHeightEx of 30, the clip
                // height becomes 30.
                if ( frameTable.FrameFormat.FrameHeightRule == WelriTec.FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowClip.Height )
                {
                    rowClip.Height = frameTable.FrameFormat.FrameHeightEx;
                    clipped = true;
                }
                // A row whose clip starts at or past the table's right or bottom edge has that
                // coordinate moved back to the table's X or Y.
                if ( rowClip.X >= frameTable.TableBounds.Right )
                {
                    clipped = true;
                    rowClip.X = frameTable.TableBounds.X;
                }
                if ( rowClip.Y >= frameTable.TableBounds.Bottom )
                {
                    clipped = true;
                    rowClip.Y = frameTable.TableBounds.Y;
                }
                if ( !clipped )
                {
                    child.Render(context);
                    continue;
                }
                // The padding of this node's element moves the origin by left and top and shrinks
                // the size by right and bottom. For X=10, W=100 with left 5 and right 5, X becomes
                // 15 and W becomes 95.
                rowClip = new System.Drawing.RectangleF((float) ( rowClip.X + cell.GetLayoutInfo().GetPaddings().GetLeft() ), (float) ( rowClip.Y + cell.GetLayoutInfo().GetPaddings().GetTop() ), (float) ( rowClip.Width - cell.GetLayoutInfo().GetPaddings().GetRight() ), (float) ( rowClip.Height - cell.GetLayoutInfo().GetPaddings().GetBottom() ));
                if ( !context.IsVectorOutput() )
                {
                    System.Drawing.Drawing2D.GraphicsState rowState = context.GetGraphics().Save();
                    // Intersect keeps the new clip inside any clip already in force, so a row can
                    // never draw outside an enclosing clip.
                    context.GetGraphics().SetClip(rowClip, System.Drawing.Drawing2D.CombineMode.Intersect);
                    child.Render(context);
                    context.GetGraphics().ResetClip();
                    context.GetGraphics().Restore(rowState);
                }
                else
                {
                    context.GetCanvas().Save();
                    context.GetCanvas().SetClip(rowClip);
                    child.Render(context);
                    context.GetCanvas().ResetClip();
                    context.GetCanvas().Restore();
                }
                continue;
            }

            // Reached when a cell node has a cell child and a known owner row; when the inner test
            // fails, the child falls through to the paragraph checks below.
            if ( cell is WelriTec.TableCell && child.GetElement() is WelriTec.TableCell && ( cell as WelriTec.TableCell ).OwnerRow != null )
            {
                WelriTec.TableRow ownerRow = ( cell as WelriTec.TableCell ).OwnerRow;
                // Empty bounds and SDT tables skip cell clipping.
                if ( !GetBounds().IsEmpty && !ownerRow.OwnerTable.IsSDTTable )
                {
                    System.Drawing.RectangleF cellClip = GetBounds();
                    if ( ownerRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly )
                    {
                        // The row height is used as an absolute value. A zero height sets no cap,
                        // and a cell starting a vertical merge is not capped because it may extend
                        // past its row. Example: a clip of 80 under an exact row of 60 becomes 60.
                        float rowHeight = System.Math.Abs(ownerRow.Height);
                        if ( cellClip.Height > rowHeight && rowHeight != 0f && ( child.GetElement() as WelriTec.TableCell ).CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Start )
                        {
                            cellClip = new System.Drawing.RectangleF(cellClip.X, cellClip.Y, cellClip.Width, rowHeight);
                        }
                    }
                    // For a text-box table whose child has empty bounds, the clip grows to the
                    // left to reach the child's smallest left when FloatComparer, given tolerance
                    // 0.005, puts that value below the clip X. The right edge stays fixed: X=20,
                    // minLeft=15 gives X=15 and a width 5 larger.
                    if ( child.GetBounds().IsEmpty && ownerRow.OwnerTable.IsTextBox )
                    {
                        float minLeft = child.GetMinLeft();
                        if ( FloatComparer.Compare(minLeft, cellClip.X, 0.005f) < 0 )
                        {
                            float shift = cellClip.X - minLeft;
                            cellClip.X = minLeft;
                            cellClip.Width += shift;
                        }
                    }
                    // Right and bottom padding are removed only when a TextBoxFormat exists and
                    // the paddings leave a positive width and height; the clip's origin stays
                    // where it is.
                    if ( ownerRow.OwnerTable.TextBoxFormat != null && cell.GetLayoutInfo().GetPaddings() != null && cellClip.Width - ( cell.GetLayoutInfo().GetPaddings().GetRight() + cell.GetLayoutInfo().GetPaddings().GetLeft() ) > 0d && cellClip.Height - ( cell.GetLayoutInfo().GetPaddings().GetTop() + cell.GetLayoutInfo().GetPaddings().GetBottom() ) > 0d )
                    {
                        cellClip = new System.Drawing.RectangleF(cellClip.X, cellClip.Y, (float) ( cellClip.Width - cell.GetLayoutInfo().GetPaddings().GetRight() ), (float) ( cellClip.Height - cell.GetLayoutInfo().GetPaddings().GetBottom() ));
                    }
                    if ( !context.IsVectorOutput() )
                    {
                        System.Drawing.Drawing2D.GraphicsState cellState = context.GetGraphics().Save();
                        context.GetGraphics().SetClip(cellClip, System.Drawing.Drawing2D.CombineMode.Intersect);
                        child.Render(context);
                        context.GetGraphics().ResetClip();
                        context.GetGraphics().Restore(cellState);
                    }
                    else
                    {
                        context.GetCanvas().Save();
                        context.GetCanvas().SetClip(cellClip);
                        child.Render(context);
                        cell.EndRender(context, this);
                        context.GetCanvas().ResetClip();
                        context.GetCanvas().Restore();
                    }
                    continue;
                }
            }

            // Only a child whose first grandchild is not a Paragraph can be a framed line; others
            // go on to the line-spacing check.
            if ( child.GetChildren().Count > 0 && !( child.GetChildren().ItemAt(0).GetElement() is WelriTec.Documents.Paragraph ) )
            {
                WelriTec.Documents.Paragraph framedParagraph = child.GetElement() as WelriTec.Documents.Paragraph;
                // The frame source is the child's Paragraph element or, failing that, a
                // ParagraphFragment's source paragraph. Either way it must be a frame that is not
                // inside a cell, or it is discarded.
                if ( framedParagraph == null || !framedParagraph.Format.IsFrame || framedParagraph.IsInCell )
                {
                    ParagraphFragment fragment = child.GetElement() as ParagraphFragment;
                    framedParagraph = ( fragment != null ) ? fragment.GetSource() as WelriTec.Documents.Paragraph : null;
                    if ( framedParagraph != null && ( !framedParagraph.Format.IsFrame || framedParagraph.IsInCell ) )
                    {
                        framedParagraph = null;
                    }
                }
                if ( framedParagraph != null )
                {
                    child.ComputeWidthSum();
                    System.Drawing.RectangleF frameClip;
                    // The clip takes the wider of the child's and the parent's widths, so a line
                    // is never clipped narrower than its parent.
                    if ( child.GetParent() != null )
                    {
                        System.Drawing.RectangleF childBounds = child.GetBounds();
                        frameClip = new System.Drawing.RectangleF(childBounds.Location, new System.Drawing.SizeF(System.Math.Max(child.GetParent().GetBounds().Width, child.GetBounds().Width), child.GetBounds().Height));
                    }
                    else
                    {
                        frameClip = child.GetBounds();
                    }
                    // Left padding shifts X and right padding reduces width on every line. Top
                    // padding lowers Y only on the first line, and bottom padding reduces height
                    // only on the last, so middle lines are trimmed at the sides alone.
                    frameClip = new System.Drawing.RectangleF((float) ( frameClip.X + cell.GetLayoutInfo().GetPaddings().GetLeft() ), frameClip.Y, (float) ( frameClip.Width - cell.GetLayoutInfo().GetPaddings().GetRight() ), frameClip.Height);
                    if ( child.IsFirstLine() )
                    {
                        frameClip = new System.Drawing.RectangleF(frameClip.X, (float) ( frameClip.Y + cell.GetLayoutInfo().GetPaddings().GetTop() ), frameClip.Width, frameClip.Height);
                    }
                    if ( child.IsLastLine() )
                    {
                        frameClip = new System.Drawing.RectangleF(frameClip.X, frameClip.Y, frameClip.Width, (float) ( frameClip.Height - cell.GetLayoutInfo().GetPaddings().GetBottom() ));
                    }
                    if ( !context.IsVectorOutput() )
                    {
                        System.Drawing.Drawing2D.GraphicsState frameState = context.GetGraphics().Save();
                        context.GetGraphics().SetClip(frameClip, System.Drawing.Drawing2D.CombineMode.Intersect);
                        child.Render(context);
                        context.GetGraphics().ResetClip();
                        context.GetGraphics().Restore(frameState);
                    }
                    else
                    {
                        context.GetCanvas().Save();
                        context.GetCanvas().SetClip(frameClip);
                        child.Render(context);
                        context.GetCanvas().ResetClip();
                        context.GetCanvas().Restore();
                    }
                    continue;
                }
            }

            // A candidate is a paragraph, or a fragment of one, whose first child is not another
            // paragraph or fragment.
            bool exactSpacingCandidate = false;
            if ( child.GetChildren().Count > 0 )
            {
                if ( child.GetElement() is WelriTec.Documents.Paragraph )
                {
                    exactSpacingCandidate = !( child.GetChildren().ItemAt(0).GetElement() is WelriTec.Documents.Paragraph );
                }
                else if ( child.GetElement() is ParagraphFragment && ( child.GetElement() as ParagraphFragment ).GetSource() is WelriTec.Documents.Paragraph )
                {
                    exactSpacingCandidate = !( child.GetChildren().ItemAt(0).GetElement() is ParagraphFragment );
                }
            }
            // Only the Exactly rule leads to line clipping; all other spacing rules fall through
            // to the plain render at the end of the loop.
            if ( exactSpacingCandidate && ( child.GetElement().GetFormatInfo() as ParagraphFormatInfo ).GetLineSpacingRule() == WelriTec.LineSpacingRule.Exactly )
            {
                ParagraphFormatInfo formatInfo = child.GetElement().GetFormatInfo() as ParagraphFormatInfo;
                // Line spacing is used as an absolute value, since the clip height below is built
                // from it.
                float lineSpacing = System.Math.Abs(formatInfo.GetLineSpacing());
                float spaceAfter = formatInfo.GetSpaceAfter();
                float spaceBefore = formatInfo.GetSpaceBefore();
                child.ComputeWidthSum();
                float minTop = child.GetMinTop();
                System.Drawing.RectangleF lineClip;
                if ( child.GetParent() != null )
                {
                    System.Drawing.RectangleF lineBounds = child.GetBounds();
                    lineClip = new System.Drawing.RectangleF(lineBounds.Location, new System.Drawing.SizeF(System.Math.Max(child.GetParent().GetBounds().Width, child.GetBounds().Width), child.GetBounds().Height));
                }
                else
                {
                    lineClip = child.GetBounds();
                }
                // A minTop equal to float.MaxValue counts as no value. Otherwise the clip top
                // moves down to minTop only when minTop lies more than one line spacing below the
                // bounds' top.
                if ( minTop != float.MaxValue && minTop - lineClip.Top > lineSpacing )
                {
                    lineClip = new System.Drawing.RectangleF(new System.Drawing.PointF(lineClip.X, minTop), lineClip.Size);
                }
                float clipHeight;
                // Example with spacing 12, before 6, after 4 and top padding 2: a first line gets
                // 20 and starts 6 higher, a last line gets 16, a single line gets 24 and starts 6
                // higher, and a middle line gets 12.
                if ( child.IsFirstLine() && !child.IsLastLine() )
                {
                    lineClip.Y = lineClip.Y - spaceBefore;
                    clipHeight = lineSpacing + spaceBefore + (float) cell.GetLayoutInfo().GetPaddings().GetTop();
                }
                else if ( !child.IsFirstLine() && child.IsLastLine() )
                {
                    clipHeight = lineSpacing + spaceAfter;
                }
                else if ( child.IsFirstLine() && child.IsLastLine() )
                {
                    lineClip.Y = lineClip.Y - spaceBefore;
                    clipHeight = lineSpacing + spaceBefore + (float) cell.GetLayoutInfo().GetPaddings().GetTop() + spaceAfter;
                }
                else
                {
                    clipHeight = lineSpacing;
                }
                lineClip = new System.Drawing.RectangleF(lineClip.X, lineClip.Y, lineClip.Width, clipHeight);
                // For a paragraph inside a cell whose TextDirection is RightToLeft or LeftToRight,
                // the clip's width and height are reshaped; other directions leave it unchanged.
                if ( child.GetElement() is WelriTec.Documents.Paragraph && ( child.GetElement() as WelriTec.Documents.Paragraph ).IsInCell )
                {
                    WelriTec.Documents.Paragraph cellParagraph = child.GetElement() as WelriTec.Documents.Paragraph;
                    WelriTec.TableCell ownerCell = cellParagraph.Owner as WelriTec.TableCell;
                    // The cell bounds come from the great-grandparent only when its element is a
                    // TableCell; otherwise they stay empty with a zero height, so the Max below
                    // falls back to the line width.
                    System.Drawing.RectangleF cellBounds = ( child.GetParent().GetParent().GetParent().GetElement() is WelriTec.TableCell ) ? child.GetParent().GetParent().GetParent().GetBounds() : default(System.Drawing.RectangleF);
                    System.Drawing.RectangleF parentBounds = ( ( child.GetElement() is ParagraphFragment && ( child.GetElement() as ParagraphFragment ).GetSource() is WelriTec.Documents.Paragraph ) || child.GetElement() is WelriTec.Documents.Paragraph ) ? child.GetParent().GetBounds() : default(System.Drawing.RectangleF);
                    float left = !parentBounds.IsEmpty ? parentBounds.X : lineClip.X;
                    switch ( ownerCell.CellFormat.TextDirection )
                    {
                        case WelriTec.Documents.TextDirection.RightToLeft:
                        case WelriTec.Documents.TextDirection.LeftToRight:
                            // The new width is the line clip's height, and the new height is the
                            // larger of the line width and the cell height. X is the parent's X
                            // when the parent has nonempty bounds, or else the line's own X.
                            lineClip = new System.Drawing.RectangleF(new System.Drawing.PointF(left, lineClip.Y), new System.Drawing.SizeF(lineClip.Height, System.Math.Max(lineClip.Width, cellBounds.Height)));
                            break;
                    }
                }
                if ( !context.IsVectorOutput() )
                {
                    System.Drawing.Drawing2D.GraphicsState lineState = context.GetGraphics().Save();
                    context.GetGraphics().SetClip(lineClip, System.Drawing.Drawing2D.CombineMode.Intersect);
                    child.Render(context);
                    context.GetGraphics().ResetClip();
                    context.GetGraphics().Restore(lineState);
                }
                else
                {
                    context.GetCanvas().Save();
                    context.GetCanvas().SetClip(lineClip);
                    child.Render(context);
                    context.GetCanvas().ResetClip();
                    context.GetCanvas().Restore();
                }
                continue;
            }

            // Children that match none of the branches above are drawn with no extra clip or
            // transform.
            child.Render(context);
        }
        // EndRender runs once, after all children, pairing with the BeginRender call made before
        // the loop.
        cell.EndRender(context, this);
    }
}
