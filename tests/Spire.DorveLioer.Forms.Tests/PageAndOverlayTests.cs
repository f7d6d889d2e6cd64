// Tests of 056's page drawing and its overlay controls.
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using Spire.DorveLioer.Forms;
using Xunit;

namespace Spire.DorveLioer.Forms.Tests
{
    public class PageAndOverlayTests
    {
        [Fact]
        public void DrawingAPageWithoutImageKeepsTheCallersCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (var bitmap = new Bitmap(50, 50))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    new Page().Draw(g, 1f, false, 50f, true);
                }
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void MovingAnOverlayRaisesLocationChanged()
        {
            using (var overlay = new PictureOverlay())
            using (var label = new ImageLabel())
            {
                int moved = 0;
                overlay.LocationChanged += delegate { moved++; };
                label.LocationChanged += delegate { moved++; };
                overlay.Location = new Point(10, 20);
                label.Location = new Point(10, 20);
                Assert.Equal(2, moved);
            }
        }
    }
}
