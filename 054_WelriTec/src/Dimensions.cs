/*
 * Holds a width, a height and a depth as plain integer fields.
 */
using WelriTec.Fields.Shape;

internal class Dimensions
{
    internal int Width;
    internal int Height;
    internal int Depth;
}
