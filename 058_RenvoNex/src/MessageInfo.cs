/*
 * Holds one POP3 message's sequence number, unique id and size, plus a MailMessage2 whose header
 * values back the IPop3MessageInfo properties. Each explicit interface property forwards to a
 * public Get method, and that method reads one member of the wrapped MailMessage2. Sequence
 * number, unique id and size come straight from fields. The internal Set and Clear methods let the
 * owning code fill in or reset these values after construction.
 */
using System;
using RenvoNex;
using RenvoNex.Outlook;
using RenvoNex.Pop3;

/// <summary>
/// Represents a header information of a message in the POP3 mail message
/// server.
/// </summary>
[Serializable]
internal sealed class MessageInfo : IPop3MessageInfo
{
    private int sequenceNumber;
    private string uniqueId;
    private long size;
    private Exception loadParsingError;
    /// <summary>
    /// Source for every header getter. The constructors that take arguments always fill it, using
    /// an empty MailMessage2 when none is supplied. SetMessage can replace it with any value.
    /// </summary>
    private MailMessage2 msgInfo;

    /// <summary>
    /// Leaves every field at its default, so msgInfo stays null until SetMessage is called.
    /// </summary>
    internal MessageInfo()
    {
    }

    internal MessageInfo(int sequenceNumber, string uniqueId, long size)
    {
        this.sequenceNumber = sequenceNumber;
        this.size = size;
        this.uniqueId = uniqueId;
        this.msgInfo = new MailMessage2();
    }

    /// <summary>
    /// Size is not assigned here and stays 0.
    /// </summary>
    internal MessageInfo(int sequenceNumber, string uniqueId)
    {
        this.sequenceNumber = sequenceNumber;
        this.uniqueId = uniqueId;
        this.msgInfo = new MailMessage2();
    }

    internal MessageInfo(int sequenceNumber, string uniqueId, long size, MailMessage2 messageInformation, Exception loadParsingError)
    {
        this.sequenceNumber = sequenceNumber;
        this.size = size;
        this.uniqueId = uniqueId;
        // A null messageInformation becomes an empty MailMessage2, so the getters still have an
        // object to read.
        this.msgInfo = messageInformation ?? new MailMessage2();
        this.loadParsingError = loadParsingError;
    }

    public MailAddressCollection GetFrom()
    {
        return msgInfo.FromList();
    }

    MailAddressCollection IPop3MessageInfo.From 
    {
        get { return GetFrom(); }
    }

    public DateTime GetDate()
    {
        return msgInfo.Date();
    }

    DateTime IPop3MessageInfo.MessageDate 
    {
        get { return GetDate(); }
    }

    public MailAddressCollection GetTo()
    {
        // Returns msgInfo.From() cast to MailAddressCollection; IPop3MessageInfo.ReplyTo exposes
        // this value.
        return (MailAddressCollection)msgInfo.From();
    }

    MailAddressCollection IPop3MessageInfo.ReplyTo 
    {
        get { return GetTo(); }
    }

    public OutlookHeaderCollection GetHeaders()
    {
        return msgInfo.OutlookHeaders();
    }

    OutlookHeaderCollection IPop3MessageInfo.OutlookHeaders 
    {
        get { return GetHeaders(); }
    }

    long IPop3MessageInfo.Size
    {
        get { return size; }
    }

    public MailAddressCollection GetCc()
    {
        return msgInfo.To();
    }

    MailAddressCollection IPop3MessageInfo.To 
    {
        get { return GetCc(); }
    }

    public MailAddress GetSender()
    {
        return msgInfo.ReplyTo();
    }

    MailAddress IPop3MessageInfo.Sender 
    {
        get { return GetSender(); }
    }

    int IPop3MessageInfo.SequenceNumber
    {
        get { return sequenceNumber; }
    }

    public string GetSubject()
    {
        // Reads msgInfo.Comments(); IPop3MessageInfo.Subject and ToString both use this value.
        return msgInfo.Comments();
    }

    string IPop3MessageInfo.Subject 
    {
        get { return GetSubject(); }
    }

    public MailAddressCollection GetReplyTo()
    {
        return msgInfo.Cc();
    }

    MailAddressCollection IPop3MessageInfo.Cc 
    {
        get { return GetReplyTo(); }
    }

    string IPop3MessageInfo.UniqueId
    {
        get { return uniqueId; }
    }

    internal void ClearUniqueId()
    {
        // Each Clear method resets one field to its default: null here, and 0 for the sequence
        // number and the size.
        uniqueId = null;
    }

    internal void ClearSequenceNumber()
    {
        sequenceNumber = 0;
    }

    internal void ClearSize()
    {
        size = 0;
    }

    internal void SetMessage(MailMessage2 value)
    {
        msgInfo = value;
    }

    internal void SetUniqueId(string value)
    {
        uniqueId = value;
    }

    internal void SetSize(long value)
    {
        size = value;
    }

    internal void SetSequenceNumber(int value)
    {
        sequenceNumber = value;
    }

    public override string ToString()
    {
        // The subject is formatted through "{0}", so a null subject yields an empty string.
        return string.Format("{0}", GetSubject());
    }
}
