/*
 * Paints an image on a transparent WinForms control and shows a link string as its hover tooltip.
 * SetLinkTarget normalizes the link into url and refreshes the tooltip. OpenLink rewrites the link
 * again and hands it to StartWebAddress, which launches it only when it parses as an absolute http
 * or https URI. ApplyVisibility keeps the tooltip's active state in step with the control's
 * visibility.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    class TooltipImageControl : Control 
    {
        /// <summary>
        /// Stays null until SetLinkTarget runs; a null here makes OpenLink throw, and that
        /// exception is caught and ignored.
        /// </summary>
        string url;
        ToolTip tip = new ToolTip();

        internal string GetTooltipText()
        {
            return url;
        }

        internal void SetLinkTarget(string value)
        {
            if (value.StartsWith("www"))
                url = value.Replace("www", "http://www");
            else if (value.StartsWith("http://"))
                url = value;
            else if (value.StartsWith("https://"))
                url = value;
            else
                url = value.Replace("http://", "");

            ShowToolTip();
        }

        Image image;

        internal Image GetDisplayImage()
        {
            return image;
        }

        internal void SetDisplayImage(Image value)
        {
            image = value;
        }

        internal void ApplyVisibility(bool value)
        {
            Visible = value;
            // The Active checks skip the assignment when the tooltip is already in the requested
            // state.
            if (value)
            {
                if (!tip.Active)
                    tip.Active = true;
            }
            else
            {
                if (tip.Active)
                    tip.Active = false;
            }
        }

        internal TooltipImageControl()
        {
            tip.UseAnimation = false;
            DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint |
                    ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.AllPaintingInWmPaint,
                    true);
            
            this.BackColor = System.Drawing.Color.Transparent;
        }

        internal TooltipImageControl(Image image)
            : this()
        {
            SetDisplayImage(image);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            ApplyVisibility(false);

            // Blocks the UI thread for 10 ms between hiding and reshowing the control after each
            // move.
            System.Threading.Thread.Sleep(10);

            ApplyVisibility(true);
            base.OnLocationChanged(e);
        }
        /// <summary>
        /// to supporting transparent image
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                ret.ExStyle |= 0x20;
                return ret;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.GetDisplayImage() != null)
            {
                // The image is drawn at its own size from the top-left corner, with no scaling or
                // clipping to the control bounds.
                e.Graphics.DrawImage(image, 0, 0);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (tip != null)
            {
                tip.Hide(this);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            ShowToolTip();
            base.OnMouseEnter(e);
        }

        void ShowToolTip()
        {
            tip.UseAnimation = false;
            tip.SetToolTip(this, GetTooltipText());
        }

        internal void OpenLink()
        {
            // Any exception is swallowed, so a link that fails to open gives no feedback.
            try
            {
                string address;
                if (url.StartsWith("http://"))
                {
                    address = url.Replace("http://", "").Replace("www", "http://www");
                    StartWebAddress(address);
                }
                else
                {
                    StartWebAddress(url);
                }
            }
            catch (Exception)
            {
            }
        }

        private static void StartWebAddress(string address)
        {
            Uri uri;
            // Other schemes such as file or mailto are filtered out before anything is launched.
            if (address != null
                && Uri.TryCreate(address, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(uri.AbsoluteUri);
            }
        }
    }
}
