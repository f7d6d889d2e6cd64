/// <summary>
/// Holds 64 short coefficients and a dirty flag, read and written through the IsDirty overloads.
/// </summary>
internal class LayoutContainer
{
    bool isDirty;
    internal readonly short[] coefficients = new short[0x40];
    internal LayoutContainer() { }
    public bool IsDirty()
    {
        return isDirty;
    }

    public void IsDirty(bool value)
    {
        isDirty = value;
    }
}
