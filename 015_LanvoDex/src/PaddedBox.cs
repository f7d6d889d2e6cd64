/*
 * Pairs a Placement with a padding value and exposes the placement's data through virtual
 * accessors. Each accessor except Padding forwards to one Placement method, and their names do not
 * always match the method they call: Width returns GetPosition and Rotation returns
 * GetRemainingSpace.
 */
using System;
using System.Drawing;

internal class PaddedBox
{
    private Placement placement;
    private float padding;

    public virtual float Width() => 
        this.placement.GetPosition();

    /// <summary>
    /// Leaves placement null, so every accessor but Padding throws NullReferenceException until a
    /// subclass overrides it; Padding returns 0.
    /// </summary>
    public PaddedBox()
    {
    }

    public PaddedBox(Placement placement, float padding)
    {
        this.placement = placement;
        this.padding = padding;
    }

    public PaddedBox(float position, float padding, RectangleF bounds, byte flags)
    {
        // The Placement is built here from position, bounds and flags; only padding is kept
        // outside it.
        this.placement = new Placement(position, bounds, flags);
        this.padding = padding;
    }

    public virtual float Padding() => 
        this.padding;

    public virtual RectangleF Bounds() => 
        this.placement.GetBounds();

    public virtual float Left() => 
        this.placement.GetLeft();

    public virtual bool HasBorder() => 
        this.placement.IsEndAligned();

    public virtual bool IsLocked() => 
        this.placement.IsStartAligned();

    public virtual bool IsHidden() => 
        this.placement.HasExpandFlag();

    public virtual float Rotation() => 
        this.placement.GetRemainingSpace();

    /// <summary>
    /// Returns the placement's flags value and not a separate position in any list.
    /// </summary>
    public virtual int Index() => 
        this.placement.GetFlags();

    public virtual bool IsEnabled() => 
        this.placement.IsCenterAligned();

    public virtual bool IsSelected() => 
        this.placement.IsJustified();
}
