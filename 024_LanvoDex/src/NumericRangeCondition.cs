/*
 * Tests whether an integer attribute of the scope's origin element lies within optional inclusive
 * bounds read from two other attributes. Three gating checks on the origin's parent and attributes
 * must pass first, or the result is false.
 */
using System;
using LanvoDex.Actions;

internal class NumericRangeCondition : ConditionSelector
{
    public NumericRangeCondition(TokenReader reader) : base(reader)
    {
    }

    internal override bool Evaluate(DisposableScope scope)
    {
        int A = 0, B = 0, C = 0;
        string D = null;
        if (!scope.Origin().Parent().Equals(PdfNamedAction.b("Ⳋⴡⵌ⺎ⱐⵒⷔⷖ", 3)))
        {
            return false;
        }

        if (!SelectorBase.HasAttribute(scope.Origin(), PdfNamedAction.b("ⲱⴵⷔⷖ⺘ⱚ", 3)))
        {
            return false;
        }

        if (!SelectorBase.AttributeEquals(scope.Origin(), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), true))
        {
            return false;
        }

        // Once the gates pass, a missing or unparsable value is accepted rather than rejected.
        if (!SelectorBase.HasAttribute(scope.Origin(), PdfNamedAction.b("ⳏⴑⵒⷔⷖ⺘ⱚ", 3)))
        {
            return true;
        }

        D = SelectorBase.GetAttributeValue(scope.Origin(), PdfNamedAction.b("ⳋⴡⵌ⺎ⱐⵒⷔⷖ", 3));
        if (!int.TryParse(D, out A))
        {
            return true;
        }

        // An absent or unparsable lower bound becomes int.MinValue, so it excludes nothing, and
        // the upper bound below defaults to int.MaxValue the same way.
        if (SelectorBase.HasAttribute(scope.Origin(), PdfNamedAction.b("ⲋⵙⵒⷔⷖ⺘ⱚ", 3)))
        {
            D = SelectorBase.GetAttributeValue(scope.Origin(), PdfNamedAction.b("ⲏⵙⵒⷔⷖ⺎ⱐⵒⷔⷖ", 3));
            if (int.TryParse(D, out B) == false)
            {
                B = int.MinValue;
            }
        }
        else
        {
            B = int.MinValue;
        }

        if (SelectorBase.HasAttribute(scope.Origin(), PdfNamedAction.b("ⲝⵕⷔⷖ⺘ⱚ", 3)))
        {
            D = SelectorBase.GetAttributeValue(scope.Origin(), PdfNamedAction.b("ⲟⵕⷔⷖ⺎ⱐⷔ", 3));
            if (int.TryParse(D, out C) == false)
            {
                C = int.MaxValue;
            }
        }
        else
        {
            C = int.MaxValue;
        }

        // For example, a value of 5 with no lower bound and an upper bound of 3 checks 5 <= 3 and
        // returns false.
        if (B > A)
        {
            return false;
        }

        return A <= C;
    }
}
