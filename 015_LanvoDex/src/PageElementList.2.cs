/*
 * Maps page elements to integer page indexes in a Hashtable, and presents itself as a WordLine
 * whose layout properties are fixed neutral values. Register fills the table, and enumerating the
 * object walks that table's entries as DictionaryEntry pairs. Only Position changes the geometry,
 * so Bounds keeps zero size at the assigned location. The object's own IEnumerator members throw
 * InvalidOperationException, so callers go through GetEnumerator instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageElementList : WordLine, IEnumerable, IEnumerator
{
    /// <summary>
    /// Only its Location is ever changed, through the Position setter, so width and height stay
    /// zero from construction.
    /// </summary>
    private RectangleF bounds;
    private DrawingShape format;
    /// <summary>
    /// Keyed by ElementKey with boxed int page indexes; only Register adds entries.
    /// </summary>
    private Hashtable pageIndexes;

    /// <summary>
    /// 构造函数。
    /// </summary>
    internal PageElementList()
    {
        pageIndexes = new Hashtable();

        format = new DrawingShape();

        bounds = RectangleF.Empty;
    }

    #region FlowDocElement的属性

    internal override PointF Position
    {
        get
        {
            return bounds.Location;
        }
        set
        {
            bounds.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    #endregion

    #region IFlowDocWord 成员

    internal override string Label
    {
        get
        {
            return "";
        }
    }

    internal override float Margin
    {
        get
        {
            return 0;
        }
    }

    internal override PointF Center
    {
        get
        {
            System.Drawing.RectangleF rect = Bounds;
            // Because bounds has zero size, this yields the location itself, e.g. location (40,
            // 100) gives center (40, 100).
            return new PointF(rect.Width / 2 + Bounds.X, Bounds.Height / 2 + Bounds.Y);
        }
    }

    internal override float Rotation
    {
        get
        {
            return 0;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string Caption
    {
        get
        {
            return "";
        }
    }

    internal override float Scale
    {
        get
        {
            return 1F;
        }
    }

    #endregion

    #region IEnumerable 成员

    /// <summary>
    ///
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        // Yields DictionaryEntry items whose Key is the registered element and whose Value is its
        // index, in hash order rather than registration order.
        return PageIndexes.GetEnumerator();
    }

    #endregion

    #region IEnumerator 成员

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    /// <summary>
    ///
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException("集合已修改；可能无法执行枚举操作。");
    }

    /// <summary>
    ///
    /// </summary>
    public override void Reset()
    {
        throw new InvalidOperationException("集合已修改；可能无法执行枚举操作。");
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    /// <summary>
    ///
    /// </summary>
    public override object CurrentValue
    {
        get
        {
            throw new InvalidOperationException("集合已修改；可能无法执行枚举操作。");
        }
    }

    #endregion

    /// <summary>
    /// No-op: this element contributes nothing when a layout item visits it.
    /// </summary>
    internal override void Visit(LayoutItem item)
    {
    }

    internal void Register(ElementKey element, int index)
    {
        // Hashtable.Add throws ArgumentException if the same element is registered twice, and
        // ArgumentNullException for a null element.
        PageIndexes.Add(element, index);
    }

    #region 公共属性

    internal DrawingShape Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    /// <summary>
    /// 返回内部的Hashtable对象。
    /// </summary>
    internal Hashtable PageIndexes
    {
        get
        {
            return pageIndexes;
        }
    }

    #endregion

    internal override bool IsEmpty
    {
        get
        {
            return false;
        }
    }

    internal override float Indent
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsHidden
    {
        get
        {
            return false;
        }
    }
}
