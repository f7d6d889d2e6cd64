// The parameter test DateTimeProperty.2 (VALUE=DATE selects the date-only parse) and TimeZoneProperty make: whether the
// given parameter has this parameter's name and value. Parameter names and enumerated values are case-insensitive
// (RFC 5545 3.2), so both compare without case; null is no match.
using System;

internal abstract partial class ParameterBase
{
    public bool Matches(ParameterBase other)
    {
        return other != null
            && string.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase)
            && string.Equals(this.GetValue(), other.GetValue(), StringComparison.OrdinalIgnoreCase);
    }
}
