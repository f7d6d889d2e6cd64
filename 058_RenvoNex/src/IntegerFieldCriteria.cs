internal sealed class IntegerFieldCriteria : CriteriaBase
{
    internal IntegerFieldCriteria(string name, MessageSearchFields method) : base(name, method)
    {

    }

    /// <summary>
    /// Equal to (=).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsEqualTo(int value)
    {
        return Compare(Name, value, "=");
    }

    /// <summary>
    /// Not equal to (!=).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsNotEqualTo(int value)
    {
        return Compare(Name, value, "!=");
    }

    /// <summary>
    /// Less (&lt;).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsLessThan(int value)
    {
        return Compare(Name, value, "<");
    }

    /// <summary>
    /// Greater (>).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsGreaterThan(int value)
    {
        return Compare(Name, value, ">");
    }

    /// <summary>
    /// Less or Equal (&lt;=).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsLessThanOrEqualTo(int value)
    {
        return Compare(Name, value, "<=");
    }

    /// <summary>
    /// Greater or Equal (>=).
    /// </summary>
    /// <param name="value">Value.</param>
    public QueryFilter IsGreaterThanOrEqualTo(int value)
    {
        return Compare(Name, value, ">=");
    }

    private QueryFilter Compare(string name, int value, string math)
    {
        // The number is formatted with the current culture's ToString.
        return CreateFilter(name, value.ToString(), math);
    }
}
