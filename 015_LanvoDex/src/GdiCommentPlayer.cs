/*
 * Plays records through MetafilePlayerBase, passing only GDI comment records to the render
 * context's record handler and returning the tracker's clip path from the result override.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GdiCommentPlayer
    : MetafilePlayerBase
{
    /// <summary>
    /// Null until the creation override runs, so the other two overrides rely on the base calling
    /// it first.
    /// </summary>
    private RenderContext renderContext;

    public GdiCommentPlayer(RenderContext6 document, LayoutCache cache)
        : base(document, cache)
    {
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        renderContext = new RenderContext(this.klb(), this.kky(), this.kla());
    }

    protected override DrawingElement __nef2d127de37b942baad06145()
    {
        return renderContext.Canvas().ComputeClipPath();
    }

    protected override void OnRecordStart()
    {
        if (this.metafileReader.adis() == GdiEmfRecordType.EmfGdiComment)
        {
            renderContext.RecordHandler().alcu(binaryReader, kkz());
        }
    }
}
