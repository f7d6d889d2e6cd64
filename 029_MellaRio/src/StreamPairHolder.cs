/*
 * Holds a FillSpec and a ByteStream built from the same PlotContext. Each is exposed both as its
 * concrete type, with a setter, and read-only through an interface. Dispose and the finalizer both
 * go through Dispose2, which runs once and disposes only primaryStream, and only on the explicit
 * Dispose path.
 */
using System;

internal class StreamPairHolder :IScrollView
{
    private FillSpec primaryStream;        
    private ByteStream secondaryStream;
    private bool disposed;

    internal StreamPairHolder( PlotContext context)
    {       
        secondaryStream = new ByteStream( context);
        primaryStream = new FillSpec(context);
        // Both streams take a value from the same context call, but with different arguments: 55
        // for the primary stream and 40 for the secondary.
        primaryStream.__n6b86b273ff34fce19d6b804e( context.__ne7f6c011776e8db7cd330b54( false).awtk( 55));
        secondaryStream.__n6b86b273ff34fce19d6b804e( context.__ne7f6c011776e8db7cd330b54( false).awtk( 40));
    }
    internal ByteStream SecondaryStream
    {
        get
        {
            return secondaryStream;
        }
        // Assigning a new stream does not dispose the one it replaces.
        set
        {
            secondaryStream = value;
        }
    }
    public IShapeFill SecondaryStreamAccess
    {
        get
        {
            return secondaryStream;
        }
    }
    internal FillSpec PrimaryStream
    {
        get
        {
            return primaryStream;
        }
        set
        {
            primaryStream = value;
        }
    }
    public IPrimaryStreamAccess PrimaryStreamAccess
    {
        get
        {
            return primaryStream;
        }
    }
    ~StreamPairHolder()
    {
        Dispose2( false);
    }
    public void Dispose()
    {
        Dispose2( true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The disposed flag turns repeated calls into no-ops. When called from the finalizer,
    /// disposing is false, so primaryStream is left alone.
    /// </summary>
    protected virtual void Dispose2( bool disposing)
    {
        if (disposed)
            return;
        if (disposing && primaryStream != null)
            primaryStream.Dispose();
        disposed = true;
    }
}
