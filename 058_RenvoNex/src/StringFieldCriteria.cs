using System;

/// <summary>
/// String fields.
/// </summary>
internal sealed class StringFieldCriteria : CriteriaBase
{
    internal StringFieldCriteria(string name, MessageSearchFields method) : base(name, method)
    {

    }

    /// <summary>
    /// The field contains the specified value.
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter Contains(string value)
    {
        // An empty value is rejected here; IsEmpty is the way to search for an empty field.
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException("value", "Field value should not be null or empty");

        return CreateFilter(Name, value, "Contains");
    }

    /// <summary>
    /// The field does not contain the specified value.
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter NotContains(string value)
    {
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException("value", "Field value should not be null or empty");

        return CreateFilter(Name, value, "NotContains");
    }

    /// <summary>
    /// The field is equal to the specified value.
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter EqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException("value", "Field value should not be null or empty");

        return CreateFilter(Name, value, "=");
    }

    /// <summary>
    /// The field is not equal to the specified value.
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter NotEqualTo(string value)
    {
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException("value", "Field value should not be null or empty");

        return CreateFilter(Name, value, "!=");
    }

    /// <summary>
    /// Compares with the empty string, which the value-taking methods do not accept.
    /// </summary>
    public QueryFilter IsEmpty()
    {
        return CreateFilter(Name, string.Empty, "=");
    }

    public QueryFilter IsNotEmpty()
    {
        return CreateFilter(Name, string.Empty, "!=");
    }
}
