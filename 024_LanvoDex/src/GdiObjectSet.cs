/// <summary>
/// Holds three RotationAngle values in separate private fields, each read and replaced only through
/// its own getter and setter pair, with no checks or conversion, so a field never set keeps the
/// language default for RotationAngle.
/// </summary>
internal class GdiObjectSet
{
    private RotationAngle primary;

    private RotationAngle secondary;

    private RotationAngle tertiary;

    internal RotationAngle GetPrimary()
    {
        return this.primary;
    }

    internal void SetPrimary(RotationAngle value)
    {
        this.primary = value;
    }

    internal RotationAngle GetSecondary()
    {
        return this.secondary;
    }

    internal void SetSecondary(RotationAngle value)
    {
        this.secondary = value;
    }

    internal RotationAngle GetTertiary()
    {
        return this.tertiary;
    }

    internal void SetTertiary(RotationAngle value)
    {
        this.tertiary = value;
    }
}
