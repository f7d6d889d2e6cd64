/*
 * Empty cell handling 0 to 2, Gaps being the default.
 */
namespace MellaRio
{
    public enum SparklineEmptyCells
    {
        Gaps,
        Zero,
        Line
    }
}
