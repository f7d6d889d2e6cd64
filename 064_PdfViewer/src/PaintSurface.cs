/*
 * Keeps a multicast paint handler that callers can add to and remove from without locks, plus two
 * plain integer offsets. AddPaint and RemovePaint publish a combined or reduced handler only if
 * the field still holds the snapshot they read. RaisePaint invokes the current handler list with
 * this object as the sender.
 */
using System;
using System.Windows.Forms;

internal class PaintSurface
{
    private int scrollpos, scrollMaximum;
    private PaintEventHandler paintHandler;

    public void AddPaint(PaintEventHandler value)
    {
        PaintEventHandler handler;
        PaintEventHandler prev;
        handler = paintHandler;
        // If another thread changed paintHandler in between, CompareExchange returns that newer
        // value, so the loop retries with it and no registration is lost.
        do
        {
            prev = handler;
            handler = System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref paintHandler, (PaintEventHandler)System.Delegate.Combine(prev, value), prev);
        } while (handler != prev);
    }

    public void RemovePaint(PaintEventHandler value)
    {
        PaintEventHandler handler;
        PaintEventHandler prev;
        handler = paintHandler;
        do
        {
            prev = handler;
            handler = System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref paintHandler, (PaintEventHandler)System.Delegate.Remove(prev, value), prev);
        } while (handler != prev);
    }

    public int GetOffsetX()
    {
        return scrollpos;
    }

    public void SetOffsetX(int value)
    {
        scrollpos = value;
    }

    /// <summary>
    /// The Y offset is stored in the field scrollMaximum and the X offset in scrollpos.
    /// </summary>
    public int GetOffsetY()
    {
        return scrollMaximum;
    }

    public void SetOffsetY(int value)
    {
        scrollMaximum = value;
    }

    public void RaisePaint(PaintEventArgs pe)
    {
        // The field is read once into a local, so a concurrent RemovePaint cannot null it between
        // check and call.
        PaintEventHandler handler = paintHandler;
        if (handler != null)
            handler.Invoke(this, pe);
    }
}
