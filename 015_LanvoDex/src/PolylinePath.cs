/*
 * Groups LayoutElement sub-curves stored in parts within jys and exposes them as one flat, indexed
 * sequence. Each Figure added through Add is shifted so that its start point's Y equals anchorY.
 * anchorY comes from the first Figure added, and unsetY marks that no anchor exists yet. The
 * indexer, GetPointCount, Translate and Width all walk the parts in order, so index i means the
 * i-th element counted across all parts.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 折线路径
/// </summary>
internal partial class PolylinePath : ElementGroup2
{
    static PolylinePath()
    {
        // The sentinel is -1, so a first Figure starting at Y = -1 leaves the anchor unset and the
        // next Figure becomes the anchor.
        unsetY = -1f;
    }

    /// <summary>
    /// 构造折线路径
    /// </summary>
    internal PolylinePath()
    {
        anchorY = PolylinePath.unsetY;
    }

    /// <summary>
    /// 构造折线路径
    /// </summary>
    /// <param name="figureList">元素列表</param>
    internal PolylinePath(ArrayList figureList)
    {
        anchorY = PolylinePath.unsetY;
        // The list goes straight to jys, bypassing Add, so these elements are not aligned and the
        // anchor stays unset.
        jys.ankg(figureList);
    }

    /// <summary>
    /// 构造折线路径
    /// </summary>
    /// <param name="subpath">子曲线</param>
    internal PolylinePath(LayoutElement subpath)
    {
        anchorY = PolylinePath.unsetY;

        // Elements of another PolylinePath are copied one by one through Add, so each is aligned.
        // Any other element is added whole.
        PolylinePath path = subpath as PolylinePath;

        if (path != null)
        {
            for (int i = 0; i < path.GetPointCount(); i++)
            {
                Add(path[i]);
            }
        }
        else
        {
            Add(subpath);
        }
    }

    /// <summary>
    /// 获取第j部分的游标
    /// </summary>
    /// <param name="j">部分下标</param>
    /// <returns>游标</returns>
    internal ListCursor GetPart(int j)
    {
        return new ListCursor(0, j, this.jys);
    }

    #region ElementGroup2 成员

    /// <summary>
    /// 添加子曲线
    /// </summary>
    /// <param name="subpath">子曲线</param>
    /// <returns>添加成功与否</returns>
    internal override bool Add(LayoutElement subpath)
    {
        // Only Figure elements are aligned; other elements go straight to the base.
        Figure subline = subpath as Figure;
        if (subline != null)
        {
            AlignToAnchor(subline);
        }

        return base.Add(subpath);
    }

    /// <summary>
    /// 对齐子曲线到基准高度
    /// </summary>
    /// <param name="subline">子直线</param>
    private void AlignToAnchor(Figure subline)
    {
        PointF pre;

        // With anchorY 5, a figure starting at (2, 8) is moved to start at (2, 5).
        if (anchorY != PolylinePath.unsetY)
        {
            pre = subline.IsEnabled();                   // 取子曲线起始点
            if (pre.Y != anchorY)
            {
                subline.__n5feceb66ffc86f38d952786c(new PointF(pre.X, anchorY)); // 子曲线起始点对齐到基准高度
            }
        }
        else
        {
            // The first Figure defines the anchor and is not moved.
            anchorY = subline.IsEnabled().Y;          // 存储第一条子曲线起始点的高度
        }
    }

    /// <summary>
    /// 把每个子曲线偏移多少
    /// </summary>
    /// <param name="figureOffset">每个子曲线的偏移量</param>
    internal void Translate(PointF figureOffset)
    {
        // Each element's start point is shifted: start (1, 2) with offset (3, -1) becomes (4, 1).
        for (int i = 0; i < this.GetPointCount(); i++)
        {
            PointF firstPoint;

            firstPoint = this[i].IsEnabled();

            // 偏移量
            this[i].__n5feceb66ffc86f38d952786c(new PointF(firstPoint.X + figureOffset.X, firstPoint.Y + figureOffset.Y));
        }
    }

    /// <summary>
    /// 获取平均宽度
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Width()
    {
        float len = 0;
        float lastV;

        if (this.GetPointCount() > 0)
        {
            lastV = this[this.GetPointCount() - 1].Width();
        }
        else
        {
            lastV = 0;
        }

        // Sums every element's width plus the FloatComparer.ajiz value between each adjacent pair,
        // then divides by those 2n - 1 terms. Widths 2, 2, 2 with values 1, 1 give 8 / 5 = 1.6,
        // and no elements give 0.
        for (int i = 0; i < this.GetPointCount() - 1; i++)
        {
            len += (float)FloatComparer.ajiz(this[i], this[i + 1]);
            len += this[i].Width();
        }

        len += lastV;

        if (this.GetPointCount() > 0)
        {
            return len / ((2 * this.GetPointCount()) - 1);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 返回边界
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF GetBounds()
    {
        return base.FirstBounds();
    }

    /// <summary>
    /// 某条子曲线
    /// </summary>
    internal LayoutElement this[int index]
    {
        get
        {
            // Negative indexes and indexes at or past the total both end in the same exception.
            if (index < 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }

            if (this.GetPartCount() == 1)
            {
                if (index < jys[0].Count)
                {
                    return (LayoutElement)jys[0][index];
                }
            }
            else if (this.GetPartCount() > 1)
            {
                int j = 0;

                // The index is reduced by each part's size until it fits: with parts of 3 and 4,
                // index 5 becomes 2 in the second part.
                for (; j < jys.ankp(); j++)
                {
                    if (index < jys[j].Count)
                    {
                        // 索引落在该部分内
                        return (LayoutElement)jys[j][index];
                    }

                    index -= jys[j].Count;
                }
            }

            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// 子曲线全长
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Weight()
    {
        float totalLength = 0;

        // Total length is the sum of each cursor's current element Weight.
        foreach (ListCursor cursor in this)
        {
            totalLength += cursor.Current.Weight(); // 获取子曲线全长
        }

        return totalLength;
    }

    /// <summary>
    /// 取部分数量
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetPartCount()
    {
        return this.ItemCount();
    }

    /// <summary>
    /// 取第一条子曲线的起始点
    /// </summary>
    /// <returns>子曲线的起始点</returns>
    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF IsEnabled()
    {
        // Uses the indexer, so an empty path throws here.
        return this[0].IsEnabled();
    }

    /// <summary>
    /// 改变子曲线起始位置
    /// </summary>
    /// <param name="firstPoint">偏移量</param>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF firstPoint)
    {
        base.Anchor(firstPoint);
    }

    /// <summary>
    /// 获取总数
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetPointCount()
    {
        int count = 0;

        // The total across all parts; with no parts the loop adds nothing and the count is 0.
        if (jys.ankp() == 1)
        {
            count = jys[0].Count;       // 此刻数量
        }
        else
        {
            for (int i = 0; i < jys.ankp(); i++)
            {
                count += jys[i].Count;
            }
        }

        return count;
    }

    #endregion
}
