/// <summary>
/// Plain settings with defaults: enabled, unit scales, no dashes, -1 for both indices and the
/// offset, and the default color alignment.
/// </summary>
internal class ShadingOptions
{
    internal float Left;
    internal float Top;
    internal ColorValue Alignment = ColorValue.Default;
    internal bool Enabled = true;
    internal int FirstIndex = -1;
    internal int LastIndex = -1;
    internal float[] Dashes = new float[0];
    internal float Offset = -1f;
    internal float ScaleX = 1f;
    internal float ScaleY = 1f;

    public ShadingOptions()
    {
    }
}
