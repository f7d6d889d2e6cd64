using System;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class EmptyCursor : WElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    #region 属性
    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF get_Anchor() { return new PointF(); }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void set_Anchor(PointF A_0) { }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF get_Bounds() { return new RectangleF(); }
    /// <summary>
    /// Does nothing, so the render context is left unchanged.
    /// </summary>
    internal override void ApplyStyle(RenderContext A_0) { }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string get_Label() { return ""; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF get_Frame() { return Rectangle.Empty; }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void set_Bounds(RectangleF A_0) { }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float get_Spacing() { return 0; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF get_Origin() { return new PointF(); }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float get_Zoom() { return 1; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override FontStyle get_Style() { return FontStyle.Undefined; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float get_Rotation() { return 0; }
    #endregion

    #region

    public override System.Collections.IEnumerator GetEnumerator()
    {
        // The message is the fixed text with this object's ToString appended.
        throw new InvalidOperationException("ZEKYFtWc9wYl3WV1kW4NU8vP9Gfk3I59a5mM6I2GxGlV7iOFTI4uPSzcBhnf" + this.ToString());//GetEnumerator
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // Forwards to the public override, so it throws as well.
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("ZEKYFtWc9wYl3WV1kW4NU8vP9Gfk3I59a5mM6I2GxGlV7iOFTI4uPSzcBhnf" + this.ToString());//MoveNext
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("ZEKYFtWc9wYl3WV1kW4NU8vP9Gfk3I59a5mM6I2GxGlV7iOFTI4uPSzcBhnf" + this.ToString());//Reset
    }

    void System.Collections.IEnumerator.Reset()
    {
        Reset();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool get_IsEmpty()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object get_Value()
    {
        // There is no content to return, so reading Value throws like enumeration does.
        throw new InvalidOperationException("ZEKYFtWc9wYl3WV1kW4NU8vP9Gfk3I59a5mM6I2GxGlV7iOFTI4uPSzcBhnf" + this.ToString());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float get_Width()
    {
        return 0.0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool get_IsLocked()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string get_Text()
    {
        return "";
    }
    #endregion
}
