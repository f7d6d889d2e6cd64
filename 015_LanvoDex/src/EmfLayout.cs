/// <summary>
/// Renders a page with ImageCodec when the options enable it, and keeps that output unless the
/// cache was marked dirty while rendering was forced; otherwise it clears the dirty mark and
/// renders again with MetafileWriter.
/// </summary>
internal class EmfLayout : LayoutBase2 {
    public EmfLayout(ByteReader A_0, PageCache A_1) : base(A_0, A_1) {
    }
    protected override ContentStream Render(System.Drawing.SizeF A_0, RenderOptions A_1) {
        if (A_1.IsPrimaryEnabled()) {
            ElementWriter writer = new ImageCodec(GetReader(), cache);
            bool flag = A_1.IsForced() ? true : A_1.GetFlag();
            ContentStream result = writer.Render(A_0, flag);
            if (!cache.IsDirty) {
                return result;
            }
            if (!A_1.IsForced()) {
                return result;
            }
        }
        cache.IsDirty = false;
        ElementWriter fallback = new MetafileWriter(GetReader(), cache);
        return fallback.Render(A_0, A_1.GetFlag());
    }
}
