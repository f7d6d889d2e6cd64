/*
 * Holds a status, an enabled flag and a revision number for an object, each set and read through
 * plain accessor pairs with no checks. Save ignores all three values.
 */
using LanvoDex.General.Encryption;
using LanvoDex.General.Find;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Layer;
using LanvoDex.IO;
using System.Drawing.Drawing2D;
using LanvoDex.Texts;

internal class ObjectState : PdfObject2
{
    private LanvoDex.IO.PrimitiveStatus status;
    private bool enabled;
    private int revision;

    public LanvoDex.IO.PrimitiveStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
    {
        status = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int value)
    {
        revision = value;
    }

    public ObjectState()
    {
    }

    /// <summary>
    /// Writes one string from the PdfNamedAction helper; status, enabled and revision do not affect
    /// the output.
    /// </summary>
    public void Save(IDocumentHandle writer)
    {
        writer.Write(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
    }
}
