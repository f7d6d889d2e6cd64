/*
 * A flags enum whose sma (0) means no bits are set and whose smb is the single bit 1.
 */
using Spire.License;

[System.Flags()]
internal enum MailFlags
{
    sma = 0,
    smb = 1,
}
