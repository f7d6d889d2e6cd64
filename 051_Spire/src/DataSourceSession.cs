/*
 * Holds what a workbook export session shares: the owning WorkbookWriter and two readers, a
 * BofRecord and a DataSource, that subclasses use when they implement the two Write overloads onto
 * a TransferStream. Explicit disposal raises the Disposed handler first, then closes and clears
 * both readers. TotalCount adds the yd() values of the two readers.
 */
using System;
using Spire.DataExport.Common;
using Spire.DataExport.XLS;

/// <summary>
/// Supports a basic Dispose method.
/// </summary>
internal abstract class DataSourceSession : DisposabledObject
{
    private bool isDisposed;
    private WorkbookWriter owner;
    private BofRecord primaryReader;
    private DataSource secondaryReader;
    private EventHandler disposedHandler;
    public abstract void Write(TransferStream stream, BofRecord record);
    public abstract void Write(TransferStream stream);
    public DataSourceSession(WorkbookWriter book)
    {
        owner = book;
    }

    /// <summary>
    /// The isDisposed guard makes a second call do nothing. If the handler or a Close call throws,
    /// isDisposed stays false, but the finally block still runs base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            try
            {
                if (disposing)
                {
                    // The handler runs before CloseReaders, so subscribers can still reach both
                    // readers.
                    OnDisposed(this, new EventArgs());
                    CloseReaders();
                }

                isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

    private void OnDisposed(object sender, EventArgs e)
    {
        if (e == null)
            throw new ArgumentNullException(FormatsExport.b("rvrh", 9));
        if (disposedHandler != null)
        {
            disposedHandler(sender, e);
        }
    }

    /// <summary>
    /// Each reference is cleared after Close, so calling this again does not close the same reader
    /// twice.
    /// </summary>
    public void CloseReaders()
    {
        if (primaryReader != null)
        {
            primaryReader.Close();
            primaryReader = null;
        }

        if (secondaryReader != null)
        {
            secondaryReader.Close();
            secondaryReader = null;
        }
    }

    public WorkbookWriter Owner
    {
        get { return owner; }
    }

    public BofRecord PrimaryReader
    {
        get { return primaryReader; }
        set { primaryReader = value; }
    }

    public DataSource SecondaryReader
    {
        get { return secondaryReader; }
        set { secondaryReader = value; }
    }

    public virtual int TotalCount
    {
        // Both readers must be set before this is read.
        get { return primaryReader.yd() + secondaryReader.yd(); }
    }

    /// <summary>
    /// Occurs, when this object is to be disposed.
    /// </summary>
    public EventHandler Disposed
    {
        // Disposed is a plain delegate property, so assigning it replaces any handler set before.
        get { return disposedHandler; }
        set { disposedHandler = value; }
    }
}
