/*
 * Groups page elements into a run made of a main list plus two side lists, one filled by AddToLeft
 * and one by AddToRight, and keeps one bounding rectangle over all three. Add flattens nested runs
 * and lists into these lists, rebuilds the bounds and clears the cached font style so that
 * GetStyle recomputes it by a length-weighted vote. AddToLeft and AddToRight rebuild the bounds
 * only. For text output the run turns its children into TextSegment objects, marking left-list
 * nodes Superscript and right-list nodes Subscript, sorts them with a shared comparer, and merges
 * neighbouring segments while inserting gap strings or space padding. Moving the run shifts all
 * three lists and the cached rectangle by the same delta.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal partial class TextRun : ElementList2
{
    #region Constructor
    /// <summary>
    /// Copies each indexed child of other through the overriding Add, so nested runs and lists are
    /// flattened. Bounds are rebuilt after every child, and the style cache is reset to Undefined
    /// so that GetStyle computes it on first use.
    /// </summary>
    internal TextRun(ElementList2 other)
    {
        for (int i = 0; i < other.wri(); i++)
        {
            Add(other.__n5feceb66ffc86f38d952786c(i));
            RecalculateBounds();
        }
        aluu = FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the mwh() result of each item, calls mwd() on that item afterwards, and rebuilds the
    /// bounds at each step.
    /// </summary>
    internal TextRun(ElementCollection coll)
    {
        foreach (ChildItem item in coll)
        {
            Add(item.mwh());
            item.mwd();
            RecalculateBounds();
        }
        aluu = FontStyle.Undefined;
    }

    /// <summary>
    /// Lets the base constructor take the contents, then builds the run's rectangle and resets the
    /// style cache.
    /// </summary>
    internal TextRun(ArrayList arr)
        : base(arr)
    {
        RecalculateBounds();
        aluu = FontStyle.Undefined;
    }

    internal TextRun(PageNode node)
        : base((ElementBase)node)
    {
        RecalculateBounds();
        aluu = FontStyle.Undefined;
    }

    /// <summary>
    /// Sets the shared threshold of 0.7, which a style's share of characters must exceed in
    /// CalculateFontStyle, and the comparer that CollectSegments uses to sort segments.
    /// </summary>
    static TextRun()
    {
        aluv = 0.7f;
        aluw = TextSegment.pnk();
    }
    #endregion

    /// <summary>
    /// Renders the base content and outlines the whole run's rectangle with Painter.akgn. Each side
    /// list that is present is then rendered and outlined with its own Painter value: akgo for the
    /// right list and akgp for the left.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext3 context)
    {
        base.klq(context);
        Painter.akgt(context, GetBounds(), Painter.akgn);

        if (aluq)
        {
            alus.__n5feceb66ffc86f38d952786c(context);
            Painter.akgt(context, alus.GetBounds(), Painter.akgo);
        }

        if (alup)
        {
            alur.__n5feceb66ffc86f38d952786c(context);
            Painter.akgt(context, alur.GetBounds(), Painter.akgp);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for types it does not handle. The TextRun check must come
    /// before the ElementList2 check because TextRun derives from ElementList2; otherwise a nested
    /// run would be unpacked as a plain list and its side lists would be lost.
    /// </summary>
    internal override bool Add(ElementBase o)
    {
        bool r = true;

        if (o is PageNode || o is GraphicElement)
        {
            base.Add(o);
        }
        else
        {
            TextRun run = o as TextRun;
            if (run != null)
            {
                // Main items go back through Add, so deeper nesting is flattened too, while the
                // nested run's right and left items keep their side.
                for (int i = 0; i < run.wri(); i++)
                {
                    Add(((ElementList2)run).__n5feceb66ffc86f38d952786c(i));
                }

                if (run.aluq)
                {
                    for (int i = 0; i < run.alus.wri(); i++)
                    {
                        AddToRight(run.alus.__n5feceb66ffc86f38d952786c(i));
                    }
                }

                if (run.alup)
                {
                    for (int i = 0; i < run.alur.wri(); i++)
                    {
                        AddToLeft(run.alur.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            else
            {
                // Plain lists are unpacked item by item through mwh(), recursing so that lists of
                // lists are flattened as well.
                ElementList2 list = o as ElementList2;
                if (list != null)
                {
                    foreach (ChildItem item in list)
                    {
                        Add(item.mwh());
                    }
                }
                else
                {
                    ElementList elements = o as ElementList;
                    if (elements != null)
                    {
                        foreach (ChildItem item in elements)
                        {
                            Add(item.mwh());
                        }
                    }
                    else
                    {
                        r = false;
                    }
                }
            }
        }

        // Only an accepted element triggers the bounds rebuild and the style reset.
        if (r)
        {
            RecalculateBounds();
            aluu = FontStyle.Undefined;
        }
        return r;
    }

    /// <summary>
    /// Accepts only PageNode and TextRun, and creates the side list on first use. A TextRun's main,
    /// right and left items all land in the left list, so their side distinctions are dropped. Any
    /// other type, GraphicElement included, throws.
    /// </summary>
    internal void AddToLeft(ElementBase o)
    {
        alup = true;
        if (alur == null)
            alur = new ElementList2();

        if (o is PageNode)
        {
            alur.Add(o);
        }
        else if (o is TextRun)
        {
            TextRun run = (TextRun)o;
            for (int i = 0; i < run.wri(); i++)
            {
                alur.Add(((ElementList2)run).__n5feceb66ffc86f38d952786c(i));
            }

            if (run.aluq)
            {
                for (int i = 0; i < run.alus.wri(); i++)
                {
                    alur.Add(run.alus.__n5feceb66ffc86f38d952786c(i));
                }
            }

            if (run.alup)
            {
                for (int i = 0; i < run.alur.wri(); i++)
                {
                    alur.Add(run.alur.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }

        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddToLeft for the right list: nested runs are flattened into it as a whole, and any
    /// type other than PageNode or TextRun throws.
    /// </summary>
    internal void AddToRight(ElementBase o)
    {
        aluq = true;
        if (alus == null)
            alus = new ElementList2();

        if (o is PageNode)
        {
            alus.Add(o);
        }
        else if (o is TextRun)
        {
            TextRun run = (TextRun)o;
            for (int i = 0; i < run.wri(); i++)
            {
                alus.Add(((ElementList2)run).__n5feceb66ffc86f38d952786c(i));
            }

            if (run.aluq)
            {
                for (int i = 0; i < run.alus.wri(); i++)
                {
                    alus.Add(run.alus.__n5feceb66ffc86f38d952786c(i));
                }
            }

            if (run.alup)
            {
                for (int i = 0; i < run.alur.wri(); i++)
                {
                    alus.Add(run.alur.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }

        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the base recompute and a fresh RectangleFactory.aqde() rectangle, then grows
    /// that rectangle over the side lists. Left items may raise the top and widen it; right items
    /// may lower the bottom and widen it; neither moves the opposite vertical edge. For example,
    /// Top 10 and Height 20 with a left item whose Top is 6 gives Y 6 and Height 24.
    /// </summary>
    private void RecalculateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        alut = RectangleFactory.aqde();

        if (alup)
        {
            for (int i = 0; i < alur.wri(); i++)
            {
                RectangleF itemRect = alur.__n5feceb66ffc86f38d952786c(i).GetBounds();
                if (alut.Top > itemRect.Top)
                {
                    alut.Height += alut.Top - itemRect.Top;
                    alut.Y = itemRect.Y;
                }
                // Left moves first and Width grows by the same amount, so Right stays fixed before
                // the Right check that follows.
                if (alut.Left > itemRect.Left)
                {
                    alut.Width += alut.Left - itemRect.Left;
                    alut.X = itemRect.X;
                }
                if (alut.Right < itemRect.Right)
                {
                    alut.Width += itemRect.Right - alut.Right;
                }
            }
        }

        if (aluq)
        {
            for (int i = 0; i < alus.wri(); i++)
            {
                RectangleF itemRect = alus.__n5feceb66ffc86f38d952786c(i).GetBounds();
                if (alut.Bottom < itemRect.Bottom)
                {
                    alut.Height += itemRect.Bottom - alut.Bottom;
                }
                if (alut.Left > itemRect.Left)
                {
                    alut.Width += alut.Left - itemRect.Left;
                    alut.X = itemRect.X;
                }
                if (alut.Right < itemRect.Right)
                {
                    alut.Width += itemRect.Right - alut.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text length per style flag over the main items only, divides each sum by the total
    /// length and ORs in each style whose share exceeds the threshold; one child can count under
    /// several flags. With 8 bold and 2 regular characters the shares are 0.8 and 0.2, giving Bold.
    /// With 6 and 4 the shares are 0.6 and 0.4, neither above 0.7, giving Mixed. With no characters
    /// the divisions yield NaN, every comparison fails, and the result is Mixed.
    /// </summary>
    private void CalculateFontStyle()
    {
        float[] bf = new float[3];
        int ic = 0;

        for (int i = 0; i < wri(); i++)
        {
            if ((base.__n5feceb66ffc86f38d952786c(i).GetStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                bf[0] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(i).GetStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                bf[1] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(i).GetStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                bf[2] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
            }
            ic += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
        }

        for (int i = 0; i < 3; i++)
        {
            bf[i] /= ic;
        }

        bool th = false;
        for (int i = 0; i < 3; i++)
        {
            if (bf[i] > aluv)
            {
                switch (i)
                {
                    case 0:
                        aluu |= FontStyle.Regular;
                        th = true;
                        break;
                    case 1:
                        aluu |= FontStyle.Bold;
                        th = true;
                        break;
                    case 2:
                        aluu |= FontStyle.Italic;
                        th = true;
                        break;
                }
            }
        }

        if (!th)
        {
            aluu = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        return alut;
    }

    /// <summary>
    /// Returns an empty list when kmd() is true. Otherwise it walks the sorted segments and
    /// graphics, collecting pending text in sb and handing merged strings back through pnk(string).
    /// The count of inserted gap characters is kept in added and is added to pnm() of the segment
    /// being emitted. position is passed by reference through every gap call, so each gap depends
    /// on the earlier ones.
    /// </summary>
    internal ArrayList __n5feceb66ffc86f38d952786c(bool flag, RecognitionMode mode, float startX, float spacing)
    {
        ArrayList result = new ArrayList();
        if (kmd())
            return result;

        ArrayList items = CollectSegments(flag);
        StringBuilder sb = new StringBuilder(wri());
        TextSegment current = null;
        TextSegment previous = null;
        int added = 0;
        float position = 0f;

        for (int index = 0; index < items.Count; index++)
        {
            TextSegment segment = items[index] as TextSegment;
            if (segment != null)
            {
                // Only the first item gets a leading string, measured from startX and prepended to
                // its own text.
                if (index == 0)
                {
                    string leading = segment.pnk(startX, spacing, ref position);
                    if (leading.Length > 0)
                    {
                        segment.pnk(string.Concat(leading, segment.pnn()));
                    }
                }

                // Appends the previous segment's text, then a gap string measured from that
                // segment's end x, which is pnp() plus pnw().Width.
                if (current != null)
                {
                    sb.Append(current.pnn());
                    string gap = segment.pnk(current.pnp() + current.pnw().Width, spacing, ref position);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        sb.Append(gap);
                    }

                    // When pnk(current) is false, the pending text is flushed into current and
                    // current is emitted. When it is true, nothing is emitted and the text keeps
                    // building toward the next segment.
                    if (!segment.pnk((object)current))
                    {
                        current.pnk(sb.ToString());
                        current.pnk(current.pnm() + added);
                        sb.Length = 0;
                        added = 0;
                        if (current.pnq() != SuperscriptStateEnum.Regular)
                        {
                            current.pnk(segment.pnl());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                GraphicElement graphic = items[index] as GraphicElement;
                if (graphic != null)
                {
                    // With no pending segment the graphic is emitted as it is. With one, only the
                    // pending segment's text is flushed and emitted in this branch.
                    if (current == null)
                    {
                        previous = null;
                        current = null;
                        result.Add(graphic);
                        sb.Length = 0;
                        added = 0;
                    }
                    else
                    {
                        sb.Append(current.pnn());
                        // In the default mode, spaces fill the distance from the right edge of the
                        // segment's pnu() to the graphic's right edge, in units of pnx(). A count
                        // above 0.6 rounds down unless its fraction exceeds 0.6: 25 over 10 gives
                        // 2.5 and 2 spaces, 27 over 10 gives 2.7 and 3 spaces, and 5 over 10 gives
                        // none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = graphic.GetBounds().Right - current.pnu().Right;
                            float charWidth = current.pnx();
                            double count = distance / charWidth;
                            if (count > 0.6f)
                            {
                                int whole = (int)Math.Floor(count);
                                int spaceCount = count - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < spaceCount; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            sb.Append(spaces.ToString());
                        }

                        current.pnk(sb.ToString());
                        current.pnk(current.pnm() + added);
                        sb.Length = 0;
                        added = 0;
                        if (current.pnq() != SuperscriptStateEnum.Regular)
                        {
                            current.pnk(segment.pnl());
                        }
                        result.Add(current);
                    }
                }
            }

            // previous keeps the last non-null current. After a graphic, segment is null, so
            // current becomes null and the next segment starts fresh.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }

        // Nothing trails when the items end on a graphic or contain no segments.
        if (current == null)
            return result;

        // Leftover text from merged segments is prefixed to the last segment, followed by a tail
        // gap computed through previous. A tail equal to the fixed string counts as one more added
        // character.
        if (sb.Length != 0 && previous != null)
        {
            string tail = previous.pnk(current.pnp() + current.pnw().Width, spacing, ref position);
            if (tail == PdfNamedAction.b("", 19))
            {
                added++;
            }
            current.pnk(current.pnm() + added);
            current.pnk(string.Concat(sb.ToString(), tail, current.pnn()));
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Builds the items to sort: left-list nodes become Superscript segments, right-list nodes
    /// Subscript segments and main nodes Regular segments. Main graphics are kept as they are, and
    /// side-list entries that are not PageNode are skipped. Everything is then sorted together with
    /// the shared comparer.
    /// </summary>
    private ArrayList CollectSegments(bool flag)
    {
        ArrayList list = new ArrayList();

        if (alup)
        {
            foreach (ChildItem item in alur)
            {
                PageNode node = item.mwh() as PageNode;
                if (node != null)
                {
                    list.Add(new TextSegment(node, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (aluq)
        {
            foreach (ChildItem item in alus)
            {
                PageNode node = item.mwh() as PageNode;
                if (node != null)
                {
                    list.Add(new TextSegment(node, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ChildItem item in this)
        {
            PageNode node = item.mwh() as PageNode;
            if (node != null)
            {
                list.Add(new TextSegment(node, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                GraphicElement graphic = item.mwh() as GraphicElement;
                if (graphic != null)
                {
                    list.Add(graphic);
                }
            }
        }

        list.Sort(aluw);
        return list;
    }

    /// <summary>
    /// Returns only the right-list and left-list entries, right first; the main items are not
    /// included.
    /// </summary>
    internal ElementCollection GetAllElements()
    {
        ElementCollection coll = new ElementCollection();

        if (aluq)
        {
            foreach (ChildItem item in alus)
            {
                coll.Add(item);
            }
        }

        if (alup)
        {
            foreach (ChildItem item in alur)
            {
                coll.Add(item);
            }
        }

        return coll;
    }

    /// <summary>
    /// Without side lists this defers to base. Otherwise it gathers the main, right and left
    /// elements, passes that list to ElementHelper.aeqz, joins each element's text and appends a
    /// fixed string at the end.
    /// </summary>
    internal override string GetText()
    {
        if (!(aluq | alup))
            return base.GetText();

        ArrayList list = new ArrayList();
        for (int i = 0; i < wri(); i++)
        {
            list.Add(base.__n5feceb66ffc86f38d952786c(i));
        }

        if (aluq)
        {
            for (int i = 0; i < alus.wri(); i++)
            {
                list.Add(alus.__n5feceb66ffc86f38d952786c(i));
            }
        }

        if (alup)
        {
            for (int i = 0; i < alur.wri(); i++)
            {
                list.Add(alur.__n5feceb66ffc86f38d952786c(i));
            }
        }

        ElementHelper.aeqz(list);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            sb.Append(((ElementBase)list[i]).GetText());
        }
        sb.Append(PdfNamedAction.b("", 8));
        return sb.ToString();
    }

    internal RectangleF GetBaseBounds()
    {
        return wrg();
    }

    /// <summary>
    /// Computed lazily. Add and the constructors reset the cache to Undefined, but AddToLeft and
    /// AddToRight do not.
    /// </summary>
    internal override FontStyle GetStyle()
    {
        if (aluu == FontStyle.Undefined)
        {
            CalculateFontStyle();
        }
        return aluu;
    }

    /// <summary>
    /// Uses the main items' offset when there are any, otherwise the first right item's, otherwise
    /// the first left item's; an empty run throws.
    /// </summary>
    internal override PointF GetOffset()
    {
        if (wri() != 0)
            return base.GetOffset();

        if (aluq)
            return alus.__n5feceb66ffc86f38d952786c(0).GetOffset();

        if (alup)
            return alur.__n5feceb66ffc86f38d952786c(0).GetOffset();

        throw new InvalidOperationException(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Computes the move as the difference from the main items' offset and shifts the main and side
    /// lists by it. The cached rectangle is moved by the same delta rather than rebuilt.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF offset)
    {
        PointF delta = new PointF(offset.X - base.GetOffset().X, offset.Y - base.GetOffset().Y);
        wrf(delta);

        if (aluq)
        {
            alus.wrf(delta);
        }

        if (alup)
        {
            alur.wrf(delta);
        }

        alut.X += delta.X;
        alut.Y += delta.Y;
    }

    /// <summary>
    /// Becomes true once AddToRight is called, and is set before the argument type is checked.
    /// </summary>
    internal bool GetHasRight()
    {
        return aluq;
    }

    /// <summary>
    /// Becomes true once AddToLeft is called, and is set before the argument type is checked.
    /// </summary>
    internal bool GetHasLeft()
    {
        return alup;
    }
}
