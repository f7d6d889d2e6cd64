/*
 * Holds layout elements in rows and exposes them through one flat index that runs across all rows.
 * Text runs that are added are snapped to a shared baseline Y, which the first added run sets.
 * Each query walks the rows through ItemAt or TotalCount: the origin is the first item's origin,
 * TotalLength is the sum of the items' lengths, and AverageGap averages gaps and neighbour
 * distances. OffsetAll shifts every item's origin at once.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class LayoutLineGroup : ElementContainer
{
    /// <summary>
    /// Builds a new LayoutItem over Rows for the given index on each access; use ItemAt to get the
    /// element itself.
    /// </summary>
    internal LayoutItem this[
        int A_0
    ]
    {
        get
        {
            LayoutItem a;

            a = new LayoutItem(
                0,
                A_0,
                Rows
            );

            return a;
        }
    }
    internal LayoutLineGroup()
    {
        baselineY = UnsetBaseline;
    }
    /// <summary>
    /// The whole list becomes a single row.
    /// </summary>
    internal LayoutLineGroup(ArrayList A_0)
    {
        baselineY = UnsetBaseline;
        Rows.AddRow(A_0);
    }
    /// <summary>
    /// A group passed in is flattened item by item through AddItem, so its text runs are realigned
    /// to this group's baseline; any other element is added as one item.
    /// </summary>
    internal LayoutLineGroup(LayoutElement A_0)
    {
        LayoutLineGroup a;

        baselineY = UnsetBaseline;

        a = A_0 as LayoutLineGroup;

        if(a != null)
        {
            int b;

            for(b = 0; b < a.TotalCount(); b++)
            {
                AddItem(a.ItemAt(b));
            }

            return;
        }

        AddItem(A_0);
    }
    internal override bool AddItem(LayoutElement A_0)
    {
        LayoutTextRun a;

        // Only text runs are baseline-aligned; other elements are added at their own positions.
        a = A_0 as LayoutTextRun;

        if(a != null)
        {
            AlignToBaseline(a);
        }

        return base.AddItem(A_0);
    }
    /// <summary>
    /// The first text run fixes baselineY; later runs keep their X but take that Y. For example, a
    /// first run at y=12 and a later run at (5,14) ends up at (5,12).
    /// </summary>
    void AlignToBaseline(LayoutTextRun A_0)
    {
        PointF a;
        PointF b;

        if(baselineY == UnsetBaseline)
        {
            a = A_0.Position();
            baselineY = a.Y;
            return;
        }

        if(A_0.Position().Y == baselineY)
        {
            return;
        }

        b = A_0.Position();
        A_0.Position(
            new PointF(
                b.X,
                baselineY
            )
        );
    }
    /// <summary>
    /// Adds the vector to each item's origin, so the whole group moves by the same amount.
    /// </summary>
    internal void OffsetAll(PointF A_0)
    {
        int a;
        PointF b;

        for(a = 0; a < TotalCount(); a++)
        {
            b = ItemAt(a).Origin();
            ItemAt(a).SetOrigin(
                new PointF(
                    b.X + A_0.X,
                    b.Y + A_0.Y
                )
            );
        }
    }
    /// <summary>
    /// Averages 2n−1 values: the n items' own average gaps plus the n−1 distances between
    /// neighbours. With 3 items that is 3 gaps and 2 distances divided by 5. An empty group returns
    /// 0.
    /// </summary>
    internal override float AverageGap()
    {
        float a;

        if(TotalCount() <= 0)
        {
            return 0;
        }

        a = ItemAt(TotalCount() - 1).AverageGap();

        for(int i = 0; i < TotalCount() - 1; i++)
        {
            a += (float) FloatMath.Distance(
                ItemAt(i),
                ItemAt(i + 1)
            );
            a += ItemAt(i).AverageGap();
        }

        return a / (2 * TotalCount() - 1);
    }
    /// <summary>
    /// Maps a flat index to a row by subtracting each row's count in turn. With rows of 3 and 2
    /// items, index 4 becomes 1 in the second row. A negative index, an index past the end, or a
    /// group with no lines throws InvalidOperationException.
    /// </summary>
    internal LayoutElement ItemAt(int A_0)
    {
        int a;

        if(LineCount() == 1)
        {
            if(A_0 < 0)
            {
                throw new InvalidOperationException(
                    PdfNamedAction.GetString("", 0)
                );
            }

            if(A_0 < Rows.RowAt(0).Count)
            {
                return (LayoutElement) Rows.RowAt(
                    0
                )[A_0];
            }

            throw new InvalidOperationException(
                PdfNamedAction.GetString("", 0)
            );
        }

        // Reached only when LineCount is below 1, meaning there are no lines.
        if(LineCount() <= 1)
        {
            throw new InvalidOperationException(
                PdfNamedAction.GetString("", 0)
            );
        }

        if(A_0 < 0)
        {
            throw new InvalidOperationException(
                PdfNamedAction.GetString("", 0)
            );
        }

        for(a = 0; a < Rows.RowCount(); a++)
        {
            if(A_0 < Rows.RowAt(a).Count)
            {
                return (LayoutElement) Rows.RowAt(
                    a
                )[A_0];
            }

            A_0 -= Rows.RowAt(a).Count;
        }

        throw new InvalidOperationException(
            PdfNamedAction.GetString("", 0)
        );
    }
    internal override float TotalLength()
    {
        float a;
        a = 0;

        // Enumerates the group's LayoutItem entries and sums the length of each wrapped element.
        foreach(LayoutItem b in this)
        {
            a += b.Element().TotalLength();
        }

        return a;
    }
    /// <summary>
    /// Both branches return SegmentCount.
    /// </summary>
    internal int LineCount()
    {
        if(SegmentCount() <= 1)
        {
            return SegmentCount();
        }

        return SegmentCount();
    }
    internal override PointF Origin()
    {
        // An empty group throws here through ItemAt.
        return ItemAt(0).Origin();
    }
    internal override void SetOrigin(
        PointF A_0
    )
    {
        base.SetOrigin(
            A_0
        );
    }
    internal int TotalCount()
    {
        int a;
        int b;

        // A single row is returned directly; otherwise the counts of all rows are summed.
        if(Rows.RowCount() == 1)
        {
            return Rows.RowAt(0).Count;
        }

        a = 0;

        for(b = 0; b < Rows.RowCount(); b++)
        {
            a += Rows.RowAt(b).Count;
        }

        return a;
    }
    static LayoutLineGroup()
    {
        // Value −1 marks that no text run has set the baseline yet.
        UnsetBaseline = -1;
    }
}
