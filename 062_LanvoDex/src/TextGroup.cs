/*
 * Groups positioned text elements into one unit: a main PointPath plus two side collections,
 * superscripts and subscripts. The group can also be turned into ordered text runs. Every way of
 * adding content ends by calling UpdateBounds, which rebuilds the cached bounds field that
 * Bounds() returns. Style() derives a dominant font style from character counts and keeps the
 * result, and a successful AddElement sets it back to Undefined. SplitIntoRuns takes the sorted
 * entries from CollectRuns and merges runs that continue one another, inserting gap text between
 * them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextGroup : PointPath {
    /// <summary>
    /// Copies each element of path into this group and recomputes bounds after every addition; path
    /// itself is not kept.
    /// </summary>
    internal TextGroup(PointPath path) {
        for (int i = 0; i < path.TotalCount; i++) {
            ((ElementCollection2)this).AddElement(path.ElementAt(i));
            this.UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }
    /// <summary>
    /// Works like the PointPath constructor, but also calls Refresh on each wrapper after its
    /// element is added.
    /// </summary>
    internal TextGroup(ElementBuffer buffer) {
        foreach (ElementWrapper wrapper in buffer) {
            ((ElementCollection2)this).AddElement(wrapper.Element());
            wrapper.Refresh();
            this.UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }
    /// <summary>
    /// The base takes the elements. No side collections exist yet, so bounds start from the base
    /// extent alone.
    /// </summary>
    internal TextGroup(ArrayList elements): base(elements) {
        this.UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }
    internal TextGroup(TextElement element): base((BaseElement)element) {
        this.UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }
    /// <summary>
    /// Visits the main elements, then frames the group's bounds, which already cover the side
    /// collections; each side collection is then visited and framed with its own frame style.
    /// </summary>
    internal override void Accept(ElementVisitor visitor) {
        base.Accept(visitor);
        ElementWriter.DrawFrame(visitor, this.Bounds(), ElementWriter.GroupFrame);
        if (hasSubscripts) {
            ((BaseElement)subscripts).Accept(visitor);
            ElementWriter.DrawFrame(visitor, subscripts.Bounds(), ElementWriter.SubscriptFrame);
        }
        if (hasSuperscripts) {
            ((BaseElement)superscripts).Accept(visitor);
            ElementWriter.DrawFrame(visitor, superscripts.Bounds(), ElementWriter.SuperscriptFrame);
        }
    }
    internal override bool AddElement(BaseElement element) {
        bool added = true;
        // Text and inline elements go straight into the main collection through the base override.
        if (element is TextElement || element is InlineElement) {
            base.AddElement(element);
        } else {
            // TextGroup is tested before the PointPath branch because a TextGroup is itself a
            // PointPath; reversing the order would copy only its main elements and lose its
            // subscripts and superscripts.
            TextGroup group = element as TextGroup;
            if (group != null) {
                for (int i = 0; i < group.TotalCount; i++) {
                    ((ElementCollection2)this).AddElement(((PointPath)group).ElementAt(i));
                }
                // Merged subscripts stay subscripts through AddRightElement, and merged
                // superscripts stay superscripts through AddLeftElement.
                if (group.hasSubscripts) {
                    for (int i = 0; i < group.subscripts.TotalCount; i++) {
                        this.AddRightElement(group.subscripts.ElementAt(i));
                    }
                }
                if (group.hasSuperscripts) {
                    for (int i = 0; i < group.superscripts.TotalCount; i++) {
                        this.AddLeftElement(group.superscripts.ElementAt(i));
                    }
                }
            } else if (element is PointPath) {
                foreach (ElementWrapper wrapper in (PointPath)element) {
                    ((ElementCollection2)this).AddElement(wrapper.Element());
                }
            } else if (element is ElementCollection) {
                foreach (ElementWrapper wrapper in (ElementCollection)element) {
                    ((ElementCollection2)this).AddElement(wrapper.Element());
                }
            } else {
                // Any other element type is rejected: nothing is added, bounds and style are
                // untouched, and false is returned.
                added = false;
            }
        }
        if (added) {
            this.UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }
    /// <summary>
    /// Adds to the superscripts collection, creating it on first use. A TextGroup is flattened: its
    /// main, subscript and superscript elements all become superscripts here. Any type other than
    /// TextElement or TextGroup throws InvalidOperationException.
    /// </summary>
    internal void AddLeftElement(BaseElement element) {
        hasSuperscripts = true;
        if (superscripts == null) {
            superscripts = new PointPath();
        }
        if (element is TextElement) {
            ((ElementCollection2)superscripts).AddElement(element);
        } else if (element is TextGroup) {
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.TotalCount; i++) {
                ((ElementCollection2)superscripts).AddElement(((PointPath)group).ElementAt(i));
            }
            if (group.hasSubscripts) {
                for (int i = 0; i < group.subscripts.TotalCount; i++) {
                    ((ElementCollection2)superscripts).AddElement(group.subscripts.ElementAt(i));
                }
            }
            if (group.hasSuperscripts) {
                for (int i = 0; i < group.superscripts.TotalCount; i++) {
                    ((ElementCollection2)superscripts).AddElement(group.superscripts.ElementAt(i));
                }
            }
        } else {
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Mirrors AddLeftElement for the subscripts collection; a TextGroup's main elements and
    /// superscripts are also flattened into subscripts.
    /// </summary>
    internal void AddRightElement(BaseElement element) {
        hasSubscripts = true;
        if (subscripts == null) {
            subscripts = new PointPath();
        }
        if (element is TextElement) {
            ((ElementCollection2)subscripts).AddElement(element);
        } else if (element is TextGroup) {
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.TotalCount; i++) {
                ((ElementCollection2)subscripts).AddElement(((PointPath)group).ElementAt(i));
            }
            if (group.hasSubscripts) {
                for (int i = 0; i < group.subscripts.TotalCount; i++) {
                    ((ElementCollection2)subscripts).AddElement(group.subscripts.ElementAt(i));
                }
            }
            if (group.hasSuperscripts) {
                for (int i = 0; i < group.superscripts.TotalCount; i++) {
                    ((ElementCollection2)subscripts).AddElement(group.superscripts.ElementAt(i));
                }
            }
        } else {
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Starts from the base extent and only ever grows it to take in the side elements.
    /// </summary>
    private void UpdateBounds() {
        base.Invalidate();
        bounds = baseExtent.ToRectangleF();
        // Superscripts can raise the top and widen left or right, but never move the bottom.
        // Example: Y 10 and Height 20 with a superscript top of 4 give Height 26 and Y 4, so the
        // bottom stays at 30.
        if (hasSuperscripts) {
            for (int i = 0; i < superscripts.TotalCount; i++) {
                if (bounds.Top > superscripts.ElementAt(i).Bounds().Top) {
                    bounds.Height += bounds.Top - superscripts.ElementAt(i).Bounds().Top;
                    bounds.Y = superscripts.ElementAt(i).Bounds().Y;
                }
                // Moving X left adds the same amount to Width, so Right stays fixed before the
                // right-edge test.
                if (bounds.Left > superscripts.ElementAt(i).Bounds().Left) {
                    bounds.Width += bounds.Left - superscripts.ElementAt(i).Bounds().Left;
                    bounds.X = superscripts.ElementAt(i).Bounds().X;
                }
                if (bounds.Right < superscripts.ElementAt(i).Bounds().Right) {
                    bounds.Width += superscripts.ElementAt(i).Bounds().Right - bounds.Right;
                }
            }
        }
        // Subscripts can lower the bottom and widen left or right, but never move the top.
        // Example: a bottom of 30 with a subscript bottom of 35 adds 5 to Height.
        if (hasSubscripts) {
            for (int i = 0; i < subscripts.TotalCount; i++) {
                if (bounds.Bottom < subscripts.ElementAt(i).Bounds().Bottom) {
                    bounds.Height += subscripts.ElementAt(i).Bounds().Bottom - bounds.Bottom;
                }

                if (bounds.Left > subscripts.ElementAt(i).Bounds().Left) {
                    bounds.Width += bounds.Left - subscripts.ElementAt(i).Bounds().Left;
                    bounds.X = subscripts.ElementAt(i).Bounds().X;
                }

                if (bounds.Right < subscripts.ElementAt(i).Bounds().Right) {
                    bounds.Width += subscripts.ElementAt(i).Bounds().Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each style flag by the text length of the main elements that carry it and divides by
    /// the total length. A flag is set when its share exceeds styleThreshold. Example: 10
    /// characters, 8 of them bold, give a bold share of 0.8, which is above 0.7, so Bold is set.
    /// Subscripts and superscripts are not counted.
    /// </summary>
    private void ComputeStyle() {
        int i;
        float[] weights = new float[3];
        int total = 0;
        for (i = 0; i < TotalCount; i++) {
            if ((base.ElementAt(i).Style() & FontStyle.Regular) == FontStyle.Regular) {
                weights[0] += base.ElementAt(i).Text().Length;
            }
            if ((base.ElementAt(i).Style() & FontStyle.Bold) == FontStyle.Bold) {
                weights[1] += base.ElementAt(i).Text().Length;
            }
            if ((base.ElementAt(i).Style() & FontStyle.Italic) == FontStyle.Italic) {
                weights[2] += base.ElementAt(i).Text().Length;
            }
            total += base.ElementAt(i).Text().Length;
        }
        // With no characters, total is 0 and each share becomes 0/0, which is NaN in float
        // arithmetic. NaN compares false against the threshold, so the result falls to Mixed.
        for (i = 0; i < 3; i++) {
            weights[i] /= total;
        }
        bool found = false;
        for (i = 0; i < 3; i++) {
            if (weights[i] > styleThreshold) {
                switch (i) {
                    case 0:
                    {
                        // Flags are ORed into the existing fontStyle rather than replacing it.
                        fontStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    }
                    case 1:
                    {
                        fontStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    }
                    case 2:
                    {
                        fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                    }
                }
            }
        }
        // When no share passes the threshold, fontStyle is overwritten with Mixed, discarding any
        // earlier bits.
        if (!found) {
            fontStyle = FontStyle.Mixed;
        }
    }
    /// <summary>
    /// Returns the cache kept by UpdateBounds and Anchor(PointF); nothing is recomputed here.
    /// </summary>
    internal override RectangleF Bounds() {
        return this.bounds;
    }
    /// <summary>
    /// Returns runs and inline elements in comparer order. A chain of runs for which Continues
    /// holds is folded into its last run, with GapText output between the texts. That run's
    /// CharCount grows by the number of gap characters inserted. An inline element ends the chain
    /// and is passed through unchanged.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool flag, RecognitionMode mode, float start, float spacing) {
        ArrayList result = new ArrayList();
        // Returns an empty list whenever AreAllNonEmpty() is true.
        if (AreAllNonEmpty()) {
            return result;
        }
        ArrayList runs = CollectRuns(flag);
        StringBuilder text = new StringBuilder(TotalCount);
        FormattedRun current = null;
        FormattedRun previous = null;
        int added = 0;
        // carry is passed by reference through every GapText call in order, so each call can hand
        // state on to the next.
        float carry = 0f;
        for (int i = 0; i < runs.Count; i++) {
            FormattedRun run = runs[i] as FormattedRun;
            if (run == null) {
                InlineElement inline = runs[i] as InlineElement;
                if (inline != null) {
                    if (current != null) {
                        text.Append(current.Text());
                        // Only in the default RecognitionMode is the text padded with spaces. The
                        // gap runs up to the inline element's right edge and is measured in units
                        // of current's SpaceWidth.
                        if (mode == default(RecognitionMode)) {
                            StringBuilder padding = new StringBuilder();
                            double gap = (inline.Bounds().Right - current.Bounds().Right) / current.SpaceWidth();
                            // Spaces are added only past 0.6 of a space width, and the fractional
                            // part adds one more space only past 0.6. Example: a gap of 2.7 gives
                            // 2 plus 1 for the 0.7 fraction, so 3 spaces; 2.3 gives 2 spaces; 0.5
                            // gives none.
                            if (gap > 0.6f) {
                                int whole = (int)Math.Floor(gap);
                                int count = gap - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < count; j++) {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.SetText(text.ToString());
                        current.SetCharCount(current.CharCount() + added);
                        if (current.State() != SuperscriptStateEnum.Regular) {
                            current.Attach(run.Successor());
                        }
                        result.Add(current);
                    }
                    // After an inline element the chain restarts, so neither previous nor current
                    // carries over.
                    previous = null;
                    current = null;
                    result.Add(inline);
                    text.Length = 0;
                    added = 0;
                }
            } else {
                // Only when the first sorted entry is a run does it receive leading gap text
                // measured from start.
                if (i == 0) {
                    string lead = run.GapText(start, spacing, ref carry);
                    if (lead.Length > 0) {
                        run.SetText(string.Concat(lead, run.Text()));
                    }
                }
                if (current != null) {
                    text.Append(current.Text());
                    // The gap is measured from current's right edge, its Left plus its width, to
                    // run.
                    string gapText = run.GapText(current.Left() + current.Size().Width, spacing, ref carry);
                    // added counts the inserted gap characters so the merged run's CharCount can
                    // be raised by that many.
                    added += gapText.Length;
                    if (gapText.Length > 0) {
                        text.Append(gapText);
                    }
                    // When run does not continue current, the buffer becomes current's text and
                    // current is emitted. The buffer holds the chain so far, current's own text
                    // and the gap to run. Otherwise the buffer keeps growing and only run goes on.
                    if (!run.Continues(current)) {
                        current.SetText(text.ToString());
                        current.SetCharCount(current.CharCount() + added);
                        text.Length = 0;
                        added = 0;
                        // A current in the superscript or subscript state is attached to run's
                        // successor before it is emitted.
                        if (current.State() != SuperscriptStateEnum.Regular) {
                            current.Attach(run.Successor());
                        }
                        result.Add(current);
                    }
                }
            }
            // previous keeps the run before current, which the closing gap after the loop needs.
            if (current != null) {
                previous = current;
            }
            current = run;
        }
        // The last run, if any, is always emitted. If a chain is still open, the buffer, a tail
        // gap and the run's own text are joined into it, and an empty tail counts as one extra
        // character.
        if (current != null) {
            if (text.Length != 0 && previous != null) {
                string tail = previous.GapText(current.Left() + current.Size().Width, spacing, ref carry);
                if (tail == "") {
                    added++;
                }
                current.SetCharCount(current.CharCount() + added);
                current.SetText(string.Concat(text.ToString(), tail, current.Text()));
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Wraps superscript, subscript and main text elements as FormattedRun with the matching state.
    /// Inline elements from the main collection are added as they are, and any other type is
    /// skipped. Sorting with runComparer fixes the final order, so insertion order here does not
    /// decide it.
    /// </summary>
    private ArrayList CollectRuns(bool flag) {
        ArrayList runs = new ArrayList();
        if (hasSuperscripts) {
            foreach (ElementWrapper wrapper in superscripts) {
                TextElement element = wrapper.Element() as TextElement;
                if (element != null) {
                    runs.Add(new FormattedRun(element, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts) {
            foreach (ElementWrapper wrapper in subscripts) {
                TextElement element = wrapper.Element() as TextElement;
                if (element != null) {
                    runs.Add(new FormattedRun(element, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this) {
            TextElement element = wrapper.Element() as TextElement;
            if (element != null) {
                runs.Add(new FormattedRun(element, flag, SuperscriptStateEnum.Regular));
                continue;
            }
            InlineElement inline = wrapper.Element() as InlineElement;
            if (inline != null) {
                runs.Add(inline);
            }
        }
        runs.Sort(runComparer);
        return runs;
    }
    /// <summary>
    /// Returns only the subscript and superscript wrappers, subscripts first; the main elements are
    /// left out.
    /// </summary>
    internal ElementBuffer Children() {
        ElementBuffer buffer = new ElementBuffer();
        if (hasSubscripts) {
            foreach (ElementWrapper wrapper in subscripts) {
                buffer.Add(wrapper);
            }
        }
        if (hasSuperscripts) {
            foreach (ElementWrapper wrapper in superscripts) {
                buffer.Add(wrapper);
            }
        }
        return buffer;
    }
    /// <summary>
    /// Without side elements the base text is used directly. Otherwise main, subscript and
    /// superscript elements are ordered by position with ElementSorter before their texts are
    /// joined, so side text lands where it sits rather than after the main text.
    /// </summary>
    internal override string Text() {
        if (!hasSubscripts && !hasSuperscripts) {
            return base.Text();
        }
        ArrayList elements = new ArrayList();
        for (int i = 0; i < TotalCount; i++) {
            elements.Add(base.ElementAt(i));
        }
        if (hasSubscripts) {
            for (int i = 0; i < subscripts.TotalCount; i++) {
                elements.Add(subscripts.ElementAt(i));
            }
        }
        if (hasSuperscripts) {
            for (int i = 0; i < superscripts.TotalCount; i++) {
                elements.Add(superscripts.ElementAt(i));
            }
        }
        ElementSorter.SortByPosition(elements);
        StringBuilder text = new StringBuilder();
        int j;
        for (j = 0; j < elements.Count; j++) {
            text.Append(((BaseElement)elements[j]).Text());
        }
        text.Append("");
        return text.ToString();
    }
    /// <summary>
    /// Computes the style only while fontStyle still holds the enum's default value, so a computed
    /// result is reused by later calls.
    /// </summary>
    internal override FontStyle Style() {
        if (fontStyle == default(FontStyle)) {
            ComputeStyle();
        }
        return this.fontStyle;
    }
    /// <summary>
    /// Uses the main elements' anchor. With an empty main collection it falls back to the first
    /// subscript, then the first superscript, and throws when the group holds nothing.
    /// </summary>
    internal override PointF Anchor() {
        PointF anchor;
        if (TotalCount != 0) {
            anchor = base.Anchor();
        } else if (hasSubscripts) {
            anchor = subscripts.ElementAt(0).Anchor();
        } else if (hasSuperscripts) {
            anchor = superscripts.ElementAt(0).Anchor();
        } else {
            throw new InvalidOperationException("");
        }
        return anchor;
    }
    /// <summary>
    /// Moves every part by the offset from the main elements' anchor to location. The cached bounds
    /// are shifted by the same offset instead of being recomputed. Example: a main anchor of (10,
    /// 20) and a location of (15, 18) give an offset of (5, -2).
    /// </summary>
    internal override void Anchor(PointF location) {
        PointF offset = new PointF(location.X - base.Anchor().X, location.Y - base.Anchor().Y);
        Translate(offset);
        if (hasSubscripts) {
            subscripts.Translate(offset);
        }
        if (hasSuperscripts) {
            superscripts.Translate(offset);
        }
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }
    /// <summary>
    /// Returns hasSubscripts, while IsTrailing below returns hasSuperscripts.
    /// </summary>
    internal bool IsLeading() {
        return this.hasSubscripts;
    }
    internal bool IsTrailing() {
        return this.hasSuperscripts;
    }
    /// <summary>
    /// Sets the 0.7 share that ComputeStyle requires before it sets a style flag, and the comparer
    /// that CollectRuns sorts with.
    /// </summary>
    static TextGroup() {
        styleThreshold = 0.7f;
        runComparer = FormattedRun.CreateComparer();
    }
}
