/// <summary>
/// ArrayConstantReader
/// </summary>
internal struct ArrayConstantReader
{
    /// <summary>
    /// Static fields, so every instance shares them; each starts at zero.
    /// </summary>
    public static int Margin=0;
    public static int Offset=0;
    public static int MaxCells=0;
}
