namespace MellaRio
{
    /// <summary>
    /// Vertical alignment names of the xlsx styles part (alignment/@vertical), numbered as VerticalAlignType.
    /// </summary>
    public enum VAlign2007
    {
        top = 0,
        center = 1,
        bottom = 2,
        justify = 3,
        distributed = 4
    }
}
