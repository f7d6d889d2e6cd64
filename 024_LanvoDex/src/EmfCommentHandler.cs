/// <summary>
/// Plays a metafile but acts only on GDI comment records, handing each to an EmfPlusContext; the
/// context is built in the first override, which must run before GetRenderSurface or record
/// handling use it.
/// </summary>
internal class EmfCommentHandler : MetafilePlayerBase {
    private EmfPlusContext context;
    public EmfCommentHandler(TiffMetafileInfo metafileInfo, PlayerOptions options) : base(metafileInfo, options) {
    }
    protected override void __n4e07408562bedb8b60ce05c1() {
        context = new EmfPlusContext(lnv(), lns(), lnu());
    }
    protected override ShapeNode GetRenderSurface() {
        return context.aeqg().xfh();
    }
    protected override void __nef2d127de37b942baad06145() {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType = qtm.aepf();
        // Any record type other than EmfGdiComment returns here untouched, so no other record
        // reaches the context.
        if (recordType != LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment) {
            return;
        }
        context.aeqf().amiu(qtl, lnt());
    }
}
