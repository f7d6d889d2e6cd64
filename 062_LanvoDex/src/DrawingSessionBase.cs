/*
 * Holds a metafile image and its drawing host for one drawing pass. TryLoad records the requested
 * size and ready flag, then asks the subclass to build the document node; on any exception it
 * marks the host failed and returns null instead of throwing.
 */
using System;
using System.Drawing;

internal abstract class DrawingSessionBase : IDisposable
{
    private readonly DrawingHost host;

    private readonly MetafileImage stream;

    private SizeF size;

    private bool ready;

    protected abstract DocumentNode CreateDecoder();

    protected DrawingSessionBase(MetafileImage A_0, DrawingHost A_1)
    {
        this.host = A_1;
        this.stream = A_0;
    }

    /// <summary>
    /// The session owns both objects it was given and disposes the image before the host.
    /// </summary>
    public virtual void Dispose()
    {
        this.stream.Dispose();
        this.host.Dispose();
    }

    public SizeF Size()
    {
        return this.size;
    }

    public bool IsReady()
    {
        return this.ready;
    }

    public DrawingHost Host()
    {
        return this.host;
    }

    internal MetafileImage Stream()
    {
        return this.stream;
    }

    protected IWarningReporter GetContext()
    {
        return this.Host().GetWarningReporter();
    }

    internal DocumentNode TryLoad(SizeF A_0, bool A_1)
    {
        DocumentNode result;
        try
        {
            // Size and flag are stored before CreateDecoder runs so the subclass can read them
            // through Size() and IsReady() while it builds the node.
            this.size = A_0;
            this.ready = A_1;
            result = this.CreateDecoder();
        }
        catch (Exception)
        {
            this.Host().SetFailed(true);
            result = null;
        }
        return result;
    }
}
