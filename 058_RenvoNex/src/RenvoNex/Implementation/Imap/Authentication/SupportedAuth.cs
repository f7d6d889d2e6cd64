/*
 * Authentication mechanisms, each a single bit from 0x1 to 0x80, so several can be OR-ed into one
 * value; None is zero.
 */
namespace RenvoNex.Implementation.Imap.Authentication
{
    internal enum SupportedAuth
    {
        None = 0,
        Login = 0x1,
        NTLM = 0x2,
        GGSAPI = 0x4,
        WDigest = 0x8,
        Plain = 0x10,
        ClearText = 0x20,
        CramMD5 = 0x40,
        XOAUTH2 = 0x80,
    }
}
