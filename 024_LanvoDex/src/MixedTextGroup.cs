/*
 * Groups page text elements into one unit with three parts: the inherited main element list, an
 * items list filled by AddItem, and an extras list filled by AddExtra. Add flattens nested groups,
 * lists and sequences into these parts. Each successful Add, AddItem or AddExtra ends with
 * UpdateBounds, so the cached bounds cover the main list plus items (which widen top, left and
 * right) and extras (which widen bottom, left and right). BuildSegments turns all three parts into
 * TextSegment objects marked Regular, Superscript or Subscript, sorts them together with line
 * elements, and merges neighbours into strings with computed gap text. The main list's font style
 * is computed lazily and cached until the next Add.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// isLinked and isRoot record whether items and extras exist; every read of items or extras checks
/// the matching flag first, because both lists are created only on first use.
/// </summary>
internal class MixedTextGroup : ElementList
{
    #region 构造器

    internal MixedTextGroup(ElementList list)
        : base()
    {
        // Each element goes through this class's Add, so nested groups and lists are flattened,
        // and bounds are recomputed after every element rather than once at the end.
        for (int index = 0; index < list.wdl(); index++)
        {
            Add(list.__n5feceb66ffc86f38d952786c(index));
            UpdateBounds();
        }

        // Undefined marks the style as not yet computed, so the first read runs ComputeFontStyle.
        this.fontStyle = FontStyle.Undefined;
    }

    internal MixedTextGroup(ElementGroup group)
        : base()
    {
        foreach (IElement element in group)
        {
            // Unlike the ElementList constructor, each element is unwrapped with mtm() before Add,
            // and mti() is called on it only after it has been added.
            Add(element.mtm());
            element.mti();
            UpdateBounds();
        }

        this.fontStyle = FontStyle.Undefined;
    }

    internal MixedTextGroup(ArrayList elements)
        : base(elements)
    {
        // Bounds are computed once, after the base constructor has taken the whole list.
        UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal MixedTextGroup(WordElement word)
        : base((IPageNode)word)
    {
        UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    #endregion

    #region 成员函数

    internal override void __n5feceb66ffc86f38d952786c(IDrawContext context)
    {
        // Draws the group with its cached bounds, which already include items and extras, in style
        // ajah. Extras are then drawn with ajai and items with ajaj, each only when its flag is
        // set.
        this.kjm(context);
        StyleRenderer.ajan(context, this.__n7902699be42c8a8e46fbbb45(), StyleRenderer.ajah);

        if (this.isRoot)
        {
            this.extras.__n5feceb66ffc86f38d952786c(context);
            StyleRenderer.ajan(context, this.extras.__n7902699be42c8a8e46fbbb45(), StyleRenderer.ajai);
        }

        if (this.isLinked)
        {
            this.items.__n5feceb66ffc86f38d952786c(context);
            StyleRenderer.ajan(context, this.items.__n7902699be42c8a8e46fbbb45(), StyleRenderer.ajaj);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for any node type not handled below; otherwise bounds are
    /// recomputed and the cached font style is cleared.
    /// </summary>
    internal override bool Add(IPageNode node)
    {
        bool added = true;

        if (node is WordElement || node is LineElement)
        {
            base.Add(node);
        }
        else if (node is MixedTextGroup)
        {
            // This test must come before the ElementList test because MixedTextGroup derives from
            // ElementList; the generic branch would enumerate only the main elements and lose the
            // group's extras and items.
            MixedTextGroup group = node as MixedTextGroup;

            for (int index = 0; index < group.wdl(); index++)
            {
                // Main elements go back through Add, extras through AddExtra and items through
                // AddItem, so the source group's three roles are kept.
                this.Add(((ElementList)group).__n5feceb66ffc86f38d952786c(index));
            }

            if (group.isRoot)
            {
                for (int index = 0; index < group.extras.wdl(); index++)
                {
                    this.AddExtra(group.extras.__n5feceb66ffc86f38d952786c(index));
                }
            }

            if (group.isLinked)
            {
                for (int index = 0; index < group.items.wdl(); index++)
                {
                    this.AddItem(group.items.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        else if (node is ElementList)
        {
            // Each element is unwrapped with mtm() and added recursively, so a list holding groups
            // or further lists is flattened all the way down.
            ElementList list = node as ElementList;

            foreach (IElement element in list)
            {
                this.Add(element.mtm());
            }
        }
        else if (node is ElementSequence)
        {
            ElementSequence sequence = node as ElementSequence;

            foreach (IElement element in sequence)
            {
                this.Add(element.mtm());
            }
        }
        else
        {
            added = false;
        }

        if (added)
        {
            this.UpdateBounds();
            this.fontStyle = FontStyle.Undefined;
        }

        return added;
    }

    /// <summary>
    /// Sets isLinked and creates items before any type check, so isLinked being true means items is
    /// not null. A word is stored as it is. A MixedTextGroup is flattened into items, with its main
    /// elements, extras and items alike, so its internal roles are lost. Any other node type throws
    /// InvalidOperationException.
    /// </summary>
    internal void AddItem(IPageNode node)
    {
        this.isLinked = true;

        if (this.items == null)
        {
            this.items = new ElementList();
        }

        if (node is WordElement)
        {
            this.items.Add(node);
        }
        else if (node is MixedTextGroup)
        {
            MixedTextGroup group = ((MixedTextGroup)node);

            for (int index = 0; index < group.wdl(); index++)
            {
                this.items.Add(((ElementList)group).__n5feceb66ffc86f38d952786c(index));
            }

            if (group.isRoot)
            {
                for (int index = 0; index < group.extras.wdl(); index++)
                {
                    this.items.Add(group.extras.__n5feceb66ffc86f38d952786c(index));
                }
            }

            if (group.isLinked)
            {
                for (int index = 0; index < group.items.wdl(); index++)
                {
                    this.items.Add(group.items.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddItem for the extras list and the isRoot flag. Words are stored directly, a
    /// MixedTextGroup is flattened with all three of its parts, and other types throw.
    /// </summary>
    internal void AddExtra(IPageNode node)
    {
        this.isRoot = true;

        if (this.extras == null)
        {
            this.extras = new ElementList();
        }

        if (node is WordElement)
        {
            this.extras.Add(node);
        }
        else if (node is MixedTextGroup)
        {
            MixedTextGroup group = ((MixedTextGroup)node);

            for (int index = 0; index < group.wdl(); index++)
            {
                this.extras.Add(((ElementList)group).__n5feceb66ffc86f38d952786c(index));
            }

            if (group.isRoot)
            {
                for (int index = 0; index < group.extras.wdl(); index++)
                {
                    this.extras.Add(group.extras.__n5feceb66ffc86f38d952786c(index));
                }
            }

            if (group.isLinked)
            {
                for (int index = 0; index < group.items.wdl(); index++)
                {
                    this.extras.Add(group.items.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// 更新坐标信息。
    /// </summary>
    private void UpdateBounds()
    {
        // The base call runs first; bounds is then reset from GeometryHelper.aops() and widened by
        // items and extras.
        base.__neb1e33e8a81b697b75855af6();
        this.bounds = GeometryHelper.aops();

        if (this.isLinked)
        {
            for (int index = 0; index < this.items.wdl(); index++)
            {
                // Items can only raise the top and widen left and right; the bottom is left to
                // extras. Example: Y 10 and Height 20 with an item Top of 5 gives Height 25 and Y
                // 5, so Bottom stays 30.
                if (this.bounds.Top > this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Top)
                {
                    this.bounds.Height = this.bounds.Height + (this.bounds.Top - this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Top);
                    this.bounds.Y = this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Y;
                }

                if (this.bounds.Left > this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Left)
                {
                    // Width grows before X moves because the growth is measured from the old Left.
                    // Example: Left 10 and Width 50 with an item Left of 4 gives Width 56 and X 4,
                    // so Right stays 60.
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Left);
                    this.bounds.X = this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().X;
                }

                if (this.bounds.Right < this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Right)
                {
                    this.bounds.Width = this.bounds.Width + (this.items.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Right - this.bounds.Right);
                }
            }
        }

        if (this.isRoot)
        {
            for (int index = 0; index < this.extras.wdl(); index++)
            {
                // Extras only push the bottom down and widen left and right; an extra above the
                // group never raises the top. Example: Bottom 30 with an extra Bottom of 36 adds 6
                // to Height.
                if (this.bounds.Bottom < this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Bottom)
                {
                    this.bounds.Height = this.bounds.Height + (this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Bottom - this.bounds.Bottom);
                }

                if (this.bounds.Left > this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Left)
                {
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Left);
                    this.bounds.X = this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().X;
                }

                if (this.bounds.Right < this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Right)
                {
                    this.bounds.Width = this.bounds.Width + (this.extras.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().Right - this.bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of the main elements that carry each of Regular, Bold and Italic. It
    /// keeps every flag whose share of the total length exceeds spaceRatio (0.7); items and extras
    /// are ignored. Example: 8 bold and 2 regular characters give shares of 0.8 and 0.2, so only
    /// Bold is set.
    /// </summary>
    void ComputeFontStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;

        for (int index = 0; index < this.wdl(); index++)
        {
            // An element counts toward every flag it carries, so the shares can add up to more
            // than 1 and several flags can pass.
            if ((base.__n5feceb66ffc86f38d952786c(index).__ne629fa6598d732768f7c726b() & FontStyle.Regular) == FontStyle.Regular)
            {
                ratios[0] += base.__n5feceb66ffc86f38d952786c(index).__n6f4b6612125fb3a0daecd279().Length;
            }

            if ((base.__n5feceb66ffc86f38d952786c(index).__ne629fa6598d732768f7c726b() & FontStyle.Bold) == FontStyle.Bold)
            {
                ratios[1] += base.__n5feceb66ffc86f38d952786c(index).__n6f4b6612125fb3a0daecd279().Length;
            }

            if ((base.__n5feceb66ffc86f38d952786c(index).__ne629fa6598d732768f7c726b() & FontStyle.Italic) == FontStyle.Italic)
            {
                ratios[2] += base.__n5feceb66ffc86f38d952786c(index).__n6f4b6612125fb3a0daecd279().Length;
            }

            totalLength += base.__n5feceb66ffc86f38d952786c(index).__n6f4b6612125fb3a0daecd279().Length;
        }

        for (int index = 0; index < 3; index++)
        {
            // The division is done in float. With no text, 0 divided by 0 gives NaN, every
            // comparison below is false, and the style becomes Mixed.
            ratios[index] /= totalLength;
        }

        bool found = false;

        for (int index = 0; index < 3; index++)
        {
            if (ratios[index] > spaceRatio)
            {
                switch (index)
                {
                    case 0:
                        // Flags are ORed onto the current value, which is Undefined whenever this
                        // runs from the getter.
                        this.fontStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (!found)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns an empty list when kjz() is true. Otherwise it walks the sorted segments and
    /// collects, in buffer, the pjo() text of consecutive TextSegments and the gap strings between
    /// them. A run ends when a LineElement arrives or when the next segment's pjl(object) check
    /// against the current segment fails. The buffered text then goes to the run's last segment
    /// through pjl, and only that segment is added to the result. Segments absorbed into a run do
    /// not appear on their own. Lines are added in their sorted place.
    /// </summary>
    internal System.Collections.ArrayList BuildSegments(bool option, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList result = new ArrayList();

        if (this.kjz())
        {
            return result;
        }

        ArrayList segments = this.CollectSegments(option);

        System.Text.StringBuilder buffer = new System.Text.StringBuilder(this.wdl());

        TextSegment current = null;
        TextSegment previous = null;

        // extraLength counts the gap characters inserted into the current run and is added to the
        // pjn() value of the segment that receives the buffer. offset is passed by ref to every
        // gap call, so state carries across segments.
        int extraLength = 0;
        float offset = 0;

        for (int index = 0; index < segments.Count; index++)
        {
            TextSegment segment = segments[index] as TextSegment;

            if (segment == null)
            {
                LineElement line = segments[index] as LineElement;

                if (line != null)
                {
                    if (current != null)
                    {
                        buffer.Append(current.pjo());

                        if (mode == RecognitionMode.Media)
                        {
                            StringBuilder spaces = new StringBuilder();

                            // In Media mode, the run is padded toward the line's right edge. The
                            // distance from current.pjv().Right to the line's Right is divided by
                            // current.pjy(). The threshold is the float 0.6 widened to double.
                            double ratio = (line.__n7902699be42c8a8e46fbbb45().Right - current.pjv().Right) / current.pjy();

                            if (ratio > 0.6000000238418579)
                            {
                                // Rounding: 2.7 gives floor 2, and the 0.7 remainder exceeds 0.6,
                                // so 3 spaces; 2.5 gives 2 spaces; 0.65 gives 1 space; 0.6 or less
                                // gives none.
                                int count = (int)System.Math.Floor(ratio);

                                if (ratio - count > 0.6000000238418579)
                                {
                                    count++;
                                }

                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            buffer.Append(spaces.ToString());
                        }

                        current.pjl(buffer.ToString());
                        current.pjl(current.pjn() + extraLength);

                        if (current.pjr() != SuperscriptStateEnum.Regular)
                        {
                            current.pjl(segment.pjm());
                        }

                        result.Add(current);
                    }

                    // After a line, all run state is cleared, so the next segment starts a fresh
                    // run with no previous segment.
                    previous = null;
                    current = null;

                    result.Add(line);
                    buffer.Length = 0;
                    extraLength = 0;
                }
            }
            else
            {
                // Only the very first entry of the whole sorted list gets a leading string
                // computed from lineStart; segments that follow a line element get none.
                if (index == 0)
                {
                    string prefix = segment.pjl(lineStart, spaceWidth, ref offset);

                    if (prefix.Length > 0)
                    {
                        segment.pjl(string.Concat(prefix, segment.pjo()));
                    }
                }

                if (current != null)
                {
                    buffer.Append(current.pjo());

                    // The gap is measured from current.pjq() plus the width of current.pjx(). It
                    // is appended after current's text before the compatibility check, so a
                    // flushed run keeps its trailing gap.
                    string gap = segment.pjl(current.pjq() + current.pjx().Width, spaceWidth, ref offset);
                    extraLength += gap.Length;

                    if (gap.Length > 0)
                    {
                        buffer.Append(gap);
                    }

                    // When pjl(object) returns true nothing is flushed, and the buffer carries
                    // current's text on into the next segment's run.
                    if (!segment.pjl((object)current))
                    {
                        current.pjl(buffer.ToString());
                        current.pjl(current.pjn() + extraLength);

                        buffer.Length = 0;
                        extraLength = 0;

                        if (current.pjr() != SuperscriptStateEnum.Regular)
                        {
                            current.pjl(segment.pjm());
                        }

                        result.Add(current);
                    }
                }
            }

            if (current != null)
            {
                previous = current;
            }

            current = segment;
        }

        // For the final run with buffered text, the text becomes buffer, then tail, then current's
        // own text. The tail is computed on previous from current's pjq() plus its pjx() width,
        // and an empty tail still adds 1 to extraLength. With an empty buffer, current is added
        // unchanged.
        if (current != null)
        {
            if (buffer.Length != 0 && previous != null)
            {
                string tail = previous.pjl(current.pjq() + current.pjx().Width, spaceWidth, ref offset);

                if (tail == "")
                {
                    extraLength++;
                }

                current.pjl(current.pjn() + extraLength);
                current.pjl(string.Concat(buffer.ToString(), tail, current.pjo()));
            }

            result.Add(current);
        }

        return result;
    }

    /// <summary>
    /// Builds Superscript segments from items, Subscript segments from extras and Regular segments
    /// from main words. Main LineElements are kept as they are and any other element is dropped.
    /// Because the list mixes TextSegment and LineElement, sortComparer has to order both kinds.
    /// </summary>
    private ArrayList CollectSegments(bool option)
    {
        ArrayList segments = new ArrayList();

        if (this.isLinked)
        {
            foreach (IElement element in this.items)
            {
                WordElement word = element.mtm() as WordElement;

                if (word != null)
                {
                    segments.Add(new TextSegment(word, option, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.isRoot)
        {
            foreach (IElement element in this.extras)
            {
                WordElement word = element.mtm() as WordElement;

                if (word != null)
                {
                    segments.Add(new TextSegment(word, option, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (IElement element in this)
        {
            WordElement word = element.mtm() as WordElement;

            if (word != null)
            {
                segments.Add(new TextSegment(word, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                LineElement line = element.mtm() as LineElement;

                if (line != null)
                {
                    segments.Add(line);
                }
            }
        }

        segments.Sort(sortComparer);

        return segments;
    }

    /// <summary>
    /// Holds the extras first and then the items, without the main elements. The group is empty
    /// when neither flag is set.
    /// </summary>
    internal ElementGroup GetElementGroup()
    {
        ElementGroup group = new ElementGroup();

        if (this.isRoot)
        {
            foreach (IElement element in this.extras)
            {
                group.Add(element);
            }
        }

        if (this.isLinked)
        {
            foreach (IElement element in this.items)
            {
                group.Add(element);
            }
        }

        return group;
    }
    
    #endregion

    #region 属性

    internal override System.Drawing.RectangleF __n7902699be42c8a8e46fbbb45()
    {
        // Returns the cached rectangle including items and extras; nothing is recomputed here.
        return this.bounds;
    }

    internal override string __n6f4b6612125fb3a0daecd279()
    {
        // When items or extras exist, all three parts are merged and ordered by ElementSorter.adqw
        // before their texts are joined, so the text follows that sorted order rather than the
        // order elements were added.
        if (this.isRoot || this.isLinked)
        {
            ArrayList nodes = new ArrayList();

            for (int index = 0; index < wdl(); index++)
            {
                nodes.Add(base.__n5feceb66ffc86f38d952786c(index));
            }

            if (this.isRoot)
            {
                for (int index = 0; index < this.extras.wdl(); index++)
                {
                    nodes.Add(this.extras.__n5feceb66ffc86f38d952786c(index));
                }
            }

            if (this.isLinked)
            {
                for (int index = 0; index < this.items.wdl(); index++)
                {
                    nodes.Add(this.items.__n5feceb66ffc86f38d952786c(index));
                }
            }

            ElementSorter.adqw(nodes);

            System.Text.StringBuilder text = new System.Text.StringBuilder();

            for (int index = 0; index < nodes.Count; index++)
            {
                text.Append(((IPageNode)nodes[index]).__n6f4b6612125fb3a0daecd279());
            }

            text.Append("");

            return text.ToString();
        }
        else
        {
            return base.__n6f4b6612125fb3a0daecd279();
        }
    }

    internal RectangleF GetBaseBounds()
    {
        return this.wdj();
    }

    internal override FontStyle __ne629fa6598d732768f7c726b()
    {
        // Add resets the cache but AddItem and AddExtra do not; this matches ComputeFontStyle,
        // which reads only the main list.
        if (this.fontStyle != FontStyle.Undefined)
        {
            return this.fontStyle;
        }

        this.ComputeFontStyle();

        return this.fontStyle;
    }

    internal override PointF __nd4735e3a265e16eee03f5971()
    {
        // Uses the main list when it has elements. Otherwise it falls back to the first extra,
        // then the first item, and throws InvalidOperationException when neither flag is set.
        if (this.wdl() != 0)
        {
            return base.__nd4735e3a265e16eee03f5971();
        }

        if (this.isRoot)
        {
            return this.extras.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        else if (this.isLinked)
        {
            return this.items.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }

        throw new InvalidOperationException("");
    }

    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {
        // Every part moves by one shift, measured from the main list's location. Example: from
        // (10,20) to (15,18) is a shift of (5,-2). bounds is moved by the same amount instead of
        // being recomputed.
        PointF shift = new PointF(location.X - base.__nd4735e3a265e16eee03f5971().X, location.Y - base.__nd4735e3a265e16eee03f5971().Y);

        this.wdi(shift);

        if (this.isRoot)
        {
            this.extras.wdi(shift);
        }

        if (this.isLinked)
        {
            this.items.wdi(shift);
        }

        this.bounds.X += shift.X;
        this.bounds.Y += shift.Y;
    }

    internal bool GetIsRoot()
    {
        return this.isRoot;
    }

    internal bool GetIsLinked()
    {
        return this.isLinked;
    }

    #endregion

    #region 字段

    /// <summary>
    /// Set by AddItem; once true, items is not null.
    /// </summary>
    bool isLinked;
    /// <summary>
    /// Set by AddExtra; once true, extras is not null.
    /// </summary>
    bool isRoot;
    ElementList items;
    ElementList extras;
    /// <summary>
    /// Cached group rectangle, rebuilt by UpdateBounds and shifted when the group moves.
    /// </summary>
    RectangleF bounds;
    /// <summary>
    /// Undefined here means not yet computed; any other value is returned as it is.
    /// </summary>
    FontStyle fontStyle;

    /// <summary>
    /// The share of total main text length that a style must exceed in ComputeFontStyle.
    /// </summary>
    static readonly float spaceRatio;
    /// <summary>
    /// Shared comparer from TextSegment.pjl(), used to sort the mixed segment and line list in
    /// CollectSegments.
    /// </summary>
    static readonly IComparer sortComparer;

    #endregion

    #region 静态初始化

    static MixedTextGroup()
    {
        spaceRatio = 0.7f;

        sortComparer = TextSegment.pjl();
    }

    #endregion
}
