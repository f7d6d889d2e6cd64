/*
 * Holds layout elements in rows and gives them one flat index across all rows. Every ArrayType
 * added through AddElement gets the Y of the first such element, which is kept in NormalStart.
 * NormalStart starts at the NoStart sentinel that the static constructor sets. Several properties
 * walk the members to compute averaged, summed or tallest-label heights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

internal partial class ShapeGroup : ElementGroup
{
    internal ShapeGroup()
    {
        // The NoStart sentinel lets the first ArrayType added set the shared Y.
        NormalStart = NoStart;
    }
    internal ShapeGroup(System.Collections.ArrayList elements)
    {
        NormalStart = NoStart;
        // These go straight into Rows and bypass AddElement, so their anchors are not aligned and
        // NormalStart stays at NoStart.
        Rows.AddRange(elements);
    }
    internal ShapeGroup(LayoutElement element)
    {
        NormalStart = NoStart;
        ShapeGroup group = element as ShapeGroup;
        if (group != null)
        {
            // A group passed in is flattened, and each member is re-added through AddElement so
            // alignment applies.
            for (int index = 0; index < group.TotalCount2; index++)
            {
                AddElement(group[index]);
            }
        }
        else
        {
            AddElement(element);
        }
    }
    internal ElementCursor CreateSegment(int column)
    {
        return new ElementCursor(0, column, Rows);
    }
    /// <summary>
    /// Alignment happens before the base add, so a shape is moved even if base.AddElement returns
    /// false.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        ArrayType shape = element as ArrayType;
        if (shape != null)
        {
            AlignStart(shape);
        }
        return base.AddElement(element);
    }
    /// <summary>
    /// For example, a first anchor at (5,20) fixes NormalStart at 20, and a later (8,35) becomes
    /// (8,20) with its X kept.
    /// </summary>
    private void AlignStart(ArrayType shape)
    {
        if (NormalStart == NoStart)
        {
            NormalStart = shape.Anchor.Y;
        }
        else if (shape.Anchor.Y != NormalStart)
        {
            shape.Anchor = new PointF(shape.Anchor.X, NormalStart);
        }
    }
    internal void Offset(System.Drawing.PointF offset)
    {
        for (int index = 0; index < TotalCount2; index++)
        {
            // Each anchor moves by the same offset, so (2,3) plus (10,-1) gives (12,2).
            this[index].Anchor = new System.Drawing.PointF(this[index].Anchor.X + offset.X, this[index].Anchor.Y + offset.Y);
        }
    }
    /// <summary>
    /// Averages n element heights together with the n-1 gaps between neighbours, hence dividing by
    /// 2n-1. Heights 10 and 14 with a gap of 6 give (14+6+10)/3 = 10, and an empty group gives 0.
    /// </summary>
    internal override float AverageHeight
    {
        get
        {
            float total = 0f;
            if (TotalCount2 > 0)
            {
                // The last element's height is added here because the loop below stops one element
                // short.
                total = this[TotalCount2 - 1].AverageHeight;
            }
            for (int index = 0; index < TotalCount2 - 1; index++)
            {
                total = total + (float)GeometryUtil.Distance(this[index], this[index + 1]);
                total = total + this[index].AverageHeight;
            }
            if (TotalCount2 > 0)
            {
                return total / (float)((2 * TotalCount2) - 1);
            }
            return 0f;
        }
    }
    /// <summary>
    /// Hides the base member with the same value, so this property is reachable with internal
    /// access.
    /// </summary>
    internal new System.Drawing.RectangleF Extent
    {
        get { return base.Extent; }
    }
    /// <summary>
    /// Maps a flat index to a row by subtracting each row's length in turn. With rows of 3 and 2,
    /// index 4 becomes 1 in row 1. A negative index, one past the end, or a Depth of zero throws
    /// InvalidOperationException.
    /// </summary>
    internal LayoutElement this[int index]
    {
        get
        {
            // At Depth 1 only row 0 is consulted.
            if (Depth == 1)
            {
                if (index < 0 || index >= Rows.GetRow(0).Count)
                {
                    throw new System.InvalidOperationException(PdfNamedAction.DecryptString("", 17));
                }
                return (LayoutElement)Rows.GetRow(0)[index];
            }
            if (Depth > 1)
            {
                int row = 0;
                while (row < Rows.RowCount())
                {
                    if (index < 0)
                    {
                        throw new System.InvalidOperationException(PdfNamedAction.DecryptString("", 17));
                    }
                    if (index < Rows.GetRow(row).Count)
                    {
                        return (LayoutElement)Rows.GetRow(row)[index];
                    }
                    index -= Rows.GetRow(row).Count;
                    row++;
                }
            }
            throw new System.InvalidOperationException(PdfNamedAction.DecryptString("", 17));
        }
    }
    /// <summary>
    /// This sums the members' MaxHeight values rather than taking their maximum.
    /// </summary>
    internal override float MaxHeight
    {
        get
        {
            float total = 0f;
            foreach (ElementCursor cursor in this)
            {
                total += cursor.Current.MaxHeight;
            }
            return total;
        }
    }
    internal int Depth
    {
        get { return Count; }
    }
    /// <summary>
    /// Counts elements across all rows, and zero rows give 0.
    /// </summary>
    internal int TotalCount2
    {
        get
        {
            if (Rows.RowCount() == 1)
            {
                return Rows.GetRow(0).Count;
            }
            if (Rows.RowCount() > 1)
            {
                int total = 0;
                int row = 0;
                while (row < Rows.RowCount())
                {
                    total += Rows.GetRow(row).Count;
                    row++;
                }
                return total;
            }
            return 0;
        }
    }
    /// <summary>
    /// Returns the tallest measured label among ArrayType members. It also looks at ArrayType items
    /// inside each ParagraphElement's lines and AllChildren. Other element kinds add nothing, so a
    /// group with no labels gives 0.
    /// </summary>
    internal float ComputeHeight
    {
        get
        {
            float height = 0f;
            ParagraphElement paragraph = null;
            ArrayType shape = null;
            foreach (ElementCursor cursor in this)
            {
                if ((shape = cursor.Current as ArrayType) != null)
                {
                    height = Math.Max(height, shape.GetFont().MeasureString(shape.Label).Height);
                }
                else if ((paragraph = cursor.Current as ParagraphElement) != null)
                {
                    foreach (ElementCursor line in paragraph)
                    {
                        height = MaxLabelHeight(height, line);
                    }
                    ElementCollection children = paragraph.AllChildren;
                    foreach (ElementCursor child in children)
                    {
                        height = MaxLabelHeight(height, child);
                    }
                }
            }
            return height;
        }
    }
    /// <summary>
    /// For non-ArrayType cursors the running height comes back unchanged.
    /// </summary>
    private static float MaxLabelHeight(float height, ElementCursor cursor)
    {
        ArrayType shape = cursor.Current as ArrayType;
        if (shape != null)
        {
            height = Math.Max(height, shape.GetFont().MeasureString(shape.Label).Height);
        }
        return height;
    }
    internal override System.Drawing.PointF Anchor
    {
        // Reading this on an empty group throws through the indexer. Setting it stores into the
        // base and does not move members the way Offset does.
        get { return this[0].Anchor; }
        set { base.Anchor = value; }
    }
    static ShapeGroup()
    {
        // -1 marks that no ArrayType has yet fixed the shared Y.
        NoStart = -1f;
    }
}
