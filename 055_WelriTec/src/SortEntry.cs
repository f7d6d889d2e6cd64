/// <summary>
/// An entry with a key, a value and an order.
/// </summary>
internal struct SortEntry
{
    /// <summary>
    /// The key.
    /// </summary>
    public string key;
    /// <summary>
    /// The value.
    /// </summary>
    public string value;
    /// <summary>
    /// The order.
    /// </summary>
    public int order;
}
