/*
 * Stores a primitive's enabled flag, status, lock flag and priority as plain settable properties.
 * Status, lock and priority are also exposed through explicit implementations of the sprỶ
 * interface, and these forward to the public properties. WriteTo sends one keyword, derived from
 * the enabled flag, to a ContentWriter2.
 */
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PrimitiveState : sprỶ
{
    private bool enabled;
    private PrimitiveStatus status;
    private bool locked;
    private int priority;
    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }
    PrimitiveStatus sprỶ.ᜀ()
    {
        return Status;
    }
    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }
    bool sprỶ.ᜁ()
    {
        return Locked;
    }
    void sprỶ.ᜀ(bool A_0)
    {
        Locked = A_0;
    }
    public int Priority
    {
        get
        {
            return priority;
        }
        set
        {
            priority = value;
        }
    }
    int sprỶ.ᜂ()
    {
        return Priority;
    }
    /// <summary>
    /// Leaves enabled and locked false and priority 0, and status takes its default value.
    /// </summary>
    internal PrimitiveState()
    {
    }
    internal PrimitiveState(bool A_0)
    {
        enabled = A_0;
    }
    /// <summary>
    /// Takes the flag as a parameter, and WriteTo passes the current enabled value to it.
    /// </summary>
    private string GetKeyword(bool A_0)
    {
        int a = 11;
        if (!A_0)
        {
            return PdfNamedAction.b("", a);
        }
        return PdfNamedAction.b("", a);
    }
    public void WriteTo(ContentWriter2 A_0)
    {
        // Only the enabled flag reaches the writer; status, lock and priority are not serialized
        // here.
        A_0.ᜀ(GetKeyword(this.enabled));
    }
}
