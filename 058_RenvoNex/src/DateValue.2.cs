internal partial class DateValue : ComponentBase
{
    /// <summary>
    /// Date-only values format with this eight-digit year, month, day pattern.
    /// </summary>
    private const string SystemFormat = "yyyyMMdd";
    public DateValue() : base(System.DateTime.Now, SystemFormat)
    {
    }
    public DateValue(System.DateTime dt) : base(dt, SystemFormat)
    {
    }
}
