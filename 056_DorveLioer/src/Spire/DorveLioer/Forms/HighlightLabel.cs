/*
 * A Label that paints itself with a semi-transparent yellow back colour, for laying over other
 * content; it keeps an optional image in a field of its own.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    class HighlightLabel : Label
    {
        Image backImage;

        internal new Image BackgroundImage
        {
            get { return backImage; }
            set { backImage = value; }
        }

        public HighlightLabel()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            // Alpha 80 of 255 makes the colour about 31% opaque. The SupportsTransparentBackColor
            // style set above is what lets BackColor take a non-opaque value without an
            // ArgumentException.
            this.BackColor = Color.FromArgb(80, 255, 255, 0);
        }

        public HighlightLabel(Image img) : this()
        {
            backImage = img;
        }

        /// <summary>
        /// Hiding and re-showing on each move makes both the old and the new area repaint.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            this.Visible = false;
            System.Threading.Thread.Sleep(10);
            this.Visible = true;
            base.OnLocationChanged(e);
        }
    }
}
