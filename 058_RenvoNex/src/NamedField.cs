/*
 * Builds text criteria for a named field by passing the inherited gvu, a string value and an
 * operator (Contains, NotContains, = or !=) to the inherited gvw. The four methods that take a
 * value reject null or empty input, so a comparison against the empty string can only be built
 * through IsEmpty and IsNotEmpty.
 */
using System;

internal sealed class NamedField : FieldCriteria
{
    internal NamedField(string fieldName, MessageFilter filter) : base(fieldName, filter)
    {
    }

    public Criterion Contains(string value)
    {
        // An empty string is refused here too, with ArgumentNullException rather than
        // ArgumentException.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.gvw(this.gvu, value, "Contains");
    }

    public Criterion NotContains(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.gvw(this.gvu, value, "NotContains");
    }

    public Criterion EqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.gvw(this.gvu, value, "=");
    }

    public Criterion NotEqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.gvw(this.gvu, value, "!=");
    }

    /// <summary>
    /// Pairs "=" with string.Empty, the one value that EqualTo refuses to accept.
    /// </summary>
    public Criterion IsEmpty()
    {
        return this.gvw(this.gvu, string.Empty, "=");
    }

    public Criterion IsNotEmpty()
    {
        return this.gvw(this.gvu, string.Empty, "!=");
    }
}
