using System;
using System.Collections;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Represents a row of layout elements.
/// </summary>
internal class LayoutRow : ContainerBase
{
    /// <summary>
    /// Initializes an instance of the <see cref = "LayoutRow"/> class.
    /// </summary>
    public LayoutRow()
        : base()
    {
    }

    private const float MIN_DISTANCE = 0.75f;
    private const float MAX_HORIZONTAL_DISTANCE = 1.5f;

    /// <summary>
    /// Writes the row and the rectangle that covers it.
    /// </summary>
    /// <param name="writer"></param>
    internal override void Write(IFlowWriter writer)
    {
        base.Write(writer);
        FontWriter.WriteRect(writer, this.Bounds(), FontWriter.RowStyle);
    }

    /// <summary>
    /// Adds a node to the row, merging it into a block on the same line where possible.
    /// </summary>
    /// <param name="node"></param>
    /// <returns>false if the node could not be added.</returns>
    internal override bool Add(ILayoutNode node)
    {
        bool added = true;

        if (node is FlowBlock || node is FieldElement)
        {
            if (GeometryUtil2.OverlapRatio(node, this) >= MIN_DISTANCE
                || GeometryUtil2.OverlapRatio(this, node) >= MIN_DISTANCE)
            {
                bool merged = false;
                foreach (IElement element in this)
                {
                    if (GeometryUtil2.AreClose(element.Node().Location().Y, node.Location().Y)
                        && GeometryUtil2.AreClose(element.Node().Bounds().Y, node.Bounds().Y, 1.5)
                        && element.Node() is FlowBlock)
                    {
                        ((FlowBlock)element.Node()).Add(node);
                        merged = true;
                        break;
                    }
                }

                if (!merged)
                {
                    base.Add(node);
                }
            }
            else
            {
                base.Add(node);
            }

            return added;
        }

        LayoutRow row = node as LayoutRow;
        if (row != null)
        {
            foreach (IElement element in row)
            {
                this.Add(element.Node());
            }

            return added;
        }

        PageSource source = node as PageSource;
        if (source != null)
        {
            FlowBlock block = new FlowBlock(source);
            this.Add((ILayoutNode)block);
            return added;
        }

        ContainerBase container = node as ContainerBase;
        if (container == null)
        {
            added = false;
            return added;
        }

        foreach (IElement element in container)
        {
            this.Add(element.Node());
        }

        return added;
    }

    /// <summary>
    /// Adds all the nodes in the list.
    /// </summary>
    /// <param name="nodes"></param>
    internal override void AddRange(ArrayList nodes)
    {
        foreach (ILayoutNode node in nodes)
        {
            this.Add(node);
        }
    }

    /// <summary>
    /// Gets the average vertical distance between the lines.
    /// </summary>
    internal float AverageGap
    {
        get
        {
            double dblGap;
            if (this.ItemCount() > 2)
            {
                dblGap = MathHelper.Sum(this.ComputeDeltas());
                dblGap /= this.GapCount();
            }
            else
            {
                dblGap = 0d;
            }

            return (float)dblGap;
        }
    }

    /// <summary>
    /// Gets the height of the row.
    /// </summary>
    internal float ContentHeight
    {
        get
        {
            double dblHeight = 0d;

            if (this.ItemCount() > 1)
            {
                ArrayList arrGaps = this.ComputeDeltas();
                dblHeight = MathHelper.Sum(arrGaps);
                dblHeight *= 2d;
                dblHeight = Math.Round(dblHeight);
                dblHeight /= 2d;
            }
            else if (this.GetParent() != null)
            {
                LayoutRow parentRow = this.GetParent() as LayoutRow;
                if (parentRow != null)
                {
                    ArrayList parentGaps = parentRow.ComputeDeltas();
                    int index = parentRow.FindMatchingRow((ILayoutNode)this);
                    if (index > -1)
                    {
                        dblHeight = (double)parentGaps[index];
                    }
                    else
                    {
                        dblHeight = parentRow.ContentHeight;
                    }

                    if (dblHeight < 6d && this.Bounds().Height - dblHeight > 1d)
                    {
                        dblHeight = this.Bounds().Height;
                    }
                }
            }

            if (dblHeight == 0d)
            {
                if (this.ItemCount() == 1)
                {
                    for (int i = 0; i < this.GetItem(0).ChildCount(); i++)
                    {
                        FieldElement field = this.GetItem(0).GetItem(i) as FieldElement;
                        if (field == null)
                        {
                            dblHeight = Math.Max(dblHeight, this.GetItem(0).GetItem(i).Bounds().Height + 0.5);
                        }
                        else
                        {
                            dblHeight = Math.Max(dblHeight, 1d);
                        }
                    }
                }

                if (dblHeight == 0d)
                {
                    dblHeight = 12d;
                }
            }

            if (dblHeight < 0d)
            {
                return 0;
            }

            return (int)dblHeight;
        }
    }

    /// <summary>
    /// Calculate the vertical distance of each line to the previous line.
    /// </summary>
    /// <param name="startLine"></param>
    /// <param name="endLine"></param>
    /// <returns></returns>
    internal ArrayList GetVerticalDistance(int startLine, int endLine)
    {
        if (startLine < 0 || endLine > this.ItemCount())
        {
            throw new System.ArgumentException("TextBlock:" + this.ToString());
        }

        ArrayList arrGaps = new ArrayList();
        for (int i = startLine; i < endLine - 1; i++)
        {
            double dblGap = this.GetItem(i + 1).Location().Y - this.GetItem(i).Location().Y;
            arrGaps.Add(dblGap);
        }

        return arrGaps;
    }

    /// <summary>
    /// Calculate the vertical distance of each line to the previous line.
    /// </summary>
    /// <returns></returns>
    internal ArrayList ComputeDeltas()
    {
        if (this.ItemCount() <= 1)
        {
            return new ArrayList();
        }

        ArrayList arrGaps = new ArrayList();

        double dblPrevoiusY = this.GetItem(0).Location().Y;
        for (int i = 1; i < this.ItemCount(); i++)
        {
            double dblCurrentY = this.GetItem(i).Location().Y;
            double dblGap = dblCurrentY - dblPrevoiusY;

            arrGaps.Add(dblGap);

            dblPrevoiusY = dblCurrentY;
        }

        return arrGaps;
    }

    /// <summary>
    /// Finds the first line after the first one that has the same y as the given line,
    /// and returns the index of the line before it, or -1 if there is none.
    /// </summary>
    /// <param name="layoutLine"></param>
    /// <returns></returns>
    internal int FindMatchingRow(ILayoutNode layoutLine)
    {
        int i = 1;
        while (i < this.ItemCount())
        {
            if (this.GetItem(i).Location().Y == layoutLine.Location().Y)
            {
                return i - 1;
            }
            i++;
        }

        return -1;
    }

    /// <summary>
    /// Gets the paragraph alignment
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
		get
		{
			return this.GetAlignment();
		}
    }

    /// <summary>
    /// Collects the distances of the left, middle and right positions of the lines
    /// to those of the whole row.
    /// </summary>
    private bool GetAlignment(out ArrayList leftGaps, out ArrayList midGaps, out ArrayList rightGaps)
    {
        bool isAlign = true;

        leftGaps = new ArrayList();
        midGaps = new ArrayList();
        rightGaps = new ArrayList();

        // A row that holds a field has no alignment.
        for (int i = 0; i < this.ItemCount(); i++)
        {
            for (int k = 0; k < this.GetItem(i).ChildCount(); k++)
            {
                if (this.GetItem(i).GetItem(k) is FieldElement)
                {
                    isAlign = false;
                    break;
                }
            }
        }

        if (!isAlign)
        {
            return isAlign;
        }

        isAlign = false;
        for (int i = 0; i < this.ItemCount(); i++)
        {
            leftGaps.Add(Math.Abs((double)this.GetItem(i).Bounds().Left - this.Bounds().Left));

            // The last line only counts for the right and middle positions when it is the only line.
            if (i != this.ItemCount() - 1 || this.ItemCount() == 1)
            {
                rightGaps.Add(Math.Abs((double)this.GetItem(i).Bounds().Right - this.Bounds().Right));

                midGaps.Add(Math.Abs((double)this.GetItem(i).Center().X - this.Center().X));

                isAlign = true;
            }
        }

        return isAlign;
    }

    private HorizontalAlignmentEnum GetAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

}
