/*
 * Bounds always returns an empty rectangle of zero size at the origin.
 */
using System.Drawing;

internal sealed class BoundsProvider
{
    public Rectangle Bounds
    {
        get
        {
            return new Rectangle();
        }
    }
}
