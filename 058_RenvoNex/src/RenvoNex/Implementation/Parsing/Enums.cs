/*
 * End types None, Until and Count, and frequencies from Secondly at 1 to Yearly at 7; Frequency
 * has no zero member.
 */
namespace RenvoNex.Implementation.Parsing
{
    internal enum EndType : int
    {
        None,
        Until,
        Count
    }

    internal enum Frequency : int
    {
        Secondly = 1,
        Minutely,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly
    };

}
