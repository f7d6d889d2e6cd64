/*
 * Holds the shared state for metafile playback. One context owns the document, the layout cache
 * (exposed as GraphicsState), a record reader over the document's record stream, and the helpers
 * that draw, track clipping, read paths and convert units. Each helper receives the context
 * itself, so helpers reach one another through its accessors. Warnings go to the cache's warning
 * sink and, like ApplyRecordState, mark that cache busy.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class RenderContext
{
    public RenderContext(RenderContext6 document, SizeF size, LayoutCache cache)
    {
        this.document = document;
        graphicsState = cache;
        // The reader must exist before PlayerState, which is built on it.
        resourceCache = new BinaryRecordReader(document.RecordStream());
        resourceLoader = new PlayerState(resourceCache);
        // Helpers receive this while the fields assigned after them are still null. A helper's
        // constructor must therefore not read the accessor of any helper created later in this
        // sequence.
        pathHandler= new DrawingSurface(this);
        textHandler = new MetafilePathReader(this);
        canvas= new ClipTracker(this, size);
        drawer = new RecordBuilder(this);
        recordHandler = new MetafilePlayer2(this);
        units = new UnitConverter2();
        // Active starts out as whether the cache is already loaded, and callers can change it
        // later through the setter.
        active = cache.IsLoaded();
    }

    private readonly RecordBuilder drawer;
    private readonly LayoutCache graphicsState;
    private readonly ClipTracker canvas;
    private readonly RenderContext6 document;
    private readonly DrawingSurface pathHandler;
    private readonly MetafilePathReader textHandler;
    private readonly BinaryRecordReader resourceCache;
    private readonly PlayerState resourceLoader;
    private readonly MetafilePlayer2 recordHandler;
    private readonly UnitConverter2 units;

    private bool active;

    [System.Runtime.CompilerServices.SpecialName]
    public bool Active()
    {
        return active;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Active(bool value)
    {
        active = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RecordBuilder Drawer()
    {
        return drawer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutCache GraphicsState()
    {
        return graphicsState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafilePlayer2 RecordHandler()
    {
        return recordHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ClipTracker Canvas()
    {
        return canvas;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PlayerState ResourceLoader()
    {
        return resourceLoader;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BinaryRecordReader ResourceCache()
    {
        return resourceCache;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DrawingSurface PathHandler()
    {
        return pathHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MetafilePathReader TextHandler()
    {
        return textHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WarningSink Warnings()
    {
        // No sink is stored here; each call fetches it from the cache passed to the constructor.
        return GraphicsState().WarningSink();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RenderContext6 Document()
    {
        return document;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public UnitConverter2 Units()
    {
        return units;
    }

    public void ApplyRecordState(GdiEmfPlusRecordType recordType)
    {
        MetafileRecordNameLookup.GetEmfPlusRecordName(recordType);
        // Sets the busy flag on the shared cache. EmfRecordPlayer also raises this flag when a
        // record is unsupported.
        GraphicsState().IsBusy(true);
    }

    public void ReportWarning(string message)
    {
        // The warning is logged as a layout warning from the metafile source, and the cache is
        // then marked busy.
        Warnings().Warn(LanvoDex.General.Paper.Base.WarningTypeCore.Layout,
                LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, message);
        GraphicsState().IsBusy(true);
    }

    public void ReportWarningWithArg(string message, string argument)
    {
        // Same as ReportWarning, but an extra argument is passed to the sink.
        Warnings().Warn(LanvoDex.General.Paper.Base.WarningTypeCore.Layout,
                LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, message, argument);
        GraphicsState().IsBusy(true);
    }

    public void HandleRecord(GdiEmfPlusRecordType recordType)
    {
    }
}
