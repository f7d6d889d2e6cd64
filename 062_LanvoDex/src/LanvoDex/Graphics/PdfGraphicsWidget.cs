// Base of what draws itself on a canvas (templates, text widgets, automatic fields): the subclass
// draws at the origin (DrawInternal), Draw places it at a location. Written from its callers.
using System.Drawing;

namespace LanvoDex.Graphics
{
    public abstract class PdfGraphicsWidget
    {
        protected abstract void DrawInternal(PdfCanvas graphics);

        public void Draw(PdfCanvas graphics)
        {
            this.Draw(graphics, PointF.Empty);
        }

        public void Draw(PdfCanvas graphics, PointF location)
        {
            this.Draw(graphics, location.X, location.Y);
        }

        public virtual void Draw(PdfCanvas graphics, float x, float y)
        {
            if (graphics == null)
            {
                throw new System.ArgumentNullException("graphics");
            }
            PdfGraphicsState state = graphics.Save();
            graphics.TranslateTransform(x, y);
            this.DrawInternal(graphics);
            graphics.Restore(state);
        }
    }
}
