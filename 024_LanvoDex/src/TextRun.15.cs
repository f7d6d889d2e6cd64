/*
 * Groups page elements into a text run that also keeps two attached groups, regularRuns and
 * subscriptRuns, and turns them into ordered lines of text. Constructors and Accepts fill the main
 * element list, while AddRegular and AddSubscript flatten incoming elements or runs into the
 * attached groups. Each of these paths ends in UpdateBounds, which caches the rectangle that
 * Bounds returns. Style computes the font style lazily from the main elements, and a constructor
 * or an accepted element resets it to Undefined. BuildLines collects text and space elements
 * through GetScriptRuns, sorts them with a shared comparer and merges consecutive script runs into
 * lines with spacing strings between them.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A run of page elements together with the raised and lowered runs attached to it.
/// </summary>
internal class TextRun : ElementGroup
{
    /// <summary>
    /// True once AddRegular has been called. regularRuns is created lazily in that call, so every
    /// read of regularRuns is guarded by this flag.
    /// </summary>
    private bool hasRegularRuns;
    /// <summary>
    /// True once AddSubscript has been called. subscriptRuns is created lazily there, so every read
    /// of it is guarded by this flag.
    /// </summary>
    private bool hasSubscriptRuns;
    private ElementGroup regularRuns;
    private ElementGroup subscriptRuns;
    /// <summary>
    /// Cached rectangle returned by Bounds. UpdateBounds rebuilds it, and the Position setter
    /// shifts it directly.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed, and Style then calls ComputeStyle. The constructors and
    /// Accepts set it back to Undefined.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Fraction of characters a style must exceed in ComputeStyle to be adopted for the whole run.
    /// The static constructor sets it to 0.7.
    /// </summary>
    private static float scriptRatio;
    /// <summary>
    /// Shared ordering for the mixed list of ScriptRun and SpaceElement items built by
    /// GetScriptRuns.
    /// </summary>
    private static IComparer lineComparer;

    /// <summary>
    /// Creates a new instance of TextRun with the contents provided here.
    /// </summary>
    /// <param name="group"></param>
    internal TextRun(ElementGroup group)
    {
        // Bounds are refreshed after every added element, but only the refresh after the last one
        // fixes the final result.
        for (int i = 0; i < group.Count; i++)
        {
            ((ElementList)this).Add(group.ElementAt(i));
            UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Creates a new instance of TextRun with the contents provided here.
    /// </summary>
    /// <param name="fragments"></param>
    internal TextRun(FragmentList fragments)
    {
        foreach (Fragment fragment in fragments)
        {
            ((ElementList)this).Add(fragment.Element);
            // Detach is called only after the element has been copied into this run, so the
            // element is read from the fragment first.
            fragment.Detach();
            UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Creates a new instance of TextRun with the contents provided here.
    /// </summary>
    /// <param name="lines"></param>
    internal TextRun(ArrayList lines) : base(lines)
    {
        // Elements are handed to the base constructor, so bounds can only be computed here, after
        // it has run.
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The cast selects the base constructor that takes a single PageElement2.
    /// </summary>
    internal TextRun(TextElement element) : base((PageElement2)element)
    {
        UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    static TextRun()
    {
        scriptRatio = 0.7f;

        // Created once and reused by every GetScriptRuns call.
        lineComparer = ScriptRun.CreateComparer();
    }

    /// <summary>
    /// Draws the contents, then an outline of the cached bounds, then each attached group with its
    /// own pen. A group is rendered only when its flag is set, because it may still be null.
    /// </summary>
    internal override void Render(Canvas canvas)
    {
        base.Render(canvas);
        Painter.DrawBounds(canvas, Bounds, Painter.RunPen);
        if (hasSubscriptRuns)
        {
            subscriptRuns.Render(canvas);
            Painter.DrawBounds(canvas, subscriptRuns.Bounds, Painter.SubscriptPen);
        }
        if (hasRegularRuns)
        {
            regularRuns.Render(canvas);
            Painter.DrawBounds(canvas, regularRuns.Bounds, Painter.RegularPen);
        }
    }

    internal override bool Accepts(PageElement2 element)
    {
        bool accepted = true;

        // This branch leaves accepted true and does not use the value returned by base.Accepts.
        if (element is TextElement || element is SpaceElement)
        {
            base.Accepts(element);
        }
        else
        {
            // The TextRun test must come before the ElementGroup test. A TextRun is also an
            // ElementGroup and would otherwise be copied without its subscript and regular groups.
            TextRun run = element as TextRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count; i++)
                {
                    ((ElementList)this).Add(run.ElementAt(i));
                }
                // Attached groups of the incoming run are re-added through AddSubscript and
                // AddRegular, which keep each one in the matching group of this run.
                if (run.hasSubscriptRuns)
                {
                    for (int i = 0; i < run.subscriptRuns.Count; i++)
                    {
                        AddSubscript(run.subscriptRuns.ElementAt(i));
                    }
                }
                if (run.hasRegularRuns)
                {
                    for (int i = 0; i < run.regularRuns.Count; i++)
                    {
                        AddRegular(run.regularRuns.ElementAt(i));
                    }
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (Fragment fragment in group)
                    {
                        ((ElementList)this).Add(fragment.Element);
                    }
                }
                else
                {
                    FragmentCollection fragments = element as FragmentCollection;
                    if (fragments == null)
                    {
                        // Any other element type is refused and leaves the run unchanged.
                        accepted = false;
                    }
                    else
                    {
                        foreach (Fragment fragment in fragments)
                        {
                            ((ElementList)this).Add(fragment.Element);
                        }
                    }
                }
            }
        }

        // Only an accepted element changes the content, so only then are bounds rebuilt and the
        // cached style discarded for Style to recompute.
        if (accepted)
        {
            UpdateBounds();
            this.fontStyle = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Appends to regularRuns. A TextElement is added directly. A TextRun is flattened: its main,
    /// subscript and regular elements all go into regularRuns, so the group each came from is lost.
    /// Any other type throws InvalidOperationException.
    /// </summary>
    internal void AddRegular(PageElement2 element)
    {
        hasRegularRuns = true;
        if (regularRuns == null)
        {
            regularRuns = new ElementGroup();
        }

        if (element is TextElement)
        {
            ((ElementList)regularRuns).Add(element);
        }
        else if (element is TextRun)
        {
            TextRun run = (TextRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                ((ElementList)regularRuns).Add(run.ElementAt(i));
            }
            if (run.hasSubscriptRuns)
            {
                for (int i = 0; i < run.subscriptRuns.Count; i++)
                {
                    ((ElementList)regularRuns).Add(run.subscriptRuns.ElementAt(i));
                }
            }
            if (run.hasRegularRuns)
            {
                for (int i = 0; i < run.regularRuns.Count; i++)
                {
                    ((ElementList)regularRuns).Add(run.regularRuns.ElementAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddRegular for subscriptRuns. A nested TextRun's main, subscript and regular
    /// elements all land in subscriptRuns.
    /// </summary>
    internal void AddSubscript(PageElement2 element)
    {
        hasSubscriptRuns = true;
        if (subscriptRuns == null)
        {
            subscriptRuns = new ElementGroup();
        }

        if (element is TextElement)
        {
            ((ElementList)subscriptRuns).Add(element);
        }
        else if (element is TextRun)
        {
            TextRun run = (TextRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                ((ElementList)subscriptRuns).Add(run.ElementAt(i));
            }
            if (run.hasSubscriptRuns)
            {
                for (int i = 0; i < run.subscriptRuns.Count; i++)
                {
                    ((ElementList)subscriptRuns).Add(run.subscriptRuns.ElementAt(i));
                }
            }
            if (run.hasRegularRuns)
            {
                for (int i = 0; i < run.regularRuns.Count; i++)
                {
                    ((ElementList)subscriptRuns).Add(run.regularRuns.ElementAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Rebuilds the cached rectangle from the attached groups only, starting from
    /// Metrics.EmptyBounds. Regular runs can move the top up and widen the left and right edges.
    /// Subscript runs can push the bottom down and widen the left and right edges. For example,
    /// with Y at 10 and height 20, a regular element whose top is 4 makes the height 26 and Y 4, so
    /// the bottom stays at 30.
    /// </summary>
    private void UpdateBounds()
    {
        // Refreshes the base group's own bounds, which are separate from the cached field this
        // method builds.
        base.RefreshBounds();
        bounds = Metrics.EmptyBounds;

        if (hasRegularRuns)
        {
            for (int i = 0; i < regularRuns.Count; i++)
            {
                RectangleF runBounds = regularRuns.ElementAt(i).Bounds;
                if (bounds.Top > runBounds.Top)
                {
                    bounds.Height += bounds.Top - runBounds.Top;
                    bounds.Y = runBounds.Y;
                }
                if (bounds.Left > runBounds.Left)
                {
                    bounds.Width += bounds.Left - runBounds.Left;
                    bounds.X = runBounds.X;
                }
                if (bounds.Right < runBounds.Right)
                {
                    bounds.Width += runBounds.Right - bounds.Right;
                }
            }
        }

        if (hasSubscriptRuns)
        {
            for (int i = 0; i < subscriptRuns.Count; i++)
            {
                RectangleF runBounds = subscriptRuns.ElementAt(i).Bounds;
                if (bounds.Bottom < runBounds.Bottom)
                {
                    bounds.Height += runBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > runBounds.Left)
                {
                    bounds.Width += bounds.Left - runBounds.Left;
                    bounds.X = runBounds.X;
                }
                if (bounds.Right < runBounds.Right)
                {
                    bounds.Width += runBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sets the font style of the run from the share of text in each style.
    /// </summary>
    private void ComputeStyle()
    {
        // Index 0 counts Regular, 1 Bold and 2 Italic, in characters of the main elements only.
        // The attached groups are not counted.
        float[] shares = new float[3];
        int total = 0;

        for (int i = 0; i < Count; i++)
        {
            PageElement2 element = base.ElementAt(i);
            int length = element.Text.Length;
            // The flags are tested independently, so one element can add its length to more than
            // one share.
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += length;
            }
            total += length;
        }

        // With no characters, total is 0 and every share becomes NaN. NaN never exceeds the ratio,
        // so the run ends up Mixed.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }

        bool isHaveSigns = false;
        for (int i = 0; i < 3; i++)
        {
            // A style is adopted only when strictly more than 70 percent of the characters carry
            // it. For 10 characters with 8 bold and 2 italic, the bold share of 0.8 passes and the
            // italic share of 0.2 does not, so Bold is added. Several styles can pass when
            // elements carry several flags.
            if (shares[i] > scriptRatio)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        isHaveSigns = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        isHaveSigns = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        isHaveSigns = true;
                        break;
                }
            }
        }

        // When no share passes, Mixed replaces whatever fontStyle held.
        if (!isHaveSigns)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Returns ScriptRun lines and SpaceElement items in comparer order. Consecutive script runs
    /// are merged while Continues says the next run follows the current one, with spacing strings
    /// from BuildSpacing between them. A SpaceElement closes the current line and is added itself.
    /// cleanedTextWidth is passed by reference to every BuildSpacing call, so one value is shared
    /// across the whole build.
    /// </summary>
    internal ArrayList BuildLines(bool isEqualText, RecognitionMode mode, float threshold, float rate)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty)
        {
            return result;
        }

        ArrayList rowList = GetScriptRuns(isEqualText);

        // linestr gathers the text of runs merged into the current line. delta counts the spacing
        // characters inserted, which are later added to Padding.
        StringBuilder linestr = new StringBuilder(Count);
        ScriptRun line = null;
        ScriptRun lastLine = null;
        int delta = 0;
        float cleanedTextWidth = 0f;

        for (int i = 0; i < rowList.Count; i++)
        {
            ScriptRun next = rowList[i] as ScriptRun;
            if (next != null)
            {
                // Only the very first item gets leading spacing, computed from threshold and
                // prepended to its own content.
                if (i == 0)
                {
                    string prefix = next.BuildSpacing(threshold, rate, ref cleanedTextWidth);
                    if (prefix.Length > 0)
                    {
                        next.Content = prefix + next.Content;
                    }
                }

                // line is the previous ScriptRun. Its content joins the buffer before the code
                // decides whether next continues it.
                if (line != null)
                {
                    linestr.Append(line.Content);
                    string liststr = next.BuildSpacing(line.Left + line.Size.Width, rate, ref cleanedTextWidth);
                    delta += liststr.Length;
                    if (liststr.Length > 0)
                    {
                        linestr.Append(liststr);
                    }

                    // When next does not continue the line, the buffered text and spacing become
                    // the line's content and the line is emitted. Otherwise the buffer is kept,
                    // and next becomes the line that carries it forward.
                    if (!next.Continues(line))
                    {
                        line.Content = linestr.ToString();
                        line.Padding = line.Padding + delta;
                        linestr.Length = 0;
                        delta = 0;
                        // A non-regular line is tied to the anchor of the run that follows it.
                        if (line.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            line.AttachTo(next.Anchor);
                        }
                        result.Add(line);
                    }
                }
            }
            else
            {
                SpaceElement space = rowList[i] as SpaceElement;
                if (space != null)
                {
                    if (line != null)
                    {
                        linestr.Append(line.Content);
                        // In Flow mode, the gap from the line's right edge to the space's right
                        // edge, measured in average character widths, becomes literal spaces. A
                        // gap of 2.7 has floor 2 and fraction 0.7, above 0.6, so it gives 3
                        // spaces. A gap of 2.5 gives 2, and anything up to 0.6 gives none.
                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder spaces = new StringBuilder();
                            double gap = (space.Bounds.Right - line.Bounds.Right) / line.AverageCharWidth;
                            if (gap > 0.6f)
                            {
                                int count = (int)Math.Floor(gap);
                                if (gap - count > 0.6f)
                                {
                                    count++;
                                }
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            linestr.Append(spaces.ToString());
                        }
                        line.Content = linestr.ToString();
                        line.Padding = line.Padding + delta;
                        if (line.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            line.AttachTo(next.Anchor);
                        }
                        result.Add(line);
                    }
                    // A space ends the line outright. Both trackers and the buffers are cleared,
                    // so the next run starts a fresh line.
                    lastLine = null;
                    line = null;
                    result.Add(space);
                    linestr.Length = 0;
                    delta = 0;
                }
            }

            // lastLine keeps the run before the current one, which is used after the loop for the
            // final spacing.
            if (line != null)
            {
                lastLine = line;
            }
            // For a SpaceElement, next is null, so no line is pending after it.
            line = next;
        }

        // The last line is never flushed inside the loop, so it is completed here.
        if (line != null)
        {
            // When text is still buffered, the buffer, the spacing from lastLine and the line's
            // own content are joined. An empty spacing string still counts as one padding step.
            if (linestr.Length != 0 && lastLine != null)
            {
                string suffix = lastLine.BuildSpacing(line.Left + line.Size.Width, rate, ref cleanedTextWidth);
                if (suffix == "")
                {
                    delta++;
                }
                line.Padding = line.Padding + delta;
                line.Content = linestr.ToString() + suffix + line.Content;
            }
            result.Add(line);
        }
        return result;
    }

    /// <summary>
    /// Builds an unsorted mix, then sorts it. Elements of regularRuns are tagged Superscript, those
    /// of subscriptRuns Subscript, and main TextElements Regular. Main SpaceElements are added as
    /// they are, and any other element type is left out.
    /// </summary>
    private ArrayList GetScriptRuns(bool isEqualText)
    {
        ArrayList result = new ArrayList();

        if (hasRegularRuns)
        {
            foreach (Fragment fragment in regularRuns)
            {
                TextElement element = fragment.Element as TextElement;
                if (element != null)
                {
                    result.Add(new ScriptRun(element, isEqualText, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSubscriptRuns)
        {
            foreach (Fragment fragment in subscriptRuns)
            {
                TextElement element = fragment.Element as TextElement;
                if (element != null)
                {
                    result.Add(new ScriptRun(element, isEqualText, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (Fragment fragment in this)
        {
            TextElement element = fragment.Element as TextElement;
            if (element != null)
            {
                result.Add(new ScriptRun(element, isEqualText, SuperscriptStateEnum.Regular));
            }
            else
            {
                SpaceElement space = fragment.Element as SpaceElement;
                if (space != null)
                {
                    result.Add(space);
                }
            }
        }

        // ArrayList.Sort is not stable, so items that compare equal may come out in any order.
        result.Sort(lineComparer);
        return result;
    }

    /// <summary>
    /// Lists the fragments of the attached groups, subscript before regular. The main elements are
    /// not included.
    /// </summary>
    internal FragmentList AllRuns
    {
        get
        {
            FragmentList list = new FragmentList();
            if (hasSubscriptRuns)
            {
                foreach (Fragment fragment in subscriptRuns)
                {
                    list.Add(fragment);
                }
            }
            if (hasRegularRuns)
            {
                foreach (Fragment fragment in regularRuns)
                {
                    list.Add(fragment);
                }
            }
            return list;
        }
    }

    internal override string Text
    {
        get
        {
            // Without attached groups, the base text is returned unchanged.
            if (!(hasSubscriptRuns | hasRegularRuns))
            {
                return base.Text;
            }

            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                elements.Add(base.ElementAt(i));
            }
            if (hasSubscriptRuns)
            {
                for (int i = 0; i < subscriptRuns.Count; i++)
                {
                    elements.Add(subscriptRuns.ElementAt(i));
                }
            }
            if (hasRegularRuns)
            {
                for (int i = 0; i < regularRuns.Count; i++)
                {
                    elements.Add(regularRuns.ElementAt(i));
                }
            }

            // Main and attached elements are ordered together by ElementSorter before their text
            // is joined. Their positions, not their groups, decide where each piece of text
            // appears.
            ElementSorter.Sort(elements);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                text.Append(((PageElement2)elements[i]).Text);
            }
            text.Append("");
            return text.ToString();
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Computed on the first read after creation or an accepted change, then cached.
            if (fontStyle == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// The getter uses the main elements' position if there are any, else the first subscript
    /// element, else the first regular element. It throws InvalidOperationException when all three
    /// are empty.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            if (Count != 0)
            {
                return base.Position;
            }
            if (hasSubscriptRuns)
            {
                return subscriptRuns.ElementAt(0).Position;
            }
            if (hasRegularRuns)
            {
                return regularRuns.ElementAt(0).Position;
            }
            throw new InvalidOperationException("");
        }
        set
        {
            // The shift is measured from the main group's position, then applied to the main
            // elements and both attached groups so everything moves together.
            PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
            Offset(offset);
            if (hasSubscriptRuns)
            {
                subscriptRuns.Offset(offset);
            }
            if (hasRegularRuns)
            {
                regularRuns.Offset(offset);
            }
            // The cached rectangle is moved by the same shift instead of being rebuilt.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSubscriptRuns
    {
        get { return hasSubscriptRuns; }
    }

    internal bool HasRegularRuns
    {
        get { return hasRegularRuns; }
    }
}
