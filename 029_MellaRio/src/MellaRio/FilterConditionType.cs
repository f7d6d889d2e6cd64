/*
 * Comparison operators numbered 1 to 6; 0 has no member, so the default value is unnamed.
 */
namespace MellaRio
{
    public enum FilterConditionType
    {
        Less = 1,
        Equal = 2,
        LessOrEqual = 3,
        Greater = 4,
        NotEqual = 5,
        GreaterOrEqual = 6
    }
}
