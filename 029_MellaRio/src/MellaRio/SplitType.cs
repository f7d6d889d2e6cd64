/*
 * Split kinds 0 to 3, matching SplitType2007 member for member by position.
 */
namespace MellaRio
{
    public enum SplitType
    {
        Position,
        Value,
        Percent,
        Custom
    }
}
