using System.Net.Sockets;

namespace RenvoNex.Implementation.Smtp.Authentication
{
    /// <summary> 
    /// define the authentication type that adopted.
    /// </summary>
    internal enum AuthenticationType
    {
        /// <summary>
        /// no authentication
        /// </summary>
        None    = 0x00,
        /// <summary>
        /// use the LOGIN authentication.
        /// </summary>
        Login   = 0x01,
        /// <summary>
        /// use the NTLM authentication.
        /// </summary>
        NTLM    = 0x02,
        /// <summary>
        /// use the Kerberos authentication.
        /// </summary>
        GGSAPI  = 0x04,
        /// <summary>
        /// use the WDigest authentication.
        /// </summary>
        WDigest = 0x08,
        
        /// <summary>
        /// use the XOAuth2 authentication.
        /// https://developers.google.com/gmail/api/xoauth2-protocol#smtp_protocol_exchange
        /// </summary>
        XOAUTH2 = 0x80,
    }
}
