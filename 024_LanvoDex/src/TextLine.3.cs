/*
 * Groups the elements of one visual text line, plus separate left and right lists that CollectRuns
 * treats as superscript and subscript, and turns them into text runs. Elements come in through the
 * constructors, Accept, AddLeft or AddRight, and each path ends in UpdateBounds, which keeps the
 * cached rectangle covering the main content and both side lists. BreakIntoLines gathers runs from
 * all three lists, sorts them by position, merges neighbouring runs with computed spacing, and
 * returns runs and glyphs in order. Style is worked out lazily from the character share of each
 * font flag.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class TextLine : ElementList
{
    /// <summary>
    /// Share of characters, from 0 to 1, that a font flag must exceed before ComputeStyle gives it
    /// to the line; set to 0.7 in the static constructor.
    /// </summary>
    private static float styleThreshold;
    /// <summary>
    /// Orders the mixed list of ScriptRun and Glyph objects that CollectRuns builds, so
    /// BreakIntoLines walks the runs in position order.
    /// </summary>
    private static System.Collections.IComparer runComparer;

    /// <summary>
    /// Set by AddLeft and never cleared; every reader of leftElements checks this flag first,
    /// because the list is created only on the first AddLeft.
    /// </summary>
    private bool hasLeft;
    /// <summary>
    /// Set by AddRight and never cleared; it guards every use of rightElements, which is null until
    /// the first AddRight.
    /// </summary>
    private bool hasRight;
    private ElementList leftElements;
    private ElementList rightElements;
    /// <summary>
    /// Cached union of the base layout bounds and every left and right element; Bounds returns it,
    /// UpdateBounds rebuilds it, and the Location setter only shifts it.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    /// <summary>
    /// Reset by constructors and Accept, and filled on demand by ComputeStyle through the Style
    /// getter.
    /// </summary>
    private FontStyle style;

    internal TextLine(ElementList elements)
    {
        // Bounds are rebuilt after each added element, so they are only complete once the loop
        // ends.
        for (int i = 0; i < elements.GetCount(); i++)
        {
            ((IElementContainer)this).Add(elements.ElementAt(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextLine(SegmentCollection segments)
    {
        foreach (Segment item in segments)
        {
            ((IElementContainer)this).Add(item.Element);
            // The segment is released right after its element is copied in, so the collection
            // should not be used for these elements afterwards.
            item.Release();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextLine(System.Collections.ArrayList elements) : base(elements)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal TextLine(Fragment fragment) : base((IElement)fragment)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal override void Render(Renderer renderer)
    {
        // The base draws the main elements; the line outline and the two side lists are drawn on
        // top, each side list with its own colour.
        base.Render(renderer);
        LayoutHelper.DrawBounds(renderer, Bounds, LayoutHelper.LineColor);
        if (hasRight)
        {
            ((IElement)rightElements).Render(renderer);
            LayoutHelper.DrawBounds(renderer, rightElements.Bounds, LayoutHelper.RightColor);
        }
        if (hasLeft)
        {
            ((IElement)leftElements).Render(renderer);
            LayoutHelper.DrawBounds(renderer, leftElements.Bounds, LayoutHelper.LeftColor);
        }
    }

    internal override bool Accept(IElement element)
    {
        bool result = true;
        // Fragments and glyphs go straight to the base list; every other kind is flattened into
        // its element parts below.
        if (element is Fragment || element is Glyph)
        {
            base.Accept(element);
        }
        else
        {
            // TextLine must be checked before ElementList because a TextLine is an ElementList;
            // the general branch would copy only its main segments and lose its left and right
            // lists.
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.GetCount(); i++)
                {
                    ((IElementContainer)this).Add(line.ElementAt(i));
                }
                // Side content keeps its side here, unlike AddLeft and AddRight, which fold
                // everything into one list.
                if (line.hasRight)
                {
                    for (int j = 0; j < line.rightElements.GetCount(); j++)
                    {
                        AddRight(line.rightElements.ElementAt(j));
                    }
                }
                if (line.hasLeft)
                {
                    for (int k = 0; k < line.leftElements.GetCount(); k++)
                    {
                        AddLeft(line.leftElements.ElementAt(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (Segment segment in list)
                    {
                        ((IElementContainer)this).Add(segment.Element);
                    }
                }
                else
                {
                    TextBlock block = element as TextBlock;
                    if (block != null)
                    {
                        foreach (Segment segment2 in block)
                        {
                            ((IElementContainer)this).Add(segment2.Element);
                        }
                    }
                    else
                    {
                        // An unsupported element leaves the line unchanged: bounds and style are
                        // not touched and the caller gets false.
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            UpdateBounds();
            // Content changed, so the cached style is reset and the next Style read can work it
            // out again.
            style = FontStyle.Undefined;
        }
        return result;
    }

    internal void AddLeft(IElement element)
    {
        hasLeft = true;
        if (leftElements == null)
        {
            leftElements = new ElementList();
        }
        // A fragment is stored as is; a TextLine is flattened so that its main, right and left
        // elements all land in this single left list, which drops their side distinction. Any
        // other type throws.
        if (element is Fragment)
        {
            ((IElementContainer)leftElements).Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                ((IElementContainer)leftElements).Add(line.ElementAt(i));
            }
            if (line.hasRight)
            {
                for (int j = 0; j < line.rightElements.GetCount(); j++)
                {
                    ((IElementContainer)leftElements).Add(line.rightElements.ElementAt(j));
                }
            }
            if (line.hasLeft)
            {
                for (int k = 0; k < line.leftElements.GetCount(); k++)
                {
                    ((IElementContainer)leftElements).Add(line.leftElements.ElementAt(k));
                }
            }
        }
        UpdateBounds();
    }

    internal void AddRight(IElement element)
    {
        // Mirrors AddLeft: the flag is set before the type check, so an element that throws below
        // still leaves hasRight true and an empty list created.
        hasRight = true;
        if (rightElements == null)
        {
            rightElements = new ElementList();
        }
        if (element is Fragment)
        {
            ((IElementContainer)rightElements).Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                ((IElementContainer)rightElements).Add(line.ElementAt(i));
            }
            if (line.hasRight)
            {
                for (int j = 0; j < line.rightElements.GetCount(); j++)
                {
                    ((IElementContainer)rightElements).Add(line.rightElements.ElementAt(j));
                }
            }
            if (line.hasLeft)
            {
                for (int k = 0; k < line.leftElements.GetCount(); k++)
                {
                    ((IElementContainer)rightElements).Add(line.leftElements.ElementAt(k));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base layout bounds and grows them. Left elements can move the top up and
    /// widen either side; right elements can move the bottom down and widen either side. For
    /// example, with Top 100 and Height 10, a left element at Top 95 gives Y 95 and Height 15.
    /// </summary>
    private void UpdateBounds()
    {
        base.RefreshBounds();
        bounds = layoutBounds.ToRectangleF();
        if (hasLeft)
        {
            for (int i = 0; i < leftElements.GetCount(); i++)
            {
                if (bounds.Top > leftElements.ElementAt(i).Bounds.Top)
                {
                    // Height must grow before Y moves, because bounds.Top still holds the old top
                    // at this point.
                    bounds.Height += bounds.Top - leftElements.ElementAt(i).Bounds.Top;
                    bounds.Y = leftElements.ElementAt(i).Bounds.Y;
                }
                if (bounds.Left > leftElements.ElementAt(i).Bounds.Left)
                {
                    // Width grows by the distance the left edge moves, so the right edge stays
                    // where it was.
                    bounds.Width += bounds.Left - leftElements.ElementAt(i).Bounds.Left;
                    bounds.X = leftElements.ElementAt(i).Bounds.X;
                }
                if (bounds.Right < leftElements.ElementAt(i).Bounds.Right)
                {
                    bounds.Width += leftElements.ElementAt(i).Bounds.Right - bounds.Right;
                }
            }
        }
        if (hasRight)
        {
            for (int j = 0; j < rightElements.GetCount(); j++)
            {
                // Right elements can only push the bottom down; they never raise the top, which is
                // the mirror of the left-side checks.
                if (bounds.Bottom < rightElements.ElementAt(j).Bounds.Bottom)
                {
                    bounds.Height += rightElements.ElementAt(j).Bounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > rightElements.ElementAt(j).Bounds.Left)
                {
                    bounds.Width += bounds.Left - rightElements.ElementAt(j).Bounds.Left;
                    bounds.X = rightElements.ElementAt(j).Bounds.X;
                }
                if (bounds.Right < rightElements.ElementAt(j).Bounds.Right)
                {
                    bounds.Width += rightElements.ElementAt(j).Bounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Adds up the text length under each of the Regular, Bold and Italic flags, turns each total
    /// into a share of all characters, and ORs in every flag above styleThreshold. A fragment with
    /// several flags counts toward each of them. With 10 characters, 8 of them bold, Bold scores
    /// 0.8 and is set, while Regular at 0.2 is not. If no flag passes, style becomes Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int num = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            if ((ElementAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += ElementAt(i).Text.Length;
            }
            if ((ElementAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += ElementAt(i).Text.Length;
            }
            if ((ElementAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += ElementAt(i).Text.Length;
            }
            num += ElementAt(i).Text.Length;
        }
        for (int k = 0; k < 3; k++)
        {
            array[k] /= num;
        }
        bool flag = false;
        for (int l = 0; l < 3; l++)
        {
            // A share must be strictly greater than the threshold, so exactly 0.7 does not
            // qualify.
            if (array[l] > styleThreshold)
            {
                switch (l)
                {
                    case 0:
                        style |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        style |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        style |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            style = FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Returns the merged ScriptRuns and the Glyphs in sorted order. Each run adds the previous
    /// run's text and the spacing between them to a builder. A run that does not continue the
    /// previous one closes it off with the built text and extra character count. A glyph closes off
    /// the pending run and is emitted on its own. A blank line returns an empty list.
    /// </summary>
    internal System.Collections.ArrayList BreakIntoLines(bool option, RecognitionMode mode, float startX, float tolerance)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (IsBlank())
        {
            return arrayList;
        }
        System.Collections.ArrayList runs = CollectRuns(option);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(GetCount());
        ScriptRun current = null;
        ScriptRun previous = null;
        int num = 0;
        // Passed by reference through every GetSpacing call, so its value carries from one spacing
        // computation to the next across the whole line.
        float carry = 0f;
        for (int i = 0; i < runs.Count; i++)
        {
            ScriptRun run = runs[i] as ScriptRun;
            if (run != null)
            {
                // Only the first run gets leading spacing, measured from the caller's startX.
                if (i == 0)
                {
                    string leading = run.GetSpacing(startX, tolerance, ref carry);
                    if (leading.Length > 0)
                    {
                        run.Text = leading + run.Text;
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text);
                    // The gap is measured from the end of the current run (StartX plus width) to
                    // the next run.
                    string gap = run.GetSpacing(current.StartX + current.Bounds.Width, tolerance, ref carry);
                    num += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // A continuation keeps adding to the builder and counter; only a break writes
                    // the text and count into the current run and resets them.
                    if (!run.IsContinuationOf(current))
                    {
                        current.Text = stringBuilder.ToString();
                        current.CharCount = current.CharCount + num;
                        stringBuilder.Length = 0;
                        num = 0;
                        // A superscript or subscript run takes the next run's baseline, which
                        // lines it up with the text that follows it.
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                Glyph glyph = runs[i] as Glyph;
                if (glyph != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text);
                        // Only in the default recognition mode is the gap before a glyph filled
                        // with spaces sized by the run's character width.
                        if (mode == default(RecognitionMode))
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float gapWidth = glyph.Bounds.Right - current.Bounds.Right;
                            double ratio = gapWidth / current.CharWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                // The fractional part rounds up only above 0.6. A gap of 25 with
                                // CharWidth 10 gives ratio 2.5 and 2 spaces; ratio 2.7 gives 3;
                                // ratio 0.5 gives none.
                                int spaceCount = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < spaceCount; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.Text = stringBuilder.ToString();
                        current.CharCount = current.CharCount + num;
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        arrayList.Add(current);
                    }
                    // Clearing both references means the run after a glyph starts fresh, with no
                    // text carried across the glyph.
                    previous = null;
                    current = null;
                    arrayList.Add(glyph);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a glyph entry, run is null, so current is cleared here as well.
            current = run;
        }
        if (current == null)
        {
            return arrayList;
        }
        // Text still in the builder belongs to runs that continued into the last run, so it is
        // joined ahead of that run's own text, with spacing from the previous run between them.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string text = previous.GetSpacing(current.StartX + current.Size.Width, tolerance, ref carry);
            // A spacing result equal to this fixed string also adds one to the extra character
            // count.
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                num++;
            }
            current.CharCount = current.CharCount + num;
            current.Text = stringBuilder.ToString() + text + current.Text;
        }
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Left fragments become Superscript runs, right fragments Subscript runs and main fragments
    /// Regular runs. Glyphs from the main list are kept as they are, and other element types are
    /// skipped. All entries are then sorted together with runComparer.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool option)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (hasLeft)
        {
            foreach (Segment item in leftElements)
            {
                Fragment fragment = item.Element as Fragment;
                if (fragment != null)
                {
                    arrayList.Add(new ScriptRun(fragment, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasRight)
        {
            foreach (Segment item2 in rightElements)
            {
                Fragment fragment2 = item2.Element as Fragment;
                if (fragment2 != null)
                {
                    arrayList.Add(new ScriptRun(fragment2, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (Segment item3 in this)
        {
            Fragment fragment3 = item3.Element as Fragment;
            if (fragment3 != null)
            {
                arrayList.Add(new ScriptRun(fragment3, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                Glyph glyph = item3.Element as Glyph;
                if (glyph != null)
                {
                    arrayList.Add(glyph);
                }
            }
        }
        arrayList.Sort(runComparer);
        return arrayList;
    }

    /// <summary>
    /// Builds a new collection holding the right-side segments followed by the left-side segments;
    /// main segments are not included.
    /// </summary>
    internal SegmentCollection Segments
    {
        get
        {
            SegmentCollection segments = new SegmentCollection();
            if (hasRight)
            {
                foreach (Segment item in rightElements)
                {
                    segments.Add(item);
                }
            }
            if (hasLeft)
            {
                foreach (Segment item2 in leftElements)
                {
                    segments.Add(item2);
                }
            }
            return segments;
        }
    }

    internal override string Text
    {
        get
        {
            string result = null;
            // With side content, all three lists are merged and put in order by ElementSorter
            // before their texts are joined, so side text appears at its position on the line
            // rather than at the end.
            if (hasRight || hasLeft)
            {
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                for (int i = 0; i < GetCount(); i++)
                {
                    arrayList.Add(ElementAt(i));
                }
                if (hasRight)
                {
                    for (int j = 0; j < rightElements.GetCount(); j++)
                    {
                        arrayList.Add(rightElements.ElementAt(j));
                    }
                }
                if (hasLeft)
                {
                    for (int k = 0; k < leftElements.GetCount(); k++)
                    {
                        arrayList.Add(leftElements.ElementAt(k));
                    }
                }
                ElementSorter.Sort(arrayList);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int l = 0; l < arrayList.Count; l++)
                {
                    stringBuilder.Append(((IElement)arrayList[l]).Text);
                }
                // A fixed suffix is appended only on this path; without side content the base text
                // is returned unchanged.
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    internal new System.Drawing.RectangleF ContentBounds
    {
        get
        {
            return base.ContentBounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Style is worked out on first read while the field holds the enum's default value,
            // and the result is cached in the field after that.
            if (style == default(FontStyle))
            {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override System.Drawing.PointF Location
    {
        get
        {
            System.Drawing.PointF location;
            // An empty main list falls back to the first right element, then the first left
            // element, and throws if the line has no elements at all.
            if (GetCount() != 0)
            {
                location = base.Location;
            }
            else if (hasRight)
            {
                location = rightElements.ElementAt(0).Location;
            }
            else if (hasLeft)
            {
                location = leftElements.ElementAt(0).Location;
            }
            else
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
            return location;
        }
        set
        {
            // The shift is measured from the main list's location and applied to all three lists.
            // The cached bounds are moved by the same amount instead of being rebuilt.
            System.Drawing.PointF b = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(b);
            if (hasRight)
            {
                rightElements.Offset(b);
            }
            if (hasLeft)
            {
                leftElements.Offset(b);
            }
            bounds.X += b.X;
            bounds.Y += b.Y;
        }
    }

    internal bool HasRightContent
    {
        get
        {
            return hasRight;
        }
    }

    internal bool HasLeftContent
    {
        get
        {
            return hasLeft;
        }
    }

    /// <summary>
    /// Fixes the style threshold at 0.7 and creates the shared run comparer once for all lines.
    /// </summary>
    static TextLine()
    {
        styleThreshold = 0.7f;
        runComparer = ScriptRun.CreateComparer();
    }
}
