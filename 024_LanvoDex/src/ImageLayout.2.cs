/// <summary>
/// Holds layout settings as a plain data holder: StartIndex, EndIndex and Threshold default to -1,
/// both scales to 1, and Dashes to an empty array.
/// </summary>
internal class ImageLayout
{
    internal float OffsetX;

    internal float OffsetY;

    internal ActionValue Alignment = ActionValue.abie;

    internal bool Visible = true;

    internal int StartIndex = -1;

    internal int EndIndex = -1;

    internal float[] Dashes = new float[0];

    internal float Threshold = -1f;

    internal float ScaleX = 1f;

    internal float ScaleY = 1f;
}
