/*
 * Paints a drop-down cell in two layers: a VisualBrush of a SpreadCellDropDownControlBase fills
 * the whole cell, then GridTextBoxPaint.PaintText draws the value into the cell minus a strip one
 * vertical-scroll-bar wide on the right. Brushes are cached per exact cell size, so each distinct
 * size builds one control, which the dictionary keeps for the life of this painter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace Spire.Spreadsheet.Grid
{
    internal class DropDownPaint
    {
        private Dictionary<Size, VisualBrush> _brushDic = new Dictionary<Size, VisualBrush>();
        public DropDownPaint()
        {
        }

        public void Draw(DrawingContext drawingContext, Rect rect, string value, GridStyleInfo style)
        {
            VisualBrush brush = GetBrush(rect.Size);
            drawingContext.DrawRectangle(brush, null, rect);

            rect = GetDrawingRect(rect);
            GridTextBoxPaint.PaintText(drawingContext, rect, value, style);
        }
        private Rect GetDrawingRect(Rect rect)
        {
            // Narrows the rect from the right by the scroll bar width, clamped at zero: 100 wide
            // with a 17 bar gives 83, and 10 wide gives 0.
            rect.Width = rect.Width - SystemParameters.VerticalScrollBarWidth > 0 ? rect.Width - SystemParameters.VerticalScrollBarWidth : 0;
            return rect;
        }
        private VisualBrush GetBrush(Size size)
        {
            if (!_brushDic.ContainsKey(size))
            {
                bool animationEnabled = WpfHelper.IsClientAreaAnimationEnabled();
                try
                {
                    // Animation is switched off while the control is built, and the finally block
                    // restores the earlier setting even if construction throws.
                    WpfHelper.SetClientAreaAnimationEnabled(false);
                    SpreadCellDropDownControlBase control = new SpreadCellDropDownControlBase();
                    control.BeginInit();
                    // The text is left empty because one brush is shared by every cell of this
                    // size; each cell's own value is painted separately.
                    control.Text = null;
                    control.Width = size.Width;
                    control.Height = size.Height;
                    control.EndInit();
                    // Measure and Arrange give the detached control a layout, so the brush has
                    // something to render.
                    control.Measure(size);
                    control.Arrange(new Rect(size));

                    VisualBrush result = new VisualBrush();
                    result.Visual = control;
                    _brushDic[size] = result;
                    return result;
                }
                finally
                {
                    WpfHelper.SetClientAreaAnimationEnabled(animationEnabled);
                }
            }
            else
            {
                return _brushDic[size];
            }
        }
    }

  
}
