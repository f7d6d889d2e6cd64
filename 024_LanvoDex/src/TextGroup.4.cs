/*
 * Groups text and shape elements into one layout item with a main run plus optional left and right
 * child lines, and turns that group into text fragments. Every way of adding content flattens
 * nested groups, lines and rows into plain elements and then calls UpdateGroupBounds, so the
 * cached bounds cover the main run and both child lines. Adding to the main run also resets the
 * cached font style to Undefined, and Style recomputes it lazily from the main segments.
 * CollectFragments tags left children as superscript and right children as subscript, sorts them
 * with the main run, and GetTextFragments merges them into runs padded with gap spaces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class TextGroup : TextLine2
{
    /// <summary>
    /// Copies each segment of the given line and recomputes the group bounds after every copy, then
    /// marks the font style as not yet computed.
    /// </summary>
    internal TextGroup(TextLine2 line)
    {
        int num;
        for (num = 0; num < line.SegmentCount(); num++)
        {
            this.Add(line.GetItem(num));
            this.UpdateGroupBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each wrapped element and calls Release on its wrapper right after the element is
    /// added, so the collection's wrappers are given up as the group fills.
    /// </summary>
    internal TextGroup(ElementCollection2 items)
    {
        foreach (ElementWrapper wrapper in items)
        {
            this.Add(wrapper.GetElement());
            wrapper.Release();
            this.UpdateGroupBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the items, so only the bounds and the style cache need setting
    /// here.
    /// </summary>
    internal TextGroup(ArrayList items) : base(items)
    {
        this.UpdateGroupBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextGroup(TextElement2 element) : base((ILayoutItem)element)
    {
        this.UpdateGroupBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main segments, then draws the whole group's bounds, then visits and outlines the
    /// right part and the left part, each in its own color.
    /// </summary>
    internal override void Accept(ElementVisitor visitor)
    {
        base.AcceptSegments(visitor);
        LayoutHelper.DrawBounds(visitor, this.Bounds2(), LayoutHelper.GroupColor);
        if (this.hasRightChildren)
        {
            this.rightChildren.Accept(visitor);
            LayoutHelper.DrawBounds(visitor, this.rightChildren.Bounds2(), LayoutHelper.RightPartColor);
        }
        if (this.hasLeftChildren)
        {
            this.leftChildren.Accept(visitor);
            LayoutHelper.DrawBounds(visitor, this.leftChildren.Bounds2(), LayoutHelper.LeftPartColor);
        }
    }

    /// <summary>
    /// Puts text and shape elements straight into the main run and unpacks containers into their
    /// elements. The TextGroup test comes before the TextLine2 test because TextGroup derives from
    /// TextLine2. A nested group's children stay on their own side here. Any other item type
    /// returns false and leaves bounds and style as they were.
    /// </summary>
    internal override bool Add(ILayoutItem item)
    {
        bool result = true;
        if (item is TextElement2 || item is ShapeElement)
        {
            base.Add(item);
        }
        else
        {
            TextGroup group = item as TextGroup;
            if (group != null)
            {
                // Each segment goes through Add again, so any nesting is flattened down to single
                // elements.
                int num;
                for (num = 0; num < group.SegmentCount(); num++)
                {
                    this.Add(group.GetItem(num));
                }
                if (group.hasRightChildren)
                {
                    for (num = 0; num < group.rightChildren.SegmentCount(); num++)
                    {
                        this.AddRightChild(group.rightChildren.GetItem(num));
                    }
                }
                if (group.hasLeftChildren)
                {
                    for (num = 0; num < group.leftChildren.SegmentCount(); num++)
                    {
                        this.AddLeftChild(group.leftChildren.GetItem(num));
                    }
                }
            }
            else
            {
                TextLine2 line = item as TextLine2;
                if (line != null)
                {
                    foreach (ElementWrapper wrapper in line)
                    {
                        this.Add(wrapper.GetElement());
                    }
                }
                else
                {
                    ElementRow row = item as ElementRow;
                    if (row != null)
                    {
                        foreach (ElementWrapper wrapper in row)
                        {
                            this.Add(wrapper.GetElement());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        // Bounds and style are refreshed only when something was actually added.
        if (result)
        {
            this.UpdateGroupBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Adds to the left child line, creating it on first use. A group is flattened completely into
    /// the left line, its main segments and both its right and left children alike. Any item that
    /// is neither a TextElement2 nor a TextGroup throws InvalidOperationException.
    /// </summary>
    internal void AddLeftChild(ILayoutItem item)
    {
        this.hasLeftChildren = true;
        if (this.leftChildren == null)
        {
            this.leftChildren = new TextLine2();
        }
        if (item is TextElement2)
        {
            this.leftChildren.Add(item);
        }
        else
        {
            if (!(item is TextGroup))
            {
                throw new InvalidOperationException();
            }
            TextGroup group = (TextGroup)item;
            for (int num = 0; num < group.SegmentCount(); num++)
            {
                this.leftChildren.Add(group.GetItem(num));
            }
            if (group.hasRightChildren)
            {
                for (int num = 0; num < group.rightChildren.SegmentCount(); num++)
                {
                    this.leftChildren.Add(group.rightChildren.GetItem(num));
                }
            }
            if (group.hasLeftChildren)
            {
                for (int num = 0; num < group.leftChildren.SegmentCount(); num++)
                {
                    this.leftChildren.Add(group.leftChildren.GetItem(num));
                }
            }
        }
        this.UpdateGroupBounds();
    }

    /// <summary>
    /// Mirrors AddLeftChild for the right child line: every segment of a nested group, including
    /// its left children, goes into the right line.
    /// </summary>
    internal void AddRightChild(ILayoutItem item)
    {
        this.hasRightChildren = true;
        if (this.rightChildren == null)
        {
            this.rightChildren = new TextLine2();
        }
        if (item is TextElement2)
        {
            this.rightChildren.Add(item);
        }
        else
        {
            if (!(item is TextGroup))
            {
                throw new InvalidOperationException();
            }
            TextGroup group = (TextGroup)item;
            for (int num = 0; num < group.SegmentCount(); num++)
            {
                this.rightChildren.Add(group.GetItem(num));
            }
            if (group.hasRightChildren)
            {
                for (int num = 0; num < group.rightChildren.SegmentCount(); num++)
                {
                    this.rightChildren.Add(group.rightChildren.GetItem(num));
                }
            }
            if (group.hasLeftChildren)
            {
                for (int num = 0; num < group.leftChildren.SegmentCount(); num++)
                {
                    this.rightChildren.Add(group.leftChildren.GetItem(num));
                }
            }
        }
        this.UpdateGroupBounds();
    }

    /// <summary>
    /// Starts from the main run's recalculated box and widens it for the children. Left children
    /// can raise the top and widen the sides but never lower the bottom. Right children can lower
    /// the bottom and widen the sides but never raise the top. For example, a main box with Y 10
    /// and height 20 and a left child whose top is 4 becomes Y 4 and height 26.
    /// </summary>
    private void UpdateGroupBounds()
    {
        base.RecalculateBounds();
        this.bounds = this.boundsBox.ToRectangle();
        if (this.hasLeftChildren)
        {
            for (int num = 0; num < this.leftChildren.SegmentCount(); num++)
            {
                RectangleF itemBounds = this.leftChildren.GetItem(num).Bounds2();
                if (this.bounds.Top > itemBounds.Top)
                {
                    // Height grows by the distance moved up, so the bottom edge stays where it
                    // was.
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
        if (this.hasRightChildren)
        {
            for (int num = 0; num < this.rightChildren.SegmentCount(); num++)
            {
                RectangleF itemBounds = this.rightChildren.GetItem(num).Bounds2();
                if (this.bounds.Bottom < itemBounds.Bottom)
                {
                    this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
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
    }

    /// <summary>
    /// Works out, for each of Regular, Bold and Italic, the share of the main run's characters
    /// whose style has that flag, weighted by each segment's text length. Every share above
    /// sizeRatioThreshold adds its flag to fontStyle. For example, 10 bold characters out of 12
    /// give about 0.83, which is above 0.7, so Bold is set. If no share passes the threshold, the
    /// style becomes Mixed. Children are not counted.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] array = new float[3];
        int num = 0;
        for (int num2 = 0; num2 < this.SegmentCount(); num2++)
        {
            ILayoutItem item = this.GetItem(num2);
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = item.Style();
            int length = item.Text().Length;
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                array[0] += length;
            }
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                array[1] += length;
            }
            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                array[2] += length;
            }
            num += length;
        }
        for (int num3 = 0; num3 < 3; num3++)
        {
            // Turns the character counts into fractions of the total length.
            array[num3] /= num;
        }
        bool flag = false;
        for (int num3 = 0; num3 < 3; num3++)
        {
            if (!(array[num3] > TextGroup.sizeRatioThreshold))
            {
                continue;
            }
            switch (num3)
            {
            case 0:
                this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                flag = true;
                break;
            case 1:
                this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                flag = true;
                break;
            case 2:
                this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                flag = true;
                break;
            }
        }
        // No single style covers enough of the text, so the group is reported as Mixed.
        if (!flag)
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached bounds from UpdateGroupBounds, which include both child lines, not just
    /// the main run.
    /// </summary>
    internal override RectangleF Bounds2()
    {
        return this.bounds;
    }

    /// <summary>
    /// Walks the sorted fragments and merges consecutive ones in the same run into a single
    /// fragment. The text builds up in stringBuilder and is written into the last fragment of the
    /// run when the next fragment starts a new run. Gap spaces go between fragments, and position
    /// is passed by ref through every GetGapSpaces call so each call continues from the previous
    /// one. A shape closes any open run and is output in its own place.
    /// </summary>
    internal ArrayList GetTextFragments(bool keepFormatting, RecognitionMode mode, float startX, float referenceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList arrayList2 = this.CollectFragments(keepFormatting);
        StringBuilder stringBuilder = new StringBuilder(this.SegmentCount());
        TextFragment current = null;
        TextFragment previous = null;
        int added = 0;
        float position = 0f;
        for (int num3 = 0; num3 < arrayList2.Count; num3++)
        {
            TextFragment next = arrayList2[num3] as TextFragment;
            if (next != null)
            {
                // Only the first fragment gets leading spaces, measured from startX.
                if (num3 == 0)
                {
                    string text = next.GetGapSpaces(startX, referenceWidth, ref position);
                    if (text.Length > 0)
                    {
                        next.SetText(text + next.GetText());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    string text2 = next.GetGapSpaces(current.GetX() + current.GetBounds().Width, referenceWidth, ref position);
                    // added counts the padding characters put into the current run and is stored
                    // on the fragment that receives the run's text.
                    added += text2.Length;
                    if (text2.Length > 0)
                    {
                        stringBuilder.Append(text2);
                    }
                    if (!next.IsSameRun(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetAddedLength(current.GetAddedLength() + added);
                        stringBuilder.Length = 0;
                        added = 0;
                        // A superscript or subscript fragment takes the baseline of the fragment
                        // that follows it.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(next.GetBaseline());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                ShapeElement shape = arrayList2[num3] as ShapeElement;
                if (shape != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        // In Exact mode the gap between the run's right edge and the shape's right
                        // edge is filled with spaces, based on the current fragment's space width.
                        // A ratio of 3.7 gives floor 3 and a remainder of 0.7, which is above 0.6,
                        // so 4 spaces. A ratio of 3.5 gives 3 spaces, and 0.6 or less gives none.
                        if (mode == RecognitionMode.Exact)
                        {
                            StringBuilder padding = new StringBuilder();
                            float gap = shape.Bounds2().Right - current.GetBounds().Right;
                            float spaceWidth = current.GetSpaceWidth();
                            double ratio = gap / spaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int num4 = 0; num4 < count; num4++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetAddedLength(current.GetAddedLength() + added);
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular && next != null)
                        {
                            current.SetBaseline(next.GetBaseline());
                        }
                        arrayList.Add(current);
                    }
                    // After a shape the run state is cleared, so the next fragment starts a new
                    // run.
                    previous = null;
                    current = null;
                    arrayList.Add(shape);
                    stringBuilder.Length = 0;
                    added = 0;
                }
            }
            // previous keeps the fragment before the current one; the tail below needs it once the
            // loop ends.
            if (current != null)
            {
                previous = current;
            }
            current = next;
        }
        // The list is empty or ends with a shape, so no open run is left to flush.
        if (current == null)
        {
            return arrayList;
        }
        // Text still held in the builder belongs to the last run. It is placed in front of the
        // last fragment's own text, with the gap spaces that previous works out up to the end of
        // that fragment.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string text3 = previous.GetGapSpaces(current.GetX() + current.GetSize().Width, referenceWidth, ref position);
            if (text3 == TextFragment.qek(9))
            {
                added++;
            }
            current.SetAddedLength(current.GetAddedLength() + added);
            current.SetText(stringBuilder.ToString() + text3 + current.GetText());
        }
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Wraps left children as superscript fragments, right children as subscript fragments and main
    /// text elements as regular fragments. Main-run shapes are added as they are. Left and right
    /// children that are not TextElement2 are dropped. Everything is sorted with the shared
    /// comparer, so the order GetTextFragments sees comes from that comparer, not from the order
    /// elements were added.
    /// </summary>
    private ArrayList CollectFragments(bool keepFormatting)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasLeftChildren)
        {
            foreach (ElementWrapper wrapper in this.leftChildren)
            {
                TextElement2 element = wrapper.GetElement() as TextElement2;
                if (element != null)
                {
                    arrayList.Add(new TextFragment(element, keepFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasRightChildren)
        {
            foreach (ElementWrapper wrapper in this.rightChildren)
            {
                TextElement2 element = wrapper.GetElement() as TextElement2;
                if (element != null)
                {
                    arrayList.Add(new TextFragment(element, keepFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            TextElement2 element = wrapper.GetElement() as TextElement2;
            if (element != null)
            {
                arrayList.Add(new TextFragment(element, keepFormatting, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ShapeElement shape = wrapper.GetElement() as ShapeElement;
                if (shape != null)
                {
                    arrayList.Add(shape);
                }
            }
        }
        arrayList.Sort(TextGroup.sortComparer);
        return arrayList;
    }

    /// <summary>
    /// Gathers the wrappers of the right part first, then the left part, into a new collection; the
    /// main run is not included.
    /// </summary>
    internal ElementCollection2 Children()
    {
        ElementCollection2 collection = new ElementCollection2();
        if (this.hasRightChildren)
        {
            foreach (ElementWrapper wrapper in this.rightChildren)
            {
                collection.Add(wrapper);
            }
        }
        if (this.hasLeftChildren)
        {
            foreach (ElementWrapper wrapper in this.leftChildren)
            {
                collection.Add(wrapper);
            }
        }
        return collection;
    }

    /// <summary>
    /// When the group has children, the main segments and both child lines are sorted together by X
    /// and their texts joined, so superscripts and subscripts appear in horizontal position.
    /// Otherwise the base text of the main run is used.
    /// </summary>
    internal override string Text()
    {
        string result;
        if (this.hasRightChildren | this.hasLeftChildren)
        {
            ArrayList arrayList = new ArrayList();
            for (int num = 0; num < this.SegmentCount(); num++)
            {
                arrayList.Add(this.GetItem(num));
            }
            if (this.hasRightChildren)
            {
                for (int num = 0; num < this.rightChildren.SegmentCount(); num++)
                {
                    arrayList.Add(this.rightChildren.GetItem(num));
                }
            }
            if (this.hasLeftChildren)
            {
                for (int num = 0; num < this.leftChildren.SegmentCount(); num++)
                {
                    arrayList.Add(this.leftChildren.GetItem(num));
                }
            }
            PointSorter.SortByX(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int num = 0; num < arrayList.Count; num++)
            {
                stringBuilder.Append(((ILayoutItem)arrayList[num]).Text());
            }
            stringBuilder.Append(Encoding.Unicode.HeaderName);
            result = stringBuilder.ToString();
        }
        else
        {
            result = base.Text();
        }
        return result;
    }

    internal RectangleF OuterBounds()
    {
        return this.Bounds();
    }

    /// <summary>
    /// Computes the style only while the cache holds Undefined. Every Add and constructor resets
    /// it, so the next call sees the current content.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// Uses the main run's position, or, when the main run is empty, the first right child and then
    /// the first left child. A group with nothing in it throws InvalidOperationException.
    /// </summary>
    internal override PointF Location()
    {
        PointF result;
        if (this.SegmentCount() != 0)
        {
            result = base.Position();
        }
        else if (this.hasRightChildren)
        {
            result = this.rightChildren.GetItem(0).Position();
        }
        else if (this.hasLeftChildren)
        {
            result = this.leftChildren.GetItem(0).Position();
        }
        else
        {
            throw new InvalidOperationException();
        }
        return result;
    }

    /// <summary>
    /// Moves the main run and both child lines by the offset from the main run's current position
    /// to the target. The cached bounds are shifted by the same offset instead of being
    /// recalculated.
    /// </summary>
    internal override void SetLocation(PointF location)
    {
        PointF pointF = new PointF(location.X - base.Position().X, location.Y - base.Position().Y);
        this.OffsetAll(pointF);
        if (this.hasRightChildren)
        {
            this.rightChildren.OffsetAll(pointF);
        }
        if (this.hasLeftChildren)
        {
            this.leftChildren.OffsetAll(pointF);
        }
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
    }

    internal bool HasRightPart()
    {
        return this.hasRightChildren;
    }

    internal bool HasLeftPart()
    {
        return this.hasLeftChildren;
    }

    /// <summary>
    /// Sets the share a style must exceed in ComputeFontStyle and the comparer that
    /// CollectFragments sorts with.
    /// </summary>
    static TextGroup()
    {
        TextGroup.sizeRatioThreshold = 0.7f;
        TextGroup.sortComparer = TextFragment.CreateComparer();
    }
}
