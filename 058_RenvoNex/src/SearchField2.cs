/*
 * Builds integer comparisons on a header field. Each public method picks one operator token (=,
 * !=, <, >, <=, >=) and passes it to the inherited AddParameter, along with the field name and the
 * value as text, then returns the resulting SearchQuery.
 */
using System.Globalization;
using System.Web;

internal sealed class SearchField2 : HeaderField
{
    internal SearchField2(string name, MessageSearchTerms terms) : base(name, terms) { }

    public SearchQuery IsEqualTo(int value)
    {
        return this.AddIntParameter(this.FieldName, value, "=");
    }

    public SearchQuery IsNotEqualTo(int value)
    {
        return this.AddIntParameter(this.FieldName, value, "!=");
    }

    public SearchQuery IsLessThan(int value)
    {
        return this.AddIntParameter(this.FieldName, value, "<");
    }

    public SearchQuery IsGreaterThan(int value)
    {
        return this.AddIntParameter(this.FieldName, value, ">");
    }

    public SearchQuery IsLessThanOrEqualTo(int value)
    {
        return this.AddIntParameter(this.FieldName, value, "<=");
    }

    public SearchQuery IsGreaterThanOrEqualTo(int value)
    {
        return this.AddIntParameter(this.FieldName, value, ">=");
    }

    /// <summary>
    /// All six comparisons route through here, so every integer is formatted the same way before
    /// reaching AddParameter. Every caller shown passes this.FieldName as fieldName.
    /// </summary>
    private SearchQuery AddIntParameter(string fieldName, int value, string op)
    {
        // int.ToString(CultureInfo.InvariantCulture) formats with the invariant culture, so 42 becomes "42".
        return this.AddParameter(fieldName, value.ToString(CultureInfo.InvariantCulture), op);
    }
}
