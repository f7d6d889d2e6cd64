// Plain stand-in for WPFGraphics, the WPF drawing surface of the library's page renderer (held by no folder; a renderer is
// not rebuilt): only the members 057's Page.Render calls. It records what Page draws (a white page and the page image)
// into a DrawingGroup.
using System;
using System.Windows;
using System.Windows.Media;

namespace Spire.DorveLioer.Wpf.Graphics
{
    public sealed class WPFGraphics : IDisposable
    {
        private DrawingGroup drawing;
        private DrawingContext context;

        /// <summary>What has been drawn (complete after EndGDI).</summary>
        internal DrawingGroup Drawing
        {
            get { return drawing; }
        }

        public void InitializeGraphicsAsVector(double width, double height, bool flag)
        {
            drawing = new DrawingGroup();
            context = drawing.Open();
        }

        public void ClearRectangle(Rect rect)
        {
            context.DrawRectangle(Brushes.White, null, rect);
        }

        public void DrawImage(ImageSource image, Point location)
        {
            context.DrawImage(image, new Rect(location, new Size(image.Width, image.Height)));
        }

        public void Dispose()
        {
        }

        public void EndGDI()
        {
            if (context != null)
            {
                context.Close();
                context = null;
            }
        }
    }
}
