// Base of the widgets that lay themselves out over pages (text widget, shape widgets): Layout
// runs the widget's layouter; the BeginPageLayout / EndPageLayout events are raised by the
// layouters only when a handler is attached. Written from its callers.
using System.Drawing;

namespace LanvoDex.Graphics
{
    public abstract class PdfLayoutWidget : PdfGraphicsWidget
    {
        public event BeginPageLayoutEventHandler BeginPageLayout;

        public event EndPageLayoutEventHandler EndPageLayout;

        internal bool RaiseBeginPageLayout
        {
            get { return this.BeginPageLayout != null; }
        }

        internal bool RaiseEndPageLayout
        {
            get { return this.EndPageLayout != null; }
        }

        internal void OnBeginPageLayout(BeginPageLayoutEventArgs args)
        {
            if (this.BeginPageLayout != null)
            {
                this.BeginPageLayout(this, args);
            }
        }

        internal void OnEndPageLayout(EndPageLayoutEventArgs args)
        {
            if (this.EndPageLayout != null)
            {
                this.EndPageLayout(this, args);
            }
        }

        protected abstract PdfLayoutResult Layout(PdfLayoutParams param);

        public PdfLayoutResult Draw(PdfPageBase page, PointF location)
        {
            return this.Draw(page, new RectangleF(location, SizeF.Empty), null);
        }

        public PdfLayoutResult Draw(PdfPageBase page, RectangleF layoutRectangle, PdfTextLayout format)
        {
            if (page == null)
            {
                throw new System.ArgumentNullException("page");
            }
            PdfLayoutParams param = new PdfLayoutParams();
            param.Page = page;
            param.Bounds = layoutRectangle;
            param.Format = format != null ? format : new PdfTextLayout();
            return this.Layout(param);
        }
    }
}
