/*
 * TextBlock keeps a main line of layout items plus an optional superscript line (primary) and
 * subscript line (secondary), each a LineBox. Constructors, VisitNode and the two Add methods fill
 * these lines and then call UpdateBounds, which rebuilds a cached rectangle widened to cover the
 * extra lines; GetBounds returns that cache. The constructors and VisitNode reset the cached font
 * style to Undefined, so the next GetFontStyle call recomputes it from how much of the text each
 * style covers. BuildLines turns the items of all three lines into position-sorted word runs and
 * images via CollectItems, then merges neighbouring runs into text with gap spacing. GetText,
 * Location and Render likewise combine the main line with whichever extra lines are flagged
 * present.
 */
using System.Collections;
using System.Drawing;
using System;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// a block of text items with an optional superscript line and subscript line.
/// </summary>
internal partial class TextBlock : LineBox
{
    static TextBlock()
    {
        // a style is reported only when strictly more than 70 percent of the text length carries
        // it, e.g. 8 bold characters out of 10 gives 0.8 and counts, while 7 out of 10 gives
        // exactly 0.7 and does not.
        styleThreshold = 0.7f;
        // one comparer shared by every block; CollectItems sorts the mixed list of word runs and
        // images with it.
        itemComparer = WordRun.CreateComparer();
    }

    #region construction function

    internal TextBlock(LineBox line)
    {
        // items are copied one at a time into the main line and bounds are rebuilt after each one,
        // so the cached rectangle always covers the items added so far.
        for (int index = 0; index < line.ItemCount(); index++)
        {
            Add(line.ItemAt(index));
            UpdateBounds();
        }
        // Undefined marks the style cache as stale, so the first GetFontStyle call runs
        // CalculateFontStyle.
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock(ElementEntryCollection entries)
    {
        // same as the line constructor, but each entry is unwrapped to its element before it is
        // added.
        foreach (ElementEntry entry in entries)
        {
            Add(entry.GetElement());
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock(ArrayList items)
        : base(items)
    {
        // the base constructor takes the whole list, so bounds only need to be rebuilt once here.
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// the cast selects the base constructor overload that takes a LayoutElement, so the cell
    /// becomes the block's first content.
    /// </summary>
    internal TextBlock(CellBox cell)
        : base((LayoutElement)cell)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    #endregion

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        // the frame uses GetBounds, so it surrounds the main line together with both extra lines,
        // not just the main items.
        DrawHelper.DrawFrame(context, GetBounds(), DrawHelper.FrameColor);
        if (hasSecondary)
        {
            secondaryLine.Render(context);
            DrawHelper.DrawFrame(context, secondaryLine.GetBounds(), DrawHelper.SecondaryColor);
        }
        if (hasPrimary)
        {
            primaryLine.Render(context);
            DrawHelper.DrawFrame(context, primaryLine.GetBounds(), DrawHelper.PrimaryColor);
        }
    }

    /// <summary>
    /// returns false and leaves the block untouched for element kinds it does not know; cells and
    /// images go to the base, another TextBlock adds its main items here and its subscript and
    /// superscript items to the matching lines here, and a LineBox or ParagraphLayout adds each
    /// entry's element to the main line.
    /// </summary>
    internal override bool VisitNode(LayoutElement element)
    {
        bool handled = true;
        if (element is CellBox || element is ImageElement)
        {
            // the base result is not used; handled stays true for cells and images.
            base.VisitNode(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                for (int index = 0; index < block.ItemCount(); index++)
                {
                    Add(block.ItemAt(index));
                }
                if (block.hasSecondary)
                {
                    for (int index = 0; index < block.secondaryLine.ItemCount(); index++)
                    {
                        // each call goes through the type check and bounds rebuild in
                        // AddSecondaryElement, so an item in the other block's subscript line that
                        // is neither a cell nor a TextBlock makes it throw.
                        AddSecondaryElement(block.secondaryLine.ItemAt(index));
                    }
                }
                if (block.hasPrimary)
                {
                    for (int index = 0; index < block.primaryLine.ItemCount(); index++)
                    {
                        AddPrimaryElement(block.primaryLine.ItemAt(index));
                    }
                }
            }
            else
            {
                LineBox line = element as LineBox;
                if (line != null)
                {
                    foreach (ElementEntry entry in line)
                    {
                        Add(entry.GetElement());
                    }
                }
                else
                {
                    ParagraphLayout paragraph = element as ParagraphLayout;
                    if (paragraph != null)
                    {
                        foreach (ElementEntry entry in paragraph)
                        {
                            Add(entry.GetElement());
                        }
                    }
                    else
                    {
                        handled = false;
                    }
                }
            }
        }
        // bounds and the style cache are refreshed only when something was merged.
        if (handled)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return handled;
    }

    /// <summary>
    /// adds a cell or the content of another block to the superscript line.
    /// </summary>
    internal void AddPrimaryElement(LayoutElement element)
    {
        // the flag is set and the line created before the type check, so a rejected element still
        // leaves an empty superscript line marked as present.
        hasPrimary = true;
        if (primaryLine == null)
        {
            primaryLine = new LineBox();
        }
        if (element is CellBox)
        {
            primaryLine.Add(element);
        }
        else if (element is TextBlock)
        {
            // the other block is flattened: its main items, then its subscript items, then its
            // superscript items all land in this superscript line in that order.
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.ItemCount(); index++)
            {
                primaryLine.Add(block.ItemAt(index));
            }
            if (block.hasSecondary)
            {
                for (int index = 0; index < block.secondaryLine.ItemCount(); index++)
                {
                    primaryLine.Add(block.secondaryLine.ItemAt(index));
                }
            }
            if (block.hasPrimary)
            {
                for (int index = 0; index < block.primaryLine.ItemCount(); index++)
                {
                    primaryLine.Add(block.primaryLine.ItemAt(index));
                }
            }
        }
        else
        {
            // any element that is neither a cell nor a TextBlock is rejected with
            // InvalidOperationException.
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        // rebuilding here keeps GetBounds covering the newly added superscript items.
        UpdateBounds();
    }

    /// <summary>
    /// adds a cell or the content of another block to the subscript line.
    /// </summary>
    internal void AddSecondaryElement(LayoutElement element)
    {
        // as with the superscript line, the flag and line exist even if the element below is
        // rejected.
        hasSecondary = true;
        if (secondaryLine == null)
        {
            secondaryLine = new LineBox();
        }
        if (element is CellBox)
        {
            secondaryLine.Add(element);
        }
        else if (element is TextBlock)
        {
            // all three lines of the other block go into this subscript line, main items first.
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.ItemCount(); index++)
            {
                secondaryLine.Add(block.ItemAt(index));
            }
            if (block.hasSecondary)
            {
                for (int index = 0; index < block.secondaryLine.ItemCount(); index++)
                {
                    secondaryLine.Add(block.secondaryLine.ItemAt(index));
                }
            }
            if (block.hasPrimary)
            {
                for (int index = 0; index < block.primaryLine.ItemCount(); index++)
                {
                    secondaryLine.Add(block.primaryLine.ItemAt(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // bounds are rebuilt so the subscript items are covered.
        UpdateBounds();
    }

    /// <summary>
    /// widens the bounds so that they cover the superscript and subscript lines.
    /// </summary>
    private void UpdateBounds()
    {
        // the base bounds are refreshed first, then the cached rectangle is rebuilt from
        // BoundsFactory.Create() rather than widened from its previous value.
        base.RecalculateBounds();
        bounds = BoundsFactory.Create();
        // superscript items can only raise the top and push the sides out; the bottom stays put,
        // e.g. Top 100 and Height 20 with an item at Top 90 gives Y 90 and Height 30, bottom still
        // 120.
        if (hasPrimary)
        {
            for (int index = 0; index < primaryLine.ItemCount(); index++)
            {
                RectangleF itemBounds = primaryLine.ItemAt(index).GetBounds();
                if (bounds.Top > itemBounds.Top)
                {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                // growing only Width moves the right edge while X stays fixed.
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        // subscript items can only lower the bottom and push the sides out; the top is never
        // moved, e.g. Bottom 120 with an item reaching 128 adds 8 to Height.
        if (hasSecondary)
        {
            for (int index = 0; index < secondaryLine.ItemCount(); index++)
            {
                RectangleF itemBounds = secondaryLine.ItemAt(index).GetBounds();
                if (bounds.Bottom < itemBounds.Bottom)
                {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// calc the font style from the share of text in each style.
    /// </summary>
    private void CalculateFontStyle()
    {
        // index 0 counts regular text, 1 bold and 2 italic; the flags are tested independently, so
        // a bold italic item adds its length to both and the shares can sum to more than 1.
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < ItemCount(); index++)
        {
            LayoutElement item = base.ItemAt(index);
            FontStyle style = item.GetFontStyle();
            int length = item.GetText().Length;
            if ((style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += length;
            }
            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += length;
            }
            if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += length;
            }
            // the total counts each item's text length once, whatever its flags.
            totalLength += length;
        }
        for (int index = 0; index < 3; index++)
        {
            // counts become fractions of the total text length, e.g. 8 bold characters out of 10
            // give a bold share of 0.8.
            shares[index] /= totalLength;
        }
        bool found = false;
        // every share above the threshold is OR-ed in, so 0.9 bold and 0.8 italic both set their
        // flags.
        for (int index = 0; index < 3; index++)
        {
            if (!(shares[index] > styleThreshold))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    fontStyle |= FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    fontStyle |= FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    fontStyle |= FontStyle.Italic;
                    found = true;
                    break;
            }
        }
        // when no share passes the threshold, e.g. 5 bold and 5 regular characters at 0.5 each,
        // the block is marked Mixed.
        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        // the cached rectangle from UpdateBounds, shifted by the Location setter, which unlike
        // Bounds() includes the superscript and subscript lines.
        return bounds;
    }

    /// <summary>
    /// joins the word runs of this block into lines of text.
    /// </summary>
    internal ArrayList BuildLines(bool option, RecognitionMode mode, float lineStart, float factor)
    {
        // current is the run waiting to be emitted and pending holds the text gathered so far; a
        // run that CanMerge with its predecessor is not emitted, so a merged group comes out as
        // its last run carrying the whole group's text, with padding summing the gap lengths.
        // carry goes by reference through every GetGapText call in order, so whatever it holds
        // passes from one gap to the next.
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList items = CollectItems(option);
        StringBuilder pending = new StringBuilder(ItemCount());
        WordRun current = null;
        WordRun previous = null;
        int padding = 0;
        float carry = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            WordRun run = items[index] as WordRun;
            if (run != null)
            {
                // only the first sorted item gets a leading gap measured from lineStart; if that
                // item is an image, no leading gap is added.
                if (index == 0)
                {
                    string leading = run.GetGapText(lineStart, factor, ref carry);
                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // the gap is measured from the right edge of the current run to the new run.
                    string gap = run.GetGapText(current.GetLeft() + current.GetRect().Width, factor, ref carry);
                    padding += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    // on a break the gathered text, including the gap to the new run, is written
                    // into current, so an emitted run ends with the spacing that follows it.
                    if (!run.CanMerge(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetPadding(current.GetPadding() + padding);
                        pending.Length = 0;
                        padding = 0;
                        // a superscript or subscript run takes its trailing state from the run
                        // that follows it.
                        if (current.GetSuperscript() != SuperscriptStateEnum.Regular)
                        {
                            current.SetTrailingState(run.GetTrailingState());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                ImageElement image = items[index] as ImageElement;
                if (image != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // in Fixed mode the distance from the run's right edge to the image's
                        // right edge is divided by the run's space width; a count of 2.5 gives 2
                        // spaces, 2.7 gives 3 and 0.5 gives none, because rounding up and any
                        // spaces at all need a part above 0.6.
                        if (mode == RecognitionMode.Fixed)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = image.GetBounds().Right - current.GetRect().Right;
                            float spaceWidth = current.GetSpaceWidth();
                            double count = gapWidth / spaceWidth;
                            if (count > 0.6f)
                            {
                                int whole = (int)Math.Floor(count);
                                int total = count - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < total; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetPadding(current.GetPadding() + padding);
                        if (current.GetSuperscript() != SuperscriptStateEnum.Regular)
                        {
                            current.SetTrailingState(run.GetTrailingState());
                        }
                        result.Add(current);
                    }
                    // clearing both runs makes text after the image start a new group, so no gap
                    // is measured across the image.
                    previous = null;
                    current = null;
                    result.Add(image);
                    pending.Length = 0;
                    padding = 0;
                }
            }
            // previous keeps the last run that was waiting, which the final flush uses to measure
            // its gap.
            if (current != null)
            {
                previous = current;
            }
            // for an image run is null, so nothing is left waiting after it.
            current = run;
        }
        // the last waiting run is always emitted; when text is still pending it gets the pending
        // text, a gap measured by the previous run, and its own text.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string gap = previous.GetGapText(current.GetLeft() + current.GetSize().Width, factor, ref carry);
                if (gap == LanvoDex.Actions.PdfNamedAction.b("", 10))
                {
                    padding++;
                }
                current.SetPadding(current.GetPadding() + padding);
                current.SetText(pending.ToString() + gap + current.GetText());
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// collects the word runs and images of all lines, sorted by position.
    /// </summary>
    private ArrayList CollectItems(bool option)
    {
        // superscript cells are tagged Superscript and subscript cells Subscript, and only the
        // main line contributes images; entries of the extra lines that are not cells are skipped.
        ArrayList items = new ArrayList();
        if (hasPrimary)
        {
            foreach (ElementEntry entry in primaryLine)
            {
                CellBox cell = entry.GetElement() as CellBox;
                if (cell != null)
                {
                    items.Add(new WordRun(cell, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondary)
        {
            foreach (ElementEntry entry in secondaryLine)
            {
                CellBox cell = entry.GetElement() as CellBox;
                if (cell != null)
                {
                    items.Add(new WordRun(cell, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementEntry entry in this)
        {
            CellBox cell = entry.GetElement() as CellBox;
            if (cell != null)
            {
                items.Add(new WordRun(cell, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageElement image = entry.GetElement() as ImageElement;
                if (image != null)
                {
                    items.Add(image);
                }
            }
        }
        // the final order comes from itemComparer; ArrayList.Sort is not stable, so items the
        // comparer ranks equal can come out in any order.
        items.Sort(itemComparer);
        return items;
    }

    internal ElementEntryCollection GetChildren()
    {
        // only the subscript entries followed by the superscript entries are returned; the main
        // line's items are left out.
        ElementEntryCollection children = new ElementEntryCollection();
        if (hasSecondary)
        {
            foreach (ElementEntry entry in secondaryLine)
            {
                children.Add(entry);
            }
        }
        if (hasPrimary)
        {
            foreach (ElementEntry entry in primaryLine)
            {
                children.Add(entry);
            }
        }
        return children;
    }

    internal override string GetText()
    {
        // a block without superscript or subscript keeps the plain text
        if (!(hasSecondary || hasPrimary))
        {
            return base.GetText();
        }

        // the main, subscript and superscript items are gathered into one list so they can be
        // arranged together before their text is joined.
        ArrayList parts = new ArrayList();
        for (int index = 0; index < ItemCount(); index++)
        {
            parts.Add(base.ItemAt(index));
        }
        if (hasSecondary)
        {
            for (int index = 0; index < secondaryLine.ItemCount(); index++)
            {
                parts.Add(secondaryLine.ItemAt(index));
            }
        }
        if (hasPrimary)
        {
            for (int index = 0; index < primaryLine.ItemCount(); index++)
            {
                parts.Add(primaryLine.ItemAt(index));
            }
        }
        // the list is arranged in place, since the same list is read right after.
        LineLayoutHelper.Arrange(parts);

        StringBuilder text = new StringBuilder();
        for (int index = 0; index < parts.Count; index++)
        {
            text.Append(((LayoutElement)parts[index]).GetText());
        }
        // this suffix is appended only on this path, not to the text of a block without extra
        // lines.
        text.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
        return text.ToString();
    }

    #region property

    internal new RectangleF Bounds()
    {
        return base.Bounds();
    }

    internal override FontStyle GetFontStyle()
    {
        // the style is computed on first use and cached until a constructor or VisitNode resets it
        // to Undefined.
        if (fontStyle == FontStyle.Undefined)
        {
            CalculateFontStyle();
        }
        return fontStyle;
    }

    internal override PointF Location()
    {
        // the main line gives the position when it has items; otherwise the first subscript item
        // is used, then the first superscript item.
        if (ItemCount() != 0)
        {
            return base.Location();
        }
        if (hasSecondary)
        {
            return secondaryLine.ItemAt(0).Location();
        }
        if (hasPrimary)
        {
            return primaryLine.ItemAt(0).Location();
        }
        // a block with no items in any line has no position and throws InvalidOperationException.
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    internal override void Location(PointF location)
    {
        // the offset is taken from the main line's position, e.g. origin (10, 20) and target (15,
        // 18) give an offset of (5, -2), which moves all three lines alike.
        PointF origin = base.Location();
        PointF offset = new PointF(location.X - origin.X, location.Y - origin.Y);
        OffsetBy(offset);
        if (hasSecondary)
        {
            secondaryLine.OffsetBy(offset);
        }
        if (hasPrimary)
        {
            primaryLine.OffsetBy(offset);
        }
        // the cached bounds are shifted by the same offset instead of being rebuilt.
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool HasSecondary()
    {
        return hasSecondary;
    }

    internal bool HasPrimary()
    {
        return hasPrimary;
    }

    #endregion
}
