/*
 * Wraps a UnicodeString together with a reference counter, capacity and tag values, and the stream
 * positions where the string was written. SetStartPosition captures the positions and then writes
 * the string. Dispose with disposing true raises the changed handler and then drops the string,
 * after which get_Size can no longer reach it.
 */
using System;

internal class SharedResource : Spire.DataExport.XLS.DisposabledObject
{

    private bool disposed;
    private int refCount;
    private int capacity;

    /// <summary>
    /// The global position of record payload start.
    /// </summary>
    private int startPosition;
    private int basePosition;
    private int tag;
    private UnicodeString store;

    private System.EventHandler changed;
    public SharedResource(UnicodeString store)
    {
        this.store = store;
    }

    public SharedResource(string text)
    {
        store = new UnicodeString(true, text);
    }

    /// <summary>
    /// disposed stops a second run; it is set even when disposing is false, and base.Dispose runs
    /// in the finally block even if the handler throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            try
            {
                if (disposing)
                {
                    RaiseChanged(this, new System.EventArgs());
                    this.store = null;
                }
                this.disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

    private void RaiseChanged(object sender, System.EventArgs e)
    {
        int key = 15;
        if (e == null)
        {
            throw new System.ArgumentNullException(Spire.DataExport.Common.FormatsExport.b("", key));
        }
        if (changed != null)
        {
            changed(sender, e);
        }
    }

    public void Acquire()
    {
        this.refCount += 1;
    }

    public void Release()
    {
        // Neither counter method checks bounds or disposes anything at zero, so Release can take
        // the count below zero.
        this.refCount -= 1;
    }

    public void SetStartPosition(TransferStream stream, int move)
    {
        this.startPosition = (int)stream.Position;
        // Example: with the stream at 100 and move 4, startPosition is 100 and basePosition 96.
        // Both are taken before the string is written, so they mark where it begins.
        this.basePosition = this.startPosition - move;
        this.store.WriteTo(stream);
    }

    public int get_RefCount()
    {
        return this.refCount;
    }

    public int get_Capacity()
    {
        return this.capacity;
    }

    public void set_Capacity(int value)
    {
        this.capacity = value;
    }

    public int get_Size()
    {
        return this.store.GetByteSize();
    }

    public int get_Tag()
    {
        return this.tag;
    }

    public void set_Tag(int value)
    {
        this.tag = value;
    }

    public UnicodeString get_Store()
    {
        return this.store;
    }

    public System.EventHandler get_Changed()
    {
        return changed;
    }

    public void set_Changed(System.EventHandler value)
    {
        this.changed = value;
    }
}
