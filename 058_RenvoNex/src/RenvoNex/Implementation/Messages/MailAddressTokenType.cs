/*
 * Token kinds for mail address parsing, numbered 0 to 7, with Unspecified at zero so a default
 * token kind is Unspecified.
 */
namespace RenvoNex.Implementation.Messages
{
    // Enumerates MailAddress tokens
    internal enum MailAddressTokenType
    {
        // Token types
        Unspecified     = 0x00,
        QuotedPair      = 0x01,
        QuotedString    = 0x2,
        Comment         = 0x3,
        AngleAddress    = 0x4,
        DomainLiteral   = 0x5,
        Mailbox         = 0x6,
        Phrase          = 0x7,
    }
}
