/*
 * Base for players that render a byte stream using layout options. Dispose disposes both the
 * stream and the options passed to the constructor.
 */
using System;
using System.Drawing;

abstract partial class PlayerBase : IDisposable
{
    readonly LayoutOptions context;
    readonly ByteArrayStream source;
    SizeF size;
    bool clipToBounds;

    protected PlayerBase(ByteArrayStream stream, LayoutOptions options)
    {
        context = options;
        source = stream;
    }

    public virtual void Dispose()
    {
        source.Dispose();
        context.Dispose();
    }

    public SizeF GetSize()
    {
        return size;
    }

    public bool GetClipToBounds()
    {
        return clipToBounds;
    }

    public LayoutOptions GetContext()
    {
        return context;
    }

    internal ByteArrayStream GetSource()
    {
        return source;
    }

    protected DocumentPackage CreateHandler()
    {
        return GetContext().GetPackage();
    }

    internal VisualElement BeginRecording(SizeF targetSize, bool clip)
    {
        try
        {
            // Size and clip flag are stored before playback so PlayRecords can read them through
            // GetSize and GetClipToBounds.
            size = targetSize;
            clipToBounds = clip;
            return PlayRecords();
        }
        catch (Exception)
        {
            // Any exception during playback marks the options as failed and yields null rather
            // than propagating.
            GetContext().SetFailed(true);
            return null;
        }
    }
}
