namespace MellaRio
{
    /// <summary>
    /// None is last, not zero, so the default value is Simple, not None.
    /// </summary>
    public enum AutoFormatType
    {
        Simple,
        Classic1,
        Classic_2,
        Classic_3,
        Accounting1,
        Accounting2,
        Accounting3,
        Accounting4,
        Colorful1,
        Colorful2,
        Colorful3,
        List1,
        List2,
        List3,
        Effect3D1,
        Effect3D2,
        None
    }
}
