/*
 * Holds no state, and its Viewport property always returns a default Rectangle.
 */
using System.Drawing;

internal sealed class ViewportHolder
{
    public Rectangle Viewport
    {
        get { return default(Rectangle); }
    }

    public ViewportHolder()
    {
    }
}
