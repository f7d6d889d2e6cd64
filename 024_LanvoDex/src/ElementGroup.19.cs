/*
 * Collects layout elements as wrapped children and derives vertical spacing from their positions.
 * Add normalizes every input: text merges into an existing TextLine at a matching position, groups
 * and lists are flattened child by child, and containers are first wrapped in a new TextLine.
 * GetYDeltas turns the children's location Y values into consecutive gaps, which AverageGap,
 * RowHeight and GetRowIndex build on.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementList3
{
    /// <summary>
    /// Minimum FloatCompare.psv result, checked in either direction, before Add tries to merge text
    /// into an existing TextLine; set to 0.75 in the static constructor.
    /// </summary>
    internal static float OverlapRatio;
    internal static float LineTolerance;

    static ElementGroup()
    {
        OverlapRatio = 0.75f;
        LineTolerance = 1.5f;
    }

    public ElementGroup()
    {
    }

    /// <summary>
    /// After the base handling, passes the element, this group's RectangleF from
    /// __n7902699be42c8a8e46fbbb45() and DrawingHelper.abgi to DrawingHelper.abgl.
    /// </summary>
    internal override void edg(SizedElement A_0)
    {
        base.edg(A_0);
        DrawingHelper.abgl(A_0, __n7902699be42c8a8e46fbbb45(), DrawingHelper.abgi);
    }
    internal override bool Add(LayoutElement A_0)
    {
        bool flag;
        flag = true;
        if (A_0 is TextLine || A_0 is TextElement)
        {
            bool added = false;
            // Merging is attempted only when the overlap measure reaches OverlapRatio from one
            // side or the other; otherwise the element goes straight to base.Add.
            if (FloatCompare.psv(A_0, this) >= OverlapRatio || FloatCompare.psv(this, A_0) >= OverlapRatio)
            {
                foreach (ElementWrapper knx in this)
                {
                    PointF location = knx.zog().__nd4735e3a265e16eee03f5971();
                    // A candidate must match on location Y through FloatCompare.psn and on bounds
                    // Y within a tolerance of 1.5. Only a TextLine child can absorb the element,
                    // and the first match ends the scan.
                    if (!FloatCompare.psn(location.Y, A_0.__nd4735e3a265e16eee03f5971().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = knx.zog().__n7902699be42c8a8e46fbbb45();
                    if (!FloatCompare.psn(bounds.Y, A_0.__n7902699be42c8a8e46fbbb45().Y, 1.5))
                    {
                        continue;
                    }
                    if (knx.zog() is TextLine)
                    {
                        ((TextLine)knx.zog()).Add(A_0);
                        added = true;
                        break;
                    }
                }
            }
            // No TextLine absorbed the element, so it becomes a separate child of this group.
            if (!added)
            {
                base.Add(A_0);
            }
            return flag;
        }
        ElementGroup h;
        // A nested group is flattened: each of its children re-enters Add, so its text can merge
        // into lines already here. The type tests run in order, and the first match wins.
        if ((h = A_0 as ElementGroup) != null)
        {
            foreach (ElementWrapper spr in h)
            {
                Add(spr.zog());
            }
            return flag;
        }
        TextLine g;
        ContainerElement kmm;
        // A container is wrapped in a new TextLine and re-enters Add, which then takes the text
        // branch.
        if ((kmm = A_0 as ContainerElement) != null)
        {
            g = new TextLine(kmm);
            Add(g);
            return flag;
        }
        ElementList3 i;
        if ((i = A_0 as ElementList3) != null)
        {
            foreach (ElementWrapper spr in i)
            {
                Add(spr.zog());
            }
            return flag;
        }
        // Any other element type is rejected and nothing is added.
        return false;
    }
    /// <summary>
    /// Each item goes through Add, so merging and flattening apply, and rejected items are skipped
    /// silently.
    /// </summary>
    internal override void AddRange(ArrayList A_0)
    {
        foreach (LayoutElement A_ in A_0)
            Add(A_);
    }
    internal float AverageGap
    {
        get
        {
            double num = 0;
            // Groups with two or fewer children report 0.
            if (this.edx() > 2)
            {
                num = ListMath.naz(GetYDeltas());
                num = num / __n535fa30d7e25dd8a49f15367();
            }
            return (float)num;
        }
    }
    /// <summary>
    /// Yields one gap per adjacent pair of children; for example, Y values 10, 22 and 35 give 12
    /// and 13. With fewer than two children the list is empty.
    /// </summary>
    internal ArrayList GetYDeltas()
    {
        double item = 0;
        ArrayList list = new ArrayList();

        if (edx() > 1)
        {
            item = edg(0).__nd4735e3a265e16eee03f5971().Y;

            for (int i = 1; i < edx(); i++)
            {
                double d = edg(i).__nd4735e3a265e16eee03f5971().Y;
                double width = d - item;
                list.Add(width);
                item = d;
            }
        }

        return list;
    }
    internal ArrayList GetYDeltas(int A_0, int A_1)
    {
        // Covers children A_0 through A_1 − 1 and yields A_1 − A_0 − 1 gaps; for example, (1, 4)
        // gives the gaps 1→2 and 2→3. It throws if A_0 is negative or A_1 exceeds the count.
        if (A_0 >= 0 && A_1 <= edx())
        {
            ArrayList b = new ArrayList();
            int a = A_1 - A_0 - 1;
            for (int i = 0; i < a; i++)
            {
                double curHeight = this.edg(i + A_0 + 1).__nd4735e3a265e16eee03f5971().Y - this.edg(i + A_0).__nd4735e3a265e16eee03f5971().Y;
                b.Add(curHeight);
            }
            return b;
        }
        throw new System.ArgumentException("无法对越界索引进行操作。\r\n" + this.ToString());
    }
    internal int GetRowIndex(LayoutElement A_0)
    {
        // Starts at 1 and compares Y exactly, returning b − 1 so the index selects the GetYDeltas
        // gap that ends at the matching child. The first child never matches, and the method
        // returns −1 when nothing does.
        int b = 1;
        while (b < edx())
        {
            PointF a = edg(b).__nd4735e3a265e16eee03f5971();
            if (a.Y != A_0.__nd4735e3a265e16eee03f5971().Y)
            {
                b++;
            }
            else
            {
                return b - 1;
            }
        }

        return -1;
    }
    internal float RowHeight
    {
        get
        {
            double c = 0.0;

            if (edx() > 1)
            {
                ArrayList head = GetYDeltas();
                // Rounds to the nearest half with .NET's default to-even rule: 13.3 becomes 26.6,
                // then 27, then 13.5, and the final int cast truncates that to 13.
                double num5 = ListMath.naz(head) * 2;
                num5 = Math.Round(num5);
                num5 /= 2;
                c = num5;
            }
            else if (ecu() != null)
            {
                ElementGroup rowHelper = ecu() as ElementGroup;
                if (rowHelper != null)
                {
                    ArrayList list1 = rowHelper.GetYDeltas();
                    // A group with one child or none borrows its gap from the ElementGroup
                    // returned by ecu(); if this group's Y is not found there, that group's own
                    // RowHeight is used.
                    int index = rowHelper.GetRowIndex(this);
                    if (index > -1)
                    {
                        c = (double)list1[index];
                    }
                    else
                    {
                        c = rowHelper.RowHeight;
                    }

                    // A gap under 6 gives way to this group's own bounds height when that height
                    // is more than 1 larger.
                    if (c < 6)
                    {
                        RectangleF selement = __n7902699be42c8a8e46fbbb45();
                        if (selement.Height - c > 1)
                        {
                            c = selement.Height;
                        }
                    }
                }
            }

            if (c == 0)
            {
                // With exactly one child, non-text parts of that child contribute height + 0.5 and
                // text parts contribute 1, and the largest value is kept.
                if (edx() == 1)
                {
                    for (int i = 0; i < this.edg(0).eef(); i++)
                    {
                        TextElement text = this.edg(0).__n5feceb66ffc86f38d952786c(i) as TextElement;
                        if (text == null)
                        {
                            double d = this.edg(0).__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Height + 0.5;
                            c = Math.Max(c, d);
                        }
                        else
                        {
                            c = Math.Max(c, 1);
                        }
                    }
                }

                if (c == 0)
                {
                    // Nothing produced a height, so the row falls back to 12.
                    c = 12;
                }
            }

            if (c < 0)
            {
                return 0;
            }
            return (int)c;
        }
    }
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            return AlignmentByDecimalTab();
        }
    }
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum AlignmentByDecimalTab()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns false if any child holds a TextElement part, and also when there are no children.
    /// Otherwise A_0 gets each child's left offset from the group. A_2 and A_1 get right-edge and
    /// ect().X offsets for every child except the last, unless it is the only one: three children
    /// give 3, 2 and 2 entries.
    /// </summary>
    private bool GetEdgeOffsets(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        bool Update = true;

        for (int i = 0; i < this.edx(); i++)
        {
            for (int j = 0; j < this.edg(i).eef(); j++)
            {
                if (this.edg(i).__n5feceb66ffc86f38d952786c(j) is TextElement)
                {
                    Update = false;
                    break;
                }
            }
        }

        if (!Update)
        {
            return false;
        }

        Update = false;
        for (int i = 0; i < this.edx(); i++)
        {
            double left = this.edg(i).__n7902699be42c8a8e46fbbb45().Left;
            A_0.Add(Math.Abs(left - this.__n7902699be42c8a8e46fbbb45().Left));

            if (i != this.edx() - 1 || this.edx() == 1)
            {
                double right = this.edg(i).__n7902699be42c8a8e46fbbb45().Right;
                A_2.Add(Math.Abs(right - this.__n7902699be42c8a8e46fbbb45().Right));
                double x = this.edg(i).ect().X;
                A_1.Add(Math.Abs(x - this.ect().X));
                Update = true;
            }
        }

        return Update;
    }
}
