/*
 * ElementCollection is a layout element that keeps a rectangle, a DocumentNode of style data and a
 * Hashtable of ShapePath-to-int entries filled by Register. Its position and bounds come from the
 * rectangle, Anchor is the rectangle's centre, and most other layout properties return fixed
 * values. A foreach over the object uses the hashtable's enumerator and so yields the registered
 * DictionaryEntry pairs. The object's own MoveNext, Reset and Current throw
 * InvalidOperationException, so it cannot be stepped as an enumerator itself.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;

internal class ElementCollection : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Starts as RectangleF.Empty, and only its Location is ever changed, by SetPosition, so its
    /// size stays zero.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    private DocumentNode styleInfo;
    /// <summary>
    /// Keyed by ShapePath, with int values boxed on insertion; read back through PropertyTable or
    /// enumeration.
    /// </summary>
    private System.Collections.Hashtable propertyTable;

    internal ElementCollection()
    {
        propertyTable = new System.Collections.Hashtable();
        styleInfo = new DocumentNode();
        bounds = System.Drawing.RectangleF.Empty;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    
    internal override System.Drawing.PointF IsEnabled()
    {
        // Returns the rectangle's top-left corner, the point SetPosition writes.
        return this.bounds.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override void SetPosition(System.Drawing.PointF value)
    {
        // Assigns through the non-readonly field, so the stored rectangle itself is updated and
        // not a copy.
        this.bounds.Location = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override System.Drawing.RectangleF Bounds()
    {
        return this.bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override string Label()
    {
        return "";
    }

    /// <summary>
    /// Area is separate from bounds: it always reads as Empty, and SetArea below discards its
    /// value.
    /// </summary>
    internal override System.Drawing.RectangleF GetArea()
    {
        return System.Drawing.RectangleF.Empty;
    }

    internal override void SetArea(System.Drawing.RectangleF value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override float Width()
    {
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override System.Drawing.PointF Anchor()
    {
        // Centre of the bounds; with the size kept at zero, a location of (10, 20) gives an anchor
        // of (10, 20).
        return new System.Drawing.PointF(this.Bounds().Width / 2 + this.Bounds().X, this.Bounds().Height / 2 + this.Bounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override float Scale()
    {
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]

    internal override string Caption()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override float Opacity()
    {
        return 1;
    }

    #region IEnumerable 成员

    /// <summary>
    /// Hands out the hashtable's enumerator, so enumeration works even though this object's own
    /// IEnumerator members throw.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator()
    {
        return this.PropertyTable().GetEnumerator();
    }

    #endregion

    #region IEnumerator 成员

    /// <summary>
    /// The explicit interface member forwards to the public override, so both routes return the
    /// hashtable enumerator.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override bool MoveNext()
    {
        // Stepping this object directly always fails; callers must enumerate the result of
        // GetEnumerator.
        throw new System.InvalidOperationException(PdfNamedAction.b(null, 16));
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b(null, 8));
    }

    void System.Collections.IEnumerator.Reset()
    {
        this.Reset();
    }

    #endregion

    internal override void Render(SizedShape shape)
    {
    }

    internal void Register(ShapePath key, int value)
    {
        // Hashtable.Add throws ArgumentException for a key that is already present and
        // ArgumentNullException for a null key.
        this.PropertyTable().Add(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal DocumentNode StyleInfo()
    {
        return this.styleInfo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void StyleInfo(DocumentNode value)
    {
        // Replaces the non-null default DocumentNode created in the constructor, and accepts null.
        this.styleInfo = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override bool IsSelected()
    {
        return false;
    }

    #region IEnumerator 成员

    [System.Runtime.CompilerServices.SpecialName]
    
    public override object Current { get {
        throw new System.InvalidOperationException(PdfNamedAction.b(null, 12));
    } }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    
    internal override float Weight()
    {
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsVisible()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    
    internal System.Collections.Hashtable PropertyTable()
    {
        // Returns the live table, so changes made by callers are seen by Register and by
        // enumeration.
        return this.propertyTable;
    }
}
