/*
 * Holds a status, an enabled flag and an index as plain settable properties. Save writes one fixed
 * value from PdfNamedAction.b to the writer and reads none of these fields.
 */
using LanvoDex.Actions;
using LanvoDex.IO;

internal class ObjectState : PdfObject2
{
    private PrimitiveStatus status;

    private bool isEnabled;

    private int index;

    public PrimitiveStatus Status
    {
        get { return status; }
        set { status = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public ObjectState()
    {
    }

    public void Save(IPdfWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 5));
    }
}
