/*
 * Gathers page layout elements into one text run made of main items plus two side lists, one for
 * subscripts and one for superscripts, and caches a bounding rectangle and a font style for the
 * run. Constructors and AddChild flatten incoming runs, lists and containers into child elements,
 * while AppendLeading and AppendTrailing fill the side lists. Each change rebuilds the bounds
 * through UpdateBounds and resets the cached style, so Style recomputes it on the next request.
 * SplitRuns takes the position-sorted segments from CollectSegments and merges neighbouring
 * matching segments into text pieces, inserting gap text or spaces between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class RichTextRun : ElementList {

    /// <summary>
    /// Adds each item of the list as a child and rebuilds the bounds after every addition. The
    /// style is left Undefined so Style() computes it on first use.
    /// </summary>
    internal RichTextRun(ElementList items) {
        for (int i = 0; i < items.ItemCount(); i++) {
            ((ElementGroup)this).AddChild(items.Item(i));
            UpdateBounds();
        }
        fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the element out of each cell as a child and calls Release on that cell once its
    /// element has been added.
    /// </summary>
    internal RichTextRun(CellCollection cells) {
        foreach (ElementCell cell in cells) {
            ((ElementGroup)this).AddChild(cell.Element());
            cell.Release();
            UpdateBounds();
        }
        fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor receives the items, so only the bounds and the cached style need
    /// setting here.
    /// </summary>
    internal RichTextRun(ArrayList items) : base(items) {
        UpdateBounds();
        fontStyle = PageElement.FontStyle.Undefined;
    }

    internal RichTextRun(PositionedItem item) : base((LayoutElement)item) {
        UpdateBounds();
        fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the base content and then a box around Bounds(). Each side list is rendered and
    /// outlined in its own colour only when its flag is set.
    /// </summary>
    internal override void Render(RenderContext context) {
        base.Render(context);
        RenderHelper2.DrawBox(context, Bounds(), RenderHelper2.RunColor);
        if (hasSuperscript) {
            ((LayoutElement)superscripts).Render(context);
            RenderHelper2.DrawBox(context, superscripts.Bounds(), RenderHelper2.SuperscriptColor);
        }
        if (hasSubscript) {
            ((LayoutElement)subscripts).Render(context);
            RenderHelper2.DrawBox(context, subscripts.Bounds(), RenderHelper2.SubscriptColor);
        }
    }

    /// <summary>
    /// PositionedItem and ITextSegment elements are added as they are. A RichTextRun, ElementList
    /// or ContainerItem is flattened into its inner elements. Any other type is refused: the method
    /// returns false and leaves the bounds and cached style as they were.
    /// </summary>
    internal override bool AddChild(LayoutElement element) {
        bool added = true;
        if (element is PositionedItem || element is ITextSegment) {
            base.AddChild(element);
        } else {
            // RichTextRun is tested before ElementList because a RichTextRun is an ElementList.
            // The plain list branch would copy only the main items and drop the run's superscripts
            // and subscripts.
            RichTextRun run = element as RichTextRun;
            if (run != null) {
                for (int i = 0; i < run.ItemCount(); i++) {
                    ((ElementGroup)this).AddChild(((ElementList)run).Item(i));
                }
                // The merged run's superscripts go through AppendTrailing and its subscripts
                // through AppendLeading, so each stays in the matching side list of this run.
                if (run.hasSuperscript) {
                    for (int i = 0; i < run.superscripts.ItemCount(); i++) {
                        AppendTrailing(run.superscripts.Item(i));
                    }
                }
                if (run.hasSubscript) {
                    for (int i = 0; i < run.subscripts.ItemCount(); i++) {
                        AppendLeading(run.subscripts.Item(i));
                    }
                }
            } else {
                ElementList list = element as ElementList;
                if (list != null) {
                    foreach (ElementCell cell in list) {
                        ((ElementGroup)this).AddChild(cell.Element());
                    }
                } else {
                    ContainerItem container = element as ContainerItem;
                    if (container != null) {
                        foreach (ElementCell cell in container) {
                            ((ElementGroup)this).AddChild(cell.Element());
                        }
                    } else {
                        added = false;
                    }
                }
            }
        }
        // Only a successful addition rebuilds the bounds and clears the cached style.
        if (added) {
            UpdateBounds();
            fontStyle = PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Sets the subscript flag and creates the subscript list on first use. A PositionedItem is
    /// stored as it is. A RichTextRun is flattened, with its main items, superscripts and
    /// subscripts all going into this subscript list. Any other type throws
    /// InvalidOperationException.
    /// </summary>
    internal void AppendLeading(LayoutElement element) {
        hasSubscript = true;
        if (subscripts == null) {
            subscripts = new ElementList();
        }
        if (element is PositionedItem) {
            ((ElementGroup)subscripts).AddChild(element);
        } else {
            if (!(element is RichTextRun)) {
                throw new InvalidOperationException(PdfNamedAction.Decode("", 7));
            }
            RichTextRun run = (RichTextRun)element;
            for (int i = 0; i < run.ItemCount(); i++) {
                ((ElementGroup)subscripts).AddChild(((ElementList)run).Item(i));
            }
            if (run.hasSuperscript) {
                for (int i = 0; i < run.superscripts.ItemCount(); i++) {
                    ((ElementGroup)subscripts).AddChild(run.superscripts.Item(i));
                }
            }
            if (run.hasSubscript) {
                for (int i = 0; i < run.subscripts.ItemCount(); i++) {
                    ((ElementGroup)subscripts).AddChild(run.subscripts.Item(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendLeading for the superscript list: the flag, lazy creation, flattening of a
    /// RichTextRun (with both of its side lists going into superscripts) and the exception for
    /// other types.
    /// </summary>
    internal void AppendTrailing(LayoutElement element) {
        hasSuperscript = true;
        if (superscripts == null) {
            superscripts = new ElementList();
        }
        if (element is PositionedItem) {
            ((ElementGroup)superscripts).AddChild(element);
        } else {
            if (!(element is RichTextRun)) {
                throw new InvalidOperationException(PdfNamedAction.Decode("", 14));
            }
            RichTextRun run = (RichTextRun)element;
            for (int i = 0; i < run.ItemCount(); i++) {
                ((ElementGroup)superscripts).AddChild(((ElementList)run).Item(i));
            }
            if (run.hasSuperscript) {
                for (int i = 0; i < run.superscripts.ItemCount(); i++) {
                    ((ElementGroup)superscripts).AddChild(run.superscripts.Item(i));
                }
            }
            if (run.hasSubscript) {
                for (int i = 0; i < run.subscripts.ItemCount(); i++) {
                    ((ElementGroup)superscripts).AddChild(run.subscripts.Item(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Marks the element dirty, then rebuilds the bounds from RectFactory.Empty(). The rectangle
    /// grows only from side-list items: subscript items can raise the top and widen it left or
    /// right, and superscript items can push the bottom down and widen it. Example: bounds X=10,
    /// Width=20 (Right 30) and an item spanning 5..40; the left step gives X=5, Width=25, and the
    /// right step adds 10, so Width=35 and Right=40.
    /// </summary>
    private void UpdateBounds() {
        base.MarkDirty();
        bounds = RectFactory.Empty();
        if (hasSubscript) {
            for (int i = 0; i < subscripts.ItemCount(); i++) {
                RectangleF item = subscripts.Item(i).Bounds();
                // Raising the top adds the difference to Height so the bottom edge stays where it
                // was.
                if (bounds.Top > item.Top) {
                    bounds.Height += bounds.Top - item.Top;
                    bounds.Y = item.Y;
                }
                if (bounds.Left > item.Left) {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right) {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
        if (hasSuperscript) {
            for (int i = 0; i < superscripts.ItemCount(); i++) {
                RectangleF item = superscripts.Item(i).Bounds();
                if (bounds.Bottom < item.Bottom) {
                    bounds.Height += item.Bottom - bounds.Bottom;
                }
                if (bounds.Left > item.Left) {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right) {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Adds up text length per style flag and divides each sum by the total length. A flag is set
    /// when its share is above sizeRatio (0.7). Because the checks are bitwise, one item can count
    /// toward several flags. Example: 10 bold characters and 2 regular ones give Bold 10/12 ≈ 0.83,
    /// so Bold is set and Regular (0.17) is not. If no share passes the threshold, the style
    /// becomes Mixed.
    /// </summary>
    private void ComputeFontStyle() {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < ItemCount(); i++) {
            PageElement.FontStyle style = base.Item(i).Style();
            int length = base.Item(i).Text().Length;
            if ((style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular) {
                shares[0] += length;
            }
            if ((style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold) {
                shares[1] += length;
            }
            if ((style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic) {
                shares[2] += length;
            }
            total += length;
        }
        for (int i = 0; i < 3; i++) {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++) {
            // Flags are OR-ed into the current fontStyle. Style() calls this method only while the
            // value is Undefined.
            if (shares[i] > sizeRatio) {
                switch (i) {
                case 0:
                    fontStyle |= PageElement.FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    fontStyle |= PageElement.FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    fontStyle |= PageElement.FontStyle.Italic;
                    found = true;
                    break;
                }
            }
        }
        if (!found) {
            fontStyle = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds() {
        return bounds;
    }

    /// <summary>
    /// Returns an empty list when AllNonEmpty() is true. Otherwise it walks the sorted segments.
    /// The first ScriptSegment gets gap text measured from startX put in front of its text. Each
    /// later segment adds the text of the held segment, and the gap text up to itself, to the
    /// pending buffer, and padding counts the gap characters. When the new segment does not Match
    /// the held one, the held segment takes the buffered text and padding and is emitted. Segments
    /// that are not Regular also take the new segment's baseline.
    /// </summary>
    internal ArrayList SplitRuns(bool option, RecognitionMode mode, float startX, float spaceWidth) {
        ArrayList result = new ArrayList();
        if (AllNonEmpty()) {
            return result;
        }
        ArrayList segments = CollectSegments(option);
        StringBuilder pending = new StringBuilder(ItemCount());
        ScriptSegment current = null;
        ScriptSegment previous = null;
        int padding = 0;
        float position = 0f;
        for (int index = 0; index < segments.Count; index++) {
            ScriptSegment segment = segments[index] as ScriptSegment;
            if (segment != null) {
                if (index == 0) {
                    string lead = segment.GapText(startX, spaceWidth, ref position);
                    if (lead.Length > 0) {
                        segment.SetText(lead + segment.Text());
                    }
                }
                if (current != null) {
                    pending.Append(current.Text());
                    string gap = segment.GapText(current.Left() + current.Bounds().Width, spaceWidth, ref position);
                    padding += gap.Length;
                    if (gap.Length > 0) {
                        pending.Append(gap);
                    }
                    if (!segment.Matches(current)) {
                        current.SetText(pending.ToString());
                        current.SetPadding(current.Padding() + padding);
                        pending.Length = 0;
                        padding = 0;
                        if (current.ScriptState() != PageElement.SuperscriptStateEnum.Regular) {
                            current.SetBaseline(segment.Baseline());
                        }
                        result.Add(current);
                    }
                }
            } else {
                ITextSegment text = segments[index] as ITextSegment;
                if (text != null) {
                    if (current != null) {
                        pending.Append(current.Text());
                        if (mode == RecognitionMode.Layout) {
                            StringBuilder spaces = new StringBuilder();
                            // In Layout mode the gap is the distance between right edges divided
                            // by the held segment's space width. Counts above 0.6 produce spaces:
                            // the whole part, plus one more when the fraction is above 0.6.
                            // Examples: 2.7 gives 3 spaces, 2.5 gives 2, and 0.5 gives none.
                            double count = (text.Bounds().Right - current.Bounds().Right) / current.SpaceWidth();
                            if (count > 0.6f) {
                                int whole = (int)Math.Floor(count);
                                int spaceCount = count - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < spaceCount; k++) {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetPadding(current.Padding() + padding);
                        if (current.ScriptState() != PageElement.SuperscriptStateEnum.Regular) {
                            current.SetBaseline(segment.Baseline());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(text);
                    pending.Length = 0;
                    padding = 0;
                }
            }
            // previous keeps the segment before the held one, and the held segment becomes this
            // iteration's segment. After a text segment, segment is null, so grouping starts again
            // at the next ScriptSegment.
            if (current != null) {
                previous = current;
            }
            current = segment;
        }
        // Nothing is held when there were no segments or when the last one was a plain text
        // segment, which has already been added.
        if (current == null) {
            return result;
        }
        // Leftover buffered text is put in front of the last segment, joined by gap text measured
        // from previous. When that gap equals the decoded constant, one more padding character is
        // counted.
        if (pending.Length != 0 && previous != null) {
            string gap = previous.GapText(current.Left() + current.Size().Width, spaceWidth, ref position);
            if (gap == PdfNamedAction.Decode("", 7)) {
                padding++;
            }
            current.SetPadding(current.Padding() + padding);
            current.SetText(pending.ToString() + gap + current.Text());
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Each positioned item is wrapped in a ScriptSegment whose script state depends on the list it
    /// came from. Text segments are added unwrapped, and other element types are dropped. The list
    /// is sorted with the shared positionComparer so SplitRuns sees the segments in layout order.
    /// </summary>
    private ArrayList CollectSegments(bool option) {
        ArrayList segments = new ArrayList();
        if (hasSubscript) {
            foreach (ElementCell cell in subscripts) {
                PositionedItem item = cell.Element() as PositionedItem;
                if (item != null) {
                    segments.Add(new ScriptSegment(item, option, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSuperscript) {
            foreach (ElementCell cell in superscripts) {
                PositionedItem item = cell.Element() as PositionedItem;
                if (item != null) {
                    segments.Add(new ScriptSegment(item, option, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementCell cell in this) {
            PositionedItem item = cell.Element() as PositionedItem;
            if (item != null) {
                segments.Add(new ScriptSegment(item, option, PageElement.SuperscriptStateEnum.Regular));
            } else {
                ITextSegment text = cell.Element() as ITextSegment;
                if (text != null) {
                    segments.Add(text);
                }
            }
        }
        segments.Sort(positionComparer);
        return segments;
    }

    /// <summary>
    /// Returns only the side-list cells, superscripts first. The run's main items are not included.
    /// </summary>
    internal CellCollection Children() {
        CellCollection children = new CellCollection();
        if (hasSuperscript) {
            foreach (ElementCell cell in superscripts) {
                children.Add(cell);
            }
        }
        if (hasSubscript) {
            foreach (ElementCell cell in subscripts) {
                children.Add(cell);
            }
        }
        return children;
    }

    /// <summary>
    /// Without side lists this is the base text. Otherwise all main and side items are sorted by
    /// position, so script text appears where it sits on the page, and their texts are joined with
    /// a decoded suffix added at the end.
    /// </summary>
    internal override string Text() {
        if (!(hasSuperscript || hasSubscript)) {
            return base.Text();
        }
        ArrayList parts = new ArrayList();
        for (int i = 0; i < ItemCount(); i++) {
            parts.Add(base.Item(i));
        }
        if (hasSuperscript) {
            for (int i = 0; i < superscripts.ItemCount(); i++) {
                parts.Add(superscripts.Item(i));
            }
        }
        if (hasSubscript) {
            for (int i = 0; i < subscripts.ItemCount(); i++) {
                parts.Add(subscripts.Item(i));
            }
        }
        ElementUtil.SortByPosition(parts);
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < parts.Count; i++) {
            text.Append(((LayoutElement)parts[i]).Text());
        }
        text.Append(PdfNamedAction.Decode("", 7));
        return text.ToString();
    }

    internal RectangleF CurrentCell() {
        return base.CurrentCell();
    }

    /// <summary>
    /// Style is computed lazily and cached until an addition resets it to Undefined.
    /// </summary>
    internal override PageElement.FontStyle Style() {
        if (fontStyle == PageElement.FontStyle.Undefined) {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// With no main items, the first superscript is used, then the first subscript. If all three
    /// are empty, the method throws.
    /// </summary>
    internal override PointF FirstPosition() {
        if (ItemCount() != 0) {
            return base.FirstPosition();
        }
        if (hasSuperscript) {
            return superscripts.Item(0).FirstPosition();
        }
        if (hasSubscript) {
            return subscripts.Item(0).FirstPosition();
        }
        throw new InvalidOperationException(PdfNamedAction.Decode("", 12));
    }

    /// <summary>
    /// The offset moves the base first position onto the target point. The same offset shifts both
    /// side lists, and the cached bounds are moved directly instead of being rebuilt.
    /// </summary>
    internal override void FirstPosition(PointF position) {
        PointF offset = new PointF(position.X - base.FirstPosition().X, position.Y - base.FirstPosition().Y);
        Translate(offset);
        if (hasSuperscript) {
            superscripts.Translate(offset);
        }
        if (hasSubscript) {
            subscripts.Translate(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool IsSuperscript() {
        return hasSuperscript;
    }

    internal bool IsSubscript() {
        return hasSubscript;
    }

    /// <summary>
    /// sizeRatio is the share threshold used by ComputeFontStyle, and positionComparer is created
    /// once and shared by every run for sorting segments.
    /// </summary>
    static RichTextRun() {
        sizeRatio = 0.7f;
        positionComparer = ScriptSegment.CreateComparer();
    }
}
