/*
 * Positions and sizes a tree of layout elements: it measures the topmost visible paragraph line,
 * shifts bounds by an offset or to an origin, and clamps widths and heights down the tree. The
 * move methods recurse through Children(), and each level ends by calling LayoutChildren, which
 * resets Descent and MinHeight from the child at currentIndex. OffsetRecursive decides per child
 * whether a floating table, a picture or a frame moves fully, only vertically or not at all.
 * Resize passes a possibly recomputed width or height down each child branch.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement : IDisposable
{
    /// <summary>
    /// Returns the own top when there are no children; otherwise the smallest top among visible
    /// children owned by a ParagraphBase (directly or as a FieldLayout target) whose
    /// CharacterFormat.Position is 0. If no child qualifies, float.MaxValue comes back, so callers
    /// get that value rather than the own top.
    /// </summary>
    internal float MeasureTop()
    {
        if(Children().Count <= 0)
        {
            return Bounds().Top;
        }

        float result = float.MaxValue;
        foreach(LayoutElement textboxLine in Children())
        {
            if(textboxLine.Owner().Parent().IsHidden())
            {
                continue;
            }

            ParagraphBase tempParagraphBase = null;
            if(textboxLine.Owner() is ParagraphBase)
            {
                tempParagraphBase =
                    textboxLine.Owner() as
                    ParagraphBase;
            }
            else if(textboxLine.Owner() is FieldLayout &&
                    (textboxLine.Owner() as FieldLayout)
                       .Target() is
                        ParagraphBase)
            {
                tempParagraphBase =
                    (textboxLine.Owner() as FieldLayout)
                        .Target() as
                        ParagraphBase;
            }

            if(tempParagraphBase == null ||
               tempParagraphBase
                   .CharacterFormat
                   .Position != 0)
            {
                continue;
            }

            result = Math.Min(result,
                              textboxLine.Bounds()
                                  .Top);
        }

        return result;
    }

    #region Methods
    /// <summary>
    /// A null parent is ignored. The last-line flag only moves upward: it is copied to the parent
    /// when this element has it and the parent does not, and it is never cleared.
    /// </summary>
    public void SetParent(LayoutElement parent)
    {
        if(parent == null) return;
        dom = parent;
        if(dom.IsLastLine())
        {
            return;
        }

        if(IsLastLine)
        {
            dom.IsLastLine = IsLastLine;
        }
    }

    public void SetLayoutStyle(PageLayout2 style)
    {
        if(style == null) return;
        layoutStyle = style;
    }

    /// <summary>
    /// True only for a non-inline DocPicture or text-box Table whose wrapping style is neither
    /// Inline nor Behind. An inline picture falls through to the table checks and so yields false.
    /// </summary>
    private bool IsFloating(LayoutElement element)
    {
        if(element.Owner() is DocPicture)
        {
            if((element.Owner() as DocPicture)
               .TextWrappingStyle !=
               TextWrappingStyle.Inline)
            {
                return (element.Owner() as DocPicture)
                   .TextWrappingStyle !=
                   TextWrappingStyle.Behind;
            }
        }

        if(!(element.Owner() is Table))
        {
            return false;
        }

        if(!(element.Owner() as Table).IsTextBox)
            return false;

        if((element.Owner() as Table)
           .TextBoxFormat
           .TextWrappingStyle ==
           TextWrappingStyle.Inline)
        {
            return false;
        }

        return (element.Owner() as Table)
           .TextBoxFormat
           .TextWrappingStyle !=
           TextWrappingStyle.Behind;
    }

    #region Move （移动）
    /// <summary>
    /// Moves only the visible children, each through OffsetAll; this element's own bounds stay
    /// where they are.
    /// </summary>
    public void Offset(double offsetX, double offsetY, bool includeFloating)
    {
        int index = 0;
        int count = Children().Count;
        for(; index < count; index++)
        {
            LayoutElement child = Children()[index];
            if(child.Owner()
               .Parent()
               .IsHidden())
            {
                continue;
            }

            child.OffsetAll(offsetX, offsetY, includeFloating);
        }
    }

    public void OffsetAll(double offsetX, double offsetY, bool includeFloating)
    {
        // Frame paragraphs are left out here, so such frames keep their position unless
        // OffsetRecursive is called directly with includeFrames.
        this.OffsetRecursive(offsetX, offsetY, includeFloating, false);
    }

    public void OffsetRecursive(double offsetX, double offsetY, bool includeFloating, bool includeFrames)
    {
        bounds = new
            RectangleF(
            new
                PointF(
                (float)(bounds.X + offsetX),
                (float)(bounds.Y + offsetY)),
            bounds.Size);
        // An empty layout rect is treated as unset and is not moved.
        RectangleF layoutRect = LayoutRect();
        if(!layoutRect.IsEmpty)
        {
            LayoutRect(new
                RectangleF(new
                    PointF((float)(LayoutRect().X + offsetX),
                           (float)(LayoutRect().Y + offsetY)),
                           LayoutRect().Size));
        }

        for(int index = 0; index < Children().Count; index++)
        {
            // Runs once per child, so the cell top is written only when the element has children;
            // the value is this element's already shifted Y.
            if(owner is TableCell &&
               !(owner as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (owner
                     .Parent() as
                 CellProperties).SetTop(bounds
                                            .Y);
            }

            LayoutElement textboxLine = Children()[index];
            if(textboxLine == null)
            {
                continue;
            }

            // Absolutely positioned tables never recurse below: an inline text box anchored to a
            // paragraph moves fully, other paragraph-anchored tables move only vertically, and the
            // rest stay put. Each of these moves needs includeFloating.
            if(textboxLine.Owner() is Table)
            {
                Table tempTable = textboxLine.Owner() as Table;
                if(((IFloatingObject)tempTable).PositionFormat().UseAbsolutePosition)
                {
                    if(tempTable.IsTextBox &&
                       (tempTable.TextBox as TextBox).ShapeInfo != null &&
                       (tempTable.TextBox as TextBox).ShapeInfo.TextWrappingStyle ==
                       TextWrappingStyle.Inline &&
                       ((IFloatingObject)tempTable).PositionFormat().TablePosition.VertRelationTo ==
                       VerticalRelation.Paragraph &&
                       includeFloating)
                    {
                        textboxLine.OffsetAll(offsetX, offsetY, includeFloating);
                        continue;
                    }

                    if(((IFloatingObject)tempTable).PositionFormat().TablePosition.VertRelationTo ==
                       VerticalRelation.Paragraph &&
                       includeFloating)
                    {
                        textboxLine.OffsetAll(0d, offsetY, includeFloating);
                    }

                    continue;
                }
            }

            if(textboxLine.Owner() is TableCell)
            {
                // Cell children also carry cached rectangles that must follow the same offset;
                // after this they still recurse like any other child.
                for(int id = 0;
                    id < textboxLine.CachedRects.Count;
                    id++)
                {
                    RectangleF cachedRect = textboxLine.CachedRects[id];
                    cachedRect.X = (float)(cachedRect.X + offsetX);
                    cachedRect.Y = (float)(cachedRect.Y + offsetY);
                    textboxLine.CachedRects[id] = cachedRect;
                }
            }

            if(textboxLine.Owner() is DocPicture &&
               (textboxLine.Owner() as DocPicture).TextWrappingStyle !=
               TextWrappingStyle.Inline)
            {
                DocPicture picture = textboxLine.Owner() as DocPicture;
                // Non-inline pictures anchored to the paragraph, line or bottom margin area follow
                // vertically only, as their horizontal place does not depend on this flow; other
                // anchors are never moved.
                if((picture.VerticalOrigin == VerticalOrigin.Paragraph ||
                    picture.VerticalOrigin == VerticalOrigin.Line ||
                    picture.VerticalOrigin == VerticalOrigin.BottomMarginArea) &&
                   includeFloating)
                {
                    textboxLine.OffsetAll(0d, offsetY, includeFloating);
                }

                continue;
            }

            // Frame paragraphs outside cells are skipped unless includeFrames is set, except those
            // with FrameVerticalPos equal to 2.
            if(!includeFrames &&
               textboxLine.Owner() is
                   Paragraph &&
               !(textboxLine.Owner() as Paragraph).IsInCell &&
               (textboxLine.Owner() as Paragraph).Format
                                                 .IsFrame &&
               (textboxLine
                    .Owner() as Paragraph).Format
                   .FrameVerticalPos !=
               2)
            {
                continue;
            }

            textboxLine.OffsetRecursive(offsetX, offsetY, includeFloating, includeFrames);
        }

        // Refreshes Descent and MinHeight from the moved children, so it has to come after the
        // loop.
        LayoutChildren();
    }

    /// <summary>
    /// Makes coordinates relative to origin by subtracting it, e.g. bounds at (100, 50) with origin
    /// (20, 10) become (80, 40). Width and height are kept, and nothing happens to an element whose
    /// bounds are empty.
    /// </summary>
    public void AdjustBounds(PointF origin)
    {
        int i = 0;

        RectangleF rect = Bounds();

        if(!rect.IsEmpty)
        {
            Bounds(new
                RectangleF(Bounds().X - origin.X,
                           Bounds().Y - origin.Y,
                           Bounds().Width,
                           Bounds().Height));

            RectangleF rectArea1 = LayoutRect();
            if(!rectArea1.IsEmpty)
            {
                LayoutRect(new
                    RectangleF(LayoutRect().X - origin.X,
                               LayoutRect().Y - origin.Y,
                               LayoutRect().Width,
                               LayoutRect().Height));
            }
        }

        for(; i < Children().Count; i++)
        {
            // Children with their own children recurse and so also shift their layout rect; leaf
            // children get only their bounds shifted.
            if(Children()[i].Children()
                 .Count >
               0)
            {
                Children()[i]
                    .AdjustBounds(origin);
                continue;
            }

            RectangleF rectOwn = Children()[i].Bounds();
            if(!rectOwn.IsEmpty)
            {
                Children()[i].Bounds(new
                    RectangleF(Children()[i].Bounds().X - origin.X,
                               Children()[i].Bounds().Y - origin.Y,
                               Children()[i].Bounds().Width,
                               Children()[i].Bounds().Height));
            }
        }

        LayoutChildren();
    }

    public void Resize(float width, float height, float outerWidth, float outerHeight)
    {
        // Only one dimension is clamped per call: the width when it is too wide and outerHeight is
        // 0, else the height when too tall and outerWidth is 0. Nothing grows here.
        if(bounds.Width > width && outerHeight == 0)
        {
            bounds = new
                RectangleF(bounds.X,
                           bounds.Y,
                           width,
                           bounds
                              .Height);
        }
        else if(bounds.Height > height && outerWidth == 0)
        {
            bounds = new
                RectangleF(bounds.X,
                           bounds.Y,
                           bounds.Width,
                           height);
        }

        for(int i = 0;
            i < Children().Count;
            i++)
        {
            LayoutElement childLayoutInfo = Children()[i];
            float widthSum = 0;
            // The sum is built before the current child is checked, so it covers all earlier
            // siblings, skipped or not.
            for(int j = i - 1; j >= 0; j--)
            {
                LayoutElement previous = Children()[j];
                // A null previous child is skipped. The sum takes
                // only the widths of earlier wrap-excluded paragraph items.
                if((previous != null && IsWrapExcluded(previous)) &&
                   previous.Owner() is ParagraphBase)
                {
                    widthSum += previous.Bounds().Width;
                }
            }

            if(childLayoutInfo == null ||
               !IsWrapExcluded(childLayoutInfo))
            {
                continue;
            }

            DocumentObject ownerObj = childLayoutInfo.Owner() as DocumentObject;
            // Climbs the owner chain to the nearest TableCell or Table; reaching a Table first
            // means the cell sizing below does not apply.
            while(!(ownerObj is TableCell) &&
                  ownerObj != null &&
                  !(ownerObj is Table))
            {
                ownerObj = ownerObj.Owner;
            }

            if(ownerObj is TableCell &&
               !(childLayoutInfo.Owner() is TableCell))
            {
                IRenderSurface cell = (IRenderSurface)(ownerObj as TableCell);
                // A nonzero outerHeight selects height mode. The recomputed width or height is
                // stored in the parameter, so later children see it too.
                if(outerHeight != 0)
                {
                    height = outerHeight -
                             (float)(cell.Parent().StartPadding()
                                         .Vertical() +
                                     cell.Parent().EndPadding()
                                         .Vertical());
                }
                else
                {
                    // Example: outerWidth 200, start and end horizontal padding of 10 each and 30
                    // taken by earlier wrap-excluded items gives a width of 150.
                    width = outerWidth -
                            (float)(cell.Parent().StartPadding()
                                        .Horizontal() +
                                    cell.Parent().EndPadding()
                                        .Horizontal()) -
                            widthSum;
                }
            }

            // Earlier items can consume more than the outer width; the result is floored at 0
            // before it is passed down.
            if(width < 0)
            {
                width = 0;
            }

            childLayoutInfo.Resize(width, height, outerWidth, outerHeight);
        }
    }

    /// <summary>
    /// Sets the width to the sum of the child widths, e.g. 40 + 60 gives 100, whether that is
    /// smaller or larger than before.
    /// </summary>
    public void ComputeWidth()
    {
        float width = 0;
        for(int i = 0; i < Children().Count; i++)
        {
            width += Children()[i].Bounds().Width;
        }

        bounds.Width = width;
    }

    /// <summary>
    /// Same sum as ComputeWidth, but the width can only grow: a smaller sum leaves it unchanged.
    /// </summary>
    private void ComputeMaxWidth()
    {
        float width = 0;
        for(int i = 0; i < Children().Count; i++)
        {
            width += Children()[i].Bounds().Width;
        }

        if(width > bounds.Width)
            bounds.Width = width;
    }
    #endregion
    /// <summary>
    /// Does nothing when currentIndex is outside the children range. Otherwise Descent takes the
    /// current child's Y, and MinHeight becomes that Y plus the cursor's line height (e.g. 120 + 14
    /// = 134), copied to every child.
    /// </summary>
    private void LayoutChildren()
    {
        if(currentIndex >= 0 &&
           currentIndex < Children().Count)
        {
            RectangleF rectLocation = Children()[currentIndex].Bounds();
            Descent = rectLocation.Y;
            minHeight = Children()[currentIndex].Bounds().Y +
                      (float)cursor.LineHeight();

            foreach(LayoutElement textboxLine in Children())
            {
                textboxLine.MinHeight = minHeight;
            }
        }
    }

    #endregion
}
