/*
 * TextLine groups a line's main layout elements together with two optional side groups, filled
 * through AddToFirstList (held in the superscript fields) and AddToSecondList (held in the
 * subscript fields). The constructors and Visit take elements in, and every change recomputes the
 * cached bounds so they cover all three groups. The Text, Style, Location and Bounds reads expose
 * the combined line. WrapIntoLines turns the line into sorted runs and merges adjacent runs into
 * text pieces padded with spaces, splitting at inline elements. The style value is computed
 * lazily, and each change that can alter it resets it to Undefined.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptState = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal class TextLine : ElementGroup
{
    /// <summary>
    /// A text style counts for the line only when its share of the characters is strictly above
    /// this fraction (0.7). Exactly 70% is not enough.
    /// </summary>
    private static float styleShareThreshold;
    /// <summary>
    /// Orders the mixed ScriptRun and InlineElement entries in CollectRuns before WrapIntoLines
    /// walks them.
    /// </summary>
    private static IComparer runComparer;

    /// <summary>
    /// Set by AddToFirstList. Members read the superscripts group only after checking this flag,
    /// because that group stays null until the first such call.
    /// </summary>
    private bool hasSuperscripts;
    /// <summary>
    /// Set by AddToSecondList and guards every read of subscripts in the same way.
    /// </summary>
    private bool hasSubscripts;
    private ElementGroup superscripts;
    private ElementGroup subscripts;
    /// <summary>
    /// Cached union of the main items' bounds and both script groups. Bounds returns this value, so
    /// every mutation must end with UpdateBounds or with an explicit shift, as the Location setter
    /// does.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Lazily computed by ComputeStyle. Undefined means "recompute on next read".
    /// </summary>
    private FontStyle style;

    static TextLine()
    {
        styleShareThreshold = 0.7f;
        runComparer = ScriptRun.CreateComparer();
    }

    /// <summary>
    /// Copies each item of the group by reference and refreshes the bounds after each one.
    /// </summary>
    internal TextLine(ElementGroup group)
    {
        for (int i = 0; i < group.Count; i++)
        {
            Add(group.ItemAt(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each fragment's element and then detaches the fragment from its former owner.
    /// </summary>
    internal TextLine(ItemCollection items)
    {
        foreach (Fragment fragment in items)
        {
            Add(fragment.Element);
            fragment.Detach();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextLine(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal TextLine(TextElement element) : base(element)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Writes the main elements, then the whole line's outline, then the subscript group and the
    /// superscript group, each followed by its own outline.
    /// </summary>
    internal override void Write(LayoutWriter writer)
    {
        base.Write(writer);
        ElementWriter.WriteBounds(writer, Bounds, ElementWriter.LineStyle);
        if (hasSubscripts)
        {
            subscripts.Write(writer);
            ElementWriter.WriteBounds(writer, subscripts.Bounds, ElementWriter.SubscriptStyle);
        }
        if (hasSuperscripts)
        {
            superscripts.Write(writer);
            ElementWriter.WriteBounds(writer, superscripts.Bounds, ElementWriter.SuperscriptStyle);
        }
    }

    /// <summary>
    /// Returns false and leaves the line unchanged for element types it does not handle. On success
    /// the bounds are recomputed and the cached style is cleared. The TextLine test must stay ahead
    /// of the ElementGroup test: TextLine is an ElementGroup, so reordering them would flatten the
    /// line and drop its script groups.
    /// </summary>
    internal override bool Visit(LayoutElement element)
    {
        bool accepted = true;

        if (element is TextElement || element is InlineElement)
        {
            base.Visit(element);
        }
        else
        {
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.Count; i++)
                {
                    Add(line.ItemAt(i));
                }
                // The other line's side groups keep their roles here: subscripts go to the second
                // list and superscripts go to the first.
                if (line.hasSubscripts)
                {
                    for (int i = 0; i < line.subscripts.Count; i++)
                    {
                        AddToSecondList(line.subscripts.ItemAt(i));
                    }
                }
                if (line.hasSuperscripts)
                {
                    for (int i = 0; i < line.superscripts.Count; i++)
                    {
                        AddToFirstList(line.superscripts.ItemAt(i));
                    }
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    // Plain groups and paragraphs carry no script groups, so only their elements
                    // are copied.
                    foreach (Fragment fragment in group)
                    {
                        Add(fragment.Element);
                    }
                }
                else
                {
                    Paragraph paragraph = element as Paragraph;
                    if (paragraph != null)
                    {
                        foreach (Fragment fragment in paragraph)
                        {
                            Add(fragment.Element);
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }

        if (accepted)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the superscript group. A TextElement is added directly. A TextLine is flattened: its
    /// main items, its subscripts and its superscripts all end up in this line's superscript group.
    /// Any other type throws. The flag is set and the group is created before the type check runs.
    /// </summary>
    internal void AddToFirstList(LayoutElement element)
    {
        hasSuperscripts = true;
        if (superscripts == null)
        {
            superscripts = new ElementGroup();
        }
        if (element is TextElement)
        {
            superscripts.Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException("");
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count; i++)
            {
                superscripts.Add(line.ItemAt(i));
            }
            if (line.hasSubscripts)
            {
                for (int i = 0; i < line.subscripts.Count; i++)
                {
                    superscripts.Add(line.subscripts.ItemAt(i));
                }
            }
            if (line.hasSuperscripts)
            {
                for (int i = 0; i < line.superscripts.Count; i++)
                {
                    superscripts.Add(line.superscripts.ItemAt(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddToFirstList for the subscript group. A TextLine argument is flattened into
    /// subscripts in the same way.
    /// </summary>
    internal void AddToSecondList(LayoutElement element)
    {
        hasSubscripts = true;
        if (subscripts == null)
        {
            subscripts = new ElementGroup();
        }
        if (element is TextElement)
        {
            subscripts.Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException("");
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count; i++)
            {
                subscripts.Add(line.ItemAt(i));
            }
            if (line.hasSubscripts)
            {
                for (int i = 0; i < line.subscripts.Count; i++)
                {
                    subscripts.Add(line.subscripts.ItemAt(i));
                }
            }
            if (line.hasSuperscripts)
            {
                for (int i = 0; i < line.superscripts.Count; i++)
                {
                    subscripts.Add(line.superscripts.ItemAt(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the main items' bounds and grows them. Superscripts can raise the top and
    /// subscripts can lower the bottom, and both can widen left and right. For example, with base
    /// (X 10, Y 20, W 50, H 10) and a superscript whose top is 17, Y becomes 17 and H becomes 13.
    /// Widening to the left adds the difference to Width while moving X, which keeps Right fixed.
    /// </summary>
    private void UpdateBounds()
    {
        bounds = base.Bounds;
        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.Count; i++)
            {
                RectangleF item = superscripts.ItemAt(i).Bounds;
                if (bounds.Top > item.Top)
                {
                    bounds.Height += bounds.Top - item.Top;
                    bounds.Y = item.Y;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts)
        {
            for (int i = 0; i < subscripts.Count; i++)
            {
                RectangleF item = subscripts.ItemAt(i).Bounds;
                if (bounds.Bottom < item.Bottom)
                {
                    bounds.Height += item.Bottom - bounds.Bottom;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Adds up character counts per style over the main items only, since scripts are ignored. The
    /// totals are turned into shares and each share is compared with the threshold. For example, 8
    /// bold characters out of 10 gives a bold share of 0.8 and sets Bold. If regular, bold and
    /// italic are all at or below 0.7, the style is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            LayoutElement item = ItemAt(i);
            if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += item.Text.Length;
            }
            total += item.Text.Length;
        }
        // With no characters, total is 0 and each float share becomes NaN. Every comparison then
        // fails, so the style falls to Mixed.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }

        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > styleShareThreshold)
            {
                switch (i)
                {
                    case 0:
                        style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Walks the sorted runs and keeps the run being built in current. Text is accumulated in
    /// buffer while runs continue one another, and each finished run is added to the result. An
    /// inline element first flushes the pending run and is then added itself. The gap value is
    /// passed by reference through every GetLeadingSpaces call, so it carries state from one run to
    /// the next. inserted counts the padding characters, which are added to the run's InsertedCount
    /// when it is flushed.
    /// </summary>
    internal ArrayList WrapIntoLines(bool detectScript, RecognitionMode mode, float lineLeft, float tolerance)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty)
        {
            return lines;
        }

        ArrayList runs = CollectRuns(detectScript);
        StringBuilder buffer = new StringBuilder(Count);
        ScriptRun current = null;
        ScriptRun previous = null;
        int inserted = 0;
        float gap = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;
            if (run == null)
            {
                InlineElement inline = runs[index] as InlineElement;
                if (inline != null)
                {
                    if (current != null)
                    {
                        buffer.Append(current.Text);
                        // Padding before an inline element is added only in the default
                        // recognition mode. The gap is measured in space widths up to the inline's
                        // right edge. For example, a gap of 12 with SpaceWidth 5 gives 2.4 and two
                        // spaces, and 2.7 gives three. Anything up to 0.6 gives none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = inline.Bounds.Right - current.TextBounds.Right;
                            double spaceCount = distance / current.SpaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                int fill = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < fill; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            buffer.Append(spaces.ToString());
                        }
                        current.Text = buffer.ToString();
                        current.InsertedCount = current.InsertedCount + inserted;
                        if (current.State != SuperscriptState.Regular)
                        {
                            current.Tail = run.Tail;
                        }
                        lines.Add(current);
                    }
                    // After an inline element nothing is pending. The assignment below also sets
                    // current to null because run is null here.
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    buffer.Length = 0;
                    inserted = 0;
                }
            }
            else
            {
                // Only the first sorted entry is indented relative to lineLeft.
                if (index == 0)
                {
                    string leading = run.GetLeadingSpaces(lineLeft, tolerance, ref gap);
                    if (leading.Length > 0)
                    {
                        run.Text = leading + run.Text;
                    }
                }
                if (current != null)
                {
                    buffer.Append(current.Text);
                    // Spaces that bridge the horizontal gap between the end of the current run and
                    // the start of this run.
                    string fill = run.GetLeadingSpaces(current.Left + current.Size.Width, tolerance, ref gap);
                    inserted += fill.Length;
                    if (fill.Length > 0)
                    {
                        buffer.Append(fill);
                    }
                    // When the new run does not continue the current one, the buffered text
                    // becomes the current run's final text and that run is emitted. Otherwise the
                    // buffer keeps growing and the new run takes over as current.
                    if (!run.Continues(current))
                    {
                        current.Text = buffer.ToString();
                        current.InsertedCount = current.InsertedCount + inserted;
                        buffer.Length = 0;
                        inserted = 0;
                        if (current.State != SuperscriptState.Regular)
                        {
                            current.Tail = run.Tail;
                        }
                        lines.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }

        // The last entry was an inline element or nothing was pending, so there is nothing left to
        // flush.
        if (current == null)
        {
            return lines;
        }
        // The last run absorbs the text still buffered from earlier continued runs, joined by the
        // padding computed here. When no padding is produced, inserted still grows by one.
        if (buffer.Length != 0 && previous != null)
        {
            string fill = previous.GetLeadingSpaces(current.Left + current.Size.Width, tolerance, ref gap);
            if (fill == "")
            {
                inserted++;
            }
            current.InsertedCount = current.InsertedCount + inserted;
            current.Text = buffer.ToString() + fill + current.Text;
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Builds ScriptRun entries for superscripts, subscripts and main text, each tagged with its
    /// state, and adds inline elements as they are. Non-text members of the script groups are
    /// skipped. The final sort sets the order, not the order in which entries were added.
    /// </summary>
    private ArrayList CollectRuns(bool detectScript)
    {
        ArrayList runs = new ArrayList();
        if (hasSuperscripts)
        {
            foreach (Fragment fragment in superscripts)
            {
                TextElement text = fragment.Element as TextElement;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, detectScript, SuperscriptState.Superscript));
                }
            }
        }
        if (hasSubscripts)
        {
            foreach (Fragment fragment in subscripts)
            {
                TextElement text = fragment.Element as TextElement;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, detectScript, SuperscriptState.Subscript));
                }
            }
        }
        foreach (Fragment fragment in this)
        {
            TextElement text = fragment.Element as TextElement;
            if (text != null)
            {
                runs.Add(new ScriptRun(text, detectScript, SuperscriptState.Regular));
            }
            else
            {
                InlineElement inline = fragment.Element as InlineElement;
                if (inline != null)
                {
                    runs.Add(inline);
                }
            }
        }
        runs.Sort(runComparer);
        return runs;
    }

    /// <summary>
    /// Returns only the fragments of the subscript group followed by those of the superscript
    /// group. The main items are not included, and the collection is empty when neither group
    /// exists.
    /// </summary>
    internal ItemCollection Leaves
    {
        get
        {
            ItemCollection items = new ItemCollection();
            if (hasSubscripts)
            {
                foreach (Fragment fragment in subscripts)
                {
                    items.Add(fragment);
                }
            }
            if (hasSuperscripts)
            {
                foreach (Fragment fragment in superscripts)
                {
                    items.Add(fragment);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// When either script group exists, all elements from the three groups are sorted by position
    /// and their texts are joined, so script text appears where it sits on the page rather than
    /// after the main text.
    /// </summary>
    internal override string Text
    {
        get
        {
            string result;
            if (hasSubscripts | hasSuperscripts)
            {
                ArrayList elements = new ArrayList();
                for (int i = 0; i < Count; i++)
                {
                    elements.Add(ItemAt(i));
                }
                if (hasSubscripts)
                {
                    for (int j = 0; j < subscripts.Count; j++)
                    {
                        elements.Add(subscripts.ItemAt(j));
                    }
                }
                if (hasSuperscripts)
                {
                    for (int j = 0; j < superscripts.Count; j++)
                    {
                        elements.Add(superscripts.ItemAt(j));
                    }
                }
                ElementSorter.SortByPosition(elements);
                StringBuilder stringBuilder = new StringBuilder();
                for (int j = 0; j < elements.Count; j++)
                {
                    stringBuilder.Append(((LayoutElement)elements[j]).Text);
                }
                stringBuilder.Append("");
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    /// <summary>
    /// Computed on first read after a reset, then served from the cache.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    /// <summary>
    /// With no main items, the location comes from the first subscript element if subscripts exist,
    /// otherwise from the first superscript element. If neither exists, it throws.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            PointF result;
            if (Count == 0)
            {
                if (hasSubscripts)
                {
                    result = subscripts.ItemAt(0).Location;
                }
                else
                {
                    if (!hasSuperscripts)
                    {
                        throw new InvalidOperationException("");
                    }
                    result = superscripts.ItemAt(0).Location;
                }
            }
            else
            {
                result = base.Location;
            }
            return result;
        }
        set
        {
            // The shift is measured from the main items' location. The same delta moves all three
            // groups and the cached bounds, so no recomputation is needed.
            PointF delta = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(delta);
            if (hasSubscripts)
            {
                subscripts.Offset(delta);
            }
            if (hasSuperscripts)
            {
                superscripts.Offset(delta);
            }
            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    /// <summary>
    /// True once anything has been added to the subscript group, through AddToSecondList or Visit.
    /// </summary>
    internal bool IsNewLine
    {
        get
        {
            return hasSubscripts;
        }
    }

    /// <summary>
    /// True once anything has been added to the superscript group, through AddToFirstList or Visit.
    /// </summary>
    internal bool IsLastRow
    {
        get
        {
            return hasSuperscripts;
        }
    }
}
