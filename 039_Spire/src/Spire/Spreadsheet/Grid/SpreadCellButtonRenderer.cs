/*
 * Renders button cells either as live WPF Buttons or as painted button images drawn by
 * ButtonPaint. RenderCellContent paints the image only when the cell has no UI elements, so the
 * two do not overlap. Styling calls copy the style's Description into the button and, for
 * right-to-left cells, mirror it with a layout transform. Clicking a live button makes its cell
 * current. Return or Space on the grid either focuses the current cell's button or starts editing
 * and hides the current cell.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Printing;
using System.Windows.Threading;
using Spire.Spreadsheet.Cells;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
    // 表示单元格是按钮，并使用wpf的button渲染
    internal class SpreadCellButtonRenderer : GridVirtualizingCellRenderer<Button>
    {
        /// <summary>
        /// 文字按钮绘制
        /// </summary>
        ButtonPaint buttonPaint;
        /// <summary>
        /// 按钮的width布局影响横向滚动条
        /// </summary>
        bool isFirst = true;

        public SpreadCellButtonRenderer()
        {
            SupportsRenderOptimization = true;
            AllowTransparentBackground = false; // e.g. CheckboxCellRenderer draws checkbox on the parent element. if we allow transparent background the checkbox would be painted on top of itself when moving from one cell to another
            AllowRecycle = true;
            IsControlTextShown = true; // controls such as button, text box and label needs to have its Label property set to the same text that is rendered by default
            IsModifiable = false;
            IsFocusable = true;

            // One ButtonPaint per renderer, so its brush cache and margin are shared by every cell
            // this renderer paints.
            buttonPaint = new ButtonPaint();
        }

        #region WPFOverride

        /// <summary>
        /// 调整按钮属性
        /// </summary>
        internal override void RefreshCellStyle(Button element, GridRenderStyleInfo style)
        {
            // Base styling runs first, so the settings below override whatever it set on the
            // button.
            base.RefreshCellStyle(element, style);

            //设置字体默认布局左上
            var padding = new Thickness(0);
            // Every direction other than RightToLeft takes the default branch, which clears
            // earlier mirroring by resetting LayoutTransform to identity.
            switch (style.FlowDirection)
            {
                //设置正常的从左到右布局,并填充按钮文字描述
                default :
                    element.LayoutTransform = System.Windows.Media.Transform.Identity;
                    element.Padding = padding;
                    element.Content = style.Description;
                    element.ClickMode = ClickMode.Release;
                    break;
                //设置从右到左的布局方式
                case FlowDirection.RightToLeft :
                    element.FlowDirection = style.FlowDirection;
                    double r = -1; //水平镜像
                    double s = 1; //垂直比例
                    double x = element.Width;
                    double y = 0;
                    // The matrix (-1,0,0,1,Width,0) maps x to Width - x and leaves y unchanged;
                    // with Width 80, a point at x=10 moves to x=70.
                    System.Windows.Media.Transform transform = new MatrixTransform(r, 0d, 0d, s, x, y);
                    element.LayoutTransform = transform;
                    element.Padding = padding;
                    element.Content = style.Description;
                    element.ClickMode = ClickMode.Release;
                    break;
            }
            //调整控件大小方式
            if (isFirst)
            {
                // isFirst is shared by this method and ApplyCellStyle, so only the first styling
                // call on this renderer requests a grid re-arrange.
                this.GridControl.InvalidateArrange();
                isFirst = false;
            }
        }

        /// <summary>
        /// 元素创建初始化
        /// </summary>
        public override void ApplyCellStyle(Button element, GridRenderStyleInfo style)
        {
            // The button is configured before base.ApplyCellStyle runs, so the base call sees an
            // element that already has its content and click mode.
            var padding = new Thickness(0);
            element.Padding = padding;
            element.Content = style.Description;
            element.ClickMode = ClickMode.Release;
            //调整控件大小方式
            if (isFirst)
            {
                this.GridControl.InvalidateArrange();
                isFirst = false;
            }
            base.ApplyCellStyle(element, style);
        }



        protected override void ArrangeCell(ArrangeCellArgs e, Button element, GridRenderStyleInfo style)
        {
            // The button is arranged to the original cell rectangle, and ForceMeasure is passed
            // through from the arguments.
            ArrangeElement(element, e.OriginalCellRect, e.ForceMeasure, false);
        }

        /// <summary>
        /// 获取wpf按钮的文本属性
        /// </summary>
        internal override string GetElementText(Button element)
        {
            // Returns the ToString of Content, which RefreshCellStyle and ApplyCellStyle set to
            // the style's Description.
            return element.Content.ToString(); //此处可以获取按钮text控件的真实文字属性
        }


        /// <summary>
        /// 水滴数据键盘按下事件
        /// </summary>
        protected override void SubscribeGridEvents()
        {
            // The same method is added here and removed in UnsubscribeGridEvents, so each
            // subscription can be undone exactly.
            GridControl.PreviewKeyDown += GridControl_PreviewKeyDown;
            base.SubscribeGridEvents();
        }

        protected override void UnsubscribeGridEvents()
        {
            GridControl.PreviewKeyDown -= GridControl_PreviewKeyDown;
            base.UnsubscribeGridEvents();
        }

        /// <summary>
        /// 控件界面的水滴图绘制函数
        /// </summary>
        protected override void RenderCellContent(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo style)
        {
            // When the cell has UI elements, a live button is shown, so no image is painted
            // beneath it.
            if (e.CellUIElements != null) { return; }

            var bounds = e.OriginalCellRect;
            var description = style.Description;
            // The returned margin is not used here; ButtonPaint uses its own stored margin for the
            // text area.
            buttonPaint.DrawButton(dc, bounds, description, style);

            base.RenderCellContent(dc, e, style);
        }
        #endregion

        internal override void DetachSelectionHandler(Button element)
        {
            // Removes the same handler that AttachSelectionHandler adds, so the element stops
            // selecting cells once it is detached.
            element.Click -= element_Click;
        }

        internal override void AttachSelectionHandler(Button element)
        {
            element.Click += element_Click;
        }

        /// <summary>
        /// 处理键盘回车操作
        /// </summary>
        protected override bool ShouldSuppressKey(KeyEventArgs e)
        {
            // Return is never suppressed here; every other key follows the base rule.
            if (e.Key == Key.Return)
            {
                return false;
            }
            return base.ShouldSuppressKey(e);
        }

        /// <summary>
        /// 触发对象按钮事件
        /// </summary>
        private void element_Click(object sender, RoutedEventArgs e)
        {
            var uiElement = (Button)sender;
            // The row and column are looked up from the clicked button through
            // VirtualizingCellsControl, and that cell becomes the current cell.
            var index = VirtualizingCellsControl.GetCellRowColumnIndex(uiElement);
            this.GridControl.SelectCurrentCell(index.RowIndex, index.ColumnIndex);
        }

        /// <summary>
        /// 触发水滴操作按钮
        /// </summary>
        private void GridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Space are handled the same way; other keys pass through without any
            // action here.
            switch (e.Key)
            {
                case Key.Return:
                    // When a live button exists, it only receives focus and editing is not
                    // started.
                    if (CurrentCellUIElement != null)
                    {
                        CurrentCellUIElement.Focus();
                        return;
                    }
                    // Without a live button, the current cell enters edit mode and is then hidden.
                    CurrentCell.BeginEdit();
                    CurrentCell.Hide();
                    break;
                case Key.Space:
                    if (CurrentCellUIElement != null)
                    {
                        // Trigger the event on the element
                        CurrentCellUIElement.Focus();
                        return;
                    }

                    CurrentCell.BeginEdit();
                    CurrentCell.Hide();
                    break;
            }
        }
    }
}
