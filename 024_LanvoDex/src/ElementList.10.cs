/*
 * Groups page elements into rows. Add handles each incoming node by its kind: it merges text runs
 * and graphics into an existing TextRun child whose Y positions match, flattens nested lists and
 * containers by re-adding their children, and wraps a PageNode in a new TextRun. The measuring
 * methods read the children in index order through klq(i), up to kmh(), and take the Y of each
 * child's location to get vertical gaps. RowHeight builds on GetRowGaps. For a single-child list
 * it also uses the parent list's gaps and FindRowIndex. HorizontalAlignment returns Left in every
 * case.
 */
using System;
using System.Collections;



using System.Drawing;

/// <summary>
/// 表示一个行集合
/// </summary>
internal class ElementList : ElementListBase
{
    /// <summary>
    /// 并入本行的最小比例
    /// </summary>
    internal static float MinGapRatio = 0.75f;

    /// <summary>
    /// 位置比较的容差
    /// </summary>
    internal static float Tolerance = 1.5f;

    public ElementList()
    {
    }

    #region 方法

    /// <summary>
    /// 绘制本行并标记其边界
    /// </summary>
    /// <param name="context">绘制上下文</param>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext3 context)
    {
        // Base drawing runs first, so the bounds marker from Painter.akgt is drawn over the row's
        // content.
        base.klq(context);

        Painter.akgt(context, this.GetBounds(), Painter.akgq);
    }

    /// <summary>
    /// 添加节点
    /// </summary>
    /// <param name="node">文档节点</param>
    /// <returns>true-插入成功，false-插入失败</returns>
    internal override bool Add(ElementBase node)
    {
        // Only text runs and graphics are placed directly; every other kind below is unpacked or
        // wrapped, and anything unmatched yields false.
        if ((node is TextRun) || (node is GraphicElement))
        {
            // Either direction of spr5024.alvx reaching MinGapRatio (0.75) is enough: scores 0.8
            // and 0.1 still take the merge path, while 0.7 and 0.7 go straight to a plain append.
            if ((spr5024.alvx(node, this) >= MinGapRatio) || (spr5024.alvx(this, node) >= MinGapRatio))
            {
                // Records whether an existing TextRun absorbed the node, so the node is appended
                // as a new child only when none did.
                bool merged = false;

                foreach (ChildItem item in this)
                {
                    PointF location = item.mwh().__nd4735e3a265e16eee03f5971();
                    // First filter: the child's location Y must match the node's under
                    // spr5024.alvq's default comparison.
                    if (!spr5024.alvq(location.Y, node.__nd4735e3a265e16eee03f5971().Y))
                    {
                        continue;
                    }

                    RectangleF rect = item.mwh().GetBounds();
                    // Second filter compares the top edges of the bounds with an explicit 1.5
                    // argument, so a child qualifies only when both location and bounds agree.
                    if (!spr5024.alvq(rect.Y, node.GetBounds().Y, 1.5))
                    {
                        continue;
                    }

                    // A child that passes both checks but is not a TextRun is skipped and the
                    // search goes on, so a matching graphic never receives the node.
                    if (item.mwh() is TextRun)
                    {
                        ((TextRun)item.mwh()).Add(node); // 位置相同，则自动并入本行
                        merged = true;
                        // Stops at the first matching TextRun, so the node lands in at most one
                        // run.
                        break;
                    }
                }

                if (!merged)
                {
                    base.Add(node);
                }

                // The merge path returns true whether the node was absorbed or appended.
                return true;
            }

            // Nodes that fail the ratio test are appended as separate children with no position
            // search.
            base.Add(node);
            return true;
        }

        ElementList list = node as ElementList;
        if (list != null)
        {
            // Each child of the incoming list goes back through Add, so it meets the same merge
            // rules instead of being appended as a block.
            foreach (ChildItem item in list)
            {
                this.Add(item.mwh());
            }

            return true;
        }

        PageNode page = node as PageNode;
        if (page != null)
        {
            // The wrapping TextRun is added recursively, so it is checked against existing runs
            // like any other text run.
            TextRun row = new TextRun(page);
            this.Add(row);
            return true;
        }

        // ElementList also derives from ElementListBase, but it is caught by the earlier branch;
        // this branch flattens the remaining container kinds child by child.
        ElementListBase container = node as ElementListBase;
        if (container != null)
        {
            foreach (ChildItem item in container)
            {
                this.Add(item.mwh());
            }

            return true;
        }

        return false; //如果添加的新结点并不能追加到当前行，则返回false
    } // Add

    /// <summary>
    /// 整理一个节点集合
    /// </summary>
    /// <param name="nodes">节点集合</param>
    internal override void __n5feceb66ffc86f38d952786c(ArrayList nodes)
    {
        // Nodes are added in list order, so each later node is merged against children built from
        // earlier ones. An empty list leaves the collection unchanged, and an entry that is not an
        // ElementBase makes the foreach cast throw.
        foreach(ElementBase node in nodes)
        {
            this.Add(node);
        }
        return;
    } // Organize

    #endregion



    #region 属性

    /// <summary>
    /// 平均行距
    /// </summary>
    internal float AverageSpacing()
    {
        double spacing;

        // With kmh() of 2 or less the spacing is 0; otherwise the spr4434.aeqx result over the row
        // gaps is divided by __n535fa30d7e25dd8a49f15367().
        if (this.kmh() > 2)
        {
            spacing = spr4434.aeqx(this.GetRowGaps());
            spacing /= __n535fa30d7e25dd8a49f15367();
        }
        else
        {
            spacing = 0.0;
        }

        return (float)spacing;
    } // AverageSpacing

    #endregion



    #region 算法

    /// <summary>
    /// 获取上下行间的间距大小
    /// </summary>
    /// <param name="start">开始的位置</param>
    /// <param name="end">结束的位置</param>
    /// <returns>行距</returns>
    internal ArrayList GetGapRange(int start, int end)
    {
        ArrayList lRet = null; //函数返回值

        // start must be non-negative and end at most kmh() (end equal to kmh() passes); otherwise
        // the exception text includes this list's ToString().
        if ((start < 0) || (end > this.kmh()))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("s原钒尖匀椒从杂蒙 . 咽繁毕铵", 1) + this.ToString());
        }

        lRet = new ArrayList();

        // Example: start 0 and end 4 give count 3, yielding the Y differences of children 1−0, 2−1
        // and 3−2.
        int count = end - start - 1;
        int i = 0; //循环控制变量
        while(i < count)
        {
            double value = this.klq(i + start + 1).__nd4735e3a265e16eee03f5971().Y
                          - this.klq(i + start).__nd4735e3a265e16eee03f5971().Y; //求取行几何位置的差值

            lRet.Add(value);
            ++i;
        }

        return lRet; //返回获取的行距离
    } // GetGapRange

    /// <summary>
    /// 获取所有行距
    /// </summary>
    /// <returns>行距</returns>
    internal ArrayList GetRowGaps()
    {
        ArrayList lRet = null; //函数返回值
        double start = 0.0;

        lRet = new ArrayList();

        // With zero or one child the returned list is empty.
        if (this.kmh() > 1) //如果存在第二行以上的值
        {
            start = this.klq(0).__nd4735e3a265e16eee03f5971().Y;
            int i = 1; //循环控制变量
            while(i < this.kmh())
            {
                double position = this.klq(i).__nd4735e3a265e16eee03f5971().Y; //求取行位置
                // Each gap is the Y difference between neighbouring children: Y values 10, 24, 38
                // give gaps 14 and 14.
                double value = position - start;
                lRet.Add(value);
                start = position; //初始化新的起点
                ++i;
            }
        }

        return lRet; //返回行距离集合
    } // GetRowGaps

    /// <summary>
    /// 获取节点位置
    /// </summary>
    /// <param name="node">节点</param>
    /// <returns>节点位置</returns>
    internal int FindRowIndex(ElementBase node)
    {
        // Scans from index 1 with exact float equality on Y. A match at i returns i − 1, which is
        // the GetRowGaps entry for the gap ending at child i.
        int i = 1;
        while(i < this.kmh())
        {
            if (this.klq(i).__nd4735e3a265e16eee03f5971().Y == node.__nd4735e3a265e16eee03f5971().Y)
            {
                return i - 1;
            }

            ++i;
        }

        return -1;//如果没有找到，则返回-1
    } // FindRowIndex

    #endregion

    #region 修正的行宽

    /// <summary>
    /// 获取行高
    /// </summary>
    internal float RowHeight()
    {
        double lResult = 0.0;

        if (this.kmh() > 1) //如果存在第二行以上的值
        {
            ArrayList distances = this.GetRowGaps();

            lResult = spr4434.aeqx(distances);
            // Rounds to the nearest 0.5 before the final truncation: 13.3 becomes 13.5, and the
            // (int) cast at the end then returns 13.
            lResult = System.Math.Round(lResult * 2.0) / 2.0;
        }
        else if (this.kle() != null)
        {
            // Single-child path: takes the parent's gap that ends at this list's Y position.
            ElementList parent = this.kle() as ElementList;

            if (parent != null)
            {
                ArrayList distances = parent.GetRowGaps();
                int index = parent.FindRowIndex((ElementBase)this);

                // When no child of the parent from index 1 on has this list's Y, the parent's own
                // RowHeight is used, which may in turn consult its parent.
                if (index <= -1)
                {
                    lResult = parent.RowHeight();
                }
                else
                {
                    lResult = (double)distances[index];
                }

                // A gap below 6 is replaced by the bounds height when that height exceeds it by
                // more than 1: a gap of 4 with height 10 gives 10.
                if (lResult < 6 && (this.GetBounds().Height - lResult) > 1)
                {
                    lResult = this.GetBounds().Height;
                }
            }
        }

        if (lResult == 0)
        {
            // Fallback for a single child: it scans that child's items up to wri(). Graphics count
            // as 1 and other items as their bounds height plus 0.5, keeping the maximum.
            if (this.kmh() == 1)
            {
                int i = 0;
                while(i < this.klq(0).wri())
                {
                    GraphicElement graphic = this.klq(0).__n5feceb66ffc86f38d952786c(i) as GraphicElement;

                    if (graphic != null)
                    {
                        lResult = System.Math.Max(lResult, 1.0);
                    }
                    else
                    {
                        lResult = System.Math.Max(lResult,
                                              this.klq(0).__n5feceb66ffc86f38d952786c(i).GetBounds().Height + 0.5);
                    }
                    ++i;
                }
            }

            if (lResult == 0)
            {
                // Nothing produced a height, so 12 is the default.
                lResult = 12.0;
            }
        }

        // A negative gap sum is clamped to 0.
        if (lResult < 0)
        {
            return 0;
        }

        return (int)lResult;
    } // RowHeight

    #endregion



    #region 文档和对齐方式的设置

    /// <summary>
    /// 获取对齐方式
    /// </summary>
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum HorizontalAlignment()
    {
        return DetectHorizontalAlignment();
    } // HorizontalAlignment

    /// <summary>
    /// 获取对齐方式的具体方法
    /// </summary>
    /// <returns>对齐方式</returns>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DetectHorizontalAlignment()
    {
        // Returns Left in every case.
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left; //返回左对齐
    } // DetectHorizontalAlignment

    /// <summary>
    /// 获取屏幕上的对齐方式信息
    /// </summary>
    /// <param name="left">和左差距集合</param>
    /// <param name="center">和中心差距集合</param>
    /// <param name="right">和右差距集合</param>
    /// <returns>成功返回true，失败返回false</returns>
    private bool CollectAlignmentOffsets(out ArrayList left, out ArrayList center, out ArrayList right)
    {
        bool lRet = true; //函数返回值

        left = new ArrayList(); //保持和左侧的差距
        center = new ArrayList(); //保持和中心点的差距
        right = new ArrayList(); //保持和右侧的差距

        int j = 0; //循环控制变量
        while(j < this.kmh())
        {
            int i = 0; //循环控制变量
            while(i < this.klq(j).wri())
            {
                // A GraphicElement among any child's items makes the method return false, with all
                // three lists left empty.
                if (this.klq(j).__n5feceb66ffc86f38d952786c(i) is GraphicElement)
                {
                    lRet = false;
                    break;
                }

                ++i;
            }

            ++j;
        }

        if (!lRet)
        {
            return lRet;
        }

        // Reset so the result is true only if at least one row adds right and center offsets.
        lRet = false;

        int k = 0; //循环控制变量
        while(k < this.kmh())
        {
            left.Add(System.Math.Abs(
                   (double)this.klq(k).GetBounds().Left -
                   this.GetBounds().Left));

            // Every row adds a left offset, but the last row is left out of the right and center
            // offsets unless it is the only row: three rows give 3 left, 2 right and 2 center
            // values.
            if (k != this.kmh() - 1 || this.kmh() == 1)
            {
                right.Add(System.Math.Abs(
                        (double)this.klq(k).GetBounds().Right -
                        this.GetBounds().Right));

                PointF rowCenter = this.klq(k).kld();
                PointF ownCenter = this.kld();

                center.Add(System.Math.Abs((double)rowCenter.X - ownCenter.X));

                lRet = true;
            }

            ++k;
        }

        return lRet;
    } // CollectAlignmentOffsets

    /// <summary>
    /// 获取第一项的高度
    /// </summary>
    internal float FirstItemHeight()
    {
        // An empty list returns 0 without calling klq.
        if (this.kmh() == 0)
        {
            return 0f;
        }

        // The result is the first child's wrj() value, with that child typed as ElementList2.
        ElementList2 first = this.klq(0);
        return first.wrj();
    } // FirstItemHeight

    #endregion
}
