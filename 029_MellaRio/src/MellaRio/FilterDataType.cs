/*
 * Filter value kinds numbered 0 to 6, where NotUsed at 0 is the default.
 */
namespace MellaRio
{
    public enum FilterDataType
    {
        NotUsed = 0,
        FloatingPoint = 1,
        String = 2,
        Boolean = 3,
        ErrorCode = 4,
        MatchAllBlanks = 5,
        MatchAllNonBlanks = 6
    }
}
