/*
 * Abstract source of an on-demand stream, with a stored length that Length reports unless a
 * subclass overrides it.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics.Layer;

internal abstract partial class StreamSource
{
    public abstract Stream OpenStream();
    public virtual object Clone() { return MemberwiseClone(); }
    public virtual bool IsAvailable() { return true; }

    public virtual long Length() { return this.length; }

    public void SetLength(long value) { this.length = value; }

    private long length;
}
