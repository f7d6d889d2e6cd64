/*
 * Contact output formats, VCard at zero and WebDav at 1, and follow-up flag strings numbered 1 to
 * 10 with no zero member.
 */
namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    internal enum ContactOutFormat
    {
        VCard = 0,
        WebDav = 1
    }

    internal enum FollowUpFlagString
    {
        Call = 1,
        DoNotForward = 2,
        FollowUp = 3,
        ForYourInformation = 4,
        Forward = 5,
        NoResponseNecessary = 6,
        Read = 7,
        Reply = 8,
        ReplyToAll = 9,
        Review = 10
    }
}
