/*
 * A transparent-styled control that paints a supplied image at its top-left corner over whatever
 * lies beneath it. The image comes from the constructor or the Overlay property and is drawn on
 * every paint, after the base painting. PageIndex and ImageOffset only store values for callers to
 * read back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    class ImageOverlayControl : Control
    {
        int  scale;

        PointF boxLocation;
        Image  mapImage;

        internal int PageIndex
        {
            get { return scale; }
            set { scale = value; }
        }

        internal PointF ImageOffset
        {
            get { return boxLocation; }
            set { boxLocation = value; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window style bit to the creation parameters; these are read
                // only when the window handle is created.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        internal Image Overlay
        {
            get { return mapImage; }
            set { mapImage = value; }
        }

        public ImageOverlayControl()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            this.BackColor = Color.CadetBlue;
        }

        public ImageOverlayControl(Image mapImg):this()
        {
            Overlay = mapImg;
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            this.Visible = false;
            System.Threading.Thread.Sleep(10); 
            this.Visible = true;
            base.OnLocationChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // With no overlay, only the CadetBlue back colour set in the constructor is painted.
            // The image is drawn at its own size, with no scaling to the control's bounds.
            if (Overlay != null)
            {
                e.Graphics.DrawImage(mapImage, 0, 0);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }
    }
}
