/*
 * Builds text conditions on a header field by passing the field name, a value and one operator
 * token (Contains, NotContains, = or !=) to the inherited AddParameter. The four methods that take
 * a value reject null or empty input first. IsEmpty and IsNotEmpty supply an empty string
 * themselves with = or !=.
 */
using System;
using System.Web;

internal sealed class StringSearchTerm : HeaderField
{
    internal StringSearchTerm(string name, MessageSearchTerms terms) : base(name, terms) { }

    public SearchQuery Contains(string value)
    {
        // Empty input throws the same ArgumentNullException as null, so Contains("") fails instead
        // of adding a condition.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.AddParameter(this.FieldName, value, "Contains");
    }

    public SearchQuery NotContains(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.AddParameter(this.FieldName, value, "NotContains");
    }

    public SearchQuery IsEqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.AddParameter(this.FieldName, value, "=");
    }

    public SearchQuery IsNotEqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("value", "Field value should not be null or empty");
        }
        return this.AddParameter(this.FieldName, value, "!=");
    }

    /// <summary>
    /// This is the only way to reach "=" with an empty value, because IsEqualTo("") throws before
    /// calling AddParameter.
    /// </summary>
    public SearchQuery IsEmpty()
    {
        return this.AddParameter(this.FieldName, string.Empty, "=");
    }

    public SearchQuery IsNotEmpty()
    {
        return this.AddParameter(this.FieldName, string.Empty, "!=");
    }
}
