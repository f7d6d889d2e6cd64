internal partial class sprḮ : LayoutBase
{
    /// <summary>
    /// Computes where a floating table or text box goes by rewriting the caller's bounds in place.
    /// Text boxes inside a shape exit early. Otherwise a vertical pass runs (skipped when
    /// allowAutoFit is set), then a horizontal pass keyed on the horizontal relation, then height
    /// corrections. Callers pass the flow position in bounds and read back the adjusted rectangle.
    /// </summary>
    private void PositionTextBox(WelriTec.Table target, WelriTec.Documents.MarginsF margins, ref System.Drawing.RectangleF bounds)
    {
        // A text box placed inside a shape takes its rectangle from the shape's start point plus
        // its own width and height, and none of the relation-based logic below applies to it.
        if (target.IsTextBox && target.TextBoxFormat.IsInShape)
        {
            System.Drawing.PointF start = target.TextBoxFormat.StartPoint;
            // In a group shape the text box's horizontal and vertical positions are offsets from
            // the group start point; for example start (50, 80) with positions 10 and 20 gives a
            // rectangle at (60, 100).
            if (target.TextBoxFormat.IsInGroupShape)
            {
                bounds = new System.Drawing.RectangleF(start.X + target.TextBoxFormat.HorizontalPosition, start.Y + target.TextBoxFormat.VerticalPosition, target.TextBoxFormat.Width, target.TextBoxFormat.Height);
            }
            else
            {
                bounds = new System.Drawing.RectangleF(start.X, start.Y, target.TextBoxFormat.Width, target.TextBoxFormat.Height);
                // Besides setting the bounds, this branch changes the vertical relation stored on
                // the table field's positioning to Paragraph, so anything that later reads that
                // setting sees the new value.
                table.TableFormat.Positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            }
            return;
        }

        var positioning = target.TableFormat.Positioning;
        // The incoming top is kept so that an upward move can later be turned into extra height.
        float originalTop = bounds.Y;

        // When allowAutoFit is set, Y stays as the caller passed it; only horizontal placement and
        // the final corrections run.
        if (!allowAutoFit)
        {
            switch (positioning.VertRelationTo)
            {
                case WelriTec.VerticalRelation.Margin:
                    // Only a numeric offset with no absolute alignment moves the table here; an
                    // aligned table keeps the incoming Y.
                    if (positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        // For a table nested in a cell of a non-SDT table, the top margin is taken
                        // off the flow Y before the offset is added; e.g. Y 300, top margin 72 and
                        // offset 10 give 238. The cast assumes the containing table sits three
                        // owners above.
                        if (target.Owner is WelriTec.TableCell && !(target.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else if (target.Owner is WelriTec.TableCell)
                        {
                            // Inside a cell of an SDT table the offset is simply added to the flow
                            // position.
                            bounds.Y += positioning.VertPosition;
                        }
                        else if (target.IsTextBox && target.IsTextBoxInTable && !(target.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            // A text box inside a table reaches that table four owners up and is
                            // treated like the nested-table case.
                            bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else if ((bog as sprₔ).ᜉ())
                        {
                            // When the ᜉ check on bog holds, Y is measured from the top margin
                            // alone; otherwise from the larger of the top margin and the value
                            // from bon().ᜮ().ᜎ().
                            bounds.Y = margins.Top + positioning.VertPosition;
                        }
                        else
                        {
                            float top = System.Math.Max(bon().ᜮ().ᜎ(), margins.Top);
                            bounds.Y = top + positioning.VertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Page:
                    if (positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        // Page-relative offsets for tables in cells use the same
                        // margin-subtracting rule as the Margin case.
                        if (target.Owner is WelriTec.TableCell && !(target.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else if (target.IsTextBox && target.IsTextBoxInTable && target.TextBoxFormat.IsAllowInCell
                            && !(target.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            // A text box allowed in a cell is placed relative to the enclosing
                            // table's bounds rather than the flow Y; e.g. table top 200, margin 72
                            // and offset 15 give 143.
                            System.Drawing.RectangleF outerBounds = (target.Owner.Owner.Owner.Owner as WelriTec.Table).TableBounds;
                            bounds.Y = outerBounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else
                        {
                            // In all other cases the offset is an absolute page coordinate and
                            // replaces Y outright.
                            bounds.Y = positioning.VertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Paragraph:
                    if (target.IsTextBox)
                    {
                        // The anchoring paragraph is two owners above the text box format, and Y
                        // becomes the ᜫ value of that paragraph's layout object plus the offset.
                        WelriTec.Documents.Paragraph anchor = target.TextBoxFormat.OwnerBase.OwnerBase as WelriTec.Documents.Paragraph;
                        bounds.Y = (((LayoutKey)anchor).ᜀ() as sprᩰ).ᜫ() + positioning.VertPosition;
                    }
                    else
                    {
                        bounds.Y += positioning.VertPosition;
                        // Height shrinks by the same amount Y moves down, so the bottom edge stays
                        // fixed; for example Y 100, height 500 and offset 20 give Y 120, height
                        // 480. An upward offset is given back further below.
                        bounds.Height -= System.Math.Max(0f, positioning.VertPosition);
                    }
                    break;
            }
        }

        // Character-origin text boxes start from the raw horizontal offset; the relation switch
        // below may still shift or replace this X.
        if (target.IsTextBox && target.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Character)
        {
            bounds.X = positioning.HorizPosition;
        }

        switch (positioning.HorizRelationTo)
        {
            case WelriTec.HorizontalRelation.Column:
                // Under the Column relation, a nonzero numeric offset takes precedence over any
                // absolute alignment.
                if (positioning.HorizPosition != 0f)
                {
                    if (target.IsTextBoxInTable)
                    {
                        // For a text box in a table, a positive first-line indent of its owning
                        // paragraph is subtracted from the offset; zero or negative indents count
                        // as 0. For example, offset 30 with indent 12 shifts X by 18.
                        float indent = target.TextBox.OwnerParagraph != null && target.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f
                            ? target.TextBox.OwnerParagraph.Format.FirstLineIndent
                            : 0f;
                        bounds.X += positioning.HorizPosition - indent;
                    }
                    else
                    {
                        bounds.X += positioning.HorizPosition;
                    }
                }
                else
                {
                    switch (positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.Left:
                            if (target.IsTextBox && target.IsTextBoxInTable)
                            {
                                float indent = target.TextBox.OwnerParagraph != null && target.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f
                                    ? target.TextBox.OwnerParagraph.Format.FirstLineIndent
                                    : 0f;
                                bounds.X += positioning.HorizPosition - indent;
                            }
                            else if (target.Owner is WelriTec.TableCell && !(target.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                            {
                                float shifted = bounds.X + positioning.HorizPosition;
                                // The leftward shift is clamped so the table starts no further
                                // left than the cell's left padding; e.g. X 100, padding 5 and
                                // offset -20 give 95 rather than 80.
                                if (shifted < bounds.X - get_LeftPadding())
                                {
                                    bounds.X = bounds.X - get_LeftPadding();
                                }
                                else
                                {
                                    bounds.X = shifted;
                                }
                            }
                            else if (target.Owner is WelriTec.TableCell)
                            {
                                bounds.X = bounds.X + positioning.HorizPosition;
                            }
                            else
                            {
                                bounds.X = margins.Left + positioning.HorizPosition;
                            }
                            break;
                        case WelriTec.HorizontalPosition.Center:
                        {
                            // Centering measures from the flow X inside a cell and from the left
                            // margin elsewhere.
                            float origin = target.Owner is WelriTec.TableCell ? bounds.X : margins.Left;
                            if (target.PreferredTableWidth.ᜀ() == WelriTec.FtsWidth.Percentage)
                            {
                                // With a percentage preferred width, half of the unused share is
                                // added; for example width 400 at 60% gives origin + 400*40/100/2
                                // = origin + 80.
                                bounds.X = origin + bounds.Width * (100f - target.PreferredTableWidth.ᜁ()) / 100f / 2f;
                            }
                            else if (target.LayoutWidth != 0f)
                            {
                                // With a fixed layout width, the gap is taken from the section's
                                // client width when a section is found, and otherwise from the
                                // incoming bounds width. A zero LayoutWidth leaves X unchanged.
                                WelriTec.Section section = table.bgr();
                                if (section == null)
                                {
                                    bounds.X = origin + (bounds.Width - target.LayoutWidth) / 2f;
                                }
                                else
                                {
                                    bounds.X = origin + (section.PageSetup.ClientWidth - target.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Right:
                            if (target.PreferredTableWidth.ᜀ() == WelriTec.FtsWidth.Percentage)
                            {
                                // Right alignment puts the table's right edge on bounds.Right;
                                // e.g. Right 500 and width 400 at 50% give X 300.
                                bounds.X = bounds.Right - bounds.Width * target.PreferredTableWidth.ᜁ() / 100f;
                            }
                            else if (target.LayoutWidth != 0f)
                            {
                                bounds.X = bounds.Right - target.LayoutWidth;
                            }
                            break;
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Margin:
                if (target.IsTextBoxInTable)
                {
                    float indent = target.TextBox.OwnerParagraph != null && target.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f
                        ? target.TextBox.OwnerParagraph.Format.FirstLineIndent
                        : 0f;
                    // Text boxes in tables get the same first-line-indent correction as under the
                    // Column relation, whatever their alignment.
                    bounds.X += positioning.HorizPosition - indent;
                }
                else
                {
                    // There is no Right case under the Margin relation, so right alignment leaves
                    // X as it is.
                    switch (positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.None:
                            bounds.X += positioning.HorizPosition;
                            break;
                        case WelriTec.HorizontalPosition.Left:
                            if (target.Owner is WelriTec.TableCell && !(target.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                            {
                                float shifted = bounds.X + positioning.HorizPosition;
                                if (shifted < bounds.X - get_LeftPadding())
                                {
                                    bounds.X = bounds.X - get_LeftPadding();
                                }
                                else
                                {
                                    bounds.X = shifted;
                                }
                            }
                            else if (target.Owner is WelriTec.TableCell)
                            {
                                bounds.X = bounds.X + positioning.HorizPosition;
                            }
                            else
                            {
                                // Outside a cell, the left margin plus the offset is further
                                // reduced by the left padding.
                                bounds.X = margins.Left + positioning.HorizPosition - get_LeftPadding();
                            }
                            break;
                        case WelriTec.HorizontalPosition.Center:
                        {
                            float origin = target.Owner is WelriTec.TableCell ? bounds.X : margins.Left;
                            if (target.PreferredTableWidth.ᜀ() == WelriTec.FtsWidth.Percentage)
                            {
                                bounds.X = origin + bounds.Width * (100f - target.PreferredTableWidth.ᜁ()) / 100f / 2f;
                            }
                            else if (target.LayoutWidth != 0f)
                            {
                                WelriTec.Section section = table.bgr();
                                if (section == null)
                                {
                                    bounds.X = origin + (bounds.Width - target.LayoutWidth) / 2f;
                                }
                                else
                                {
                                    bounds.X = origin + (section.PageSetup.ClientWidth - target.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Page:
                // A free text box with a column origin is placed from the column offset computed
                // for its anchoring paragraph; a zero result falls back to the usual page rules
                // below.
                if (target.IsTextBox && !target.IsTextBoxInTable
                    && target.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column
                    && target.TextBox.OwnerParagraph != null)
                {
                    WelriTec.Documents.Paragraph anchor = target.TextBox.OwnerParagraph;
                    float offset = bon().ᜮ().ᜀ(anchor, ((LayoutKey)anchor).ᜀ() as sprᩰ, bounds.Location, bon(), target.TextBoxFormat);
                    if (offset != 0f)
                    {
                        bounds.X = offset + target.TextBoxFormat.HorizontalPosition;
                    }
                    else if (target.Owner is WelriTec.TableCell)
                    {
                        bounds.X += positioning.HorizPosition;
                    }
                    else
                    {
                        bounds.X = positioning.HorizPosition;
                    }
                }
                else if (target.Owner is WelriTec.TableCell)
                {
                    bounds.X += positioning.HorizPosition;
                    // Inside a cell, X moves right and the width shrinks by the same amount, so
                    // the right edge stays put.
                    bounds.Width -= positioning.HorizPosition;
                }
                else
                {
                    bounds.X = positioning.HorizPosition;
                }
                break;
        }

        // If any step moved the top upward, the height grows by that amount; e.g. original top 200
        // and new top 150 add 50. Together with the Paragraph-case shrink, this keeps the bottom
        // edge at its original position.
        if (originalTop > bounds.Y)
        {
            bounds.Height = bounds.Height + (originalTop - bounds.Y);
        }

        // A negative top is clipped to 0 and the height reduced by the overhang; for example Y -30
        // with height 500 becomes Y 0 with height 470. This applies to text boxes that wrap with
        // the text (not behind, in front or inline) and to tables whose text wraps around them.
        if (bounds.Y < 0f)
        {
            bool clipAtTop;
            if (target.IsTextBox)
            {
                WelriTec.Documents.TextWrappingStyle wrapping = target.TextBoxFormat.TextWrappingStyle;
                clipAtTop = wrapping != WelriTec.Documents.TextWrappingStyle.Behind
                    && wrapping != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && wrapping != WelriTec.Documents.TextWrappingStyle.Inline;
            }
            else
            {
                clipAtTop = target.TableFormat.WrapTextAround;
            }
            if (clipAtTop)
            {
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // A table field that is not a text box, is aligned to the page with a zero offset, and
        // does not sit in a cell takes its height from the rectangle returned by ᜍ on bog.
        if (!table.IsTextBox
            && table.TableFormat.Positioning.VertPositionAbs != WelriTec.VerticalPosition.None
            && table.TableFormat.Positioning.VertPosition == 0f
            && table.TableFormat.Positioning.VertRelationTo == WelriTec.VerticalRelation.Page
            && !(table.OwnerTextBody is WelriTec.TableCell))
        {
            System.Drawing.RectangleF pageBounds = (bog as sprₔ).ᜍ();
            bounds.Height = pageBounds.Height;
        }
    }
}
