/*
 * Holds a status, a flag and an integer reference key as plain read-write properties for the
 * enabled-state contract, and writes itself as one fixed token.
 */
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PrimitiveStateHolder : IEnabledState
{
    #region Fields
    private PrimitiveStatus status;
    private bool flag;
    private int referenceKey;
    #endregion

    #region Properties
    public PrimitiveStatus Status
    {
        get
        {
            return this.status;
        }
        set
        {
            this.status = value;
        }
    }

    public bool Flag
    {
        get
        {
            return flag;
        }
        set
        {
            flag = value;
        }
    }

    public int ReferenceKey
    {
        get
        {
            return referenceKey;
        }
        set
        {
            referenceKey = value;
        }
    }
    #endregion

    public PrimitiveStateHolder()
    {

    }

    public void Write(IStreamSource writer)
    {
        // Write ignores all three fields and sends only that constant value to the writer.
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 5));
    }
}
