/*
 * Wraps a single TransformMatrix2 value, stored in the public Extent field.
 */
using LanvoDex.General.Render.WindowsNative.FontTools;


internal struct BoundsHolder
{
    public TransformMatrix2 Extent;
}
