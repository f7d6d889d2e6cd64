internal partial class AxisScaleSolver
{
    /// <summary>
    /// Shared, writable statics; each stays zero until something assigns it.
    /// </summary>
    public static int EdgeMargin;
    public static int ControlGap;
    public static int LargeGap;
    public static int FourthValue;
}
