internal partial class BodyLayoutPass : LayoutBase2
{
    /// <summary>
    /// Sets the bounds of the layout node in LayoutContext for item. The size runs from the start
    /// bounds to a right and bottom edge taken from the container node oyb, and the height is then
    /// adjusted for line spacing, floating pictures, text-box tables and positioned tables. Each
    /// wrap area is added to oyd together with its wrapping style in oye. Some table and frame
    /// cases return before LayoutContext.isl is called.
    /// </summary>
    private void LayoutParagraph(LayoutBase2 item)
    {
        // stringKey stays 0 for the whole method and is passed to every BookmarkStart.b call used
        // for text measurement below.
        int stringKey = 0;
        float lineHeight = 0f;
        // The start bounds are read before any isl call, so every later size is measured from this
        // original location.
        System.Drawing.RectangleF startBounds = LayoutContext.itw();
        // dropCap stays None unless the cell-paragraph check below reaches LayoutParagraphFrame;
        // the value is passed to oyk near the end.
        DropCapPosition2 dropCap = DropCapPosition2.None;

        // When owy is set, both spacings are zero, so right and bottom come from the bounds alone.
        double horizontalSpacing = owy ? 0d : item.oxn();
        double verticalSpacing = owy ? 0d : item.oxo();
        oym();

        // Runs only when the context item is a paragraph accepted by IsPlainCellParagraph and item
        // itself is not a ParagraphBase.
        if (LayoutContext.iua() is WelriTec.Documents.Paragraph
            && !(item.oxp() is WelriTec.Fields.ParagraphBase)
            && IsPlainCellParagraph((object)LayoutContext.iua() as WelriTec.Documents.Paragraph))
        {
            // Finds the last item under the context node; the result then decides whether this
            // paragraph's frame is laid out.
            LayoutNode lastChild = LayoutContext.iub().iuu(LayoutContext.iub().Count - 1);
            WelriTec.Documents.Paragraph cellParagraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
            IHasIdentity lastItem = lastChild.iua();
            // A shape container is replaced by its text box. Otherwise the last grandchild is used
            // when one exists. If there are no grandchildren, lastItem stays the last child's own
            // item.
            if (lastItem is ShapeContainer)
            {
                lastItem = (object)((object)lastItem as ShapeContainer).TextBox as IHasIdentity;
            }
            else if (lastChild.iub().Count > 0)
            {
                lastItem = lastChild.iub().iuu(lastChild.iub().Count - 1).iua();
            }

            // A FieldWrapper is unwrapped through mlt before the type test, so wrapped fields are
            // handled like bare ones.
            if (lastItem is FieldWrapper)
            {
                lastItem = ((object)lastItem as FieldWrapper).mlt();
            }

            // Example: a paragraph has 5 child objects and lastItem is at index 2. If indices 3
            // and 4 both pass the identity test, childCount drops to 3 and 2 == 3 - 1, so the
            // frame is laid out. If index 3 fails, the loop stops at once and no frame is laid
            // out.
            if (lastItem is WelriTec.Fields.ParagraphBase)
            {
                int childCount = cellParagraph.ChildObjects.Count;
                int itemIndex = cellParagraph.ChildObjects.IndexOf((object)lastItem as WelriTec.DocumentObject);
                // lastItem is the final child object, so no trailing children need to be skipped.
                if (itemIndex == childCount - 1)
                {
                    dropCap = LayoutParagraphFrame(cellParagraph);
                }
                else if (itemIndex > -1)
                {
                    // Trailing children that pass the identity test are discounted, counting from
                    // just after lastItem. The loop stops at the first child that fails.
                    for (int nextIndex = itemIndex + 1; nextIndex < cellParagraph.ChildObjects.Count; nextIndex++)
                    {
                        if (!((object)cellParagraph.ChildObjects[nextIndex] as IHasIdentity).Identity().__n6b86b273ff34fce19d6b804e())
                        {
                            break;
                        }

                        childCount--;
                    }

                    if (itemIndex == childCount - 1)
                    {
                        dropCap = LayoutParagraphFrame(cellParagraph);
                    }
                }
            }
        }

        // contextParagraph is the context paragraph itself, the paragraph returned by a holder's
        // cqq, or null for any other context.
        WelriTec.Documents.Paragraph contextParagraph;
        if (LayoutContext.iua() is WelriTec.Documents.Paragraph)
        {
            contextParagraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
        }
        else if (LayoutContext.iua() is ParagraphHolder)
        {
            contextParagraph = (object)((object)LayoutContext.iua() as ParagraphHolder).cqq() as WelriTec.Documents.Paragraph;
        }
        else
        {
            contextParagraph = null;
        }

        HasCellAncestor(contextParagraph);

        // Multiple is the default; ComputeLineHeight can replace it through the ref argument.
        WelriTec.LineSpacingRule spacingRule = WelriTec.LineSpacingRule.Multiple;
        oyb.itw();
        System.Drawing.RectangleF containerBounds = oyb.itw();
        // right is the larger of the container's right edge plus horizontal spacing and the
        // start's right edge. Example: container Right 300, spacing 6 and start Right 320 give
        // 320.
        double right = System.Math.Max(containerBounds.Right + horizontalSpacing, (double)startBounds.Right);
        double bottom = 0d;
        float minHeight = 0f;

        // True for a paragraph context, or for a holder whose cqq result is a paragraph.
        bool isParagraphContext = LayoutContext.iua() is WelriTec.Documents.Paragraph
            || (LayoutContext.iua() is ParagraphHolder
                && (object)((object)LayoutContext.iua() as ParagraphHolder).cqq() is WelriTec.Documents.Paragraph);

        if (isParagraphContext && (item.oxp() is WelriTec.Interface.IParagraphBase || item.oxp() is FieldWrapper))
        {
            // -1 is the value passed in; ComputeLineHeight may overwrite it through ref.
            float spacingValue = -1f;
            lineHeight = ComputeLineHeight(LayoutContext, ref spacingRule, ref spacingValue);
            minHeight = lineHeight;
            // AtLeast with a zero value is handled as Multiple, so bottom becomes container Y plus
            // line height instead of a maximum.
            if (spacingRule == WelriTec.LineSpacingRule.AtLeast && spacingValue == 0f)
            {
                spacingRule = WelriTec.LineSpacingRule.Multiple;
            }

            switch (spacingRule)
            {
                case WelriTec.LineSpacingRule.AtLeast:
                    // Example: container Y 100, container Bottom 110, start Bottom 105 and
                    // lineHeight 14 give max(110, max(105, 114)) = 114.
                    bottom = System.Math.Max(containerBounds.Bottom, System.Math.Max(startBounds.Bottom, containerBounds.Y + lineHeight));
                    break;
                case WelriTec.LineSpacingRule.Exactly:
                case WelriTec.LineSpacingRule.Multiple:
                    bottom = containerBounds.Y + lineHeight;
                    break;
            }

            // When the item's identity flag is set and FloatComparer.cnf, with tolerance 0.005,
            // gives a positive result for container height against line height, the container's
            // own bottom wins.
            if (item.oxp().Identity().__n6b51d431df5d7f141cbececc()
                && FloatComparer.cnf((double)containerBounds.Height, (double)lineHeight, 0.005) > 0)
            {
                bottom = containerBounds.Bottom;
            }
        }
        else
        {
            // For other items, bottom is the larger of the container bottom plus vertical spacing
            // and the start's bottom.
            if (startBounds.Bottom >= containerBounds.Bottom && startBounds.X <= containerBounds.X)
            {
                bottom = System.Math.Max(containerBounds.Bottom + verticalSpacing, (double)startBounds.Bottom);
            }
            else
            {
                bottom = System.Math.Max(containerBounds.Bottom + verticalSpacing, (double)startBounds.Bottom);
            }

            // When oyb.itl() is true, the container bottom is used alone and the vertical spacing
            // is dropped.
            if (oyb.itl())
            {
                bottom = containerBounds.Bottom;
            }
        }

        // Width and height are measured from the start's top-left. Example: right 320 and start
        // Left 20 give width 300.
        System.Drawing.SizeF size = new System.Drawing.SizeF((float)(right - startBounds.Left), (float)(bottom - startBounds.Top));

        if (item.oxp() is WelriTec.Documents.Paragraph
            || (item.oxp() is ParagraphHolder
                && (object)((object)item.oxp() as ParagraphHolder).cqq() is WelriTec.Documents.Paragraph))
        {
            WelriTec.Documents.Paragraph ownerParagraph = item.oxp() is WelriTec.Documents.Paragraph
                ? (object)item.oxp() as WelriTec.Documents.Paragraph
                : (object)((object)item.oxp() as ParagraphHolder).cqq() as WelriTec.Documents.Paragraph;
            WelriTec.Documents.ParagraphStyle style = ownerParagraph.GetStyle();
            // A border on the paragraph's own format, on its style, or on the style's base style
            // counts. Any of the three widens the node to the full page width.
            bool hasBorders = !ownerParagraph.Format.Borders.NoBorder
                || (style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder)
                || (style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null && !style.BaseStyle.ParagraphFormat.Borders.NoBorder);
            if (hasBorders)
            {
                size.Width = PageGeometry.tmv().Width;
            }

            // A frame paragraph with WrapFrameAround in a section context returns here.
            // LayoutContext keeps its bounds, oyf is not updated and oyk is not called.
            if (LayoutContext.iua() is WelriTec.Section && ownerParagraph.Format.IsFrame && ownerParagraph.Format.WrapFrameAround)
            {
                return;
            }
        }

        if (item.oxp() is WelriTec.Fields.DocPicture)
        {
            WelriTec.Fields.DocPicture picture = (object)item.oxp() as WelriTec.Fields.DocPicture;
            WelriTec.Documents.Paragraph pictureParagraph = picture.OwnerParagraph;
            // For pictures in front of or behind text, an empty paragraph of zero height takes its
            // height from its paragraph mark; otherwise the height is the context height.
            if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
            {
                if (pictureParagraph != null && LayoutContext.itw().Height == 0f)
                {
                    ParagraphFormat2 pictureFormat = (object)((IHasIdentity)pictureParagraph).Identity() as ParagraphFormat2;
                    // ehm selects the measuring path: elx with ema, or emg with elt. Both measure
                    // the BookmarkStart.b text with the paragraph's break character format.
                    System.Drawing.SizeF textSize = oxl().ehm()
                        ? oxl().elx(WelriTec.BookmarkStart.b("", stringKey), oxl().ema(pictureParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null)
                        : oxl().emg(WelriTec.BookmarkStart.b("", stringKey), oxl().elt(pictureParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                    // Example: Multiple with pcg 18 and text height 10 gives 10 * 18 / 12 = 15,
                    // and pcg 0 keeps 10. AtLeast takes the larger of the two values. Exactly uses
                    // the absolute value of pcg.
                    switch (pictureFormat.pci())
                    {
                        case WelriTec.LineSpacingRule.AtLeast:
                            size.Height = textSize.Height > pictureFormat.pcg() ? textSize.Height : pictureFormat.pcg();
                            break;
                        case WelriTec.LineSpacingRule.Exactly:
                            size.Height = System.Math.Abs(pictureFormat.pcg());
                            break;
                        case WelriTec.LineSpacingRule.Multiple:
                            size.Height = pictureFormat.pcg() != 0f ? textSize.Height * (pictureFormat.pcg() / 12f) : textSize.Height;
                            break;
                    }
                }
                else
                {
                    size.Height = LayoutContext.itw().Height;
                }
            }

            // Non-inline pictures add the container bounds and the wrapping style to oyd and oye
            // in the same step, so matching indices describe one wrap area.
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
            {
                oyd.Add(oyb.itw());
                oye.Add(picture.TextWrappingStyle);
            }

            // When OwnerParagraph is null, the owning paragraph is looked up here so the break
            // measurement below has a format to use.
            if (pictureParagraph == null)
            {
                pictureParagraph = FindOwningParagraph(picture);
            }

            // For the other floating styles the height is 0 minus start Y, clamped at zero. With a
            // start Y of zero or more this gives 0, and the paragraph mark's height is used
            // instead.
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
                && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
            {
                oyf = 0d;
                size.Height = (float)oyf - startBounds.Y < 0f ? 0f : (float)oyf - startBounds.Y;
                if (size.Height == 0f)
                {
                    System.Drawing.SizeF breakSize = oxl().ehm()
                        ? oxl().elx(WelriTec.BookmarkStart.b("", stringKey), oxl().ema(pictureParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null)
                        : oxl().emg(WelriTec.BookmarkStart.b("", stringKey), oxl().elt(pictureParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                    size.Height = breakSize.Height;
                }
            }
        }

        // oyf keeps the bottom computed earlier, replacing the zero set in the picture branch.
        oyf = bottom;

        if (item.oxp() is WelriTec.Table)
        {
            WelriTec.Table table = (object)item.oxp() as WelriTec.Table;
            // Text-box tables follow the same height rules as floating pictures, but measure with
            // the context paragraph and only when its text is empty.
            if (table.IsTextBox)
            {
                if (table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    || table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
                {
                    WelriTec.Documents.Paragraph paragraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
                    if (paragraph != null && LayoutContext.itw().Height == 0f && paragraph.Text == string.Empty)
                    {
                        System.Drawing.SizeF textSize = oxl().ehm()
                            ? oxl().elx(WelriTec.BookmarkStart.b("", stringKey), oxl().ema(paragraph.BreakCharacterFormat), (System.Drawing.StringFormat)null)
                            : oxl().emg(WelriTec.BookmarkStart.b("", stringKey), oxl().elt(paragraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                        // The line-spacing rule and value come from the context item's
                        // ParagraphFormat2, not from the table.
                        ParagraphFormat2 format = (object)LayoutContext.iua().Identity() as ParagraphFormat2;
                        switch (format.pci())
                        {
                            case WelriTec.LineSpacingRule.AtLeast:
                                size.Height = textSize.Height > format.pcg() ? textSize.Height : format.pcg();
                                break;
                            case WelriTec.LineSpacingRule.Exactly:
                                size.Height = System.Math.Abs(format.pcg());
                                break;
                            case WelriTec.LineSpacingRule.Multiple:
                                size.Height = format.pcg() != 0f ? textSize.Height * (format.pcg() / 12f) : textSize.Height;
                                break;
                        }
                    }
                    else
                    {
                        size.Height = LayoutContext.itw().Height;
                    }
                }

                if (table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
                    && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                {
                    oyf = 0d;
                    size.Height = (float)oyf - startBounds.Y < 0f ? 0f : (float)oyf - startBounds.Y;
                    if (size.Height == 0f)
                    {
                        WelriTec.Documents.Paragraph textBoxParagraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
                        if (textBoxParagraph != null && LayoutContext.itw().Height == 0f && textBoxParagraph.Text == string.Empty)
                        {
                            System.Drawing.SizeF breakSize = oxl().ehm()
                                ? oxl().elx(WelriTec.BookmarkStart.b("", stringKey), oxl().ema(textBoxParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null)
                                : oxl().emg(WelriTec.BookmarkStart.b("", stringKey), oxl().elt(textBoxParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                            size.Height = breakSize.Height;
                        }
                        else
                        {
                            size.Height = LayoutContext.itw().Height;
                        }
                    }

                    // For a text box allowed in a cell, the cell area grown by the table's
                    // distances is added as a Square wrap area. Example: cell Left 50, Width 200
                    // and distances of 9 on left and right give left 41 and width 218.
                    if (table.TextBoxFormat.IsAllowInCell)
                    {
                        System.Drawing.RectangleF cellBounds;
                        // With children, the area starts at the first child's position but keeps
                        // oyb's own width and height.
                        if (oyb.iub().Count > 0)
                        {
                            cellBounds = new System.Drawing.RectangleF(
                                oyb.iub().iuu(0).itw().X,
                                oyb.iub().iuu(0).itw().Y,
                                oyb.itw().Width,
                                oyb.itw().Height);
                        }
                        else
                        {
                            cellBounds = oyb.itw();
                        }

                        // An empty rectangle adds no wrap area.
                        if (!cellBounds.IsEmpty)
                        {
                            WelriTec.Formatting.RowFormat.TablePositioning position = ((object)item.oxp() as TableModel).__n4e07408562bedb8b60ce05c1().TablePosition;
                            float left = cellBounds.Left - position.DistanceFromLeft;
                            float top = cellBounds.Top - position.DistanceFromTop;
                            float width = cellBounds.Width + position.DistanceFromLeft + position.DistanceFromRight;
                            float height = cellBounds.Height + position.DistanceFromTop + position.DistanceFromBottom;
                            oyd.Add(new System.Drawing.RectangleF(left, top, width, height));
                            oye.Add(WelriTec.Documents.TextWrappingStyle.Square);
                        }
                    }
                }

                // A text box is never shorter than minHeight, which is the line height from the
                // paragraph branch or 0 otherwise.
                size.Height = System.Math.Max(minHeight, size.Height);
            }
            else if (((object)item.oxp() as TableModel).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
            {
                // For an absolutely positioned non-text-box table, the area is added unexpanded as
                // a Square wrap area.
                System.Drawing.RectangleF positionBounds;
                if (oyb.iub().Count > 0)
                {
                    positionBounds = new System.Drawing.RectangleF(
                        oyb.iub().iuu(0).itw().X,
                        oyb.iub().iuu(0).itw().Y,
                        oyb.itw().Width,
                        oyb.itw().Height);
                }
                else
                {
                    positionBounds = oyb.itw();
                }

                if (!positionBounds.IsEmpty)
                {
                    oyd.Add(new System.Drawing.RectangleF(positionBounds.Left, positionBounds.Top, positionBounds.Width, positionBounds.Height));
                    oye.Add(WelriTec.Documents.TextWrappingStyle.Square);
                }
            }

            // A top-level table gets its frame laid out only when emb() is false, but it returns
            // in either case, so isl is not called for it.
            if (IsTopLevelTable(table) && !oxl().emb())
            {
                LayoutTableFrame(table);
            }

            if (IsTopLevelTable(table))
            {
                return;
            }
        }

        // A paragraph context whose only child is a paragraph holding only a column break gets a
        // zero size.
        if (LayoutContext.iua() is WelriTec.Documents.Paragraph
            && LayoutContext.iub().Count == 1
            && LayoutContext.iub().iuu(0).iua() is WelriTec.Documents.Paragraph
            && LayoutContext.iub().iuu(0).iub().Count == 1
            && LayoutContext.iub().iuu(0).iub().iuu(0).iua() is WelriTec.Break
            && ((object)LayoutContext.iub().iuu(0).iub().iuu(0).iua() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            size = default(System.Drawing.SizeF);
        }

        // When CheckCellHeightRule() is true, the stored height gets an extra 0.5.
        if (CheckCellHeightRule())
        {
            LayoutContext.isl(new System.Drawing.RectangleF(startBounds.Location, new System.Drawing.SizeF(size.Width, size.Height + 0.5f)));
        }
        else
        {
            System.Drawing.RectangleF requested = new System.Drawing.RectangleF(startBounds.Location, size);
            // lhj receives the requested rectangle and the context item. An empty result, or an
            // inline, behind, in-front or top-and-bottom style, keeps the full requested size.
            CellLayout cellLayout = oxl().eij().lhj(requested, LayoutContext.iua());
            System.Drawing.RectangleF wrapBounds = cellLayout.Bounds();
            if (wrapBounds.IsEmpty
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.Inline
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.Behind
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
            {
                LayoutContext.isl(new System.Drawing.RectangleF(startBounds.Location, size));
            }
            else
            {
                // For other wrapping styles the width stays as requested, except for a picture
                // context, where it stops at the wrap area's X. Example: start X 40 and wrap X 160
                // give width 120.
                float width = requested.Width;
                if (cellLayout.Style().hih() != WelriTec.Documents.TextWrappingStyle.TopAndBottom
                    && LayoutContext.iua() is WelriTec.Fields.DocPicture)
                {
                    width = cellLayout.Bounds().X - startBounds.X;
                }

                LayoutContext.isl(new System.Drawing.RectangleF(startBounds.Location, new System.Drawing.SizeF(width, size.Height)));
            }
        }

        // Sets the height to zero and keeps the start width when a paragraph item sits outside a
        // paragraph context and abap, the identity flag and emb() are all true.
        if (!(LayoutContext.iua() is WelriTec.Documents.Paragraph)
            && item.oxp() is WelriTec.Documents.Paragraph
            && ((object)item.oxp().Identity() as ParagraphFormat2).abap()
            && item.oxp().Identity().__n9400f1b21cb527d7fa3d3eab()
            && oxl().emb())
        {
            LayoutContext.isl(new System.Drawing.RectangleF(startBounds.Location, new System.Drawing.SizeF(startBounds.Width, 0f)));
        }

        // oyk runs after the bounds are final, with whatever drop-cap value the cell check
        // produced.
        oyk(dropCap, LayoutContext);

        // An empty end-of-section paragraph with no pcp value, followed by a NoBreak section, gets
        // its paragraph mark's height as its height. The height is 0 if it has a previous sibling.
        if (!((object)oxc as LayoutContext2).gns() && LayoutContext.iua() is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph endParagraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
            ParagraphFormat2 endFormat = (object)LayoutContext.iua().Identity() as ParagraphFormat2;
            if (endParagraph.IsEndOfSection && string.IsNullOrEmpty(endFormat.pcp()) && endParagraph.IsEmptyParagraph)
            {
                WelriTec.Section section = endParagraph.adoe();
                if (section != null)
                {
                    WelriTec.Section nextSection = (object)section.NextSibling as WelriTec.Section;
                    if (nextSection != null && nextSection.BreakCode == WelriTec.Documents.SectionBreakType.NoBreak)
                    {
                        float markHeight;
                        if (endParagraph.PreviousSibling != null)
                        {
                            markHeight = 0f;
                        }
                        else if (oxl().ehm())
                        {
                            markHeight = oxl().elx(WelriTec.BookmarkStart.b("", stringKey), oxl().ema(endParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null).Height;
                        }
                        else
                        {
                            // Unlike the other emg calls, this one passes
                            // BreakCharacterFormat.Font directly instead of going through elt.
                            markHeight = oxl().emg(WelriTec.BookmarkStart.b("", stringKey), endParagraph.BreakCharacterFormat.Font, (System.Drawing.StringFormat)null).Height;
                        }

                        LayoutContext.isl(new System.Drawing.RectangleF(LayoutContext.itw().Location, new System.Drawing.SizeF(LayoutContext.itw().Width, markHeight)));
                    }
                }
            }
        }

        if (LayoutContext.iua() is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph frameParagraph = (object)LayoutContext.iua() as WelriTec.Documents.Paragraph;
            // Matches a frame paragraph outside a cell: FrameVerticalPos 2, FrameYEx not -1, a
            // negative FrameY, a single paragraph child, and HasRelayout still false.
            if (!frameParagraph.IsInCell
                && LayoutContext.iub().Count == 1
                && LayoutContext.iub().iuu(0).iua() is WelriTec.Documents.Paragraph
                && !frameParagraph.HasRelayout
                && ((object)LayoutContext.iua().Identity() as ParagraphFormat2).abap()
                && frameParagraph.Format.FrameVerticalPos == 2
                && frameParagraph.Format.FrameYEx != -1
                && frameParagraph.Format.FrameY < 0)
            {
                object next = frameParagraph.NextSibling;
                // Matches only when no sibling follows, or when the next paragraph or table is not
                // a frame.
                if (next == null
                    || (next is WelriTec.Documents.Paragraph && !((WelriTec.Documents.Paragraph)next).Format.IsFrame)
                    || (next is WelriTec.Table && !((WelriTec.Table)next).IsFrame))
                {
                    WelriTec.Document document = frameParagraph.Document;
                    // The Contains check keeps each paragraph in the lpn list at most once.
                    if (document != null && !document.LayoutVariables.lpn().Contains((WelriTec.DocumentObject)frameParagraph))
                    {
                        document.LayoutVariables.lpn().Add((WelriTec.DocumentObject)frameParagraph);
                    }

                    // Setting HasRelayout makes the condition above fail on later passes, so the
                    // paragraph is registered and marked only once.
                    frameParagraph.HasRelayout = true;
                    LayoutContext.itg(true);
                }
            }
        }

        // When the previous node's paragraph has all three layout-info flags set and eid() is not
        // hidden, that node is shrunk to zero size at its current position.
        if (item.oxm().iua() is WelriTec.Documents.Paragraph
            && ((object)((object)item.oxm().iua() as WelriTec.Documents.Paragraph).hk as ParagraphLayoutInfo).pbq()
            && ((object)item.oxm().iua().Identity() as ParagraphLayoutInfo).pcz()
            && ((object)item.oxm().iua().Identity() as ParagraphLayoutInfo).__n535fa30d7e25dd8a49f15367()
            && !oxl().eid().IsHidden)
        {
            LayoutNode previous = item.oxm();
            previous.isl(new System.Drawing.RectangleF(
                new System.Drawing.PointF(item.oxm().itw().X, item.oxm().itw().Y),
                new System.Drawing.SizeF(0f, 0f)));
        }
    }
}
