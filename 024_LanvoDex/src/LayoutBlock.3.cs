using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutBlock : CompositeFileGroup
{
    public static readonly float MinimumSpacing = 0.75f;
    public static readonly float AlignmentTolerance = 1.5f;

    /// <summary>
    /// Base rendering runs first, and the result is then shifted by this block's bounds in
    /// LayoutHelper's default direction.
    /// </summary>
    internal override void Render(RenderContext _service)
    {
        base.Render(_service);

        LayoutHelper.Offset(_service, GetBounds(), LayoutHelper.DEFAULT_WAY);
    }

    /// <summary>
    /// Flattens whatever it receives into this block: text blocks and line breaks are appended or
    /// merged, a page is wrapped in a new TextBlock, and nested layout blocks or other composite
    /// groups are unpacked child by child through recursion. It returns false only for any other
    /// element type.
    /// </summary>
    internal override bool Accept(Element _element)
    {
        if (_element is TextBlock || _element is LineBreak)
        {
            // Overlap is tested in both argument orders, and either one reaching MinimumSpacing
            // counts as sharing a line.
            if (GeometryHelper.VerticalOverlap(_element, this) >= MinimumSpacing
                || GeometryHelper.VerticalOverlap(this, _element) >= MinimumSpacing)
            {
                bool merged = false;
                foreach (ElementEntry entry in this)
                {
                    // A merge target must match the incoming element's location Y under the
                    // default tolerance and its bounds Y within 1.5, and must itself be a
                    // TextBlock. The first match takes the element and the search stops.
                    if (!GeometryHelper.NearlyEqual(entry.GetElement().GetLocation().Y, _element.GetLocation().Y))
                        continue;
                    if (!GeometryHelper.NearlyEqual(entry.GetElement().GetBounds().Y, _element.GetBounds().Y, 1.5))
                        continue;
                    if (!(entry.GetElement() is TextBlock))
                        continue;
                    ((TextBlock)entry.GetElement()).Accept(_element);
                    merged = true;
                    break;
                }
                // With no matching text block the element becomes a new child, and both branches
                // report acceptance.
                if (!merged)
                    base.Accept(_element);
                return true;
            }
            base.Accept(_element);
            return true;
        }

        LayoutBlock block = _element as LayoutBlock;
        if (block != null)
        {
            foreach (ElementEntry entry in block)
            {
                Accept(entry.GetElement());
            }
            return true;
        }

        LayoutPage page = _element as LayoutPage;
        if (page != null)
        {
            TextBlock text = new TextBlock(page);
            Accept((Element)text);
            return true;
        }

        CompositeFileGroup group = _element as CompositeFileGroup;
        if (group != null)
        {
            foreach (ElementEntry entry in group)
            {
                Accept(entry.GetElement());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each unit goes through Accept, so merging and flattening apply. Units Accept rejects are
    /// dropped, because its result is ignored, and a non-Element entry makes the foreach cast
    /// throw.
    /// </summary>
    internal override void AddRange(ArrayList _units)
    {
        foreach (Element unit in _units)
        {
            Accept(unit);
        }
    }

    /// <summary>
    /// With several children this averages the gaps between child locations and rounds to the
    /// nearest half. For example, an average of 13.3 doubles to 26.6, rounds to 27 and halves to
    /// 13.5, and the final int cast then truncates it to 13.
    /// </summary>
    internal float LineHeight
    {
        get
        {
            Double rtn = 0;
            if (Count > 1)
            {
                ArrayList space = ColumnSpace();
                rtn = UnitConverter.Average(space);
                rtn *= 2d;
                rtn = Math.Round(rtn);
                rtn /= 2d;
            }
            else if (GetParent() != null)
            {
                // A single-child block uses the parent's gap at this block's line index. If no
                // index is found, it uses the parent's own LineHeight instead.
                LayoutBlock parent = GetParent() as LayoutBlock;
                if (parent != null)
                {
                    ArrayList space = parent.ColumnSpace();
                    int index = parent.LineIndex(this);
                    if (index <= -1)
                        rtn = parent.LineHeight;
                    else
                        rtn = (double)space[index];
                    // A gap under 6 is replaced by this block's height when that height exceeds it
                    // by more than 1. For example, a gap of 4 and a height of 10 give 10.
                    if (rtn < 6d && GetBounds().Height - rtn > 1d)
                        rtn = GetBounds().Height;
                }
            }
            // A zero result also occurs when all children share one Y. Only a block with exactly
            // one child then measures that child's items, where a line break counts as 1 and any
            // other item counts as its height plus 0.5; otherwise the result falls back to 12.
            if (rtn == 0d)
            {
                if (Count == 1)
                {
                    for (int i = 0; i < this[0].Count; i++)
                    {
                        LineBreak lineBreak = this[0][i] as LineBreak;
                        if (lineBreak != null)
                            rtn = Math.Max(rtn, 1d);
                        else
                            rtn = Math.Max(rtn, this[0][i].GetBounds().Height + 0.5);
                    }
                }
                if (rtn == 0d)
                    rtn = 12d;
            }
            if (rtn < 0d)
                return 0;
            return (int)rtn;
        }
    }

    /// <summary>
    /// Averages the child gaps and divides by the font size, so gaps of 14 and 14 at size 12 give
    /// about 1.17. Fewer than three children give 0.
    /// </summary>
    internal float Interval
    {
        get
        {
            Double rtn;
            if (Count > 2)
            {
                rtn = UnitConverter.Average(ColumnSpace());
                rtn /= GetFontSize();
            }
            else
            {
                rtn = 0d;
            }
            return (float)rtn;
        }
    }

    /// <summary>
    /// return column space
    /// </summary>
    internal System.Collections.ArrayList RowSpace(int before, int after)
    {
        if (before < 0)
        {
            throw new ArgumentException("Worng size:" + ToString());
        }
        if (after > Count)
        {
            throw new ArgumentException("Worng size:" + ToString());
        }
        ArrayList space = new ArrayList();
        // Produces after − before − 1 gaps between neighbours starting at child before. For
        // example, before 0 and after 3 give the gaps between children 0–1 and 1–2, and any range
        // narrower than two children gives an empty list.
        for (int i = 0; i < after - before - 1; i++)
        {
            double change = this[i + before + 1].GetLocation().Y - this[i + (before)].GetLocation().Y;
            space.Add(change);
        }
        return space;
    }

    /// <summary>
    /// Returns Count − 1 successive Y differences, so Ys of 10, 24 and 38 give 14 and 14. With
    /// fewer than two children the list is empty.
    /// </summary>
    internal System.Collections.ArrayList ColumnSpace()
    {
        ArrayList rtn = new System.Collections.ArrayList();
        if (Count > 1)
        {
            Double value = this[0].GetLocation().Y;
            for (int i = 1; i < Count; i++)
            {
                PointF location = this[i].GetLocation();
                Double change = location.Y - value;
                rtn.Add(change);
                value = location.Y;
            }
        }
        return rtn;
    }

    /// <summary>
    /// Child 0 is never compared. A match at child k returns k − 1, which is the ColumnSpace index
    /// of the gap ending at that child. The comparison uses exact float equality.
    /// </summary>
    internal int LineIndex(Element _x)
    {
        for (int k = 1; k < Count; k++)
        {
            if (this[k].GetLocation().Y == _x.GetLocation().Y)
                return k - 1;
        }
        return -1;
    }

    internal HorizontalAlignmentEnum HorizontalAlignmentEnum { get { return Alignment(); } }

    private HorizontalAlignmentEnum Alignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// look out row space
    /// </summary>
    /// <param name="_left"></param>
    /// <param name="_middle"></param>
    /// <param name="_right"></param>
    private bool RowSpaceByAlignment(
        out ArrayList _left, out ArrayList _middle, out ArrayList _right)
    {
        // The result is false as soon as any child contains a LineBreak. Otherwise left-edge
        // distances are collected for every child, and right-edge and centre distances for all but
        // the last child, unless there is only one child.
        Boolean rtn = true;
        _left = new ArrayList();
        _middle = new ArrayList();
        _right = new ArrayList();
        for (int i = 0; i < this.Count; i++)
        {
            for (int k = 0; k < this[i].Count; k++)
            {
                if (this[i][k] is LineBreak)
                {
                    rtn = false;
                    break;
                }
            }
        }
        if (!rtn)
            return rtn;
        rtn = false;
        for (int j = 0; j < this.Count; j++)
        {
            _left.Add(Math.Abs((double)this[j].GetBounds().Left - GetBounds().Left));
            if (j != this.Count - 1 || this.Count == 1)
            {
                _right.Add(Math.Abs((double)this[j].GetBounds().Right - GetBounds().Right));
                _middle.Add(Math.Abs((double)this[j].GetCenter().X - GetCenter().X));
                rtn = true;
            }
        }
        return rtn;
    }

    /// <summary>
    /// The baseline comes from the first child only, and an empty block reports 0.
    /// </summary>
    internal float GetBaseLine()
    {
        if (Count == 0)
        {
            return 0;
        }
        ElementList first = this[0];
        return first.GetBaseLine();
    }
}
