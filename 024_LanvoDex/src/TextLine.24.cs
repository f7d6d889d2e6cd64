/*
 * Groups layout items into one text line: a main list plus two optional side lists, leading and
 * trailing, which CollectSegments tags as superscript and subscript content. Every constructor,
 * the overridden add, AppendLeading and AppendTrailing recompute the cached bounds through
 * UpdateBounds. The constructors and the add override also reset the cached style to Undefined, so
 * Style recomputes it on next read. BuildSegments sorts the content blocks and object elements of
 * all three lists and merges neighbouring text into TextSegment runs, filling gaps with spaces.
 * The Location setter moves all three lists and the cached bounds by one offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextLine : ElementList
{
    /// <summary>
    /// A style flag counts as the line's style only when its characters make up strictly more than
    /// this share of the line's text length.
    /// </summary>
    private static readonly float DominantStyleRatio = 0.7f;
    /// <summary>
    /// Orders the mixed list of TextSegment and ObjectElement entries that CollectSegments builds,
    /// before BuildSegments walks it.
    /// </summary>
    private static readonly IComparer SegmentComparer = TextSegment.kdr();

    /// <summary>
    /// The has-flags are set together with the side lists in AppendLeading and AppendTrailing; the
    /// other members check them before touching leading or trailing.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private ElementList leading;
    private ElementList trailing;
    /// <summary>
    /// Cached union of the main items and the side lists, kept current by UpdateBounds and shifted
    /// directly by the Location setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the style has not been computed since the last content change; Style then
    /// calls ComputeStyle.
    /// </summary>
    private FontStyle style;

    internal TextLine(ElementList source)
    {
        // Bounds are recomputed after each added item, so they already cover every item added so
        // far.
        for (int i = 0; i < source.onv(); i++)
        {
            ((Group)this).__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextLine(ElementSequence cells)
    {
        foreach (Cell cell in cells)
        {
            ((Group)this).__n5feceb66ffc86f38d952786c(cell.hwz());
            // hwv is called on each cell only after its item has been added to this line.
            cell.hwv();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextLine(ArrayList items) : base(items)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal TextLine(ContentBlock block) : base((ILayoutItem)block)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal override void __n5feceb66ffc86f38d952786c(Canvas2 canvas)
    {
        // The base list draws first, then the line frames its own bounds; trailing content is
        // drawn before leading content.
        base.__n5feceb66ffc86f38d952786c(canvas);
        DrawingHelper.yxe(canvas, Bounds, DrawingHelper.ywy);
        if (hasTrailing)
        {
            ((ILayoutItem)trailing).__n5feceb66ffc86f38d952786c(canvas);
            DrawingHelper.yxe(canvas, trailing.Bounds, DrawingHelper.ywz);
        }
        if (hasLeading)
        {
            ((ILayoutItem)leading).__n5feceb66ffc86f38d952786c(canvas);
            DrawingHelper.yxe(canvas, leading.Bounds, DrawingHelper.yxa);
        }
    }

    internal override bool __n5feceb66ffc86f38d952786c(ILayoutItem item)
    {
        bool added = true;
        // Order of the type tests matters: TextLine is tested before ElementList, because a
        // TextLine is itself an ElementList and would otherwise lose its side lists.
        if (item is ContentBlock || item is ObjectElement)
        {
            base.__n5feceb66ffc86f38d952786c(item);
        }
        else
        {
            TextLine line = item as TextLine;
            if (line != null)
            {
                // A TextLine is flattened: its main items join this list, and its trailing and
                // leading items join this line's trailing and leading lists.
                for (int i = 0; i < line.onv(); i++)
                    ((Group)this).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
                if (line.hasTrailing)
                {
                    for (int i = 0; i < line.trailing.onv(); i++)
                        AppendTrailing(line.trailing.__n5feceb66ffc86f38d952786c(i));
                }
                if (line.hasLeading)
                {
                    for (int i = 0; i < line.leading.onv(); i++)
                        AppendLeading(line.leading.__n5feceb66ffc86f38d952786c(i));
                }
            }
            else
            {
                ElementList list = item as ElementList;
                if (list != null)
                {
                    // For plain lists and spaced groups, only the item held by each cell (hwz) is
                    // added, not the cell itself.
                    foreach (Cell cell in list)
                        ((Group)this).__n5feceb66ffc86f38d952786c(cell.hwz());
                }
                else
                {
                    SpacedGroup group = item as SpacedGroup;
                    if (group != null)
                    {
                        foreach (Cell cell in group)
                            ((Group)this).__n5feceb66ffc86f38d952786c(cell.hwz());
                    }
                    else
                    {
                        // Any other type is rejected; bounds and style stay as they were and the
                        // caller gets false.
                        added = false;
                    }
                }
            }
        }

        if (added)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return added;
    }

    internal void AppendLeading(ILayoutItem item)
    {
        // The flag is set and the list created before the type check below.
        hasLeading = true;
        if (leading == null)
            leading = new ElementList();

        // A content block goes straight in; a TextLine is flattened, with its main, trailing and
        // leading items all placed in the leading list.
        if (item is ContentBlock)
        {
            ((Group)leading).__n5feceb66ffc86f38d952786c(item);
        }
        else
        {
            if (!(item is TextLine))
                throw new InvalidOperationException(PdfNamedAction.b("", 19));

            TextLine line = (TextLine)item;
            for (int i = 0; i < line.onv(); i++)
                ((Group)leading).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
            if (line.hasTrailing)
            {
                for (int i = 0; i < line.trailing.onv(); i++)
                    ((Group)leading).__n5feceb66ffc86f38d952786c(line.trailing.__n5feceb66ffc86f38d952786c(i));
            }
            if (line.hasLeading)
            {
                for (int i = 0; i < line.leading.onv(); i++)
                    ((Group)leading).__n5feceb66ffc86f38d952786c(line.leading.__n5feceb66ffc86f38d952786c(i));
            }
        }
        UpdateBounds();
    }

    internal void AppendTrailing(ILayoutItem item)
    {
        // Mirrors AppendLeading: a TextLine's main, trailing and leading items all end up in the
        // trailing list; any other non-block type throws.
        hasTrailing = true;
        if (trailing == null)
            trailing = new ElementList();

        if (item is ContentBlock)
        {
            ((Group)trailing).__n5feceb66ffc86f38d952786c(item);
        }
        else
        {
            if (!(item is TextLine))
                throw new InvalidOperationException(PdfNamedAction.b("", 16));

            TextLine line = (TextLine)item;
            for (int i = 0; i < line.onv(); i++)
                ((Group)trailing).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
            if (line.hasTrailing)
            {
                for (int i = 0; i < line.trailing.onv(); i++)
                    ((Group)trailing).__n5feceb66ffc86f38d952786c(line.trailing.__n5feceb66ffc86f38d952786c(i));
            }
            if (line.hasLeading)
            {
                for (int i = 0; i < line.leading.onv(); i++)
                    ((Group)trailing).__n5feceb66ffc86f38d952786c(line.leading.__n5feceb66ffc86f38d952786c(i));
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle given by gtb.adkw() after the base call, then widens it over the
    /// side lists. Leading items can raise the top and widen left or right but never lower the
    /// bottom; trailing items can lower the bottom and widen sideways but never raise the top.
    /// Example: bounds Y=20, Height=12 and a leading item with Top=15 give Height 17 and Y 15, so
    /// Bottom stays 32.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n6f4b6612125fb3a0daecd279();
        bounds = gtb.adkw();

        if (hasLeading)
        {
            for (int i = 0; i < leading.onv(); i++)
            {
                RectangleF itemBounds = leading.__n5feceb66ffc86f38d952786c(i).Bounds;
                if (bounds.Top > itemBounds.Top)
                {
                    // Height grows before Y moves, because the growth is measured from the old
                    // top.
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                    bounds.Width += itemBounds.Right - bounds.Right;
            }
        }

        if (hasTrailing)
        {
            for (int i = 0; i < trailing.onv(); i++)
            {
                RectangleF itemBounds = trailing.__n5feceb66ffc86f38d952786c(i).Bounds;
                if (bounds.Bottom < itemBounds.Bottom)
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                    bounds.Width += itemBounds.Right - bounds.Right;
            }
        }
    }

    private void ComputeStyle()
    {
        // Index 0, 1 and 2 hold the Regular, Bold and Italic character counts; one item can count
        // toward several when its style has several flags.
        float[] shares = new float[3];
        int totalLength = 0;

        for (int i = 0; i < onv(); i++)
        {
            ILayoutItem item = base.__n5feceb66ffc86f38d952786c(i);
            if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
                shares[0] += item.Text.Length;
            if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
                shares[1] += item.Text.Length;
            if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
                shares[2] += item.Text.Length;
            totalLength += item.Text.Length;
        }

        // Counts become shares of the total length. Example: 8 regular characters out of 10 give
        // 0.8, which passes the 0.7 test. With no text the division gives NaN, no share passes,
        // and the style becomes Mixed.
        for (int i = 0; i < 3; i++)
            shares[i] /= totalLength;

        bool found = false;
        // More than one flag can pass, so the result can combine flags, such as Regular with Bold.
        for (int i = 0; i < 3; i++)
        {
            if (!(shares[i] > DominantStyleRatio))
                continue;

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

        if (!found)
            style = FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal ArrayList BuildSegments(bool flag, RecognitionMode mode, float start, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        // When gtq() is true, the result is an empty list.
        if (gtq())
            return result;

        ArrayList items = CollectSegments(flag);
        StringBuilder pending = new StringBuilder(onv());
        TextSegment current = null;
        TextSegment previous = null;
        // extra counts the spaces inserted into the current run; it is added to the segment's kdt
        // value when the run is flushed.
        int extra = 0;
        float gap = 0f;

        for (int index = 0; index < items.Count; index++)
        {
            TextSegment segment = items[index] as TextSegment;
            if (segment != null)
            {
                // The first segment gets leading spaces worked out from the start position and
                // space width, prepended to its own text.
                if (index == 0)
                {
                    string prefix = segment.kdr(start, spaceWidth, ref gap);
                    if (prefix.Length > 0)
                        segment.kdr(string.Concat(prefix, segment.kdu()));
                }

                if (current != null)
                {
                    pending.Append(current.kdu());
                    // Spaces to insert are worked out from the previous segment's right edge (kdv
                    // plus kec width) and the space width; gap is carried by reference between
                    // calls.
                    string spaces = segment.kdr(current.kdv() + current.kec().Width, spaceWidth, ref gap);
                    extra += spaces.Length;
                    if (spaces.Length > 0)
                        pending.Append(spaces);

                    // When segment.kdr(current) is false, the accumulated text is written into
                    // current and current is added to the result; otherwise text keeps
                    // accumulating into the next segment.
                    if (!segment.kdr((object)current))
                    {
                        current.kdr(pending.ToString());
                        current.kdr(current.kdt() + extra);
                        pending.Length = 0;
                        extra = 0;
                        if (current.kdw() != SuperscriptStateEnum.Regular)
                            current.kdr(segment.kds());
                        result.Add(current);
                    }
                }
            }
            else
            {
                ObjectElement element = items[index] as ObjectElement;
                if (element != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.kdu());
                        // Only in the default recognition mode is space padding added before an
                        // object element.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = element.Bounds.Right - current.kea().Right;
                            float charWidth = current.ked();
                            // Padding is the distance divided by one character width (ked),
                            // rounded up only when the fractional part is above 0.6. Example: a
                            // distance of 27 and a width of 10 give a ratio of 2.7, so 3 spaces;
                            // 22 gives 2 spaces; 5 gives a ratio of 0.5, so none.
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                    padding.Append(' ');
                            }
                            pending.Append(padding.ToString());
                        }

                        current.kdr(pending.ToString());
                        current.kdr(current.kdt() + extra);
                        if (current.kdw() != SuperscriptStateEnum.Regular)
                            current.kdr(segment.kds());
                        result.Add(current);
                    }

                    // An object element ends any run: it is added as its own entry, and the run
                    // state is cleared so the next text starts fresh.
                    previous = null;
                    current = null;
                    result.Add(element);
                    pending.Length = 0;
                    extra = 0;
                }
            }

            // previous keeps the last non-null segment; for an object element, segment is null, so
            // current becomes null.
            if (current != null)
                previous = current;
            current = segment;
        }

        if (current != null)
        {
            // The last segment takes the text still pending plus the tail spaces; with nothing
            // pending it is added unchanged.
            if (pending.Length != 0 && previous != null)
            {
                string tail = previous.kdr(current.kdv() + current.kec().Width, spaceWidth, ref gap);
                // extra grows by one when the tail equals the string returned by
                // PdfNamedAction.b("", 9).
                if (tail == PdfNamedAction.b("", 9))
                    extra++;
                current.kdr(current.kdt() + extra);
                current.kdr(string.Concat(pending.ToString(), tail, current.kdu()));
            }
            result.Add(current);
        }

        return result;
    }

    private ArrayList CollectSegments(bool flag)
    {
        ArrayList result = new ArrayList();

        if (hasLeading)
        {
            // Cells whose item is not a content block are dropped from the side lists; only the
            // main list also passes object elements through.
            foreach (Cell cell in leading)
            {
                ContentBlock block = cell.hwz() as ContentBlock;
                if (block != null)
                    result.Add(new TextSegment(block, flag, SuperscriptStateEnum.Superscript));
            }
        }

        if (hasTrailing)
        {
            foreach (Cell cell in trailing)
            {
                ContentBlock block = cell.hwz() as ContentBlock;
                if (block != null)
                    result.Add(new TextSegment(block, flag, SuperscriptStateEnum.Subscript));
            }
        }

        foreach (Cell cell in this)
        {
            ContentBlock block = cell.hwz() as ContentBlock;
            if (block != null)
            {
                result.Add(new TextSegment(block, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                ObjectElement element = cell.hwz() as ObjectElement;
                if (element != null)
                    result.Add(element);
            }
        }

        // Sorting mixes leading, trailing and main entries, so their order comes from the
        // comparer, not from the order they were collected in.
        result.Sort(SegmentComparer);
        return result;
    }

    internal ElementSequence Elements
    {
        get
        {
            // Only trailing cells, then leading cells, are returned; the main list's cells are not
            // included.
            ElementSequence sequence = new ElementSequence();
            if (hasTrailing)
            {
                foreach (Cell cell in trailing)
                    sequence.xco(cell);
            }
            if (hasLeading)
            {
                foreach (Cell cell in leading)
                    sequence.xco(cell);
            }
            return sequence;
        }
    }

    internal override string Text
    {
        get
        {
            // Without side lists the base text is used directly; otherwise all items are ordered
            // by ElementOrdering.uiw before their texts are joined.
            if (!(hasTrailing | hasLeading))
                return base.Text;

            ArrayList items = new ArrayList();
            for (int i = 0; i < onv(); i++)
                items.Add(base.__n5feceb66ffc86f38d952786c(i));
            if (hasTrailing)
            {
                for (int i = 0; i < trailing.onv(); i++)
                    items.Add(trailing.__n5feceb66ffc86f38d952786c(i));
            }
            if (hasLeading)
            {
                for (int i = 0; i < leading.onv(); i++)
                    items.Add(leading.__n5feceb66ffc86f38d952786c(i));
            }

            ElementOrdering.uiw(items);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
                builder.Append(((ILayoutItem)items[i]).Text);
            // The joined text ends with the string from PdfNamedAction.b("", 5), which the base
            // branch above does not add.
            builder.Append(PdfNamedAction.b("", 5));
            return builder.ToString();
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (style == FontStyle.Undefined)
                ComputeStyle();
            return style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // The main list comes first, then the first trailing item, then the first leading
            // item; with all three empty this throws.
            if (onv() != 0)
                return base.__nd4735e3a265e16eee03f5971();
            if (hasTrailing)
                return trailing.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            if (hasLeading)
                return leading.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            throw new InvalidOperationException(PdfNamedAction.b("", 5));
        }
        set
        {
            // The offset is measured from the base list's location, and that same offset moves
            // both side lists.
            PointF offset = new PointF(value.X - base.__nd4735e3a265e16eee03f5971().X, value.Y - base.__nd4735e3a265e16eee03f5971().Y);
            ont(offset);
            if (hasTrailing)
                trailing.ont(offset);
            if (hasLeading)
                leading.ont(offset);
            // The cached bounds are shifted here rather than rebuilt through UpdateBounds.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing
    {
        get { return hasTrailing; }
    }

    internal bool HasLeading
    {
        get { return hasLeading; }
    }
}
