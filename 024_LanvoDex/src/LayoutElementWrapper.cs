/*
 * Wraps a page layout as a drawable layout element whose position and size are read live from that
 * layout. The constructor links the two both ways and snapshots the layout bounds into a cache.
 * After that, only SetCachedBounds changes the cache. Drawing appends a rectangle with a solid
 * white fill over the layout bounds.
 */
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Exporting.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Drawing;
internal partial class LayoutElementWrapper : LayoutElement
{
    internal LayoutElementWrapper(PageLayout A_0)
    {
        this.pageLayout = A_0;
        // Hands this wrapper to the layout, giving the layout a reference back to its element.
        this.pageLayout.SetElement(this);
        this.cachedBounds = this.pageLayout.Bounds();
    }

    internal override void Draw(DrawingContext A_0)
    {
        base.Draw(A_0);
        // Built from the live Bounds rather than the cached snapshot, so the rectangle follows
        // later layout changes.
        DrawCommand command = DrawCommand.FromRectangle(this.Bounds());
        command.SetFill(new SolidFill(ArgbColor.White));
        A_0.AddInstruction(command);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PageLayout Layout()
    {
        
        return this.pageLayout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        
        return this.pageLayout.Bounds();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location()
    {
        
        return this.pageLayout.Bounds().Location;
    }

    /// <summary>
    /// Ignored because Location always reads from the layout, so to move the element, move the
    /// layout instead.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(PointF A_0)
    {
        
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsClipped()
    {
        
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF CachedBounds()
    {
        
        return this.cachedBounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCachedBounds(RectangleF A_0)
    {
        
        this.cachedBounds = A_0;
    }
}
