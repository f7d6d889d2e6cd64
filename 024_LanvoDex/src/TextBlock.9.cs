/*
 * Groups layout elements into a main list plus optional Primary and Secondary side lists, and
 * turns them into text and styled runs. Every change to the contents recomputes the cached Bounds
 * through UpdateBounds and resets Style to Undefined. GetFontStyle then recomputes Style only when
 * it is next asked for. BuildRuns calls CollectRuns, which tags Primary pages as superscript,
 * Secondary pages as subscript and main pages as regular, then sorts them together with line
 * breaks. BuildRuns then merges neighbouring runs, inserting gap spaces between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


internal partial class TextBlock : ElementList
{
    /// <summary>
    /// Copies the list's elements in index order and recomputes the bounds after each one, so
    /// Bounds matches the elements added so far.
    /// </summary>
    internal TextBlock(ElementList list)
    {
        for (int i = 0; i < list.GetCount(); i += 1)
        {
            ((ElementContainer)this).Add(list.GetAt(i));
            UpdateBounds();
        }
        // Undefined makes the first GetFontStyle call compute the style from the copied elements.
        Style = FontStyle.Undefined;
    }
    /// <summary>
    /// Each node's element is copied before the node is detached, so the element is read while the
    /// node is still in the chain.
    /// </summary>
    internal TextBlock(ElementChain chain)
    {
        foreach (ElementNode node in chain)
        {
            ((ElementContainer)this).Add(node.GetElement());
            node.Detach();
            UpdateBounds();
        }
        Style = FontStyle.Undefined;
    }
    internal TextBlock(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        Style = FontStyle.Undefined;
    }
    internal TextBlock(LayoutPage page) : base((Element)page)
    {
        UpdateBounds();
        Style = FontStyle.Undefined;
    }
    /// <summary>
    /// The whole-block frame is drawn first, then Secondary and then Primary, each with its own
    /// pen, so the Primary frame ends up on top.
    /// </summary>
    internal override void Render(RenderTarget target)
    {
        base.Render(target);
        LayoutHelper.DrawFrame(target, GetBounds(), LayoutHelper.BlockPen);
        if (HasSecondary == true)
        {
            ((Element)Secondary).Render(target);
            LayoutHelper.DrawFrame(target, Secondary.GetBounds(), LayoutHelper.SecondaryPen);
        }
        if (HasPrimary == true)
        {
            ((Element)Primary).Render(target);
            LayoutHelper.DrawFrame(target, Primary.GetBounds(), LayoutHelper.PrimaryPen);
        }
    }
    /// <summary>
    /// Pages and line breaks go to the base class. A TextBlock's main elements join this main list,
    /// and its side lists go through AddSecondary and AddPrimary so they keep their roles.
    /// TextBlock is tested before ElementList because it derives from it; in the other order its
    /// side lists would be dropped. Other ElementList or LayoutBlock contents are flattened into
    /// the main list. Any other type leaves the block unchanged and returns false.
    /// </summary>
    internal override bool Accept(Element element)
    {
        bool flag = true;
        if (element is LayoutPage)
        {
            base.Accept(element);
        }
        else if (element is LineBreak)
        {
            base.Accept(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = element as TextBlock;
            for (int i = 0; i < block.GetCount(); i += 1)
            {
                ((ElementContainer)this).Add(block.GetAt(i));
            }
            if (block.HasSecondary)
            {
                for (int i = 0; i < block.Secondary.GetCount(); i++)
                {
                    AddSecondary(block.Secondary.GetAt(i));
                }
            }
            if (block.HasPrimary)
            {
                for (int i = 0; i < block.Primary.GetCount(); i++)
                {
                    AddPrimary(block.Primary.GetAt(i));
                }
            }
        }
        else if (element is ElementList)
        {
            foreach (ElementNode node in (ElementList)element)
            {
                ((ElementContainer)this).Add(node.GetElement());
            }
        }
        else if (element is LayoutBlock)
        {
            foreach (ElementNode node in (LayoutBlock)element)
            {
                ((ElementContainer)this).Add(node.GetElement());
            }
        }
        else
        {
            flag = false;
        }
        // Bounds and the cached style are refreshed only after an element was actually taken.
        if (flag)
        {
            UpdateBounds();
            this.Style = FontStyle.Undefined;
        }
        return flag;
    }
    /// <summary>
    /// Sets HasPrimary and creates the list on first use before checking the type, so an
    /// unsupported element still leaves both set before the exception. A TextBlock is flattened:
    /// its main, secondary and primary elements all end up in Primary, so its own roles are not
    /// kept.
    /// </summary>
    internal void AddPrimary(Element element)
    {
        HasPrimary = true;
        if (Primary == null)
        {
            Primary = new ElementList();
        }
        if (element is LayoutPage)
        {
            ((ElementContainer)Primary).Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.GetCount(); i += 1)
            {
                ((ElementContainer)Primary).Add(block.GetAt(i));
            }
            if (block.HasSecondary)
            {
                for (int i = 0; i < block.Secondary.GetCount(); i++)
                {
                    ((ElementContainer)Primary).Add(block.Secondary.GetAt(i));
                }
            }
            if (block.HasPrimary)
            {
                for (int i = 0; i < block.Primary.GetCount(); i++)
                {
                    ((ElementContainer)Primary).Add(block.Primary.GetAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 6));
        }
        UpdateBounds();
    }
    /// <summary>
    /// Works like AddPrimary but fills Secondary, so a merged TextBlock's primary elements also
    /// become secondary here.
    /// </summary>
    internal void AddSecondary(Element element)
    {
        HasSecondary = true;
        if (Secondary == null)
        {
            Secondary = new ElementList();
        }
        if (element is LayoutPage)
        {
            ((ElementContainer)Secondary).Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.GetCount(); i += 1)
            {
                ((ElementContainer)Secondary).Add(block.GetAt(i));
            }
            if (block.HasSecondary)
            {
                for (int i = 0; i < block.Secondary.GetCount(); i++)
                {
                    ((ElementContainer)Secondary).Add(block.Secondary.GetAt(i));
                }
            }
            if (block.HasPrimary)
            {
                for (int i = 0; i < block.Primary.GetCount(); i++)
                {
                    ((ElementContainer)Secondary).Add(block.Primary.GetAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 19));
        }
        UpdateBounds();
    }
    /// <summary>
    /// Bounds is rebuilt from an empty rectangle each time. Primary elements can only push the top,
    /// left and right edges outward, and Secondary elements only the bottom, left and right edges.
    /// </summary>
    private void UpdateBounds()
    {
        base.Refresh();
        Bounds = RectangleFactory.CreateEmpty();
        if (HasPrimary == true)
        {
            for (int i = 0; i < Primary.GetCount(); i += 1)
            {
                // Height grows before Y moves so the bottom edge stays put. For example, a span
                // from Y 100 to 120 and an element top of 90 give Height 30 and Y 90, with the
                // bottom still at 120.
                if (Bounds.Top > Primary.GetAt(i).GetBounds().Top)
                {
                    Bounds.Height += Bounds.Top - Primary.GetAt(i).GetBounds().Top;
                    Bounds.Y = Primary.GetAt(i).GetBounds().Y;
                }
                if (Bounds.Left > Primary.GetAt(i).GetBounds().Left)
                {
                    // Width grows by the overhang before X moves left, keeping the right edge
                    // fixed, just as for the top edge.
                    Bounds.Width += Bounds.Left - Primary.GetAt(i).GetBounds().Left;
                    Bounds.X = Primary.GetAt(i).GetBounds().X;
                }
                if (Bounds.Right < Primary.GetAt(i).GetBounds().Right)
                {
                    Bounds.Width += Primary.GetAt(i).GetBounds().Right - Bounds.Right;
                }
            }
        }
        if (HasSecondary == true)
        {
            for (int i = 0; i < Secondary.GetCount(); i += 1)
            {
                // Secondary elements only stretch the bottom, so they never move the top edge.
                if (Bounds.Bottom < Secondary.GetAt(i).GetBounds().Bottom)
                {
                    Bounds.Height += Secondary.GetAt(i).GetBounds().Bottom - Bounds.Bottom;
                }
                if (Bounds.Left > Secondary.GetAt(i).GetBounds().Left)
                {
                    Bounds.Width += Bounds.Left - Secondary.GetAt(i).GetBounds().Left;
                    Bounds.X = Secondary.GetAt(i).GetBounds().X;
                }
                if (Bounds.Right < Secondary.GetAt(i).GetBounds().Right)
                {
                    Bounds.Width += Secondary.GetAt(i).GetBounds().Right - Bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Each element's text length counts toward every style flag it carries, so an element that is
    /// bold and italic counts in both shares. Each share is divided by the total length, and any
    /// share above ThresholdRatio adds its flag. For 80 bold characters out of 100 the share is
    /// 0.8, giving Bold. Splitting 50 regular and 50 bold gives neither flag, so Style is Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] array = new float[3];
        int total = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            if ((base.GetAt(i).GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += base.GetAt(i).ToText().Length;
            }
            if ((base.GetAt(i).GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += base.GetAt(i).ToText().Length;
            }
            if ((base.GetAt(i).GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += base.GetAt(i).ToText().Length;
            }
            total += base.GetAt(i).ToText().Length;
        }
        // With zero total text the float division gives NaN, which never passes the threshold, so
        // an empty block comes out as Mixed.
        for (int i = 0; i < 3; i++)
        {
            array[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (array[i] > ThresholdRatio)
            {
                switch (i)
                {
                    case 0:
                        Style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        Style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        Style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (found == false)
        {
            Style = FontStyle.Mixed;
        }
    }
    internal override RectangleF GetBounds()
    {
        return Bounds;
    }
    /// <summary>
    /// Returns an empty list for an empty block. Otherwise the sorted items are walked with current
    /// holding the run not yet emitted. Texts of runs that continue one another build up in
    /// stringBuilder together with the gaps between them. extra counts the gap characters so each
    /// emitted run's character count can include them. remainder is passed by ref so BuildGap can
    /// carry its leftover between calls.
    /// </summary>
    internal ArrayList BuildRuns(bool flag, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (IsEmpty())
        {
            return arrayList;
        }
        ArrayList items = CollectRuns(flag);
        StringBuilder stringBuilder = new StringBuilder(GetCount());
        StyledRun current = null;
        StyledRun previous = null;
        int extra = 0;
        float remainder = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            StyledRun run = items[index] as StyledRun;
            if (run == null)
            {
                LineBreak lineBreak = items[index] as LineBreak;
                if (lineBreak != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        // Only in the default recognition mode, spaces fill the distance from the
                        // run's right edge to the line break's right edge, measured in the run's
                        // space width. A distance of 25 with width 10 gives a ratio of 2.5 and 2
                        // spaces; 27 gives 2.7, whose fraction exceeds 0.6, so 3 spaces. A
                        // distance of 5 gives 0.5 and no padding.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = lineBreak.GetBounds().Right - current.GetRectangle().Right;
                            float width = current.GetSpaceWidth();
                            double ratio = distance / width;
                            if (ratio > 0.6000000238418579)
                            {
                                int floor = (int)Math.Floor(ratio);
                                int count = ratio - floor > 0.6000000238418579 ? floor + 1 : floor;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetCharCount(current.GetCharCount() + extra);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.ApplyAnchor(run.GetAnchor());
                        }
                        arrayList.Add(current);
                    }
                    // Clearing the buffer and counters here starts a fresh group after each line
                    // break.
                    previous = null;
                    current = null;
                    arrayList.Add(lineBreak);
                    stringBuilder.Length = 0;
                    extra = 0;
                }
            }
            else
            {
                // Only when the very first item is a run does it get leading gap text measured
                // from lineStart.
                if (index == 0)
                {
                    string leading = run.BuildGap(lineStart, spaceWidth, ref remainder);
                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    // The gap is measured from the right edge of the pending run, X plus width, to
                    // this run.
                    string gap = run.BuildGap(current.GetX() + current.GetRectangle().Width, spaceWidth, ref remainder);
                    extra += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When the new run does not continue the pending one, the pending run is
                    // emitted with the buffered text, which already ends with the gap to the new
                    // run.
                    if (!run.Continues(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetCharCount(current.GetCharCount() + extra);
                        stringBuilder.Length = 0;
                        extra = 0;
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.ApplyAnchor(run.GetAnchor());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // After a line break run is null, so current is cleared while previous keeps the last
            // run that was set.
            current = run;
        }
        // The last run takes any buffered text plus a gap ahead of its own text. extra rises by
        // one only when that gap equals the string from PdfNamedAction.b.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string gap = previous.BuildGap(current.GetX() + current.GetSize().Width, spaceWidth, ref remainder);
                if (gap == PdfNamedAction.b("", 4))
                {
                    extra++;
                }
                current.SetCharCount(current.GetCharCount() + extra);
                current.SetText(stringBuilder.ToString() + gap + current.GetText());
            }
            arrayList.Add(current);
        }
        return arrayList;
    }
    /// <summary>
    /// Only page elements in the side lists become runs; main-list line breaks are kept as they
    /// are. Sorting with the shared SortOrder comparer interleaves superscript, subscript, regular
    /// runs and breaks before BuildRuns merges them.
    /// </summary>
    private ArrayList CollectRuns(bool flag)
    {
        ArrayList arrayList = new ArrayList();
        if (HasPrimary)
        {
            foreach (ElementNode node in Primary)
            {
                LayoutPage page = node.GetElement() as LayoutPage;
                if (page != null)
                {
                    arrayList.Add(new StyledRun(page, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (HasSecondary)
        {
            foreach (ElementNode node in Secondary)
            {
                LayoutPage page = node.GetElement() as LayoutPage;
                if (page != null)
                {
                    arrayList.Add(new StyledRun(page, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this)
        {
            LayoutPage page = node.GetElement() as LayoutPage;
            if (page != null)
            {
                arrayList.Add(new StyledRun(page, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                LineBreak lineBreak = node.GetElement() as LineBreak;
                if (lineBreak != null)
                {
                    arrayList.Add(lineBreak);
                }
            }
        }
        arrayList.Sort(SortOrder);
        return arrayList;
    }
    /// <summary>
    /// Only the side lists go into the chain, Secondary nodes first and then Primary nodes; the
    /// main list is left out.
    /// </summary>
    internal ElementChain Flatten()
    {
        ElementChain chain = new ElementChain();
        if (HasSecondary == true)
        {
            foreach (ElementNode node in Secondary)
            {
                chain.Append(node);
            }
        }
        if (HasPrimary == true)
        {
            foreach (ElementNode node in Primary)
            {
                chain.Append(node);
            }
        }
        return chain;
    }
    /// <summary>
    /// With both side lists absent the base text is used. Otherwise all three lists are sorted by
    /// position, their texts are joined in that order and a CRLF is appended.
    /// </summary>
    internal override string ToText()
    {
        if (HasPrimary == false && HasSecondary == false)
        {
            return base.ToText();
        }
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < GetCount(); i++)
        {
            arrayList.Add(base.GetAt(i));
        }
        if (HasSecondary)
        {
            for (int i = 0; i < Secondary.GetCount(); i++)
            {
                arrayList.Add(Secondary.GetAt(i));
            }
        }
        if (HasPrimary)
        {
            for (int i = 0; i < Primary.GetCount(); i++)
            {
                arrayList.Add(Primary.GetAt(i));
            }
        }
        Layout.SortByPosition(arrayList);
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < arrayList.Count; i++)
        {
            Element element = (Element)arrayList[i];
            stringBuilder.Append(element.ToText());
        }
        stringBuilder.Append("\r\n");
        return stringBuilder.ToString();
    }
    internal new RectangleF GetRawBounds()
    {
        return base.GetRawBounds();
    }
    /// <summary>
    /// Style is computed at most once until the next change resets it to Undefined.
    /// </summary>
    internal override FontStyle GetFontStyle()
    {
        if (Style == FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return Style;
    }
    /// <summary>
    /// Uses the main list's location when it has elements, then falls back to the first Secondary
    /// element and then the first Primary element.
    /// </summary>
    internal override PointF GetLocation()
    {
        if (GetCount() != 0)
        {
            return base.GetLocation();
        }
        if (HasSecondary)
        {
            return Secondary.GetAt(0).GetLocation();
        }
        if (HasPrimary)
        {
            return Primary.GetAt(0).GetLocation();
        }
        throw new InvalidOperationException("字体对象为空。");
    }
    /// <summary>
    /// The offset is the target point minus the main list's location. It is applied to all three
    /// lists, and Bounds is shifted by the same amount instead of being rebuilt.
    /// </summary>
    internal override void Move(PointF point)
    {
        PointF pointF = new PointF(point.X - base.GetLocation().X, point.Y - base.GetLocation().Y);
        Offset(pointF);
        if (HasSecondary == true)
        {
            Secondary.Offset(pointF);
        }
        if (HasPrimary == true)
        {
            Primary.Offset(pointF);
        }
        PointF location = Bounds.Location;
        location.X += pointF.X;
        location.Y += pointF.Y;
        Bounds.Location = location;
    }
    internal bool IsSecondary()
    {
        return HasSecondary;
    }
    internal bool IsPrimary()
    {
        return HasPrimary;
    }
    /// <summary>
    /// Sets the 0.7 share a style needs in ComputeFontStyle and the comparer that CollectRuns uses
    /// for sorting.
    /// </summary>
    static TextBlock()
    {
        ThresholdRatio = 0.7f;
        SortOrder = StyledRun.CreateComparer();
    }
}
