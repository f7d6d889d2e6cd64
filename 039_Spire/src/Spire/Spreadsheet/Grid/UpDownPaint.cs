/*
 * Paints an up-down control in a grid cell. It fills the cell rectangle with a VisualBrush of a
 * SprUpDown control and then draws the cell text inside that rectangle, shrunk by Margin. Brushes
 * are cached per cell size, so each distinct size builds one control, laid out to that size, and
 * later cells of the same size reuse it. While a control is being built, client-area animation is
 * switched off, and it is restored afterwards even if construction throws. The shown code never
 * clears the cache.
 */
using System.Collections.Generic;
using Spire.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
    class UpDownPaint
    {
        /// <summary>
        /// The key is the exact Size, so cells that differ by even a fraction of a pixel each get
        /// their own brush.
        /// </summary>
        private System.Collections.Generic.Dictionary<Size, VisualBrush> m_cachedBrushes = new Dictionary<Size, VisualBrush>();

        Thickness m_margin;

        #region Constructor & Destructor
        public UpDownPaint()
        {
            m_margin = new Thickness(0);
        }
        #endregion
        #region Properties
        public Thickness Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }
        #endregion
        #region Public Methods
        //渲染 控件
        public Thickness PaintCell(DrawingContext drawLog, Rect r, string sText, Spire.Spreadsheet.Grid.GridStyleInfo e)
        {
            VisualBrush brush = GetCachedBrush(r.Size);
            drawLog.DrawRectangle(brush, null, r);
            // Only the text area is inset; the brush still covers the whole rectangle.
            r = InsetRect(r, m_margin);
            
            GridTextBoxPaint.PaintText(drawLog, r, sText, e);

            return m_margin;
            
        }

        public Rect InsetRect(Rect rect, Thickness thickness)
        {
            // An empty rectangle, or margins that use up the whole width or height, gives a
            // zero-size rectangle at the origin. For example, a width of 10 with a left margin of
            // 4 and a right margin of 6 gives 0x0.
            if (rect.IsEmpty || rect.Width <= (thickness.Left + thickness.Right) || rect.Height <= (thickness.Top + thickness.Bottom))
            {
                return new Rect(0, 0, 0, 0);
            }
            // Rect is a struct, so these changes apply only to the local copy.
            rect.Height -= (thickness.Bottom + thickness.Top);
            rect.Y += thickness.Top;
 
            rect.Width -= (thickness.Right + thickness.Left);
            rect.X += thickness.Left;
            return rect;
        }

        #endregion
        #region Private Methods
        private VisualBrush GetCachedBrush(Size size)
        {
            if (!m_cachedBrushes.ContainsKey(size))
            {
                // The current setting is saved so the finally block can put it back.
                bool animationEnabled = WpfHelper.IsClientAreaAnimationEnabled();
                try
                {
                    WpfHelper.SetClientAreaAnimationEnabled(false);
                    SprUpDown ctrl = new SprUpDown();
                    ctrl.Background = Brushes.Transparent;
                    ctrl.BorderThickness = new Thickness(0);

                    ctrl.BeginInit();
                    ctrl.Width = size.Width;
                    ctrl.Height = size.Height;
                    ctrl.EndInit();

                    // Measure and Arrange give the control a layout at exactly the requested size
                    // without a visual tree, so the brush renders it at that size.
                    ctrl.Measure(size);
                    ctrl.Arrange(new Rect(size));

                    VisualBrush brush = new VisualBrush();
                    brush.Visual = ctrl;
                    m_cachedBrushes[size] = brush;

                    return brush;
                }
                finally
                {
                    WpfHelper.SetClientAreaAnimationEnabled(animationEnabled);
                }
            }
            else
                return m_cachedBrushes[size];
        }
        #endregion
    }
}
