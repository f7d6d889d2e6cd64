namespace MellaRio
{
    public enum AxisType
    {
        Category,
        Value,
        Serie
    }

    /// <summary>
    /// Values are powers of two, so members can be OR-ed into one value.
    /// </summary>
    public enum AxisTypes
    {
        None    =   0,
        Row     =   1,
        Column  =   2,
        Page    =   4,
        Data    =   8
    }
}
