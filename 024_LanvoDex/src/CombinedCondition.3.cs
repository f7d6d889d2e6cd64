using System;

class CombinedCondition : ConditionBase, IValidationRule
{
    /// <summary>
    /// Creates a new binary and instance.
    /// </summary>
    public CombinedCondition(IValidationRule left, IValidationRule right)
    {
        this.first = left;
        this.second = right;
    }

    public override Boolean IsTrue(Subject medium)
    {
        return first.Validate(medium) && second.Validate(medium);
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    /// <returns>The string representation of this condition.</returns>
    public override String ToString()
    {
        const Int32 space = 5;
        return first + " ".PadRight(space, ' ') + second;
    }
}
