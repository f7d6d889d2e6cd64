// Written from its callers and its twin: the condition of a number-format section ("[>100]", or the
// implied >=0/<0 and >0/<0/=0 of a two- or three-section format), held by no folder. FormulaParser5 builds it from the
// section's comparison operator and number (FormulaParser5.cs:474, 545-580); PiecewiseFunction picks the first section
// whose condition the value meets (PiecewiseFunction.cs:135). The body as the other rendering's Criterion
// (BFRecord.asm.cs, out: Matches/MatchesValue over its own operator enum ValueKind8), here over PhaseKind.
using System;

internal class ComparisonCriterion
{
    private PhaseKind op;
    private double threshold;

    internal ComparisonCriterion(PhaseKind op, double threshold)
    {
        this.op = op;
        this.threshold = threshold;
    }

    // An operator outside the six listed never matches. PiecewiseFunction calls it for a number (PiecewiseFunction.cs:93/106/171,
    // twin TextSink.cs:86/98/158 Matches).
    internal bool MatchesThreshold(double value)
    {
        switch (this.op)
        {
            case PhaseKind.Equal: return (value == this.threshold);
            case PhaseKind.Greater: return (value > this.threshold);
            case PhaseKind.GreaterOrEqual: return (value >= this.threshold);
            case PhaseKind.Less: return (value < this.threshold);
            case PhaseKind.LessOrEqual: return (value <= this.threshold);
            case PhaseKind.NotEqual: return (value != this.threshold);
            default: return false;
        }
    }

    // Boolean and string values always pass; numbers and dates are compared as doubles (dates in the chosen date system);
    // any other type never matches.
    internal bool MatchesTypedValue(TypeCode type, object value, bool isDate1904)
    {
        switch (type)
        {
            case TypeCode.Boolean: return true;
            case TypeCode.String: return true;
            case TypeCode.Int32: return this.MatchesThreshold(((int)value));
            case TypeCode.Double: return this.MatchesThreshold((double)value);
            case TypeCode.DateTime: return this.MatchesThreshold(DateConversion.DateTimeToOaDate((DateTime)value, isDate1904));
            default: return false;
        }
    }
}
