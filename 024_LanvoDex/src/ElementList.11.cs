/*
 * Groups page elements into a vertical list of lines, and derives line spacing, row height and
 * edge offsets from the vertical positions and bounds of its children. Add is the entry point: it
 * sorts each incoming element by kind, folds it into an existing group on the same line, or
 * unpacks containers into their children. The gap helpers, which read consecutive child Y
 * positions, feed AverageGap and RowHeight. RowHeight may also ask a parent ElementList for its
 * gaps when this list has too few children to measure its own.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementList : ElementContainer
{
    internal static float levelOfXSifferenceToConsiderAsTheSame;

    internal static float yTolerance;

    /// <summary>
    /// The static constructor sets both thresholds once, before any instance is used; the overlap
    /// ratio in Add is compared against 0.75.
    /// </summary>
    static ElementList()
    {
        levelOfXSifferenceToConsiderAsTheSame = 0.75f;
        yTolerance = 1.5f;
    }

    public ElementList()
    {
    }

    /// <summary>
    /// Children are visited before this list's own bounds are drawn with LayoutHelper.BoundsStyle.
    /// </summary>
    internal override void Accept(IVisitor visitor)
    {
        base.VisitChildren(visitor);
        LayoutHelper.VisitBounds(visitor, GetBounds(), LayoutHelper.BoundsStyle);
    }

    /// <summary>
    /// Returns false only for an element that is not a ScriptGroup, Cell, ElementList, Page2 or
    /// other ElementContainer. Containers report true whatever their children's results were.
    /// </summary>
    internal override bool Add(Element element)
    {
        bool flag = true;
        if ((element is ScriptGroup) || (element is Cell))
        {
            // The overlap is tested both ways, so a small element inside a wide list, or the
            // reverse, still reaches the merge search.
            if ((Geometry.OverlapRatio(element, this) >= levelOfXSifferenceToConsiderAsTheSame)
                || (Geometry.OverlapRatio(this, element) >= levelOfXSifferenceToConsiderAsTheSame))
            {
                bool merged = false;
                foreach (IElement item in this)
                {
                    PointF location = item.GetElement().GetLocation();
                    // A child is a merge target only if both its location Y and its bounds Y are
                    // close to the new element's. Only a ScriptGroup can absorb the element, and
                    // the first matching group wins.
                    if (!Geometry.AreClose(location.Y, element.GetLocation().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = item.GetElement().GetBounds();
                    if (!Geometry.AreClose(bounds.Y, element.GetBounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (item.GetElement() is ScriptGroup)
                    {
                        ((ScriptGroup)item.GetElement()).Add(element);
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    base.Add(element);
                }
            }
            else
            {
                base.Add(element);
            }
        }
        else
        {
            // Nested lists and containers are flattened by re-adding each child, so every child
            // goes through the same sorting again.
            ElementList list = element as ElementList;
            if (list != null)
            {
                foreach (IElement item in list)
                {
                    Add(item.GetElement());
                }
            }
            else
            {
                Page2 page = element as Page2;
                if (page != null)
                {
                    // A page is wrapped in a ScriptGroup and re-added, so it then takes the
                    // ScriptGroup path.
                    ScriptGroup group = new ScriptGroup(page);
                    Add(group);
                }
                else
                {
                    ElementContainer container = element as ElementContainer;
                    if (container != null)
                    {
                        foreach (IElement item in container)
                        {
                            Add(item.GetElement());
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
        }
        return flag;
    }

    internal override void Add(ArrayList A_0)
    {
        foreach (Element item in A_0)
        {
            Add(item);
        }
    }

    internal float AverageGap
    {
        get
        {
            double num;
            // With three or fewer children the average gap is reported as 0. Otherwise the mean
            // gap is scaled by GetReferenceSize.
            if (Count > 2)
            {
                num = ListMath.Average(GetGapSizes());
                num /= GetReferenceSize();
            }
            else
            {
                num = 0d;
            }
            return (float)num;
        }
    }

    /// <summary>
    /// Returns the Y steps between consecutive children from index from up to index to-1. For
    /// example, from=1 and to=4 gives two values: child2.Y-child1.Y and child3.Y-child2.Y. If to is
    /// at most from+1 the list is empty. A negative from, or a to above Count, throws.
    /// </summary>
    internal ArrayList GetDistancesOfCompositesOfFirstToDiscribeLineSpacing(int from, int to)
    {
        ArrayList ret = null;
        if (from >= 0)
        {
            if (to <= Count)
            {
                ret = new ArrayList();
                int length = to - from - 1;
                for (int i = 0; i < length; i++)
                {
                    double dif = GetAt(i + from + 1).GetLocation().Y - GetAt(i + from).GetLocation().Y;
                    ret.Add(dif);
                }
                return ret;
            }
        }
        throw new ArgumentException("from " + from + ", to" + to + ", this " + ToString());
    }

    /// <summary>
    /// Produces Count-1 differences in Y between neighbouring children. Y values 10, 24, 38 give
    /// [14, 14]. Fewer than two children give an empty list.
    /// </summary>
    internal ArrayList GetGapSizes()
    {
        ArrayList ret = new ArrayList();
        if (Count > 1)
        {
            double pre = GetAt(0).GetLocation().Y;
            for (int i = 1; i < Count; i++)
            {
                double current = GetAt(i).GetLocation().Y;
                double dif = current - pre;
                ret.Add(dif);
                pre = current;
            }
        }
        return ret;
    }

    /// <summary>
    /// Finds the first child after index 0 whose Y exactly equals the element's Y and returns i-1,
    /// the gap ending at that child. The first child can never match, so it returns -1.
    /// </summary>
    internal int GetGapIndex(Element element)
    {
        for (int i = 1; i < Count; i++)
        {
            double y = GetAt(i).GetLocation().Y;
            if (y == element.GetLocation().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float RowHeight
    {
        get
        {
            double height = 0d;
            if (Count > 1)
            {
                ArrayList gaps = GetGapSizes();
                height = ListMath.Average(gaps);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                // A list with at most one child takes its row height from the parent's gap that
                // ends at this list. If no such gap is found it falls back to the parent's
                // RowHeight. A gap under 6 is replaced by this list's own bounds height when that
                // height is more than 1 larger.
                ElementList parent = Parent as ElementList;
                if (parent != null)
                {
                    ArrayList gaps = parent.GetGapSizes();
                    int index = parent.GetGapIndex(this);
                    if (index <= -1)
                    {
                        height = parent.RowHeight;
                    }
                    else
                    {
                        height = (double)gaps[index];
                    }
                    if ((height < 6d) && (GetBounds().Height - height > 1d))
                    {
                        height = GetBounds().Height;
                    }
                }
            }
            if (height == 0d)
            {
                // If no height is found yet and there is exactly one child, the tallest item of
                // that child is used plus 0.5. A Cell item counts only as 1. The last resort is
                // 12.
                if (Count == 1)
                {
                    for (int i = 0; i < GetAt(0).ItemCount; i++)
                    {
                        Cell cell = GetAt(0).GetItem(i) as Cell;
                        if (cell != null)
                        {
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, GetAt(0).GetItem(i).GetBounds().Height + 0.5);
                        }
                    }
                }
                if (height == 0d)
                {
                    height = 12d;
                }
            }
            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum HorizontalAlignment
    {
        get
        {
            return DetectHorizontalAlignment();
        }
    }

    /// <summary>
    /// The detection currently always answers Left.
    /// </summary>
    private HorizontalAlignmentEnum DetectHorizontalAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns false, with empty lists, as soon as any child holds a Cell. Otherwise lefts gets one
    /// offset per child from this list's left edge. Rights and start-point distances skip the last
    /// child unless it is the only one. The result is true exactly when there is at least one
    /// child.
    /// </summary>
    private bool DetectLeftsAndRights(out ArrayList lefts, out ArrayList npDistance, out ArrayList rights)
    {
        bool same = true;
        lefts = new ArrayList();
        npDistance = new ArrayList();
        rights = new ArrayList();
        for (int j = 0; j < Count; j++)
        {
            for (int i = 0; i < GetAt(j).ItemCount; i++)
            {
                if (GetAt(j).GetItem(i) is Cell)
                {
                    same = false;
                    break;
                }
            }
        }
        if (same)
        {
            same = false;
            for (int j = 0; j < Count; j++)
            {
                double left = GetAt(j).GetBounds().Left;
                lefts.Add(Math.Abs(left - GetBounds().Left));
                if ((j != Count - 1) || (Count == 1))
                {
                    double right = GetAt(j).GetBounds().Right;
                    rights.Add(Math.Abs(right - GetBounds().Right));
                    double x = GetAt(j).GetStartPoint().X;
                    npDistance.Add(Math.Abs(x - GetStartPoint().X));
                    same = true;
                }
            }
        }
        return same;
    }
}
