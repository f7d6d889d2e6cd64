/*
 * An element that stores registrations of ElementKey to int mark in a hashtable, and otherwise
 * reports neutral values for the page element contract: an empty caption and title, zero padding,
 * indent and tilt, a scale of one, an undefined style, and neither locked nor enabled. Enumeration
 * is handed to the hashtable's own enumerator. Calling MoveNext, Reset or Value directly on this
 * object throws InvalidOperationException, so callers must iterate through GetEnumerator.
 */
using Acme.Pdf.Actions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FontStyle = Acme.Pdf.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCollection : WPageElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// Maps each ElementKey to its int mark; filled only by Register and exposed live through
    /// Entries.
    /// </summary>
    private Hashtable entries;
    private LayoutInfo container;
    private RectangleF bounds;

    #region

    internal ElementCollection()
    {
        entries = new System.Collections.Hashtable();
        container = new LayoutInfo();

        //默认为空矩形
        bounds = RectangleF.Empty;
    }

    #endregion

    #region 属性

    /// <summary>
    /// 坐标位置
    /// </summary>
    internal override System.Drawing.PointF Location
    {
        get
        {
            return bounds.Location;
        }
        set
        {
            // Because bounds is a field, this changes the stored struct in place; width and height
            // stay zero, since nothing else writes bounds.
            bounds.Location = value;
        }
    }

    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// 字符串
    /// </summary>
    internal override string Caption
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 包围框
    /// </summary>
    internal override RectangleF DefaultBounds
    {
        get
        {
            return Rectangle.Empty;
        }
        // Writes are discarded, and the getter always returns an empty rectangle.
        set
        {
        }
    }

    internal override float Padding
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// 中心点
    /// </summary>
    internal override System.Drawing.PointF ComputeCenter
    {
        get
        {
            System.Drawing.RectangleF recF = Bounds;

            // Midpoint of the bounds: a location of (10,20) with a 40x60 size would give (30,50).
            // With the zero size kept here, the result equals Location.
            return new System.Drawing.PointF(recF.Width / 2 + Bounds.X, Bounds.Height / 2 + Bounds.Y);
        }
    }

    internal override float Indent
    {
        get
        {
            return 0.0F;
        }
    }

    /// <summary>
    /// 字体风格
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            return FontStyle.Undefined;
        }
    }

    internal override string Title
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
            return 1;
        }
    }

    #endregion

    #region

    /// <summary>
    /// 取得迭代器对象
    /// </summary>
    /// <returns></returns>
    public override IEnumerator GetEnumerator()
    {
        // Yields DictionaryEntry items (key and mark). Each call returns a fresh cursor that is
        // independent of this object's own MoveNext and Reset.
        return entries.GetEnumerator();
    }

    #region IEnumerator Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        // This object cannot serve as its own cursor.
        throw new InvalidOperationException(PdfNamedAction.b("莍춎더楐㝒䝔媖⑘☚㥜䁞嵠㡢೤੦㝨ᱪ牬橮몰쑲휴প৶誸蹺Ѽ⁾", 3));
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.b("魦ﰨ힪힬ﰮ횰︲체", 7));
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    /// <summary>
    /// Does nothing, so visitors neither handle this element nor reach its entries.
    /// </summary>
    internal override void Visit(ElementVisitor visitor)
    {
    }
    #endregion

    internal void Register(ElementKey element, int mark)
    {
        // Hashtable.Add throws on a null or duplicate key, so each key can be registered only
        // once.
        entries.Add(element, mark);
    }

    internal LayoutInfo Container
    {
        get
        {
            return container;
        }
        set
        {
            // The constructor supplies a new LayoutInfo, but any value, including null, may
            // replace it.
            container = value;
        }
    }

    internal override bool IsLocked
    {
        get
        {
            return false;
        }
    }

     public override object Value
    {
        get
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }
    }

     internal override float Tilt
     {
         get
         {
             return 0;
         }
     }

     internal override bool IsEnabled
     {
         get
         {
             return false;
         }
     }

     internal Hashtable Entries
     {
         get
         {
             return entries;
         }
     }
    #endregion
     
}
