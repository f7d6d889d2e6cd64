/// <summary>
/// Renders the source returned by wpe() into a LayoutElement2, with options set to vector metafile
/// rendering and the EmfPlus dual-mode choice. A ClipContext is handed to the renderer and checked
/// afterwards, and when its atbs() test is true an action is passed to the collector. The element's
/// Page() transform then receives the X and Y of the source's aivm() rectangle through alhe in
/// MatrixOrder.Append.
/// </summary>
internal class MetafileImageBuilder : GraphicsObject
{
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType dataType;

    private readonly ActionCollector collector;

    public MetafileImageBuilder(byte[] data, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType dataType, ActionCollector collector) : base(data)
    {
        this.collector = collector;
        this.dataType = dataType;
    }

    protected override TreeNode CreateRenderedMetafile()
    {
        DocumentSource2 options = new DocumentSource2();
        options.aosb(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MetafileRenderingModeCore.Vector);
        options.aosb(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.EmfPlusDualRenderingModeCore.EmfPlus);
        ClipContext clip = new ClipContext();
        MetafileRenderer renderer = MetafileRenderer.Create(wpe(), clip);
        LayoutElement2 element = renderer.Render(renderer.Source().aivn(), options);
        if (clip.atbs())
        {
            collector.ahgm(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        // When alhg holds for the current Page() and null, a new TransformMatrix2 is attached
        // before Page() is read again below.
        if (TransformMatrix2.alhg(element.Page(), null))
        {
            element.SetParentElement(new TransformMatrix2());
        }

        TransformMatrix2 transform = element.Page();
        System.Drawing.RectangleF e = renderer.Source().aivm();
        float offsetX = e.X;
        System.Drawing.RectangleF f = renderer.Source().aivm();
        transform.alhe(offsetX, f.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        return element;
    }
}
