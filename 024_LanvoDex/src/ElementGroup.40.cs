/*
 * Collects layout items into rows. TryLayout sorts each incoming object by kind. Text runs and
 * embedded objects that overlap the group enough are merged into an existing MixedTextRun on the
 * same baseline; if none matches, they are added through the base class. Groups and other elements
 * are flattened into their children, and a plain TextRun is wrapped as a MixedTextRun before being
 * placed. The spacing helpers derive row heights from the vertical gaps between consecutive items,
 * falling back to the parent group and item heights when a group has too few items.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;


internal partial class ElementGroup : Element
{
    internal override void Render(ContentNode node)
    {
        base.Render(node);
        // The block spans this group's full bounds and is added after base rendering.
        NodeBuilder.AddBlock(node, this.Bounds(), NodeBuilder.LineBlock);
    }


    /// <summary>
    /// Returns false only when the item is none of the handled kinds; a null item fails every check
    /// and also yields false.
    /// </summary>
    internal override bool TryLayout(LayoutObject item)
    {
        bool result = true;

        // Overlap is tested both ways, so an item mostly inside the group and a group mostly
        // inside the item both qualify at the 0.75 threshold.
        if (item is MixedTextRun || item is EmbeddedObject)
        {
            // 比较文本行和其它命令块大小
            if (LayoutMath.OverlapRatio(item, this) >= ElementGroup.OverlapThreshold
                || LayoutMath.OverlapRatio(this, item) >= ElementGroup.OverlapThreshold)
            {
                bool merged = false;

                // 搜索每一个文本数据
                foreach (ILayoutItem _tmpItem in this)
                {
                    PointF _theBlockJudgeF = _tmpItem.GetContent().Location();
                    if (!LayoutMath.NearlyEqual(_theBlockJudgeF.Y, item.Location().Y))
                    {
                        continue;
                    }

                    RectangleF _theBlockJudgeRectangleF = _tmpItem.GetContent().Bounds();
                    if (!LayoutMath.NearlyEqual(_theBlockJudgeRectangleF.Y, item.Bounds().Y, 1.5))
                    {
                        continue;
                    }

                    if (!(_tmpItem.GetContent() is MixedTextRun))
                    {
                        continue;
                    }

                    ((Element)(MixedTextRun)_tmpItem.GetContent()).TryLayout(item);
                    merged = true;
                    break;
                }

                // No row on the same baseline was found, so the item becomes a new entry through
                // the base class.
                if (!merged)
                {
                    base.TryLayout(item);
                }
            }
            else
            {
                base.TryLayout(item);
            }
            return result;
        }

        ElementGroup _tmpGroup = item as ElementGroup;
        if (_tmpGroup != null)
        {
            // Each child's content is re-submitted, so nested groups are flattened recursively
            // into this group.
            foreach (ILayoutItem _tmpCommand in _tmpGroup)
            {
                this.TryLayout(_tmpCommand.GetContent());
            }
            return result;
        }

        TextRun _tmpRun = item as TextRun;
        if (_tmpRun != null)
        {
            // Once wrapped, the run is a MixedTextRun and takes the merge branch on the recursive
            // call.
            MixedTextRun _tmpMixedRun = new MixedTextRun(_tmpRun);
            this.TryLayout((LayoutObject)_tmpMixedRun);
            return result;
        }

        Element _tmpElement = item as Element;
        if (_tmpElement != null)
        {
            foreach (ILayoutItem _tmpCommand in _tmpElement)
            {
                this.TryLayout(_tmpCommand.GetContent());
            }
            return result;
        }

        result = false;
        return result;
    }


    internal override void RenderAll(ArrayList items)
    {
        IEnumerator _tmpEnum_1 = items.GetEnumerator();

        // Each entry is cast to LayoutObject, so an entry of any other type throws
        // InvalidCastException.
        while ((_tmpEnum_1 as IEnumerator).MoveNext())
        {
            LayoutObject _itemsValue = (LayoutObject)_tmpEnum_1.Current;
            this.TryLayout(_itemsValue);
        }
    }


    /// <summary>
    /// 行具有的高度
    /// </summary>
    internal float AverageSpacing()
    {
        double topValue = 0;
        // Needs more than two items. For example, Y values 10, 22 and 34 give gaps 12 and 12, an
        // average of 12, and 6 when ScaleFactor is 2.
        if (this.DataCount() > 2)
        {
            ArrayList arrayList = this.CollectGaps();
            topValue = SeriesMath.Average(arrayList);
            topValue /= this.ScaleFactor();
        }
        return (float)topValue;
    }


    internal ArrayList ComputeDifferences(int start, int end)
    {
        ArrayList arrayList;
        // For example, start 1 and end 4 give two differences, Y2−Y1 and Y3−Y2; when end ≤ start+1
        // the list is empty.
        if (start < 0 || end > this.DataCount())
        {
            throw new ArgumentException(PdfActionAnnotation.DecryptString("", 12) + this.ToString());
        }
        else
        {
            arrayList = new ArrayList();
            int length = end - start - 1;
            int tmpI = 0;

            while (tmpI < length)
            {
                PointF pointFLast1 = this.GetItem(tmpI + start + 1).Location();
                PointF pointFLast2 = this.GetItem(tmpI + start).Location();
                double _lineTopLocValue = pointFLast1.Y - pointFLast2.Y;
                arrayList.Add(_lineTopLocValue);
                tmpI++;
            }
        }
        return arrayList;
    }


    internal ArrayList CollectGaps()
    {
        ArrayList allLineTopLoc = new ArrayList();
        double RecordTopLinLocY = 0;
        // With fewer than two items the list is empty. Otherwise there are DataCount−1 gaps; for
        // example, Y values 0, 14 and 30 give 14 and 16. A gap is negative when an item sits above
        // the one before it.
        if (this.DataCount() > 1)
        {
            PointF pointFLast = this.GetItem(0).Location();
            RecordTopLinLocY = pointFLast.Y;
            for (int i = 1; i < this.DataCount(); i++)
            {
                PointF pointFLast1 = this.GetItem(i).Location();
                double currLineTopLocValue = pointFLast1.Y;
                double distanceValue = currLineTopLocValue - RecordTopLinLocY;
                allLineTopLoc.Add(distanceValue);
                RecordTopLinLocY = currLineTopLocValue;
            }
        }
        return allLineTopLoc;
    }


    internal int FindRowBreak(LayoutObject item)
    {
        int _curPosStart = 1;
        // The search starts at index 1 and uses exact float equality. The returned index is the
        // CollectGaps entry leading to the matching item, and -1 means no item after the first
        // matched.
        while (_curPosStart < this.DataCount())
        {
            PointF displayControlPointFs = this.GetItem(_curPosStart).Location();
            if (displayControlPointFs.Y != item.Location().Y)
            {
                _curPosStart++;
                continue;
            }
            return _curPosStart - 1;
        }
        return -1;
    }


    internal float MaxRowHeight()
    {
        double curCommandlist = 0;

        if (this.DataCount() > 1)
        {
            ArrayList arrayListItemsValue = this.CollectGaps();
            curCommandlist = SeriesMath.Average(arrayListItemsValue);
            // Rounds to the nearest half using Math.Round's default round-half-to-even; for
            // example, 12.3 becomes 24.6, then 25, then 12.5, which the final int cast truncates
            // to 12.
            curCommandlist *= 2;
            curCommandlist = Math.Round(curCommandlist);
            curCommandlist /= 2;
        }
        else if (this.Parent() != null)
        {
            ElementGroup parentLine = this.Parent() as ElementGroup;
            if (parentLine != null)
            {
                ArrayList parentGaps = parentLine.CollectGaps();
                // A single-item group takes the parent's gap leading to its own row, or else the
                // parent's own recursive MaxRowHeight.
                int rowIndex = parentLine.FindRowBreak(this);
                if (rowIndex > -1)
                {
                    curCommandlist = (double)parentGaps[rowIndex];
                }
                else
                {
                    curCommandlist = parentLine.MaxRowHeight();
                }

                // A small gap under 6 is replaced by this group's own height when that height
                // exceeds it by more than 1.
                if (curCommandlist < 6.0)
                {
                    RectangleF curLineSizeRectangleF = this.Bounds();
                    if (curLineSizeRectangleF.Height - curCommandlist > 1.0)
                    {
                        curCommandlist = this.Bounds().Height;
                    }
                }
            }
        }

        if (curCommandlist == 0)
        {
            // Still zero, so the height comes from the single item's children, each adding 0.5,
            // while embedded objects count as only 1; the last fallback is 12.
            if (this.DataCount() == 1)
            {
                for (int i = 0; i < this.GetItem(0).ItemCount(); i++)
                {
                    if (this.GetItem(0).GetItem(i) is EmbeddedObject)
                    {
                        curCommandlist = Math.Max(curCommandlist, 1.0);
                        continue;
                    }
                    curCommandlist = Math.Max(curCommandlist, (double)(this.GetItem(0).GetItem(i).Bounds().Height + 0.5));
                }
            }

            if (curCommandlist == 0)
            {
                curCommandlist = 12;
            }
        }

        // Negative results, such as those from an upward gap, are clamped to 0, and every result
        // is truncated to a whole number.
        if (curCommandlist < 0)
        {
            return 0;
        }
        return (int)curCommandlist;
    }


    internal HorizontalAlignmentEnum GetAlignment()
    {
        return this.DetectAlignment();
    }


    private HorizontalAlignmentEnum DetectAlignment()
    {
        // Always returns Left, so GetAlignment does not depend on the content.
        return HorizontalAlignmentEnum.Left;
    }


    /// <summary>
    /// The out lists are always created. If any line holds an EmbeddedObject, the method returns
    /// false with all lists empty; the break leaves only the inner loop.
    /// </summary>
    private bool MeasureLineOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
    {
        bool theMyMethodSuccessed = true;
        int lineIndex = 0;
        leftOffsets = new ArrayList();
        centerOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (lineIndex = 0; lineIndex < this.DataCount(); lineIndex++)
        {
            for (int commandsIndex = 0; commandsIndex < this.GetItem(lineIndex).ItemCount(); commandsIndex++)
            {
                if (this.GetItem(lineIndex).GetItem(commandsIndex) is EmbeddedObject)
                {
                    theMyMethodSuccessed = false;
                    break;
                }
            }
        }

        if (!theMyMethodSuccessed)
        {
            return theMyMethodSuccessed;
        }

        theMyMethodSuccessed = false;
        for (lineIndex = 0; lineIndex < this.DataCount(); lineIndex++)
        {
            leftOffsets.Add(Math.Abs((double)this.GetItem(lineIndex).Bounds().Left - this.Bounds().Left));
            // Every line gets a left offset, but the last line is skipped for right and center
            // offsets unless it is the only line; with no lines the method returns false.
            if (lineIndex != this.DataCount() - 1 || this.DataCount() == 1)
            {
                rightOffsets.Add(Math.Abs((double)this.GetItem(lineIndex).Bounds().Right - this.Bounds().Right));
                centerOffsets.Add(Math.Abs((double)this.GetItem(lineIndex).Midpoint().X - this.Midpoint().X));
                theMyMethodSuccessed = true;
            }
        }
        return theMyMethodSuccessed;
    }


    static ElementGroup()
    {
        // OverlapThreshold is the minimum overlap ratio, in either direction, for TryLayout to
        // attempt a same-row merge.
        OverlapThreshold = 0.75F;
        PositionTolerance = 1.5F;
    }
}
