/*
 * An exception for IMAP command outcomes that carries a ServiceOperation status. Its constructors
 * either build the message from that status, sometimes adding the server's response line, or take
 * the message as given. The status is saved to and read back from serialization data as an int
 * under "Status".
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

[Serializable]
internal class ImapException : Exception, ISerializable
{
    ServiceOperation stat;
    static string GetMessage(ServiceOperation stat, String ResponseLine)
    {
        return GetMessage(stat) + " " + string.Format("Server response : {0}", ResponseLine);
    }
    /// <summary>
    /// Maps Ok, No and Bad to fixed texts, and any other value gets the same text as Ok.
    /// </summary>
    static string GetMessage(ServiceOperation stat)
    {
        switch (stat)
        {
            case ServiceOperation.Ok: return "Command Sucessed.";

            case ServiceOperation.No: return "Command failure.";

            case ServiceOperation.Bad: return "Protocol error such as unreconized command or command syntax error.";
        }
        return "Command Sucessed.";
    }
    //internal methodss.
    internal ImapException(ServiceOperation stat)
        : base(GetMessage(stat))
    {
        this.stat = stat;
    }
    internal ImapException(ServiceOperation stat, string message)
        : base(message)
    {
        this.stat = stat;
    }

    public ImapException() : this(ServiceOperation.Bad) { }
    /// <summary>
    /// The status keeps the enum's default value, as it does in every other constructor that takes
    /// no status.
    /// </summary>
    public ImapException(String message) : base(message) { }
    public ImapException(String message, Exception ex) : base(message, ex) { }

    protected ImapException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // Reads the int that GetObjectData stored under "Status"; if that entry is missing,
        // GetInt32 throws.
        this.stat = (ServiceOperation)info.GetInt32("Status");
    }
    //========内部方法===========
    internal ImapException(ServiceOperation stat, string message, bool rtl)
        : base(GetMessage(stat, message))
    {
        this.stat = stat;
    }
    internal ImapException(string message, string ResponseLine)
        : base(message + " " + string.Format("Server response : {0}", ResponseLine))
    {
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Forwards to the public override, so calls through the interface store the status too.
        GetObjectData(info, context);
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
    {
        base.GetObjectData(serializationInfo, streamingContext);
        serializationInfo.AddValue("Status", (int)stat, typeof(int));
    }
    internal ServiceOperation GetStatus() { return stat; }
    internal void SetStatus(ServiceOperation value) { stat = value; }
}
