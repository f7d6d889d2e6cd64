/// <summary>
/// A closed set of save-format values. The static constructor builds five instances, each keyed by
/// a Guid, and the static accessor methods return those same shared objects. Equals and GetHashCode
/// both depend only on the Guid, so they agree with each other when instances are used as keys.
/// ToString compares by reference and gives a short name to four of the instances.
/// </summary>
internal sealed class MailMessageSaveType
{
    private System.Guid id;

    private static MailMessageSaveType mht;

    private static MailMessageSaveType eml;

    private static MailMessageSaveType emlx;

    private static MailMessageSaveType msg;

    private static MailMessageSaveType other;

    static MailMessageSaveType()
    {
        eml = new MailMessageSaveType(new System.Guid("{7829393E-1E00-4894-A904-D15EC1290AE0}"));
        mht = new MailMessageSaveType(new System.Guid("{7829393E-1E00-4894-A904-D15EC1290AE1}"));
        msg = new MailMessageSaveType(new System.Guid("{7829393E-1E00-4894-A904-D15EC1290AE2}"));
        other = new MailMessageSaveType(new System.Guid("{7829393E-1E00-4894-A904-D15EC1290AE3}"));
        emlx = new MailMessageSaveType(new System.Guid("{720A46CB-9373-4d83-A900-56260EE42237}"));
    }
    /// <summary>
    /// The constructor is private, so code outside this class cannot create further instances
    /// beside the five built by the static constructor.
    /// </summary>
    private MailMessageSaveType(System.Guid id)
    {
        this.id = id;
    }

    public override bool Equals(object obj)
    {
        MailMessageSaveType saveType;
        saveType = obj as MailMessageSaveType;
        // A null argument or an object of another type returns false instead of throwing.
        if (saveType == null)
        {
            return false;
        }
        return (id == saveType.id);
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    /// <summary>
    /// MsgUnicode has no name of its own and falls through to the bracketed form with its identifier.
    /// </summary>
    public override string ToString()
    {
        // No == operator is declared on this sealed class, so each test is a reference comparison
        // against one of the shared instances.
        if (this == msg)
        {
            return "Msg";
        }
        if (this == eml)
        {
            return "Eml";
        }
        if (this == mht)
        {
            return "Mht";
        }
        if (this == emlx)
        {
            return "Emlx";
        }
        return "[MailMessageSaveType: " + id + "]";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MailMessageSaveType Eml()
    {
        return eml;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MailMessageSaveType Emlx()
    {
        return emlx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MailMessageSaveType Mht()
    {
        return mht;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MailMessageSaveType Msg()
    {
        return msg;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MailMessageSaveType MsgUnicode()
    {
        // The field is named other, but it is the instance MsgUnicode hands out.
        return other;
    }
}
