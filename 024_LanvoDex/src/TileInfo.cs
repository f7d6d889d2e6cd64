internal partial class TileInfo : BaseDecoder
{
    /// <summary>
    /// Stores the flag, the values array and the count as given.
    /// </summary>
    public TileInfo(Context context, bool useFlag, int[] values, int count) : base(context)
    {
        this.useFlag = useFlag;
        this.values = values;
        this.count = count;
    }
}
