/*
 * Holds a comparison operator and a numeric threshold, and tests values against them.
 * MatchesObject takes the runtime type code of the value and passes it to MatchesValue.
 * MatchesValue turns ints, doubles and dates into doubles for Matches. Booleans and strings always
 * pass, while other types and unknown operators never do.
 */
using System;

internal class Criterion
{
    private ValueKind8 op;
    private double threshold;

    internal Criterion(ValueKind8 op, double threshold)
    {
        this.op = op;
        this.threshold = threshold;
    }

    internal ValueKind8 Operator
    {
        get { return this.op; }
    }

    internal double Threshold
    {
        get { return this.threshold; }
    }

    internal bool Matches(double value)
    {
        switch (this.op)
        {
            // Equal and NotEqual compare doubles exactly, with no tolerance.
            case ValueKind8.Equal: return (value == this.threshold);
            case ValueKind8.Greater: return (value > this.threshold);
            case ValueKind8.GreaterOrEqual: return (value >= this.threshold);
            case ValueKind8.Less: return (value < this.threshold);
            case ValueKind8.LessOrEqual: return (value <= this.threshold);
            case ValueKind8.NotEqual: return (value != this.threshold);
            default: return false;
        }
    }

    internal bool MatchesValue(TypeCode type, object value, bool isDate1904)
    {
        switch (type)
        {
            case TypeCode.Boolean: return true;
            case TypeCode.String: return true;
            // The boxed value is unboxed as int first, because casting a boxed int straight to
            // double would throw InvalidCastException.
            case TypeCode.Int32: return this.Matches((double) ((int) value));
            case TypeCode.Double: return this.Matches((double) value);
            case TypeCode.DateTime: return this.Matches(DateConversion.DateTimeToOaDate((DateTime) value, isDate1904));
            default: return false;
        }
    }

    internal bool MatchesObject(object value, bool isDate1904)
    {
        // A null value throws here, since GetType is called on it.
        return this.MatchesValue(Type.GetTypeCode(value.GetType()), value, isDate1904);
    }
}
