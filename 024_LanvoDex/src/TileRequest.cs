/// <summary>
/// Stores a flag, an integer array and a count on top of the base context.
/// </summary>
internal class TileRequest : RasterizerBase
{
    public TileRequest(ExecutionContext context, bool option, int[] values, int count) : base(context)
    {
        this.option = option;
        this.values = values;
        this.count = count;
    }
}
