/*
 * Checks a subject device's level against a non-negative bound set at construction.
 */
using System;

internal class ValueCondition : BoundRule, IValidationRule
{
    public ValueCondition(ValueDescriptor name, ValueDescriptor value)
        : base(name, value)
    {
        if (GetValue() < 0)
        {
            throw new RuleException(value);
        }
    }

    public ValueCondition(ValueDescriptor name)
        : base(name, 0)
    {
    }

    public override Boolean IsTrue(Subject subject)
    {
        // A zero bound, which the one-argument constructor sets, matches any level above zero. Any
        // other bound needs an exact match.
        if (GetValue() == 0)
        {
            return subject.GetDevice().GetLevel() > GetValue();
        }

        return subject.GetDevice().GetLevel() == GetValue();
    }
}
