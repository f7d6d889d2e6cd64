abstract partial class CaptureBase : System.IDisposable
{
    private readonly PageRecorder host;

    private readonly MetafileImage resource;

    private System.Drawing.SizeF size;

    private bool frozen;

    protected CaptureBase(MetafileImage resource, PageRecorder host)
    {
        this.host = host;
        this.resource = resource;
    }

    /// <summary>
    /// Disposes the metafile and then the recorder, so callers must not use either object after
    /// disposing this one.
    /// </summary>
    public virtual void Dispose()
    {
        resource.Dispose();
        host.Dispose();
    }

    public System.Drawing.SizeF GetSize()
    {
        return size;
    }

    public bool IsFrozen()
    {
        return frozen;
    }

    public PageRecorder GetHost()
    {
        return host;
    }

    internal MetafileImage GetResource()
    {
        return resource;
    }

    protected IWarningReporter GetSurface()
    {
        return GetHost().GetWarningReporter();
    }

    /// <summary>
    /// Sets size and frozen before calling CaptureCore, so GetSize and IsFrozen return the new
    /// values while the capture runs; any exception is swallowed and returns null.
    /// </summary>
    internal ChartSeriesElement TryCapture(System.Drawing.SizeF size, bool frozen)
    {
        ChartSeriesElement result;
        try
        {
            this.size = size;
            this.frozen = frozen;
            result = CaptureCore();
        }
        catch (System.Exception)
        {
            // On failure the host is marked hidden, and size and frozen keep the values just set.
            GetHost().IsHidden = true;
            result = null;
        }

        return result;
    }

}
