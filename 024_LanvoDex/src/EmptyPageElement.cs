/*
 * Null-object page element: every geometry and text query returns a fixed zero, empty or neutral
 * value, every setter discards its argument, and every enumeration member throws
 * InvalidOperationException. The location and bounds are static and built once, so all instances
 * report the same values and can stand in wherever a Block is required.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class EmptyPageElement : Block, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Default PointF, so X and Y are 0; Location and Anchor both return it.
    /// </summary>
    private static readonly System.Drawing.PointF emptyLocation;

    private static readonly System.Drawing.RectangleF emptyBounds;

    internal override System.Drawing.PointF Location()
    {
        return emptyLocation;
    }

    /// <summary>
    /// Ignores the new location, so Location keeps returning the zero point after any call.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(System.Drawing.PointF value)
    {

    }

    internal override System.Drawing.RectangleF Bounds()
    {
        return emptyBounds;
    }

    internal override void __n5feceb66ffc86f38d952786c(ClipRegion2 value)
    {

    }

    internal override string Label()
    {
        return "";
    }

    /// <summary>
    /// Rectangle.Empty converts implicitly to a RectangleF whose X, Y, width and height are all 0.
    /// </summary>
    internal override System.Drawing.RectangleF __n4e07408562bedb8b60ce05c1()
    {
        return System.Drawing.Rectangle.Empty;
    }

    internal override void __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF value)
    {
        return;
    }

    internal override float Offset()
    {
        return 0;
    }

    internal override System.Drawing.PointF Anchor()
    {
        return emptyLocation;
    }

    /// <summary>
    /// Returns 1 rather than 0, so multiplying a size by this scale leaves it unchanged.
    /// </summary>
    internal override float Scale()
    {
        return 1;
    }

    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    internal override float Spacing()
    {
        return 0;
    }

    /// <summary>
    /// The enumeration members all throw; the message joins a PdfNamedAction.b string with this
    /// element's ToString() text, so the exception names the instance.
    /// </summary>
    public override System.Collections.IEnumerator __nef2d127de37b942baad06145()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 7) + ToString());
    }

    public override bool __n5feceb66ffc86f38d952786c()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 5) + ToString());
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 5) + ToString());
    }

    internal override bool IsActive()
    {
        return false;
    }

    public override object Current()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 4) + ToString());
    }

    internal override float Rotation()
    {
        return 0;
    }

    internal override bool IsHidden()
    {
        return false;
    }

    internal override string Name()
    {
        return "";
    }

    static EmptyPageElement()
    {
        emptyLocation = new System.Drawing.PointF();
        emptyBounds = new System.Drawing.RectangleF();
    }
}
