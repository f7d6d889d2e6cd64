internal partial class PageLayoutElement : ElementList
{
    /// <summary>
    /// Builds the element from an existing list by copying each item in index order into this
    /// element's own items. The list gets no side parts, so the bounds come only from the items
    /// themselves. The style is left unset so that Style() works it out on first use.
    /// </summary>
    internal PageLayoutElement(ElementList A_0)
    {
        int a = 0;
        while (true)
        {
            if (a >= A_0.Count())
            {
                break;
            }
            ((Element)this).Add(A_0.GetItem(a));
            // The bounds are refreshed after every add, so while the loop runs they always match
            // the items copied so far.
            RecalculateBounds();
            a++;
        }
        // Undefined is the marker Style() checks before calling ComputeStyle. Every constructor
        // ends with this reset, so a new element never carries a stale cached style.
        currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Builds the element from the contents of a collection. Every item must be a Cell, or the cast
    /// throws InvalidCastException. Each cell gives up its content to this element and is then
    /// detached.
    /// </summary>
    internal PageLayoutElement(ElementCollection A_0)
    {
        Cell a;
        System.Collections.IEnumerator b = A_0.GetEnumerator();
        try
        {
            while (b.MoveNext())
            {
                a = (Cell)b.Current;
                ((Element)this).Add(a.Content());
                // The content is read and added before the cell is detached, so nothing is lost
                // when the cell lets go of it.
                a.Detach();
                RecalculateBounds();
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, just as a foreach loop would,
            // even if a cast inside the loop throws.
            System.IDisposable c = b as System.IDisposable;
            if (c != null)
            {
                c.Dispose();
            }
        }
        currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// The base class takes the ArrayList items, and the bounds are then worked out once for the
    /// whole set.
    /// </summary>
    internal PageLayoutElement(System.Collections.ArrayList A_0) : base(A_0)
    {
        RecalculateBounds();
        currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Wraps a single Column as the only main item.
    /// </summary>
    internal PageLayoutElement(Column A_0) : base((ElementBase)A_0)
    {
        RecalculateBounds();
        currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Visits the main items through the base class first, then draws a frame around the combined
    /// bounds with the main pen. Each side list present is then visited and framed with its own
    /// pen, the right side before the left.
    /// </summary>
    internal override void Accept(IElementVisitor A_0)
    {
        base.Accept(A_0);
        Painter.DrawFrame(A_0, Bounds(), Painter.MainPen);
        if (rightPresent)
        {
            ((ElementBase)rightParts).Accept(A_0);
            Painter.DrawFrame(A_0, rightParts.Bounds(), Painter.RightPen);
        }
        if (leftPresent)
        {
            ((ElementBase)leftParts).Accept(A_0);
            Painter.DrawFrame(A_0, leftParts.Bounds(), Painter.LeftPen);
        }
    }
    /// <summary>
    /// Tries to absorb the argument and returns whether it did. A Column or TextSegment goes to
    /// base.Merge, and this branch always reports true. A PageLayoutElement gives up its main items
    /// and keeps its sides apart. A plain ElementList or TableRow gives up the content of each
    /// cell. Any other type returns false and leaves the bounds and cached style as they were.
    /// </summary>
    internal override bool Merge(ElementBase A_0)
    {
        PageLayoutElement b;
        int c, d, e;
        ElementList f;
        TableRow h;
        System.Collections.IEnumerator l, n;
        bool a;
        Cell g, i;
        System.IDisposable m, o;
        a = true;
        if ((A_0 is Column) || (A_0 is TextSegment))
        {
            base.Merge(A_0);
        }
        else
        {
            b = A_0 as PageLayoutElement;
            if (b == null)
            {
                // The PageLayoutElement test must come before this ElementList test.
                // PageLayoutElement derives from ElementList, so testing in the other order would
                // send it down the plain-list path and drop its side parts.
                f = A_0 as ElementList;
                if (f != null)
                {
                    l = f.GetEnumerator();
                    try
                    {
                        while (l.MoveNext())
                        {
                            // Every entry must be a Cell, or the cast throws. Unlike the
                            // ElementCollection constructor, this path does not detach the cells.
                            g = (Cell)l.Current;
                            ((Element)this).Add(g.Content());
                        }
                    }
                    finally
                    {
                        m = l as System.IDisposable;
                        if (m != null)
                        {
                            m.Dispose();
                        }
                    }
                }
                else
                {
                    h = A_0 as TableRow;
                    if (h != null)
                    {
                        n = h.GetEnumerator();
                        try
                        {
                            while (n.MoveNext())
                            {
                                i = (Cell)n.Current;
                                ((Element)this).Add(i.Content());
                            }
                        }
                        finally
                        {
                            o = n as System.IDisposable;
                            if (o != null)
                            {
                                o.Dispose();
                            }
                        }
                    }
                    else
                    {
                        a = false;
                    }
                }
            }
            else
            {
                c = 0;
                while (true)
                {
                    if (c >= b.Count())
                    {
                        break;
                    }
                    ((Element)this).Add(((ElementList)b).GetItem(c));
                    c++;
                }
                // The side parts go through AddRightPart and AddLeftPart so that the presence
                // flags get set and the side lists get created on demand.
                if (b.rightPresent)
                {
                    for (d = 0; d < b.rightParts.Count(); d++)
                    {
                        AddRightPart(b.rightParts.GetItem(d));
                    }
                }
                if (b.leftPresent)
                {
                    for (e = 0; e < b.leftParts.Count(); e++)
                    {
                        AddLeftPart(b.leftParts.GetItem(e));
                    }
                }
            }
        }
        // The bounds and the cached style are refreshed only when something was actually merged.
        if (a)
        {
            RecalculateBounds();
            currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return a;
    }
    /// <summary>
    /// Adds content to the left side. A Column is added as it is. A PageLayoutElement is flattened:
    /// its main items, its right parts and its left parts all land in this element's left list, so
    /// its own split into sides is lost. leftPresent is set and the list created before the type
    /// check, so a call that throws still leaves them set.
    /// </summary>
    internal void AddLeftPart(ElementBase A_0)
    {
        PageLayoutElement a;
        int b, c, d;
        leftPresent = true;
        if (leftParts == null)
        {
            leftParts = new ElementList();
        }
        if (A_0 is Column)
        {
            ((Element)leftParts).Add(A_0);
        }
        else
        {
            if (!(A_0 is PageLayoutElement))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            a = (PageLayoutElement)A_0;
            for (b = 0; b < a.Count(); b++)
            {
                ((Element)leftParts).Add(((ElementList)a).GetItem(b));
            }
            if (a.rightPresent)
            {
                for (c = 0; c < a.rightParts.Count(); c++)
                {
                    ((Element)leftParts).Add(a.rightParts.GetItem(c));
                }
            }
            if (a.leftPresent)
            {
                for (d = 0; d < a.leftParts.Count(); d++)
                {
                    ((Element)leftParts).Add(a.leftParts.GetItem(d));
                }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Works like AddLeftPart but fills the right list. A flattened PageLayoutElement again puts
    /// its main items, then its right parts, then its left parts into this single list.
    /// </summary>
    internal void AddRightPart(ElementBase A_0)
    {
        PageLayoutElement a;
        int b, c, d;
        rightPresent = true;
        if (rightParts == null)
        {
            rightParts = new ElementList();
        }
        if (A_0 is Column)
        {
            ((Element)rightParts).Add(A_0);
        }
        else
        {
            if (!(A_0 is PageLayoutElement))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
            a = (PageLayoutElement)A_0;
            for (b = 0; b < a.Count(); b++)
            {
                ((Element)rightParts).Add(((ElementList)a).GetItem(b));
            }
            if (a.rightPresent)
            {
                for (c = 0; c < a.rightParts.Count(); c++)
                {
                    ((Element)rightParts).Add(a.rightParts.GetItem(c));
                }
            }
            if (a.leftPresent)
            {
                for (d = 0; d < a.leftParts.Count(); d++)
                {
                    ((Element)rightParts).Add(a.leftParts.GetItem(d));
                }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Lets the base class update first, then resets the bounds field to
    /// GeometryHelper.EmptyRectangle() and grows it from the side parts. Left parts can move the
    /// top, left and right edges, but never the bottom. Right parts can move the bottom, left and
    /// right edges, but never the top.
    /// </summary>
    private void RecalculateBounds()
    {
        int a, b;
        System.Drawing.RectangleF c;
        base.UpdateBounds();
        bounds = GeometryHelper.EmptyRectangle();
        if (leftPresent)
        {
            for (a = 0; a < leftParts.Count(); a++)
            {
                c = leftParts.GetItem(a).Bounds();
                // Moving the top edge up adds the difference to Height before changing Y, which
                // keeps the bottom where it was. For example, with a top of 10 and a bottom of 30,
                // a part whose top is 5 gives Height 25 and Y 5, and the bottom stays at 30.
                if (bounds.Top > c.Top)
                {
                    bounds.Height += bounds.Top - c.Top;
                    bounds.Y = c.Y;
                }
                if (bounds.Left > c.Left)
                {
                    bounds.Width += bounds.Left - c.Left;
                    bounds.X = c.X;
                }
                // Only Width grows here, because X stays the same. A right edge of 50 against a
                // part reaching 60 adds 10.
                if (bounds.Right < c.Right)
                {
                    bounds.Width += c.Right - bounds.Right;
                }
            }
        }
        if (rightPresent)
        {
            for (b = 0; b < rightParts.Count(); b++)
            {
                c = rightParts.GetItem(b).Bounds();
                // This only lowers the bottom edge. With a bottom of 30 and a part ending at 40,
                // Height grows by 10 while Y stays the same.
                if (bounds.Bottom < c.Bottom)
                {
                    bounds.Height += c.Bottom - bounds.Bottom;
                }
                if (bounds.Left > c.Left)
                {
                    bounds.Width += bounds.Left - c.Left;
                    bounds.X = c.X;
                }
                if (bounds.Right < c.Right)
                {
                    bounds.Width += c.Right - bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Works out, weighted by characters, how much of the main items' text carries each of Regular,
    /// Bold and Italic. Side parts are not counted. One item can count toward several flags. Every
    /// share above spaceRatio (0.7) is ORed into currentStyle. For example, an 8-character bold
    /// item plus a 2-character regular item gives Bold 0.8 and Regular 0.2, so the result is Bold.
    /// Shares of 0.625 and 0.375 give Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        int d;
        bool e;
        int f, g;
        float[] a;
        int b, c;
        a = new float[3];
        b = 0;
        for (c = 0; c < Count(); c++)
        {
            if ((base.GetItem(c).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                a[0] += base.GetItem(c).Text().Length;
            }
            if ((base.GetItem(c).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                a[1] += base.GetItem(c).Text().Length;
            }
            if ((base.GetItem(c).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                a[2] += base.GetItem(c).Text().Length;
            }
            b += base.GetItem(c).Text().Length;
        }
        // Turns each character count into a fraction of the total text length.
        for (d = 0; d < 3; d++)
        {
            a[d] /= b;
        }
        e = false;
        for (f = 0; f < 3; f++)
        {
            if (a[f] > spaceRatio)
            {
                g = f;
                switch (g)
                {
                    case 0:
                        currentStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        e = true;
                        break;
                    case 1:
                        currentStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        e = true;
                        break;
                    case 2:
                        currentStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        e = true;
                        break;
                }
            }
        }
        // Mixed replaces the whole value when no share reaches the threshold.
        if (!e)
        {
            currentStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }
    /// <summary>
    /// Returns the cached rectangle without working it out again. RecalculateBounds and SetLocation
    /// are what keep it current.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF Bounds()
    {
        return bounds;
    }
    /// <summary>
    /// Turns the content into an ordered list of text runs. CollectRuns supplies WordRun and
    /// TextSegment entries sorted by position. Neighbouring word runs that CanJoin are merged, with
    /// GetSpacing strings placed between them. The last run of each joined group is the one
    /// emitted, and it carries the whole group's text. A TextSegment ends the current group and is
    /// emitted as it is. A_2 and A_3 go to GetSpacing, and g is passed by ref through every
    /// GetSpacing call.
    /// </summary>
    internal System.Collections.ArrayList BuildRuns(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        System.Collections.ArrayList b;
        System.Text.StringBuilder c;
        WordRun d, e;
        int f;
        float g;
        int h;
        WordRun i;
        string l, m;
        TextSegment n;
        System.Text.StringBuilder o;
        double s;
        int t, u, v;
        string w;
        System.Collections.ArrayList a;
        float p, r;
        a = new System.Collections.ArrayList();
        if (IsEmpty())
        {
            return a;
        }
        b = CollectRuns(A_0);
        c = new System.Text.StringBuilder(Count());
        d = null;
        e = null;
        f = 0;
        g = 0f;
        for (h = 0; h < b.Count; h++)
        {
            i = b[h] as WordRun;
            if (i != null)
            {
                // Only the first entry gets a spacing measured from A_2. The result is put in
                // front of that run's own text.
                if (h == 0)
                {
                    l = i.GetSpacing(A_2, A_3, ref g);
                    if (l.Length > 0)
                    {
                        i.SetText(l + i.GetText());
                    }
                }
                if (d != null)
                {
                    c.Append(d.GetText());
                    // The spacing is measured from the right edge of the held run, which is its
                    // StartX plus its width.
                    m = i.GetSpacing(d.StartX() + d.Size().Width, A_3, ref g);
                    // This keeps count of the inserted spacing characters. The count is added to
                    // the emitted run's ExtraLength, so the length beyond its own text stays
                    // known.
                    f += m.Length;
                    if (m.Length > 0)
                    {
                        c.Append(m);
                    }
                    if (!i.CanJoin(d))
                    {
                        d.SetText(c.ToString());
                        d.SetExtraLength(d.ExtraLength() + f);
                        c.Length = 0;
                        f = 0;
                        // A superscript or subscript run takes its anchor from the run that
                        // follows it.
                        if (d.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            d.SetAnchor(i.Anchor());
                        }
                        a.Add(d);
                    }
                }
            }
            else
            {
                n = b[h] as TextSegment;
                if (n != null)
                {
                    if (d != null)
                    {
                        c.Append(d.GetText());
                        if (A_1 == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Normal)
                        {
                            o = new System.Text.StringBuilder();
                            // The gap runs from the held run's right edge to the segment's right
                            // edge, measured in space widths. A gap of 25 with a space width of 10
                            // gives 2.5: the floor is 2, and the remaining 0.5 is not above about
                            // 0.6, so 2 spaces are added. A ratio of 2.7 gives 3 spaces, and 0.5
                            // gives none.
                            p = n.Bounds().Right - d.Bounds().Right;
                            r = d.SpaceWidth();
                            s = p / r;
                            if (s > 0.6000000238418579)
                            {
                                t = (int)System.Math.Floor(s);
                                if (s - t > 0.6000000238418579)
                                {
                                    u = t + 1;
                                }
                                else
                                {
                                    u = t;
                                }
                                v = 0;
                                while (v < u)
                                {
                                    o.Append(' ');
                                    v++;
                                }
                            }
                            c.Append(o.ToString());
                        }
                        d.SetText(c.ToString());
                        d.SetExtraLength(d.ExtraLength() + f);
                        if (d.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            d.SetAnchor(i.Anchor());
                        }
                        a.Add(d);
                    }
                    // Clearing both held runs means a word run after the segment starts a new
                    // group and is never joined across the segment.
                    e = null;
                    d = null;
                    a.Add(n);
                    c.Length = 0;
                    f = 0;
                }
            }
            // Remembers the run before the current one, which the final flush needs.
            if (d != null)
            {
                e = d;
            }
            // When the entry is a TextSegment, i is null, so nothing is held after this point.
            d = i;
        }
        // Emits the last held run. If joined text is still pending, the spacing before that run is
        // worked out, and one more extra character is counted when that spacing equals a fixed
        // comparison string. The run's text becomes the pending text, then that spacing, then its
        // own text.
        if (d != null)
        {
            if ((c.Length != 0) && (e != null))
            {
                w = e.GetSpacing(d.StartX() + d.Size().Width, A_3, ref g);
                if (w == LanvoDex.Actions.PdfNamedAction.b("", 17))
                {
                    f++;
                }
                d.SetExtraLength(d.ExtraLength() + f);
                d.SetText(c.ToString() + w + d.GetText());
            }
            a.Add(d);
        }
        return a;
    }
    /// <summary>
    /// Wraps every Column content as a WordRun. Left parts become Superscript runs, right parts
    /// become Subscript runs and main items become Regular runs. TextSegment contents are kept only
    /// from the main items, and any other content is skipped. The side lists and the main list must
    /// hold Cells.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool A_0)
    {
        Column c, e;
        Cell f;
        Column g;
        TextSegment h;
        System.Collections.IEnumerator i, m, o;
        System.Collections.ArrayList a;
        Cell b, d;
        System.IDisposable l, n, p;
        a = new System.Collections.ArrayList();
        if (leftPresent)
        {
            i = leftParts.GetEnumerator();
            try
            {
                while (i.MoveNext())
                {
                    b = (Cell)i.Current;
                    c = b.Content() as Column;
                    if (c != null)
                    {
                        a.Add(new WordRun(c, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            finally
            {
                l = i as System.IDisposable;
                if (l != null)
                {
                    l.Dispose();
                }
            }
        }
        if (rightPresent)
        {
            m = rightParts.GetEnumerator();
            try
            {
                while (m.MoveNext())
                {
                    d = (Cell)m.Current;
                    e = d.Content() as Column;
                    if (e != null)
                    {
                        a.Add(new WordRun(e, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            finally
            {
                n = m as System.IDisposable;
                if (n != null)
                {
                    n.Dispose();
                }
            }
        }
        o = GetEnumerator();
        try
        {
            while (o.MoveNext())
            {
                f = (Cell)o.Current;
                g = f.Content() as Column;
                if (g != null)
                {
                    a.Add(new WordRun(g, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    h = f.Content() as TextSegment;
                    if (h != null)
                    {
                        a.Add(h);
                    }
                }
            }
        }
        finally
        {
            p = o as System.IDisposable;
            if (p != null)
            {
                p.Dispose();
            }
        }
        // Sorting with the shared orderComparer decides the output order, so the order in which
        // entries were added has no effect. The comparer receives both WordRun and TextSegment
        // entries.
        a.Sort(orderComparer);
        return a;
    }
    /// <summary>
    /// Returns only the side-part cells, right side first, then left. The main items are never
    /// included, so an element with no sides gives an empty collection.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection FlattenElements()
    {
        System.Collections.IEnumerator d, f;
        ElementCollection a;
        Cell b, c;
        System.IDisposable e, g;
        a = new ElementCollection();
        if (rightPresent)
        {
            d = rightParts.GetEnumerator();
            try
            {
                while (d.MoveNext())
                {
                    b = (Cell)d.Current;
                    a.Add(b);
                }
            }
            finally
            {
                e = d as System.IDisposable;
                if (e != null)
                {
                    e.Dispose();
                }
            }
        }
        if (leftPresent)
        {
            f = leftParts.GetEnumerator();
            try
            {
                while (f.MoveNext())
                {
                    c = (Cell)f.Current;
                    a.Add(c);
                }
            }
            finally
            {
                g = f as System.IDisposable;
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }
        return a;
    }
    /// <summary>
    /// With no side parts, this returns the base text unchanged. Otherwise it gathers the main,
    /// right and left items, sorts them with ListSorter.SortByPosition and joins their texts. A
    /// fixed suffix is added only on this path.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        string a;
        System.Collections.ArrayList b;
        int c, d, e;
        System.Text.StringBuilder f;
        int g;
        if ((!rightPresent) && (!leftPresent))
        {
            return base.Text();
        }
        b = new System.Collections.ArrayList();
        for (c = 0; c < Count(); c++)
        {
            b.Add(base.GetItem(c));
        }
        if (rightPresent)
        {
            for (d = 0; d < rightParts.Count(); d++)
            {
                b.Add(rightParts.GetItem(d));
            }
        }
        if (leftPresent)
        {
            for (e = 0; e < leftParts.Count(); e++)
            {
                b.Add(leftParts.GetItem(e));
            }
        }
        ListSorter.SortByPosition(b);
        f = new System.Text.StringBuilder();
        for (g = 0; g < b.Count; g++)
        {
            f.Append(((ElementBase)b[g]).Text());
        }
        f.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
        a = f.ToString();
        return a;
    }
    /// <summary>
    /// The style is worked out on first request and cached. The constructors and any successful
    /// Merge reset it to Undefined, so it is worked out again after content changes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (currentStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            ComputeStyle();
        }
        return currentStyle;
    }
    /// <summary>
    /// Uses the base location when there are main items. Otherwise it falls back to the first right
    /// part, then the first left part. An element with no content at all throws
    /// InvalidOperationException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Location()
    {
        System.Drawing.PointF a;
        if (Count() != 0)
        {
            a = base.Location();
        }
        else if (rightPresent)
        {
            a = rightParts.GetItem(0).Location();
        }
        else if (leftPresent)
        {
            a = leftParts.GetItem(0).Location();
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        return a;
    }
    /// <summary>
    /// Moves everything by the gap between the target and the base location. For example, going
    /// from (10,20) to (15,18) shifts by (5,-2). The bounds field is moved by the same amount
    /// instead of being worked out again, which stays correct because every part moves by the same
    /// vector.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF A_0)
    {
        System.Drawing.PointF a;
        a = new System.Drawing.PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
        Offset(a);
        if (rightPresent)
        {
            rightParts.Offset(a);
        }
        if (leftPresent)
        {
            leftParts.Offset(a);
        }
        bounds.X += a.X;
        bounds.Y += a.Y;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRightPresent()
    {
        return rightPresent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLeftPresent()
    {
        return leftPresent;
    }
    /// <summary>
    /// spaceRatio is the share a style must pass in ComputeStyle to count as dominant.
    /// orderComparer is created once and shared by every instance for the sort in CollectRuns.
    /// </summary>
    static PageLayoutElement()
    {
        spaceRatio = 0.7f;
        orderComparer = WordRun.CreateComparer();
    }
}
