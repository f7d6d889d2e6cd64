internal partial class CustomTableWriter : BaseTableWriter
{
    /// <summary>
    /// Keeps the flag, the array reference and the count in inherited fields.
    /// </summary>
    public CustomTableWriter(ExecutionContext context, bool flag, int[] values, int count) : base(context)
    {
        oyt = flag;
        oyv = values;
        oyu = count;
    }
}
