/*
 * Models a paragraph as a group of text and image elements, plus two optional side groups of
 * leading and trailing items that are treated as superscript and subscript when text is built.
 * Elements arrive through the constructors, AddElement, AddLeading and AddTrailing, which flatten
 * nested groups and paragraphs into plain children and recompute the cached bounds as items are
 * added. FontStyle derives a dominant style from label lengths on first use and caches it until
 * AddElement resets it. SplitIntoLines sorts every run by position, merges runs on the same line
 * into one text run with computed spacing, and emits images as separate entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using PageElement = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal partial class ParagraphElement : ShapeGroup
{
    /// <summary>
    /// Copies the source group's children one at a time and recomputes bounds after each one; an
    /// empty source never enters the loop, so UpdateBounds is not called at all.
    /// </summary>
    internal ParagraphElement(ShapeGroup A_0)
    {
        for (int i = 0; i < A_0.TotalCount2(); i++)
        {
            ((ElementGroup)this).AddElement(A_0.ElementAt(i));
            this.UpdateBounds();
        }
        // Undefined marks the style as not yet computed, so the first FontStyle call derives it
        // from the children.
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the current element of every cursor in the list and commits that cursor straight after
    /// copying it, refreshing bounds per element.
    /// </summary>
    internal ParagraphElement(CursorList A_0)
    {
        foreach (ElementCursor cursor in A_0)
        {
            ((ElementGroup)this).AddElement(cursor.Current());
            cursor.Commit();
            this.UpdateBounds();
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so bounds are computed once afterwards instead of
    /// per element.
    /// </summary>
    internal ParagraphElement(ArrayList A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    internal ParagraphElement(ArrayType A_0) : base((LayoutElement)A_0)
    {
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the children, then frames the paragraph bounds, then draws and frames the trailing and
    /// leading groups with their own pens, so the side groups are drawn over the main frame.
    /// </summary>
    internal override void Draw(Document2 A_0)
    {
        base.Draw(A_0);
        ElementPainter.DrawFrame(A_0, this.Bounds(), ElementPainter.ParagraphPen);
        if (this.hasTrailing)
        {
            ((LayoutElement)this.trailingItems).Draw(A_0);
            ElementPainter.DrawFrame(A_0, this.trailingItems.Bounds(), ElementPainter.TrailingPen);
        }
        if (this.hasLeading)
        {
            ((LayoutElement)this.leadingItems).Draw(A_0);
            ElementPainter.DrawFrame(A_0, this.leadingItems.Bounds(), ElementPainter.LeadingPen);
        }
    }

    /// <summary>
    /// Returns false and leaves the paragraph unchanged when the element is not a text array,
    /// image, paragraph, shape group or content element; in every other case bounds and style are
    /// refreshed.
    /// </summary>
    internal override bool AddElement(LayoutElement A_0)
    {
        bool result = true;
        // Text arrays and images are leaf items and are stored as they are.
        if (A_0 is ArrayType || A_0 is ImageNode)
        {
            base.AddElement(A_0);
        }
        else
        {
            // This test must come before the ShapeGroup test because a ParagraphElement is also a
            // ShapeGroup; in the other order its leading and trailing items would be dropped.
            ParagraphElement paragraph = A_0 as ParagraphElement;
            if (paragraph != null)
            {
                for (int i = 0; i < paragraph.TotalCount2(); i++)
                {
                    ((ElementGroup)this).AddElement(paragraph.ElementAt(i));
                }
                // The merged paragraph's side items keep their role: trailing goes to this
                // trailing group and leading to this leading group, with the groups created on
                // demand.
                if (paragraph.hasTrailing)
                {
                    for (int j = 0; j < paragraph.trailingItems.TotalCount2(); j++)
                    {
                        this.AddTrailing(paragraph.trailingItems.ElementAt(j));
                    }
                }
                if (paragraph.hasLeading)
                {
                    for (int k = 0; k < paragraph.leadingItems.TotalCount2(); k++)
                    {
                        this.AddLeading(paragraph.leadingItems.ElementAt(k));
                    }
                }
            }
            else
            {
                // Other groups and content elements are flattened: only their children are added,
                // never the container itself.
                ShapeGroup group = A_0 as ShapeGroup;
                if (group != null)
                {
                    foreach (ElementCursor cursor in group)
                    {
                        ((ElementGroup)this).AddElement(cursor.Current());
                    }
                }
                else
                {
                    ContentElement content = A_0 as ContentElement;
                    if (content != null)
                    {
                        foreach (ElementCursor cursor2 in content)
                        {
                            ((ElementGroup)this).AddElement(cursor2.Current());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        // Resetting to Undefined makes the next FontStyle call recount with the new children.
        if (result)
        {
            this.UpdateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Adds a text array or the whole content of a paragraph to the leading group, whose runs are
    /// later built as superscript; any other type throws InvalidOperationException.
    /// </summary>
    internal void AddLeading(LayoutElement A_0)
    {
        // The flag and the group are set before the type check, so a rejected element still leaves
        // hasLeading true and the group created.
        this.hasLeading = true;
        if (this.leadingItems == null)
        {
            this.leadingItems = new ShapeGroup();
        }
        if (A_0 is ArrayType)
        {
            ((ElementGroup)this.leadingItems).AddElement(A_0);
        }
        else
        {
            // All three parts of a paragraph, its main children, trailing and leading items, end
            // up flattened into the leading group.
            if (!(A_0 is ParagraphElement))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 19));
            }
            ParagraphElement paragraph = (ParagraphElement)A_0;
            for (int i = 0; i < paragraph.TotalCount2(); i++)
            {
                ((ElementGroup)this.leadingItems).AddElement(paragraph.ElementAt(i));
            }
            if (paragraph.hasTrailing)
            {
                for (int j = 0; j < paragraph.trailingItems.TotalCount2(); j++)
                {
                    ((ElementGroup)this.leadingItems).AddElement(paragraph.trailingItems.ElementAt(j));
                }
            }
            if (paragraph.hasLeading)
            {
                for (int k = 0; k < paragraph.leadingItems.TotalCount2(); k++)
                {
                    ((ElementGroup)this.leadingItems).AddElement(paragraph.leadingItems.ElementAt(k));
                }
            }
        }
        // Leading items widen the bounds upward and sideways, so bounds must be recomputed after
        // every addition.
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the trailing group, whose runs are later built as subscript; the
    /// same flattening and the same throw apply.
    /// </summary>
    internal void AddTrailing(LayoutElement A_0)
    {
        this.hasTrailing = true;
        if (this.trailingItems == null)
        {
            this.trailingItems = new ShapeGroup();
        }
        if (A_0 is ArrayType)
        {
            ((ElementGroup)this.trailingItems).AddElement(A_0);
        }
        else
        {
            if (!(A_0 is ParagraphElement))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 7));
            }
            ParagraphElement paragraph = (ParagraphElement)A_0;
            for (int i = 0; i < paragraph.TotalCount2(); i++)
            {
                ((ElementGroup)this.trailingItems).AddElement(paragraph.ElementAt(i));
            }
            if (paragraph.hasTrailing)
            {
                for (int j = 0; j < paragraph.trailingItems.TotalCount2(); j++)
                {
                    ((ElementGroup)this.trailingItems).AddElement(paragraph.trailingItems.ElementAt(j));
                }
            }
            if (paragraph.hasLeading)
            {
                for (int k = 0; k < paragraph.leadingItems.TotalCount2(); k++)
                {
                    ((ElementGroup)this.trailingItems).AddElement(paragraph.leadingItems.ElementAt(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Recomputes the cached bounds from the empty starting rectangle using only the side groups:
    /// leading items can extend the top, left and right edges, trailing items the bottom, left and
    /// right edges.
    /// </summary>
    private void UpdateBounds()
    {
        base.OnLayoutChanged();
        this.bounds = ElementHelper2.EmptyBounds();
        if (this.hasLeading)
        {
            for (int i = 0; i < this.leadingItems.TotalCount2(); i++)
            {
                RectangleF itemBounds = this.leadingItems.ElementAt(i).Bounds();
                // Growing the height by the top difference keeps the bottom fixed, e.g. Top 100
                // and Height 20 with an item at Top 90 give Y 90 and Height 30, bottom still 120.
                if (this.bounds.Top > itemBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - itemBounds.Top;
                    this.bounds.Y = itemBounds.Y;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds.Left;
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width += itemBounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailing)
        {
            for (int j = 0; j < this.trailingItems.TotalCount2(); j++)
            {
                RectangleF itemBounds2 = this.trailingItems.ElementAt(j).Bounds();
                // Trailing items only push the bottom down; their tops never move the rectangle
                // up.
                if (this.bounds.Bottom < itemBounds2.Bottom)
                {
                    this.bounds.Height += itemBounds2.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > itemBounds2.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds2.Left;
                    this.bounds.X = itemBounds2.X;
                }
                if (this.bounds.Right < itemBounds2.Right)
                {
                    this.bounds.Width += itemBounds2.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weighs each style by the characters of the main children's labels that carry it, ignoring
    /// the side groups, and sets every style whose share exceeds the threshold.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] array = new float[3];
        int total = 0;
        for (int i = 0; i < this.TotalCount2(); i++)
        {
            LayoutElement element = base.ElementAt(i);
            // One element can count toward several styles, so the shares may add up to more than
            // one, e.g. a bold italic label counts for both.
            if ((element.FontStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                array[0] += element.Label().Length;
            }
            if ((element.FontStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                array[1] += element.Label().Length;
            }
            if ((element.FontStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                array[2] += element.Label().Length;
            }
            total += element.Label().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With no characters at all the division gives NaN, every comparison below is false,
            // and the style falls to Mixed.
            array[j] /= total;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            // Example: a bold label of 5 characters and a regular one of 2 give 5/7 about 0.71 for
            // bold, above 0.7, and 2/7 for regular, so only Bold is set.
            if (array[k] > ratioThreshold)
            {
                switch (k)
                {
                case 0:
                    this.fontStyle |= PageElement.FontStyle.Regular;
                    flag = true;
                    break;
                case 1:
                    this.fontStyle |= PageElement.FontStyle.Bold;
                    flag = true;
                    break;
                case 2:
                    this.fontStyle |= PageElement.FontStyle.Italic;
                    flag = true;
                    break;
                }
            }
        }
        // When no style reaches the threshold the paragraph is reported as Mixed.
        if (!flag)
        {
            this.fontStyle = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Builds line entries: each text run that ends a line carries the text of every run merged
    /// into that line, and images appear as their own entries in position order.
    /// </summary>
    internal ArrayList SplitIntoLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList lines = new ArrayList();
        // Returns an empty list without building any runs when AllVisible() is true.
        if (this.AllVisible())
        {
            return lines;
        }
        ArrayList runs = this.CollectRuns(A_0);
        StringBuilder text = new StringBuilder(this.TotalCount2());
        TextRun2 current = null;
        TextRun2 previous = null;
        int extraSpaces = 0;
        // The same carry is passed by reference to every SpacingTo call, so whatever it holds
        // flows from one run's spacing to the next.
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun2 run = runs[index] as TextRun2;
            if (run != null)
            {
                // Only the first run gets leading spacing measured from the given start position.
                if (index == 0)
                {
                    string prefix = run.SpacingTo(A_2, A_3, ref carry);
                    if (prefix.Length > 0)
                    {
                        run.SetText(prefix + run.Text());
                    }
                }
                // current holds the previous text run; its text is added to the buffer followed by
                // the gap between its right edge and this run.
                if (current != null)
                {
                    text.Append(current.Text());
                    string gap = run.SpacingTo(current.Left() + current.RunBounds().Width, A_3, ref carry);
                    extraSpaces += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // A line break flushes the buffer into the previous run, which becomes the
                    // line entry; runs on the same line are never added themselves, only their
                    // text.
                    if (!run.IsSameLine(current))
                    {
                        current.SetText(text.ToString());
                        current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
                        text.Length = 0;
                        extraSpaces = 0;
                        // Superscript and subscript runs that end a line take the baseline of the
                        // following run.
                        if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.Baseline());
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                ImageNode image = runs[index] as ImageNode;
                if (image != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text());
                        // Padding before an image is added only in the default recognition mode.
                        if (A_1 == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = image.Bounds().Right - current.RunBounds().Right;
                            float spaceWidth = current.SpaceWidth();
                            // Rounds the gap to spaces with a 0.6 cutoff: a gap of 25 with space
                            // width 10 gives 2.5, so 2 spaces; 27 gives 2.7, so 3; 5 gives 0.5, so
                            // none.
                            double spaces = distance / spaceWidth;
                            if (spaces > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaces);
                                int count = (spaces - whole > 0.6f) ? (whole + 1) : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.SetText(text.ToString());
                        current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
                        if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.Baseline());
                        }
                        lines.Add(current);
                    }
                    // An image ends the current line, so the pending state is cleared before the
                    // image is added after the flushed line.
                    previous = null;
                    current = null;
                    lines.Add(image);
                    text.Length = 0;
                    extraSpaces = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For an image run is null, so current stays null and the next text run starts a fresh
            // line.
            current = run;
        }
        // If the last item was an image, or there were no runs, nothing is pending.
        if (current == null)
        {
            return lines;
        }
        // The buffer holds the earlier runs of the last line but not the last run's own text, so
        // the tail spacing and that text are appended here; a single-space tail also counts as an
        // extra space.
        if (text.Length != 0 && previous != null)
        {
            string tail = previous.SpacingTo(current.Left() + current.RunSize().Width, A_3, ref carry);
            if (tail == " ")
            {
                extraSpaces++;
            }
            current.SetExtraSpaces(current.ExtraSpaces() + extraSpaces);
            current.SetText(text.ToString() + tail + current.Text());
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Wraps text arrays as runs, leading items as superscript, trailing as subscript and main
    /// children as regular, keeps images as they are, and sorts all of them with the shared
    /// comparer.
    /// </summary>
    private ArrayList CollectRuns(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasLeading)
        {
            foreach (ElementCursor cursor in this.leadingItems)
            {
                ArrayType item = cursor.Current() as ArrayType;
                if (item != null)
                {
                    arrayList.Add(new TextRun2(item, A_0, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTrailing)
        {
            foreach (ElementCursor cursor2 in this.trailingItems)
            {
                ArrayType item2 = cursor2.Current() as ArrayType;
                if (item2 != null)
                {
                    arrayList.Add(new TextRun2(item2, A_0, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementCursor cursor3 in this)
        {
            ArrayType item3 = cursor3.Current() as ArrayType;
            if (item3 != null)
            {
                arrayList.Add(new TextRun2(item3, A_0, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageNode image = cursor3.Current() as ImageNode;
                if (image != null)
                {
                    arrayList.Add(image);
                }
            }
        }
        // ArrayList.Sort is not stable, so items the comparer ranks equal may not keep the order
        // in which they were added.
        arrayList.Sort(runComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns cursors over the side groups only, trailing first and then leading; the main
    /// children are not included.
    /// </summary>
    internal CursorList AllChildren()
    {
        CursorList cursors = new CursorList();
        if (this.hasTrailing)
        {
            foreach (ElementCursor cursor in this.trailingItems)
            {
                cursors.AddCursor(cursor);
            }
        }
        if (this.hasLeading)
        {
            foreach (ElementCursor cursor2 in this.leadingItems)
            {
                cursors.AddCursor(cursor2);
            }
        }
        return cursors;
    }

    /// <summary>
    /// With side groups present, labels of all items are joined in position order and a fixed
    /// suffix is appended; otherwise the base label is used.
    /// </summary>
    internal override string Label()
    {
        string result;
        if (this.hasTrailing | this.hasLeading)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.TotalCount2(); i++)
            {
                arrayList.Add(base.ElementAt(i));
            }
            if (this.hasTrailing)
            {
                for (int j = 0; j < this.trailingItems.TotalCount2(); j++)
                {
                    arrayList.Add(this.trailingItems.ElementAt(j));
                }
            }
            if (this.hasLeading)
            {
                for (int k = 0; k < this.leadingItems.TotalCount2(); k++)
                {
                    arrayList.Add(this.leadingItems.ElementAt(k));
                }
            }
            ElementHelper.SortByPosition(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((LayoutElement)arrayList[l]).Label());
            }
            stringBuilder.Append(PdfNamedAction.DecryptString("", 17));
            result = stringBuilder.ToString();
        }
        else
        {
            result = base.Label();
        }
        return result;
    }

    internal RectangleF Extent()
    {
        return base.Extent();
    }

    internal bool HasTrailing()
    {
        return this.hasTrailing;
    }

    internal bool HasLeading()
    {
        return this.hasLeading;
    }

    /// <summary>
    /// Computes the style on first call and caches it; only the constructors and AddElement reset
    /// it, so AddLeading and AddTrailing leave the cached value in place.
    /// </summary>
    internal override PageElement.FontStyle FontStyle()
    {
        if (this.fontStyle == PageElement.FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// Uses the main children's anchor when there are any, else the first trailing item, else the
    /// first leading item, and throws when the paragraph holds nothing.
    /// </summary>
    internal override PointF Anchor()
    {
        if (this.TotalCount2() != 0)
        {
            return base.Anchor();
        }
        if (this.hasTrailing)
        {
            return this.trailingItems.ElementAt(0).Anchor();
        }
        if (this.hasLeading)
        {
            return this.leadingItems.ElementAt(0).Anchor();
        }
        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0));
    }

    /// <summary>
    /// Moves the main children and both side groups by the difference between the new point and the
    /// base anchor, e.g. from (10, 20) to (15, 18) the offset is (5, -2).
    /// </summary>
    internal override void Anchor(PointF A_0)
    {
        PointF delta = new PointF(A_0.X - base.Anchor().X, A_0.Y - base.Anchor().Y);
        this.Offset(delta);
        if (this.hasTrailing)
        {
            this.trailingItems.Offset(delta);
        }
        if (this.hasLeading)
        {
            this.leadingItems.Offset(delta);
        }
        // Bounds are not recomputed here, so the cached rectangle is shifted by the same offset to
        // stay in step.
        this.bounds.X += delta.X;
        this.bounds.Y += delta.Y;
    }

    /// <summary>
    /// The 0.7 share threshold and the run comparer are shared by every paragraph.
    /// </summary>
    static ParagraphElement()
    {
        ratioThreshold = 0.7f;
        runComparer = TextRun2.CreateComparer();
    }
}
