using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Authentication;
using RenvoNex.Implementation.Utility;
using RenvoNex.Utility;

namespace RenvoNex.Implementation.Pop3
{
    /// <summary>
    /// defines enumeration Pop3ConnectionState that indicates the POP3 Connection State
    /// </summary>
    internal enum Pop3ConnectionState
    {
        /// <summary>
        /// indicates the Pop3ConnectionState.Authentication state
        /// </summary>
        Authentication,
        /// <summary>
        /// indicates the Pop3ConnectionState.Transaction state
        /// </summary>
        Transaction,
        /// <summary>
        /// indicates the Pop3ConnectionState.Update state
        /// </summary>
        Update
    }

    /// <summary>
    /// defines enumeration Pop3ListField that indicates the POP3 List field
    /// </summary>
    [Flags]
    internal enum Pop3ListFields
    {
        /// <summary>
        /// indicates the Pop3ListField.UniqueId
        /// </summary>
        UniqueId = 0x1,
        /// <summary>
        /// indicates the Pop3ListField.SequenceNumber
        /// </summary>
        SequenceNumber = 0x2,
        /// <summary>
        /// indicates the Pop3ListField.Size
        /// </summary>
        Size = 0x4,
        /// <summary>
        /// indicates the Pop3ListField.Header
        /// </summary>
        Header = 0x8,
    }
    /// <summary>
    /// Chooses when TLS is set up on a POP3 connection. The numbers match SmtpSecurityMode value
    /// for value, so a cast between the two keeps its meaning.
    /// </summary>
    internal enum Pop3SecurityMode
    {
        /// <summary>
        /// Explicit opens the connection in plain text and upgrades it once connected. It is 1 even
        /// though it is declared first, so code that stores or casts the number depends on it
        /// staying 1.
        /// </summary>
        Explicit = 1,
        /// <summary>
        /// Implicit negotiates TLS as soon as the socket connects. Being 0, it is what an unset
        /// field or default(Pop3SecurityMode) holds, so renumbering would silently change the
        /// default mode.
        /// </summary>
        Implicit = 0
    }

    /// <summary>
    /// defines enumeration Pop3State that indicates the POP3 State
    /// </summary>
    [Flags]
    internal enum Pop3State
    {
        /// <summary>
        /// indicates the Pop3State.All
        /// </summary>
        All = Authenticated | Nonauthenticated,

        /// <summary>
        /// indicates the Pop3State.Authenticated
        /// </summary>
        Authenticated = 0x8,

        /// <summary>
        /// indicates the Pop3State.Disconnected
        /// </summary>
        Disconnected = 0x10,

        /// <summary>
        /// indicates the Pop3State.Nonauthenticated
        /// </summary>
        Nonauthenticated = 0x1,

        /// <summary>
        /// indicates the Pop3State.None
        /// </summary>
        None = 0x0,

        /// <summary>
        /// indicates the Pop3State.Pass
        /// </summary>
        Pass = 0x4,

        /// <summary>
        /// indicates the Pop3State.User
        /// </summary>
        User = 0x2,
    }

    /// <summary>
    /// defines enumeration Pop3StatusCode that indicates the POP3 Status Code
    /// </summary>
    internal enum Pop3StatusCode
    {
        /// <summary>
        /// indicates the Pop3StatusCode.Err
        /// </summary>
        Error,
        /// <summary>
        /// indicates the Pop3StatusCode.Ok
        /// </summary>
        Ok,
        /// <summary>
        /// indicates the Pop3StatusCode.Continue
        /// </summary>
        Continue
    }

}
