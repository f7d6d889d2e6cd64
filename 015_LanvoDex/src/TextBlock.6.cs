internal partial class TextBlock : sprṃ
{
    /// <summary>
    /// Copies every element of the source sequence into this block and recomputes the bounds after
    /// each one. The cached font style is reset to Undefined so that DominantFontStyle works it out
    /// again on first use.
    /// </summary>
    internal TextBlock(sprṃ source)
    {
        for (int index = 0; index < source.ᜌ(); index++)
        {
            ((sprỗ)this).AddElement(source.ᜀ(index));
            UpdateBounds();
        }
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element each group item yields through ᜇ() and then calls ᜆ() on that item,
    /// recomputing the bounds after each one.
    /// </summary>
    internal TextBlock(ElementGroup source)
    {
        foreach (spr᳐ item in source)
        {
            ((sprỗ)this).AddElement(item.ᜇ());
            item.ᜆ();
            UpdateBounds();
        }
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so only the bounds and the cached style need
    /// setting here. Each constructor ends by resetting ᜉ to Undefined, which DominantFontStyle
    /// treats as "not yet computed".
    /// </summary>
    internal TextBlock(System.Collections.ArrayList elements) : base(elements)
    {
        UpdateBounds();
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Builds the block from a single element handed to the base constructor, then computes the
    /// bounds and clears the cached style.
    /// </summary>
    internal TextBlock(sprῚ element) : base((ElementEnumerator)element)
    {
        UpdateBounds();
        ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// After the base drawing, outlines the combined bounds. When ᜅ is set, it draws the mmi group
    /// and outlines it; when mmg is set, it does the same for the mmh group. Each outline uses its
    /// own sprḥ value.
    /// </summary>
    internal override void DrawUnderline(sprᴐ graphics)
    {
        base.DrawUnderline(graphics);
        sprḥ.ᜀ(graphics, Bounds(), sprḥ.lze);
        if (ᜅ)
        {
            ((ElementEnumerator)mmi).ᜀ(graphics);
            sprḥ.ᜀ(graphics, mmi.Bounds(), sprḥ.ᜁ);
        }
        if (mmg)
        {
            ((ElementEnumerator)mmh).ᜀ(graphics);
            sprḥ.ᜀ(graphics, mmh.Bounds(), sprḥ.ᜂ);
        }
    }

    /// <summary>
    /// Dispatches on the runtime type. Plain elements and BlockElements go to the base list. A
    /// TextBlock is merged by role: its main elements join this block's main list, its mmi elements
    /// go through AddTrailing and its mmh elements through AddLeading. Other sequences and content
    /// groups are unpacked item by item.
    /// </summary>
    internal override bool AddElement(ElementEnumerator element)
    {
        bool added = true;
        if (element is sprῚ || element is BlockElement)
        {
            base.AddElement(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                for (int index = 0; index < block.ᜌ(); index++)
                {
                    ((sprỗ)this).AddElement(((sprṃ)block).ᜀ(index));
                }
                if (block.ᜅ)
                {
                    for (int index = 0; index < block.mmi.ᜌ(); index++)
                    {
                        AddTrailing(block.mmi.ᜀ(index));
                    }
                }
                if (block.mmg)
                {
                    for (int index = 0; index < block.mmh.ᜌ(); index++)
                    {
                        AddLeading(block.mmh.ᜀ(index));
                    }
                }
            }
            else
            {
                sprṃ sequence = element as sprṃ;
                if (sequence != null)
                {
                    foreach (spr᳐ item in sequence)
                    {
                        ((sprỗ)this).AddElement(item.ᜇ());
                    }
                }
                else
                {
                    ContentGroup group = element as ContentGroup;
                    if (group != null)
                    {
                        foreach (spr᳐ item in group)
                        {
                            ((sprỗ)this).AddElement(item.ᜇ());
                        }
                    }
                    else
                    {
                        // Any other type is rejected: nothing is added, and the bounds and cached
                        // style stay as they were.
                        added = false;
                    }
                }
            }
        }
        // Bounds and the cached style are refreshed only when something was added, because the
        // added content can change both.
        if (added)
        {
            UpdateBounds();
            ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Marks the block as having an mmh group and creates that group on first use. A plain element
    /// is appended as it is. A TextBlock is flattened: its main, mmi and mmh elements all go into
    /// mmh.
    /// </summary>
    internal void AddLeading(ElementEnumerator element)
    {
        mmg = true;
        if (mmh == null)
        {
            mmh = new sprṃ();
        }
        if (element is sprῚ)
        {
            ((sprỗ)mmh).AddElement(element);
        }
        else
        {
            // Only plain elements and TextBlocks are accepted here. Anything else throws
            // InvalidOperationException.
            if (!(element is TextBlock))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.ᜌ(); index++)
            {
                ((sprỗ)mmh).AddElement(((sprṃ)block).ᜀ(index));
            }
            if (block.ᜅ)
            {
                for (int index = 0; index < block.mmi.ᜌ(); index++)
                {
                    ((sprỗ)mmh).AddElement(block.mmi.ᜀ(index));
                }
            }
            if (block.mmg)
            {
                for (int index = 0; index < block.mmh.ᜌ(); index++)
                {
                    ((sprỗ)mmh).AddElement(block.mmh.ᜀ(index));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddLeading but targets ᜅ and mmi. The same flattening applies: a TextBlock's main,
    /// mmi and mmh elements all go into mmi.
    /// </summary>
    internal void AddTrailing(ElementEnumerator element)
    {
        ᜅ = true;
        if (mmi == null)
        {
            mmi = new sprṃ();
        }
        if (element is sprῚ)
        {
            ((sprỗ)mmi).AddElement(element);
        }
        else
        {
            // As in AddLeading, types other than a plain element or a TextBlock throw.
            if (!(element is TextBlock))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.ᜌ(); index++)
            {
                ((sprỗ)mmi).AddElement(((sprṃ)block).ᜀ(index));
            }
            if (block.ᜅ)
            {
                for (int index = 0; index < block.mmi.ᜌ(); index++)
                {
                    ((sprỗ)mmi).AddElement(block.mmi.ᜀ(index));
                }
            }
            if (block.mmg)
            {
                for (int index = 0; index < block.mmh.ᜌ(); index++)
                {
                    ((sprỗ)mmi).AddElement(block.mmh.ᜀ(index));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle RectangleHelper.ᜌ() returns after the base layout reset, then
    /// grows it. mmh rectangles can extend it upward, left or right, but never downward. mmi
    /// rectangles can extend it downward, left or right, but never upward.
    /// </summary>
    private void UpdateBounds()
    {
        base.ResetLayout();
        mmj = RectangleHelper.ᜌ();
        if (mmg)
        {
            for (int index = 0; index < mmh.ᜌ(); index++)
            {
                System.Drawing.RectangleF bounds = mmh.ᜀ(index).ᜆ();
                // Moving the top edge up keeps the bottom fixed. For example, a top of 10 with
                // height 20 and an element top of 4 gives height 26 and Y 4.
                if (mmj.Top > bounds.Top)
                {
                    mmj.Height += mmj.Top - bounds.Top;
                    mmj.Y = bounds.Y;
                }
                if (mmj.Left > bounds.Left)
                {
                    mmj.Width += mmj.Left - bounds.Left;
                    mmj.X = bounds.X;
                }
                if (mmj.Right < bounds.Right)
                {
                    mmj.Width += bounds.Right - mmj.Right;
                }
            }
        }
        if (ᜅ)
        {
            for (int index = 0; index < mmi.ᜌ(); index++)
            {
                System.Drawing.RectangleF bounds = mmi.ᜀ(index).ᜆ();
                // Only the height grows here, so the top stays where it is and the bottom moves
                // down to the element's bottom.
                if (mmj.Bottom < bounds.Bottom)
                {
                    mmj.Height += bounds.Bottom - mmj.Bottom;
                }
                if (mmj.Left > bounds.Left)
                {
                    mmj.Width += mmj.Left - bounds.Left;
                    mmj.X = bounds.X;
                }
                if (mmj.Right < bounds.Right)
                {
                    mmj.Width += bounds.Right - mmj.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums character counts from ᜋ() for elements whose style includes Regular, Bold or Italic,
    /// then divides each sum by the total character count. Any share above ᜊ (0.7) adds that flag.
    /// For example, 80 bold characters out of 100 gives 0.8, so Bold is added.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int index = 0; index < ᜌ(); index++)
        {
            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += base.ᜀ(index).ᜋ().Length;
            }
            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += base.ᜀ(index).ᜋ().Length;
            }
            if ((base.ᜀ(index).ᜈ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += base.ᜀ(index).ᜋ().Length;
            }
            total += base.ᜀ(index).ᜋ().Length;
        }
        for (int index = 0; index < 3; index++)
        {
            // With no characters the total is zero, so every share becomes NaN. No comparison then
            // passes and the result falls through to Mixed.
            shares[index] /= total;
        }
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            if (shares[index] > ᜊ)
            {
                switch (index)
                {
                    case 0:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        ᜉ |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // Mixed is chosen when no single style covers more than the threshold share of the text.
        if (!found)
        {
            ᜉ = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the rectangle UpdateBounds keeps, which includes the mmh and mmi rectangles.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds()
    {
        return mmj;
    }

    /// <summary>
    /// Walks the sorted words and blocks and merges consecutive words into one WordBox while text
    /// accumulates. A word is closed and emitted when the next word's ᜀ(current) test fails. Gap
    /// strings from ᜀ(x, spacing, ref position) are inserted between words, and their lengths are
    /// added to the closed word's ᜈ() value.
    /// </summary>
    internal System.Collections.ArrayList BreakIntoLines(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spacing)
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        // When AllLeaves() holds, an empty list is returned at once.
        if (AllLeaves())
        {
            return lines;
        }
        System.Collections.ArrayList items = CollectWords(flag);
        System.Text.StringBuilder text = new System.Text.StringBuilder(ᜌ());
        WordBox current = null;
        WordBox previous = null;
        int padding = 0;
        float position = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            WordBox word = items[index] as WordBox;
            if (word != null)
            {
                // Only the first word gets a lead string measured from startX, which is prefixed
                // to its own text.
                if (index == 0)
                {
                    string lead = word.ᜀ(startX, spacing, ref position);
                    if (lead.Length > 0)
                    {
                        word.ᜀ(string.Concat(lead, word.ᜃ()));
                    }
                }
                if (current != null)
                {
                    text.Append(current.ᜃ());
                    string gap = word.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
                    padding += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // When the test fails, the accumulated text (ending with the current word's
                    // text and the gap) becomes the current word's text. Accumulation then
                    // restarts.
                    if (!word.ᜀ((object)current))
                    {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜈ() + padding);
                        text.Length = 0;
                        padding = 0;
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(word.ᜁ());
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                BlockElement block = items[index] as BlockElement;
                if (block != null)
                {
                    if (current != null)
                    {
                        text.Append(current.ᜃ());
                        // Space padding before a block is computed only in the default recognition
                        // mode. The number of spaces is the gap width over the word width, rounded
                        // up when the fraction exceeds 0.6. For example, 1.5 gives 1 space and 2.7
                        // gives 3; a ratio of 0.6 or less gives none.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float gapWidth = block.ᜆ().Right - current.ᜉ().Right;
                            float wordWidth = current.ᜆ();
                            double ratio = gapWidth / wordWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜈ() + padding);
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(word.ᜁ());
                        }
                        lines.Add(current);
                    }
                    // A block ends the run. Both word references and the accumulators are cleared,
                    // and the block itself is emitted as its own entry.
                    previous = null;
                    current = null;
                    lines.Add(block);
                    text.Length = 0;
                    padding = 0;
                }
            }
            // The last word becomes previous before current moves on. Because word is null for
            // blocks, current is null right after a block.
            if (current != null)
            {
                previous = current;
            }
            current = word;
        }
        // When the sequence ends on a block, or holds no items, nothing is left to flush.
        if (current == null)
        {
            return lines;
        }
        // The final word absorbs the text still waiting in the accumulator plus one more gap.
        // Padding grows by one extra only when that gap equals a particular string from
        // PdfNamedAction.b.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
            if (gap == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                padding++;
            }
            current.ᜀ(current.ᜈ() + padding);
            current.ᜀ(string.Concat(text.ToString(), gap, current.ᜃ()));
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Wraps mmh elements as Superscript, mmi elements as Subscript and main elements as Regular
    /// WordBoxes. Blocks are taken from the main list only. The combined list is sorted with the
    /// comparer mmk, which BreakIntoLines relies on for reading order.
    /// </summary>
    private System.Collections.ArrayList CollectWords(bool flag)
    {
        System.Collections.ArrayList words = new System.Collections.ArrayList();
        if (mmg)
        {
            foreach (spr᳐ item in mmh)
            {
                sprῚ element = item.ᜇ() as sprῚ;
                if (element != null)
                {
                    words.Add(new WordBox(element, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (ᜅ)
        {
            foreach (spr᳐ item in mmi)
            {
                sprῚ element = item.ᜇ() as sprῚ;
                if (element != null)
                {
                    words.Add(new WordBox(element, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (spr᳐ item in this)
        {
            sprῚ element = item.ᜇ() as sprῚ;
            if (element != null)
            {
                words.Add(new WordBox(element, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                BlockElement block = item.ᜇ() as BlockElement;
                if (block != null)
                {
                    words.Add(block);
                }
            }
        }
        words.Sort(mmk);
        return words;
    }

    /// <summary>
    /// Collects only the mmi items and then the mmh items into a new group. The block's main
    /// elements are not included.
    /// </summary>
    internal ElementGroup FlattenElements()
    {
        ElementGroup group = new ElementGroup();
        if (ᜅ)
        {
            foreach (spr᳐ item in mmi)
            {
                group.ᜄ(item);
            }
        }
        if (mmg)
        {
            foreach (spr᳐ item in mmh)
            {
                group.ᜄ(item);
            }
        }
        return group;
    }

    /// <summary>
    /// Without mmi or mmh content this defers to the base text. Otherwise it merges main, mmi and
    /// mmh elements, orders them with sprẈ.ᜁ, concatenates each element's ᜋ() text and appends a
    /// fixed suffix from PdfNamedAction.b.
    /// </summary>
    internal override string Text()
    {
        if (!(ᜅ | mmg))
        {
            return base.Text();
        }
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        for (int index = 0; index < ᜌ(); index++)
        {
            elements.Add(base.ᜀ(index));
        }
        if (ᜅ)
        {
            for (int index = 0; index < mmi.ᜌ(); index++)
            {
                elements.Add(mmi.ᜀ(index));
            }
        }
        if (mmg)
        {
            for (int index = 0; index < mmh.ᜌ(); index++)
            {
                elements.Add(mmh.ᜀ(index));
            }
        }
        sprẈ.ᜁ(elements);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int index = 0; index < elements.Count; index++)
        {
            builder.Append(((ElementEnumerator)elements[index]).ᜋ());
        }
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
        return builder.ToString();
    }

    /// <summary>
    /// Computes the style lazily. Any constructor or successful AddElement resets it to Undefined,
    /// which triggers the next computation.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle DominantFontStyle()
    {
        if (ᜉ == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return ᜉ;
    }

    /// <summary>
    /// Uses the base offset when there are main elements. Otherwise it falls back to the first mmi
    /// element, then the first mmh element. A block with none of these throws
    /// InvalidOperationException.
    /// </summary>
    internal override System.Drawing.PointF Offset()
    {
        if (ᜌ() != 0)
        {
            return base.Offset();
        }
        if (ᜅ)
        {
            return mmi.ᜀ(0).ᜂ();
        }
        if (mmg)
        {
            return mmh.ᜀ(0).ᜂ();
        }
        ᜌ();
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// The shift is measured from the base offset, not from this override. The same delta is
    /// applied to the main elements, to mmi and mmh when their flags are set, and to the cached
    /// bounds, so the bounds need not be recomputed.
    /// </summary>
    internal override void SetLocation(System.Drawing.PointF location)
    {
        System.Drawing.PointF delta = new System.Drawing.PointF(location.X - base.Offset().X, location.Y - base.Offset().Y);
        ᜁ(delta);
        if (ᜅ)
        {
            mmi.ᜁ(delta);
        }
        if (mmg)
        {
            mmh.ᜁ(delta);
        }
        mmj.X += delta.X;
        mmj.Y += delta.Y;
    }

    internal bool GetHasLeading()
    {
        return ᜅ;
    }

    internal bool GetHasTrailing()
    {
        return mmg;
    }

    /// <summary>
    /// ᜊ is the share above which a style counts as dominant in ComputeFontStyle. mmk is the
    /// comparer CollectWords sorts with.
    /// </summary>
    static TextBlock()
    {
        ᜊ = 0.7f;
        mmk = WordBox.ᜀ();
    }
}
