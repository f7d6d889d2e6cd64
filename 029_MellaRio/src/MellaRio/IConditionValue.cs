/*
 * Settable threshold for a condition: its text Value, its ConditionValueType, and the IsGTE flag.
 */
namespace MellaRio
{
    public interface IConditionValue
    {
        bool IsGTE { get; set; }

        string Value { get; set; }

        ConditionValueType Type { get; set; }
    }
}
