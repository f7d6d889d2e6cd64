/*
 * IMAP enumerations: the tag that opens a response line, connection states as bit flags, the
 * outcome of a command reply, the security mode with Implicit as zero, and status codes from Bad
 * at zero to Unsolicited at 16.
 */
using System;

namespace RenvoNex.Implementation.Imap
{
    internal enum CommandTagType
    {
        None = 0,
        StarTag,
        IdentifierTag,
        PlusTag
    }
    
    [Flags]
    internal enum Imap4State
    {
        /// <summary>
        /// All is 7, the union of Nonauthenticated, Authenticated and Selected (1 | 2 | 4); it
        /// leaves out Idle at 8 and Disconnected at 16.
        /// </summary>
        All = 7,
        Authenticated = 2,
        Disconnected = 16,
        Idle = 8,
        Nonauthenticated = 1,
        None = 0,
        Selected = 4
    }
    
    internal enum ImapCommandReplyType
    { 
        Undetermined = 0,
        Success,
        Failure,
        Error,
        ContinuationRequest
    }
    
    internal enum ImapSecurityMode
    {
        Explicit = 1,
        Implicit = 0
    }
    
    internal enum ImapStatusCode
    {
        Bad = 0,
        Ok = 1,
        No = 2,
        Preauth = 3,
        Bye = 4,
        Alert = 5,
        BadCharset = 6,
        Capability = 7,
        Parse = 8,
        PermanentFlags = 9,
        ReadOnly = 10,
        ReadWrite = 11,
        TryCreate = 12,
        UIDNext = 13,
        UIDValidity = 14,
        Unseen = 15,
        Unsolicited = 16
    } 
}
