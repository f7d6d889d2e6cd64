/*
 * Draws a region by building a path and a BoxContainer from it. When Bounds is set, it adds the
 * result of Bounds.ᜀ for a computed fill area, then passes the container to ᜀ and returns it. The
 * call on context.ᜁ() before the try is paired with the one in the finally block, so the second
 * call runs even if drawing throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RegionRenderer : tz
{
    private bec bounds;

    public bec Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public override ContentNode Draw(sprᠪ context)
    {
        context.ᜁ().ᜀ(this.ᜁ());
        try
        {
            apl boundsPath = this.ᜁ(context);
            BoxContainer pathStyle = this.ᜄ().ᜀ(boundsPath);
            // When Bounds is null, nothing extra is added to pathStyle.
            if (this.Bounds != null)
            {
                RectangleF fillBounds = this.ᜁ().qjp();
                // The fill area defaults to the fill bounds moved to the origin. A non-empty
                // Bounds rectangle replaces it, offset from the fill bounds: fill bounds
                // (10,20,100,50) and Bounds (15,30,40,40) give (5,10,40,40).
                RectangleF fillArea = new RectangleF(0, 0, fillBounds.Width, fillBounds.Height);
                RectangleF shadowBounds = this.Bounds.ᜀ().qjp();
                // RectangleF.IsEmpty is true when the width or height is zero or negative, so such
                // a rectangle keeps the default area.
                if (shadowBounds.IsEmpty == false)
                {
                    fillArea = new RectangleF(shadowBounds.X - fillBounds.X, shadowBounds.Y - fillBounds.Y, shadowBounds.Width, shadowBounds.Height);
                }
                pathStyle.ᜁ(this.Bounds.ᜀ(context, fillArea, boundsPath));
            }
            ᜀ(context.ᜁ(), pathStyle);
            return pathStyle;
        }
        finally
        {
            context.ᜁ().ᜁ();
        }
    }
}
