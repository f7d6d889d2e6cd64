/*
 * None is 0 and the default, so real operators start with Between 1.
 */
namespace MellaRio
{
    public enum ComparisonOperatorType
    {
        None,
        Between,
        NotBetween,
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterOrEqual,
        LessOrEqual
    }
}
