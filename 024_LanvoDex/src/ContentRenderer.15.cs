internal partial class ContentRenderer : spr5407
{
    public override ChartElement Render(spr4405 A_0)
    {
        ChartElement result;
        // State is pushed on A_0.aakb() before any work, and the finally block pops it with odi,
        // so the push and pop stay paired even when building the element throws.
        A_0.aakb().odh(__ne629fa6598d732768f7c726b());
        try
        {
            spr3001 asVisual = ufi(A_0);
            AxisElement asTemplateWithMK = __n4a44dc15364204a80fe80e90().uey(asVisual);
            // Without a render context the clip step is skipped, and the element goes straight to
            // __n4b227777d4dd1fc61c6f884f unclipped.
            if (RenderContext() != null)
            {
                System.Drawing.RectangleF mediaBox = __ne629fa6598d732768f7c726b().amri();
                System.Drawing.RectangleF clipRect = new System.Drawing.RectangleF(0f, 0f, mediaBox.Width, mediaBox.Height);
                System.Drawing.RectangleF drawRect = RenderContext().asqe().amri();
                // An empty draw rectangle leaves the clip as the whole media box at origin;
                // otherwise the draw rectangle is shifted into media-box coordinates, e.g. media
                // box at (10,20) and draw rect (30,50,100,40) give clip (20,30,100,40).
                if (!drawRect.IsEmpty)
                {
                    clipRect = new System.Drawing.RectangleF(drawRect.X - mediaBox.X, drawRect.Y - mediaBox.Y,
                                                             drawRect.Width, drawRect.Height);
                }

                asTemplateWithMK.ilz(RenderContext().asqe(A_0, clipRect, asVisual, true));
            }

            __n4b227777d4dd1fc61c6f884f(A_0.aakb(), asTemplateWithMK);
            result = __ne7f6c011776e8db7cd330b54().odk(asTemplateWithMK, A_0.aaka());
        }
        finally
        {
            A_0.aakb().odi();
        }
        return result;
    }

    protected override bool HasNamedAction()
    {
        return __n4a44dc15364204a80fe80e90().uex() == LanvoDex.Actions.PdfNamedAction.b(@".", 17);
    }

    public ContentRenderer()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public spr5803 RenderContext()
    {
        return assn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRenderContext(spr5803 A_0)
    {
        assn = A_0;
    }
}
