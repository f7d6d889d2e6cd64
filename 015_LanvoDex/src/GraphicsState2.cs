/*
 * Holds drawing-state defaults: -1 for StartIndex, EndIndex and Angle, an empty Dashes array, and
 * 1 for ScaleFactor and Opacity.
 */
using Color = System.Drawing.Color;

internal class GraphicsState2
{
    public GraphicsState2() {
    }

    internal ArgbColor Mode = ArgbColor.ArgbPos16777215;

    internal bool Enabled = true;

    internal int StartIndex = -1;

    internal int EndIndex = -1;

    internal float[] Dashes = new float[0];

    internal float Angle = -1f;

    internal float OffsetX;

    internal float OffsetY;

    internal float ScaleFactor = 1f;

    internal float Opacity = 1f;
}
