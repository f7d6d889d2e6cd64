internal partial struct LayoutEngine
{
    /// <summary>
    /// Static, so one copy is shared by all LayoutEngine values; each starts at zero.
    /// </summary>
    public static int FirstValue;
    public static int SecondValue;
    public static int ThirdValue;
}
