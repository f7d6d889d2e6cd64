/*
 * Holds child elements in rows and keeps positioned children on one shared baseline: the first
 * PositionedItem added sets baselineY, and each later one has its Y moved onto it. Item and
 * ItemCount treat all rows as one flat sequence. The measurement methods (average weight, summed
 * size, tallest text line) walk that sequence or the enumerated cells.
 */
using System;
using System.Collections;
using System.Drawing;

[System.Reflection.DefaultMember("Item")]
internal class ElementList : ElementGroup
{
    /// <summary>
    /// Y of the first positioned child added; it holds unsetBaselineY (-1) until then.
    /// </summary>
    private float baselineY;

    private static float unsetBaselineY;

    internal ElementList()
    {
        this.baselineY = ElementList.unsetBaselineY;
    }

    internal ElementList(ArrayList A_0)
    {
        this.baselineY = ElementList.unsetBaselineY;
        this.rows.ᜀ(A_0);
    }

    /// <summary>
    /// Another ElementList is flattened by adding each of its items, and anything else is added as
    /// a single child. Both paths go through AddChild, so baseline alignment applies to them.
    /// </summary>
    internal ElementList(spr⃖ A_0)
    {
        this.baselineY = ElementList.unsetBaselineY;
        ElementList list = A_0 as ElementList;
        if (list != null)
        {
            for (int i = 0; i < list.ItemCount(); i++)
            {
                this.AddChild(list.Item(i));
            }
            return;
        }
        this.AddChild(A_0);
    }

    internal ElementCell CreateItem(int A_0)
    {
        return new ElementCell(0, A_0, this.rows);
    }

    internal override bool AddChild(spr⃖ A_0)
    {
        PositionedItem positioned = A_0 as PositionedItem;
        if (positioned != null)
        {
            this.AlignToBaseline(positioned);
        }
        return base.AddChild(A_0);
    }

    /// <summary>
    /// The first call only records the item's Y. Later calls keep X and replace Y, so with a
    /// baseline of 12 an item at (5, 20) moves to (5, 12).
    /// </summary>
    private void AlignToBaseline(PositionedItem A_0)
    {
        if (this.baselineY != ElementList.unsetBaselineY)
        {
            PointF b = A_0.FirstPosition();
            if (b.Y != this.baselineY)
            {
                PointF pointF = A_0.FirstPosition();
                A_0.FirstPosition(new PointF(pointF.X, this.baselineY));
            }
            return;
        }
        this.baselineY = A_0.FirstPosition().Y;
    }

    /// <summary>
    /// Shifts every item's first position by the offset, so (5, 12) moved by (2, -3) becomes (7,
    /// 9).
    /// </summary>
    internal void Translate(PointF A_0)
    {
        for (int i = 0; i < this.ItemCount(); i++)
        {
            PointF b = this.Item(i).FirstPosition();
            this.Item(i).FirstPosition(new PointF(b.X + A_0.X, b.Y + A_0.Y));
        }
    }

    /// <summary>
    /// Averages n item weights and the n-1 GeometryUtil.txc values between neighbours over 2n-1
    /// terms; for two items this is (w0 + txc + w1) / 3. An empty list returns 0.
    /// </summary>
    internal override float AverageWeight()
    {
        if (this.ItemCount() <= 0)
        {
            return 0f;
        }
        float num = this.Item(this.ItemCount() - 1).AverageWeight();
        for (int i = 0; i < this.ItemCount() - 1; i++)
        {
            num += (float)GeometryUtil.txc(this.Item(i), this.Item(i + 1));
            num += this.Item(i).AverageWeight();
        }
        return num / (float)(2 * this.ItemCount() - 1);
    }

    internal RectangleF CurrentCell()
    {
        return base.CurrentCell();
    }

    /// <summary>
    /// Maps a flat index across rows by subtracting each row's Count until the index fits: with
    /// rows of 3 and 4 items, index 5 gives row 1, position 2. A negative or too-large index, or a
    /// RowCount() of 0 or less, throws InvalidOperationException.
    /// </summary>
    internal spr⃖ Item(int A_0)
    {
        if (1 == this.RowCount())
        {
            if (A_0 < 0 || A_0 >= this.rows.ᜀ(0).Count)
            {
                throw new InvalidOperationException("AnyOrder组合器内包含的AND组合器个数必须大于等于1");
            }
            return (spr⃖)this.rows.ᜀ(0)[A_0];
        }
        if (this.RowCount() <= 1)
        {
            throw new InvalidOperationException("AnyOrder组合器内包含的AND组合器个数必须大于等于1");
        }
        int i = 0;
        while (i < this.rows.ᜋ())
        {
            if (A_0 < 0)
            {
                throw new InvalidOperationException("AnyOrder组合器内包含的AND组合器个数必须大于等于1");
            }
            if (A_0 < this.rows.ᜀ(i).Count)
            {
                return (spr⃖)this.rows.ᜀ(i)[A_0];
            }
            A_0 -= this.rows.ᜀ(i).Count;
            i++;
        }
        throw new InvalidOperationException("AnyOrder组合器内包含的AND组合器个数必须大于等于1");
    }

    /// <summary>
    /// Sums, rather than takes the maximum of, the MaxSize of each enumerated cell's ᜇ().
    /// </summary>
    internal override float MaxSize()
    {
        float num = 0f;
        foreach (ElementCell cell in this)
        {
            num += cell.ᜇ().MaxSize();
        }
        return num;
    }

    internal int RowCount()
    {
        if (this.Count() > 1)
        {
            return this.Count();
        }
        return this.Count();
    }

    internal override PointF FirstPosition()
    {
        return this.Item(0).FirstPosition();
    }

    internal override void FirstPosition(PointF A_0)
    {
        base.FirstPosition(A_0);
    }

    /// <summary>
    /// Total number of items across all rows; a single row is read directly.
    /// </summary>
    internal int ItemCount()
    {
        int num = 0;
        int i = 0;
        if (this.rows.ᜋ() == 1)
        {
            num = this.rows.ᜀ(0).Count;
        }
        else
        {
            num = 0;
            while (i < this.rows.ᜋ())
            {
                num += this.rows.ᜀ(i).Count;
                i++;
            }
        }
        return num;
    }

    /// <summary>
    /// Tallest text height among the cells. A PositionedItem is measured directly, a RichTextRun is
    /// measured through both its Children() and its own enumerated cells, and other cells are
    /// skipped. The result starts at 0, so an empty list gives 0.
    /// </summary>
    internal float MaxLineHeight()
    {
        float num = 0f;
        foreach (ElementCell cell in this)
        {
            PositionedItem positioned = cell.ᜇ() as PositionedItem;
            if (positioned != null)
            {
                num = Math.Max(num, positioned.ᜁ().ᜃ(positioned.Text()).Height);
            }
            else
            {
                RichTextRun run = cell.ᜇ() as RichTextRun;
                if (run != null)
                {
                    foreach (ElementCell child in run.Children())
                    {
                        num = ElementList.MaxCellHeight(num, child);
                    }
                    foreach (ElementCell item in run)
                    {
                        num = ElementList.MaxCellHeight(num, item);
                    }
                }
            }
        }
        return num;
    }

    private static float MaxCellHeight(float A_0, ElementCell A_1)
    {
        PositionedItem positioned = A_1.ᜇ() as PositionedItem;
        if (positioned != null)
        {
            A_0 = Math.Max(A_0, positioned.ᜁ().ᜃ(positioned.Text()).Height);
        }
        return A_0;
    }

    static ElementList()
    {
        ElementList.unsetBaselineY = -1f;
    }
}
