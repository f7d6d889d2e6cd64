/*
 * Models a closed set of mail save formats as five shared instances. Each is built once in the
 * static constructor from a fixed Guid and handed out by the matching Get method. The private
 * constructor keeps outside code from creating more. Equality and hashing go by the Guid, while
 * ToString checks reference identity against the stored instances to choose a short name.
 */
using System;

internal sealed class MailMessageSaveType
{
    private Guid id;

    private static MailMessageSaveType mht;

    private static MailMessageSaveType eml;

    private static MailMessageSaveType emlx;

    private static MailMessageSaveType msg;

    private static MailMessageSaveType other;

    static MailMessageSaveType()
    {
        eml = new MailMessageSaveType(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE0}"));
        mht = new MailMessageSaveType(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE1}"));
        msg = new MailMessageSaveType(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE2}"));
        other = new MailMessageSaveType(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE3}"));
        emlx = new MailMessageSaveType(new Guid("{720A46CB-9373-4d83-A900-56260EE42237}"));
    }

    private MailMessageSaveType(Guid id)
    {
        this.id = id;
    }

    /// <summary>
    /// Returns false for null or for any object that is not a MailMessageSaveType. Otherwise two
    /// instances match when their Guids are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        MailMessageSaveType saveType = obj as MailMessageSaveType;
        if (saveType == null)
        {
            return false;
        }
        return id == saveType.id;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public override string ToString()
    {
        // The casts to object force a reference comparison, so the Equals override plays no part.
        // Only the stored msg, eml, mht and emlx instances get a short name.
        if ((object)this == (object)msg)
        {
            return "Msg";
        }
        if ((object)this == (object)eml)
        {
            return "Eml";
        }
        if ((object)this == (object)mht)
        {
            return "Mht";
        }
        if ((object)this == (object)emlx)
        {
            return "Emlx";
        }
        // The instance returned by GetOther has no short name, so it reaches this fallback, which
        // prints its Guid inside brackets.
        return "[MailMessageSaveType: " + id + "]";
    }

    public static MailMessageSaveType GetEml()
    {
        return eml;
    }

    public static MailMessageSaveType GetEmlx()
    {
        return emlx;
    }

    public static MailMessageSaveType GetMht()
    {
        return mht;
    }

    public static MailMessageSaveType GetMsg()
    {
        return msg;
    }

    public static MailMessageSaveType GetOther()
    {
        return other;
    }
}
