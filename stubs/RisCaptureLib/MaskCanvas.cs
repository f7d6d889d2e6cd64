// Stand-in for RisCaptureLib.MaskCanvas, the camera vendor's manual-crop overlay (assembly not to be had).
// Holds the crop region, draws it as a rectangle over the preview and reports a double click.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RisCaptureLib
{
    public class MaskCanvas : Canvas
    {
        public delegate void MaskDoubleClickDelegate();

        public MaskDoubleClickDelegate DoubleClickMaskDelegate;

        private Rect region;
        private readonly Rectangle mark = new Rectangle { Stroke = Brushes.Red, StrokeThickness = 2 };

        public MaskCanvas()
        {
            Background = Brushes.Transparent;
            Children.Add(mark);
            MouseLeftButtonDown += (s, e) =>
            {
                if (e.ClickCount == 2 && DoubleClickMaskDelegate != null)
                    DoubleClickMaskDelegate();
            };
        }

        public void UpdateMarkAndRegion(Rect rect)
        {
            region = rect;
            SetLeft(mark, rect.X);
            SetTop(mark, rect.Y);
            mark.Width = rect.Width;
            mark.Height = rect.Height;
        }

        public Rect GetIndicatorRegion()
        {
            return region;
        }
    }
}
