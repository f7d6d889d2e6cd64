/*
 * Keeps three rectangles for a layout region: the original one given to a constructor, current
 * bounds derived from it, and a working Bounds that starts equal to the current bounds. Current
 * bounds are either a plain copy of the original (Init) or the original shrunk by the owner's
 * margins and paddings, with table-cell adjustments (SetEntity). The Set methods move one edge of
 * Bounds while the opposite edge stays fixed, and SaveCurrentBounds restores Bounds to the current
 * bounds. IsShow decides whether an out-of-range position is clamped or throws.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class LayoutArea
{
    #region 字段
    RectangleF m_originalBounds;
    private RectangleF m_currentBounds;
    /// <summary>
    /// Working rectangle moved by the Set methods; SaveBounds is another accessor for it.
    /// </summary>
    private RectangleF m_bounds;
    private aw m_ownerBase;
    /// <summary>
    /// True by default, so out-of-range positions are clamped rather than rejected.
    /// </summary>
    private bool m_blnshow = true;
    #endregion
    #region 属性


    public RectangleF SaveBounds
    {
        get 
        {
            return Bounds;
        }
        internal set
        {
            Bounds = value;
        }
    }

    public double OriginalWidth
    {
        get 
        {
            return OriginalBounds.Width; 
        }
    }

    public double OriginalHeight
    {
        get 
        { 
            return OriginalBounds.Height; 
        }
    }

    public double Width
    {
        get 
        {
            return CurrentBounds.Width; 
        }
    }

    public double Height
    {
        get 
        { 
            return CurrentBounds.Height; 
        }
    }

    public bool IsShow
    {
        get 
        {
            return m_blnshow; 
        }
        set 
        {
            m_blnshow = value; 
        }
    }

    public sprᨐ Margin
    {
        get 
        {
            return m_ownerBase.ᜁ();
        } 
    }

    public sprᨐ Paddings
    {
        get 
        {
            return m_ownerBase.ᜀ();
        }
    }

    public RectangleF CurrentBounds
    {
        get
        {
            return m_currentBounds;
        }
    }

    public RectangleF Bounds
    {
        get 
        {
            return m_bounds; 
        }
        set
        {
            m_bounds = value;
        }
    }

    public RectangleF OriginalBounds
    {
        get
        {
            return m_originalBounds;
        }
    }
    #endregion
    #region 方法

    /// <summary>
    /// 设置底部位置
    /// </summary>
    /// <param name="value">位置</param>
    public void SetBottom(double value)
    {
        // Moves the top edge to value and keeps Bottom fixed: Y 10, Height 40 and value 30 give Y
        // 30, Height 20. A value under Top becomes Top + 0.1 (value 5 gives Y 10.1, Height 39.9).
        // A value over Bottom becomes Bottom (Height 0). If IsShow is false, either case throws
        // instead.
        RectangleF bounds = Bounds;
        if ((double)value > bounds.Bottom || (double)value < bounds.Top)
        {
            if (!IsShow)
            {
                throw new ArgumentException("The position is outside the bounds.");
            }

            if ((double)value < bounds.Top)
            {
                value = bounds.Top + 0.1f;
            }
            else if ((double)value > bounds.Bottom)
            {
                value = bounds.Bottom;
            }
        }

        bounds.Height = (float)(bounds.Bottom - (double)value);
        bounds.Y = (float)value;

        Bounds = bounds;
    }

    /// <summary>
    ///设置位置
    /// </summary>
    /// <param name="value"></param>
    internal void SetLeft(double value)
    {
        // Unchecked variant: the right edge stays fixed and width is floored at 0, so Right 100
        // with value 120 gives X 120, Width 0.
        RectangleF bounds = this.Bounds;
        float width;
        if (bounds.Right - value < 0)
        {
            width = 0;
        }
        else
        {
            width = (float)(bounds.Right - value);
        }
        bounds.Width = width;
        bounds.X = (float)value;
        Bounds = bounds;
    }

    public void SetLeftInBounds(double value)
    {
        // Works like SetBottom but horizontally, clamping into Left..Right without the 0.1 offset.
        RectangleF bounds = Bounds;
        if ((double)value < bounds.Left || (double)value > bounds.Right)
        {
            if (!IsShow)
            {
                throw new ArgumentException("The position is outside the bounds.");
            }

            if ((double)value < bounds.Left)
            {
                value = bounds.Left;
            }
            else if ((double)value > bounds.Right)
            {
                value = bounds.Right;
            }
        }

        bounds.Width = (float)(bounds.Right - (double)value);
        bounds.X = (float)value;

        Bounds = bounds;
    }
    /// <summary>
    /// 设置最初保存边界
    /// </summary>
    internal void SaveCurrentBounds()
    {
        // Undoes the Set methods by copying the current bounds back into the working rectangle.
        m_bounds = m_currentBounds;
    }
    /// <summary>
    /// 尺寸是否有效
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public bool IsValidSize(SizeF size)
    {
        // True only when sprỸ.ᜀ gives a non-positive result for both the width and the height
        // against Bounds.
        return sprỸ.ᜀ(size.Width, (double)Bounds.Width) <= 0 && sprỸ.ᜀ(size.Height, (double)Bounds.Height) <= 0;
    }

    #region Ctor

    /// <summary>
    /// A null owner and a null entity give zero insets, so both rectangles equal the one passed in.
    /// </summary>
    public LayoutArea()
        : this(new RectangleF(), (aw)null, (e)null)
    {

    }

    public LayoutArea(RectangleF rect)
        : this(rect, (aw)null, (e)null)
    {

    }

    public LayoutArea(RectangleF rect, bool blnshow)
        : this(rect, (aw)null, (e)null, blnshow)
    {

    }

    public LayoutArea(RectangleF rect, aw ownerBase)
    {
        m_originalBounds = rect;
        m_ownerBase = ownerBase;
        Init();
    }

    /// <summary>
    /// Bounds comes from rect, independently of the original and current bounds, which both come
    /// from orgirect.
    /// </summary>
    public LayoutArea(RectangleF rect, RectangleF orgirect,aw ownerBase)
    {
        m_originalBounds = orgirect;
        m_ownerBase = ownerBase;
        m_currentBounds = orgirect;
        Bounds = rect;
    }



    public LayoutArea(RectangleF rect, aw ownerBase, e entity)
    {
        m_originalBounds = rect;

        m_ownerBase = ownerBase;

        SetEntity(entity);
    }

    public LayoutArea(RectangleF rect, aw ownerBase, e entity, bool isCell)
    {
        m_originalBounds = rect;

        m_ownerBase = ownerBase;

        SetEntity(entity, isCell);
    }
    #endregion

    /// <summary>
    /// 设置底部位置
    /// </summary>
    public void SetStatBottom()
    {
        // Bottom is always in range, so Y moves to it and Height becomes 0.
        SetBottom(SaveBounds.Bottom);
    }

    private void SetEntity(e entity, bool isCell)
    {
        RectangleF org = m_originalBounds;
        SetEntity(entity);

        if (!isCell)
        {
            // Non-cell areas keep only the horizontal insets: Y and height go back to the original
            // rectangle's.
            m_currentBounds = new RectangleF(new PointF(m_currentBounds.X, org.Y), new SizeF(Bounds.Width, org.Height));
            Bounds = m_currentBounds;
        }
    }

    private void SetEntity(e entity)
    {
        double left = 0;
        double top = 0;
        double right = 0;
        double bottom = 0;

        if (m_ownerBase != null)
        {
            // With no owner all insets stay 0; bottom takes only the padding term.
            left = Margin.ᜃ() + Paddings.ᜃ();
            top = Margin.ᜁ() + Paddings.ᜁ();
            right = Margin.ᜂ() + Paddings.ᜂ();
            bottom = Paddings.ᜀ();
        }

        RectangleF org = m_originalBounds;
        double pos;
        double y;
        double width;
        double height;

        if (entity is TableCell && entity.ᜀ().ᜊ())
        {
            // Here the insets turn a quarter: top and bottom narrow the width, and left and right
            // shorten the height. Original (0,0,100,50) with left 5, top 2, right 5, bottom 3
            // gives (2,5,95,40), against (5,2,90,45) in the other branch.
            pos = org.X + top;
            y = org.Y + left;
            width = org.Width - top - bottom;
            height = org.Height - left - right;
        }
        else
        {
            pos = org.X + left;
            y = org.Y + top;
            width = org.Width - left - right;
            height = org.Height - top - bottom;
        }

        TableCell cell = entity as TableCell;
        if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            // Positive spacing widens the area by one spacing on each side: spacing 1.5 turns X 5,
            // width 90 into X 3.5, width 93.
            width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
            pos -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacing;
        }

        Paragraph para = entity as Paragraph;
        if (para != null && para.IsInCell)
        {
            // Unless this check holds, a paragraph in a cell also loses Margin.ᜀ() from its
            // height.
            if (!(((TableCell)para.OwnerTextBody).ᜀ as sprᶾ).uj())
            {
                height -= Margin.ᜀ();
            }
        }

        // Insets larger than the rectangle are floored to a zero size.
        if (width < 0)
        {
            width = 0;
        }

        if (height < 0)
        {
            height = 0;
        }

        m_currentBounds = new RectangleF((float)pos, (float)y, (float)width, (float)height);
        Bounds = m_currentBounds;
    }

    /// <summary>
    /// 初始化矩形
    /// </summary>
    private void Init()
    {
        // Copies the original rectangle unchanged, with no insets.
        m_currentBounds = m_originalBounds;
        Bounds = m_currentBounds;
    }
    #endregion
}
