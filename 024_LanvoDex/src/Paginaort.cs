/*
 * A page element with no content of its own: apart from Bounds and Center, its properties return
 * fixed defaults, and Visit does nothing. Its state is a bounding rectangle that only changes
 * position, an element list that SetItems replaces, and a hashtable that AddItem fills with
 * key-to-integer entries. Iterate it through GetEnumerator, which walks that hashtable; the object
 * cannot act as its own cursor.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class Paginaort : IPage, IEnumerable, IEnumerator
{
    #region 构造函数
    internal Paginaort()
        : base()
    {
    }
    #endregion
    #region IPage
    #region 实现属性
    internal override PointF GetLocation()
    {
        return bounds.Location;
    }

    internal override void SetLocation(PointF value)
    {
        // bounds is a struct field, so this assignment moves the stored rectangle in place and
        // keeps its size.
        bounds.Location = value;
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal override string Text
    {
        get { return ""; }
    }

    internal override float Width
    {
        get { return 0; }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF bounds = this.Bounds;
            // With X=10, Y=20, Width=100 and Height=40 the result is (60, 40).
            return new PointF(bounds.Width / 2 + this.Bounds.X, this.Bounds.Height / 2 + this.Bounds.Y);
        }
    }

    internal override float Opacity
    {
        get { return 0; }
    }

    internal override float Scale
    {
        get { return 0; }
    }

    internal override FontStyle Style
    {
        get { return FontStyle.Undefined; }
    }

    internal override string Name
    {
        get { return ""; }
    }

    internal override float Zoom
    {
        get { return 1; }
    }

    internal override bool IsVisible
    {
        get { return false; }
    }

    internal override bool IsReadOnly
    {
        get { return false; }
    }
    #endregion
    #region 实现方法
    internal override void Visit(ElementVisitor visitor)
    {
        return;
    }

    internal void AddItem(ElementKey key, int value)
    {
        // Hashtable.Add throws ArgumentException for a key already present and
        // ArgumentNullException for a null key.
        this.Entries.Add(key, value);
    }
    #endregion
    #endregion

    #region IEnumerator
    public override IEnumerator GetEnumerator()
    {
        // Each item yielded is a DictionaryEntry holding an ElementKey and its boxed int.
        return this.Entries.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override object Current
    {
        // Current, MoveNext and Reset all throw InvalidOperationException, so callers must
        // enumerate through GetEnumerator.
        get { throw new System.InvalidOperationException(); }
    }

    public override bool MoveNext()
    {
        throw new System.InvalidOperationException();
    }
    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException();
    }
    void IEnumerator.Reset()
    {
        this.Reset();
    }
    #endregion

    internal ElementList Items
    {
        get { return items; }
    }

    internal void SetItems(ElementList items)
    {
        this.items = items;
    }

    internal Hashtable Entries
    {
        get { return Hashs; }
    }

    #region 变量声明
    Hashtable Hashs = new Hashtable();
    ElementList items = new ElementList();
    /// <summary>
    /// The rectangle starts empty, and only its location is ever changed here, so Center equals the
    /// location.
    /// </summary>
    RectangleF bounds = RectangleF.Empty;
    #endregion
}
