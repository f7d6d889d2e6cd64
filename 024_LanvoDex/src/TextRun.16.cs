/*
 * A TextRun holds a main sequence of elements plus two optional side groups, left and right, which
 * CollectSegments later turns into superscript and subscript segments. The constructors, TryMerge
 * and the Collect methods fill these groups and then recompute the cached bounds. The main part
 * seeds those bounds; the left group may stretch them upward and sideways, and the right group
 * downward and sideways. SplitIntoRuns sorts the segments and columns from all groups and stitches
 * neighbouring segments into joined runs, with columns emitted between them. Style is computed
 * lazily from each style's share of characters and is reset to Undefined by the constructors and
 * by successful merges.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextRun : ElementCollection
{
    // Fields
    private bool hasLeftPart;
    /// <summary>
    /// Mirror of hasLeftPart for the right group, set only by CollectRight.
    /// </summary>
    private bool hasRightPart;
    /// <summary>
    /// Created lazily on the first CollectLeft call; rows from this group become superscript
    /// segments in CollectSegments.
    /// </summary>
    private ElementCollection leftElements;
    /// <summary>
    /// Created lazily on the first CollectRight call; rows from this group become subscript
    /// segments in CollectSegments.
    /// </summary>
    private ElementCollection rightElements;
    /// <summary>
    /// Cached result of UpdateBounds, returned by Bounds(); Translate shifts it in place instead of
    /// recomputing it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined marks the style as stale, so the next Style() call recomputes it.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

    // Methods
    internal TextRun(ElementCollection A_0)
    {
        // Elements are taken by index and the bounds are recomputed after every insertion. With an
        // empty source the loop body never runs, so bounds keeps its default value.
        for (int i = 0; i < A_0.ᜌ(); i++)
        {
            ((spr᳦)this).ᜀ(A_0.ᜀ(i));
            this.UpdateBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRun(ElementList A_0)
    {
        foreach (ElementHolder holder in A_0)
        {
            ((spr᳦)this).ᜀ(holder.ᜇ());
            holder.ᜆ();
            this.UpdateBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRun(System.Collections.ArrayList A_0) : 
        base(A_0)
    {
        // The base constructor fills the main part, so one recompute covers all of it.
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRun(Row A_0) : 
        base((Element)A_0)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The element goes to the main part first and is then passed to sprᯰ.ᜀ with the run's bounds.
    /// If side groups exist, it is also added to each of them and passed again with that group's
    /// bounds and a different sprᯰ value, so one element can end up in up to three collections. Add
    /// itself does not call UpdateBounds.
    /// </summary>
    internal override void Add(sprḿ A_0)
    {
        base.Add(A_0);
        sprᯰ.ᜀ(A_0, this.Bounds(), sprᯰ.mrz);
        if (this.hasRightPart)
        {
            this.rightElements.Add(A_0);
            sprᯰ.ᜀ(A_0, this.rightElements.Bounds(), sprᯰ.ᜁ);
        }
        if (this.hasLeftPart)
        {
            this.leftElements.Add(A_0);
            sprᯰ.ᜀ(A_0, this.leftElements.Bounds(), sprᯰ.ᜂ);
        }
    }

    internal override bool TryMerge(Element A_0)
    {
        // Starts true, so every branch except the final fallback counts as a successful merge.
        bool merged = true;
        // Rows and columns go to the base merge; merged stays true whatever that call does.
        if ((A_0 is Row) || (A_0 is Column))
        {
            base.TryMerge(A_0);
        }
        else
        {
            // TextRun is tested before ElementCollection because a TextRun is also an
            // ElementCollection. Testing in the other order would copy only its main part and lose
            // its side groups.
            TextRun run = A_0 as TextRun;
            if (run != null)
            {
                for (int i = 0; i < run.ᜌ(); i++)
                {
                    ((spr᳦)this).ᜀ(run.ᜀ(i));
                }
                // The other run's side elements go through CollectRight and CollectLeft, so they
                // stay on the same side in this run.
                if (run.hasRightPart)
                {
                    for (int j = 0; j < run.rightElements.ᜌ(); j++)
                    {
                        this.CollectRight(run.rightElements.ᜀ(j));
                    }
                }
                if (run.hasLeftPart)
                {
                    for (int k = 0; k < run.leftElements.ᜌ(); k++)
                    {
                        this.CollectLeft(run.leftElements.ᜀ(k));
                    }
                }
            }
            else
            {
                // For plain collections and layouts, only the element held by each holder is
                // copied into the main part.
                ElementCollection collection = A_0 as ElementCollection;
                if (collection != null)
                {
                    foreach (ElementHolder holder in collection)
                    {
                        ((spr᳦)this).ᜀ(holder.ᜇ());
                    }
                }
                else
                {
                    ElementLayout layout = A_0 as ElementLayout;
                    if (layout != null)
                    {
                        foreach (ElementHolder holder2 in layout)
                        {
                            ((spr᳦)this).ᜀ(holder2.ᜇ());
                        }
                    }
                    else
                    {
                        // Unknown element types leave this run unchanged and skip the bounds and
                        // style reset below.
                        merged = false;
                    }
                }
            }
        }
        // Bounds and style are refreshed only after the content has actually changed.
        if (merged)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// The flag and the list are set up before the type check, so a rejected argument still leaves
    /// hasLeftPart true with a possibly empty list.
    /// </summary>
    internal void CollectLeft(Element A_0)
    {
        this.hasLeftPart = true;
        if (this.leftElements == null)
        {
            this.leftElements = new ElementCollection();
        }
        // A Row is stored as is. A TextRun is flattened, so its main, right and left elements all
        // land in this run's left group.
        if (A_0 is Row)
        {
            ((spr᳦)this.leftElements).ᜀ(A_0);
        }
        else
        {
            TextRun run = A_0 as TextRun;
            if (run == null)
            {
                // Any argument other than a Row or a TextRun is rejected with
                // InvalidOperationException.
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            for (int i = 0; i < run.ᜌ(); i++)
            {
                ((spr᳦)this.leftElements).ᜀ(run.ᜀ(i));
            }
            if (run.hasRightPart)
            {
                for (int j = 0; j < run.rightElements.ᜌ(); j++)
                {
                    ((spr᳦)this.leftElements).ᜀ(run.rightElements.ᜀ(j));
                }
            }
            if (run.hasLeftPart)
            {
                for (int k = 0; k < run.leftElements.ᜌ(); k++)
                {
                    ((spr᳦)this.leftElements).ᜀ(run.leftElements.ᜀ(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Works like CollectLeft but fills the right group; a nested run's left and right elements are
    /// also flattened into this right group.
    /// </summary>
    internal void CollectRight(Element A_0)
    {
        this.hasRightPart = true;
        if (this.rightElements == null)
        {
            this.rightElements = new ElementCollection();
        }
        if (A_0 is Row)
        {
            ((spr᳦)this.rightElements).ᜀ(A_0);
        }
        else
        {
            TextRun run = A_0 as TextRun;
            if (run == null)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }
            for (int i = 0; i < run.ᜌ(); i++)
            {
                ((spr᳦)this.rightElements).ᜀ(run.ᜀ(i));
            }
            if (run.hasRightPart)
            {
                for (int j = 0; j < run.rightElements.ᜌ(); j++)
                {
                    ((spr᳦)this.rightElements).ᜀ(run.rightElements.ᜀ(j));
                }
            }
            if (run.hasLeftPart)
            {
                for (int k = 0; k < run.leftElements.ᜌ(); k++)
                {
                    ((spr᳦)this.rightElements).ᜀ(run.leftElements.ᜀ(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Calls base.__n6235e2d6b703075f237d6e78(), seeds bounds from RectangleUtil.ᜌ(), and from then
    /// on only grows it. Left-group rectangles may raise the top and widen either side but never
    /// lower the bottom. Right-group rectangles may lower the bottom and widen either side but
    /// never raise the top.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n6235e2d6b703075f237d6e78();
        this.bounds = RectangleUtil.ᜌ();
        if (this.hasLeftPart)
        {
            for (int i = 0; i < this.leftElements.ᜌ(); i++)
            {
                RectangleF rect = this.leftElements.ᜀ(i).Bounds();
                // Raising the top keeps the bottom fixed. With Y 10 and Height 20, a rectangle
                // whose top is 4 gives Height 26 and Y 4, so the bottom stays at 30.
                if (this.bounds.Top > rect.Top)
                {
                    this.bounds.Height += this.bounds.Top - rect.Top;
                    this.bounds.Y = rect.Y;
                }
                // Moving the left edge adds the difference to Width, so the right edge stays put
                // before the right-edge check runs.
                if (this.bounds.Left > rect.Left)
                {
                    this.bounds.Width += this.bounds.Left - rect.Left;
                    this.bounds.X = rect.X;
                }
                if (this.bounds.Right < rect.Right)
                {
                    this.bounds.Width += rect.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasRightPart)
        {
            for (int j = 0; j < this.rightElements.ᜌ(); j++)
            {
                RectangleF rect2 = this.rightElements.ᜀ(j).Bounds();
                // Only the bottom edge grows here; Y is untouched, so a right-group rectangle
                // above the current top does not move the top.
                if (this.bounds.Bottom < rect2.Bottom)
                {
                    this.bounds.Height += rect2.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > rect2.Left)
                {
                    this.bounds.Width += this.bounds.Left - rect2.Left;
                    this.bounds.X = rect2.X;
                }
                if (this.bounds.Right < rect2.Right)
                {
                    this.bounds.Width += rect2.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per flag, so an element carrying both Regular and Bold counts toward both
    /// shares. The shares are fractions of all characters, not of elements.
    /// </summary>
    private void ComputeStyle()
    {
        float[] numArray = new float[3];
        // Total length of text
        int total = 0;
        for (int j = 0; j < this.ᜌ(); j++)
        {
            if ((this.ᜀ(j).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                numArray[0] += this.ᜀ(j).Text().Length;
            }
            if ((this.ᜀ(j).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                numArray[1] += this.ᜀ(j).Text().Length;
            }
            if ((this.ᜀ(j).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                numArray[2] += this.ᜀ(j).Text().Length;
            }
            total += this.ᜀ(j).Text().Length;
        }
        // Calc ratio of each style
        for (int k = 0; k < 3; k++)
        {
            // Turns each count into a share of all characters; for example, 80 bold characters out
            // of 100 give 0.8.
            numArray[k] /= total;
        }
        bool flag = false;
        for (int l = 0; l < 3; l++)
        {
            // A share must strictly exceed ratioThreshold, so 0.8 bold passes and adds Bold while
            // exactly 0.7 does not. Several styles can pass at once, and they are combined with
            // OR.
            if (numArray[l] > ratioThreshold)
            {
                switch (l)
                {
                    case 0:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;

                    case 1:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;

                    case 2:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        // When no single style passes the threshold, as with 50 regular and 50 italic characters,
        // the run is marked Mixed instead.
        if (!flag)
        {
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when this.ᜠ() is true. Otherwise each segment is held back in item
    /// until the next entry shows whether it joins. Its text and the gap string computed between
    /// the two are appended to builder, and when a run is flushed, the number of gap characters
    /// gathered in length is added to item.ᜈ().
    /// </summary>
    internal ArrayList SplitIntoRuns(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList list = new ArrayList();
        if (this.ᜠ())
        {
            return list;
        }
        ArrayList segments = this.CollectSegments(A_0);
        StringBuilder builder = new StringBuilder(this.ᜌ());
        TextSegment item = null;
        TextSegment previous = null;
        int length = 0;
        float spacing = 0f;
        for (int i = 0; i < segments.Count; i++)
        {
            TextSegment segment = segments[i] as TextSegment;
            if (segment != null)
            {
                // Only the first segment gets a leading string computed from A_2 and A_3, which is
                // prepended to its own text.
                if (i == 0)
                {
                    string str = segment.ᜀ(A_2, A_3, ref spacing);
                    if (str.Length > 0)
                    {
                        segment.ᜀ(str + segment.ᜃ());
                    }
                }
                if (item != null)
                {
                    builder.Append(item.ᜃ());
                    // The gap string is measured from the held segment's ᜌ() plus its ᜄ() width,
                    // and spacing is carried by reference from call to call.
                    string str2 = segment.ᜀ(item.ᜌ() + item.ᜄ().Width, A_3, ref spacing);
                    length += str2.Length;
                    if (str2.Length > 0)
                    {
                        builder.Append(str2);
                    }
                    // When segment.ᜀ(item) is false, the held segment is emitted with everything
                    // gathered so far, and builder and length start over. When it is true, the
                    // text keeps accumulating for a later segment.
                    if (!segment.ᜀ((object)item))
                    {
                        item.ᜀ(builder.ToString());
                        item.ᜀ(item.ᜈ() + length);
                        builder.Length = 0;
                        length = 0;
                        if (item.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            item.ᜀ(segment.ᜁ());
                        }
                        list.Add(item);
                    }
                }
            }
            else
            {
                Column column = segments[i] as Column;
                if (column != null)
                {
                    if (item != null)
                    {
                        builder.Append(item.ᜃ());
                        // Padding spaces are added only in the default RecognitionMode. The gap
                        // from the held segment's right edge to the column's right edge is divided
                        // by item.ᜆ(). A ratio of 2.5 floors to 2 and its 0.5 fraction does not
                        // exceed 0.6, giving two spaces, while 2.7 gives three; a ratio of 0.6 or
                        // less gives none.
                        if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder builder2 = new StringBuilder();
                            float num4 = column.Bounds().Right - item.ᜉ().Right;
                            double num5 = num4 / item.ᜆ();
                            if (num5 > 0.6f)
                            {
                                int num6 = (int)Math.Floor(num5);
                                int count = (num5 - num6 > 0.6f) ? (num6 + 1) : num6;
                                for (int k = 0; k < count; k++)
                                {
                                    builder2.Append(' ');
                                }
                            }
                            builder.Append(builder2.ToString());
                        }
                        item.ᜀ(builder.ToString());
                        item.ᜀ(item.ᜈ() + length);
                        if (item.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            item.ᜀ(segment.ᜁ());
                        }
                        list.Add(item);
                    }
                    // A column breaks the chain: the state is cleared so the next segment starts a
                    // fresh run, and the column itself is emitted in sorted order.
                    previous = null;
                    item = null;
                    list.Add(column);
                    builder.Length = 0;
                    length = 0;
                }
            }
            // item is overwritten with the current entry at the end of every pass, so a Column
            // entry leaves it null, while previous keeps the last segment that was held.
            if (item != null)
            {
                previous = item;
            }
            item = segment;
        }
        // The last held segment is emitted after the loop. If text is still pending, it is joined
        // with the gap string from previous, and a gap equal to one fixed string adds one to
        // length.
        if (item != null)
        {
            if ((builder.Length != 0) && (previous != null))
            {
                string str3 = previous.ᜀ(item.ᜌ() + item.ᜄ().Width, A_3, ref spacing);
                if (str3 == LanvoDex.Actions.PdfNamedAction.b("", 10))
                {
                    length++;
                }
                item.ᜀ(item.ᜈ() + length);
                item.ᜀ(builder.ToString() + str3 + item.ᜃ());
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Left-group rows become superscript segments, right-group rows subscript segments and main
    /// rows regular segments. Main-part columns are kept as they are, while non-row entries in the
    /// side groups are dropped. The mixed list is then sorted with the shared comparer.
    /// </summary>
    private ArrayList CollectSegments(bool A_0)
    {
        ArrayList list = new ArrayList();
        if (this.hasLeftPart)
        {
            foreach (ElementHolder holder in this.leftElements)
            {
                Row row = holder.ᜇ() as Row;
                if (row != null)
                {
                    list.Add(new TextSegment(row, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasRightPart)
        {
            foreach (ElementHolder holder2 in this.rightElements)
            {
                Row row2 = holder2.ᜇ() as Row;
                if (row2 != null)
                {
                    list.Add(new TextSegment(row2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementHolder holder3 in this)
        {
            Row row3 = holder3.ᜇ() as Row;
            if (row3 != null)
            {
                list.Add(new TextSegment(row3, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            Column column = holder3.ᜇ() as Column;
            if (column != null)
            {
                list.Add(column);
            }
        }
        list.Sort(elementComparer);
        return list;
    }

    /// <summary>
    /// Returns only the side groups, right group first and then left; the main part is not
    /// included.
    /// </summary>
    internal ElementList Elements()
    {
        ElementList list = new ElementList();
        if (this.hasRightPart)
        {
            foreach (ElementHolder holder in this.rightElements)
            {
                list.ᜄ(holder);
            }
        }
        if (this.hasLeftPart)
        {
            foreach (ElementHolder holder2 in this.leftElements)
            {
                list.ᜄ(holder2);
            }
        }
        return list;
    }

    internal override string Text()
    {
        // With side groups present, the main, right and left elements are gathered into one list
        // and passed to zc.ᜁ. Their texts are then concatenated and a fixed string is appended.
        // Without side groups, the base text is returned unchanged.
        if (this.hasRightPart | this.hasLeftPart)
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < this.ᜌ(); i++)
            {
                list.Add(base.ᜀ(i));
            }
            if (this.hasRightPart)
            {
                for (int j = 0; j < this.rightElements.ᜌ(); j++)
                {
                    list.Add(this.rightElements.ᜀ(j));
                }
            }
            if (this.hasLeftPart)
            {
                for (int k = 0; k < this.leftElements.ᜌ(); k++)
                {
                    list.Add(this.leftElements.ᜀ(k));
                }
            }
            zc.ᜁ(list);
            StringBuilder builder = new StringBuilder();
            for (int l = 0; l < list.Count; l++)
            {
                builder.Append(((Element)list[l]).Text());
            }
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
            return builder.ToString();
        }
        return base.Text();
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// Falls back from the main part to the first right element, then to the first left element,
    /// and throws InvalidOperationException when all three are empty.
    /// </summary>
    internal override System.Drawing.PointF ᜂ()
    {
        if (this.ᜌ() != 0)
        {
            return base.ᜂ();
        }
        if (this.hasRightPart)
        {
            return this.rightElements.ᜀ(0).ᜂ();
        }
        if (this.hasLeftPart)
        {
            return this.leftElements.ᜀ(0).ᜂ();
        }

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// The offset is measured against the base part's point, not the overridden fallback. The same
    /// offset is applied to the main part and to both side groups so they move together, and the
    /// cached bounds are shifted by it rather than rebuilt.
    /// </summary>
    internal override void Translate(System.Drawing.PointF A_0)
    {
        float x = A_0.X - base.ᜂ().X;
        float y = A_0.Y - base.ᜂ().Y;
        System.Drawing.PointF offset = new System.Drawing.PointF(x, y);
        this.ᜁ(offset);
        if (this.hasRightPart)
        {
            this.rightElements.ᜁ(offset);
        }
        if (this.hasLeftPart)
        {
            this.leftElements.ᜁ(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    // Properties
    internal bool IsRightPart()
    {
        return this.hasRightPart;
    }
    internal bool IsLeftPart()
    {
        return this.hasLeftPart;
    }

    /// <summary>
    /// The share of the text that must carry a single <see cref="LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle"/> to give the group that style.
    /// </summary>
    private const float ratioThreshold = 0.7f;

    /// <summary>
    /// A single comparer from TextSegment.ᜀ() is shared by all runs for the sort in
    /// CollectSegments.
    /// </summary>
    private static sprᐫ elementComparer = TextSegment.ᜀ();
}
