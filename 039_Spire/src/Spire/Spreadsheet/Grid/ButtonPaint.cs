/*
 * Draws spreadsheet cells as button images without live controls. GetVisualBrush builds an
 * off-screen WPF Button for a given size and lays it out. It then reads the content presenter's
 * inner rectangle by reflection to derive a margin, and caches one VisualBrush per size.
 * DrawButton fills the cell with that brush, shrinks the bounds by the stored margin through
 * ApplyMargin and paints the text inside. The margin field is written by GetVisualBrush and read
 * right after by DrawButton, so the brush must be fetched before the bounds are shrunk.
 */
using Spire.Spreadsheet.Cells;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 按钮控件绘制(水滴形式)
    /// </summary>
    internal class ButtonPaint
    {
        /// <summary>
        /// 缓存
        /// </summary>
        Dictionary<Size, VisualBrush> dic = new Dictionary<Size, VisualBrush>();

        public ButtonPaint()
        {
        }

        Thickness margin = new Thickness(0);
        /// <summary>
        /// 获取或设置控件的padding
        /// </summary>
        public Thickness Margin
        {
            get { return margin; }
            set { margin = value; }
        }

        /// <summary>
        /// 绘制按钮及文字
        /// </summary>
        public Thickness DrawButton(DrawingContext paint, Rect bounds, String descript, GridStyleInfo style)
        {
            // Fetching the brush comes first because, when no brush exists yet for this size, it
            // also overwrites margin, which the next steps read.
            VisualBrush vb = GetVisualBrush(bounds.Size);
            paint.DrawRectangle(vb, null, bounds);

            // Example: bounds (0,0,100,30) with margin (4,3,4,3) give text bounds (4,3,92,24).
            bounds = ApplyMargin(bounds, margin);
            GridTextBoxPaint.PaintText(paint, bounds, descript, style);

            return Margin;
        }

        /// <summary>
        /// 获取内边缘
        /// </summary>
        public Rect ApplyMargin(Rect r, Thickness deflate)
        {
            // A rectangle no larger than the combined margins, or an empty one, yields a default
            // zero-size Rect instead of a negative size; for example, a height of 6 with top and
            // bottom margins of 3 each.
            if (r.Height <= deflate.Top + deflate.Bottom || r.Width <= deflate.Left + deflate.Right || r.IsEmpty)
            {
                return new Rect();
            }
            r.Height -= (deflate.Bottom + deflate.Top);
            r.Y += deflate.Top;
            r.Width -= (deflate.Right + deflate.Left);
            r.X += deflate.Left;
            return r;
        }

        /// <summary>
        /// 绘制按钮控件
        /// </summary>
        VisualBrush GetVisualBrush(Size size)
        {
            // Brushes are keyed by exact Size, so each distinct cell size builds and keeps its own
            // button.
            if (dic.ContainsKey(size)) { return dic[size]; }

            // The current setting is saved here and restored in finally, so it comes back even if
            // layout or reflection throws.
            bool animationEnabled = WpfHelper.IsClientAreaAnimationEnabled();
            try
            {
                WpfHelper.SetClientAreaAnimationEnabled(false);
                System.Windows.Controls.Button btn = new System.Windows.Controls.Button();

                btn.BeginInit();
                btn.Content = null;
                btn.ClickMode = ClickMode.Release;
                btn.Width = size.Width;
                btn.Height = size.Height;
                btn.EndInit();
                // Measure and Arrange run so the button's visual tree and the presenter's layout
                // exist before they are searched and read.
                btn.Measure(size);
                btn.Arrange(new Rect(size));

                ContentPresenter cp = GetVisualChild<ContentPresenter>(btn);
                // MarginBorderThickness is a non-public ContentPresenter property read by
                // reflection; its value is cast to Rect and used as the inner content area.
                System.Reflection.PropertyInfo child = cp.GetType().GetProperty("MarginBorderThickness", System.Reflection.BindingFlags.Instance
| System.Reflection.BindingFlags.NonPublic);
                Rect thickness = (Rect)child.GetValue(cp, null);
                // Right and bottom are what is left of the size: for a size of 100x30 and an inner
                // rect of (4,3,92,24), the margin is (4,3,4,3).
                margin =new Thickness( thickness.Left, thickness.Top,size.Width - thickness.Width - thickness.Left,size.Height - thickness.Height - thickness.Top);

                VisualBrush tb = new VisualBrush();
                tb.Visual = btn;

                dic[size] = tb;
                return tb;
            }
            finally
            {
                WpfHelper.SetClientAreaAnimationEnabled(animationEnabled);
            }
        }

        /// <summary>
        /// Searches depth-first in child order and returns the first descendant of type T, or null
        /// if there is none.
        /// </summary>
        private T GetVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            DependencyObject result = null;
            T ret = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                result = VisualTreeHelper.GetChild(parent, i);
                if (result != null)
                {
                    if (result is T)
                    {
                        ret = result as T;
                        break;
                    }
                    else
                    {
                        ret = GetVisualChild<T>(result);
                        if (ret != null) { break; }
                    }
                }
            }
            return ret;
        }
    }
}
