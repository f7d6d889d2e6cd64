using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
        #region SpreadCellTextBlockRenderer
    class SpreadCellTextBlockRenderer : GridVirtualizingCellRenderer<Border>
    {
                #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadCellTextBlockRenderer" /> class.
        /// </summary>
        public SpreadCellTextBlockRenderer()
        {
            // Initialize cell renderer
            SupportsRenderOptimization = true;
            AllowRecycle = true;
            IsControlTextShown = true;            
        }
        #endregion

        // Protected methods
        #region Protected Methods
        
        /// <summary> 
        /// Invoked when a cell renders itself into the associated
        /// DrawingContext with the specified RenderCellArgs
        /// </summary> 
        protected override void DrawCellContent(DrawingContext drawingContext, Spire.Spreadsheet.Cells.RenderCellArgs e, GridRenderStyleInfo style)
        {
            // When the cell hosts its own elements, they show the text.
            if (e.CellUIElements != null)
                return;

            Thickness margin = style.TextMargins.ToThickness();
            // Adjust the margin if there is an image to be shown
            if (style.HasImageIndex)
                margin = style.ApplyImageMargins(margin, e.CellRect.Size);
            else
                margin = style.ErrorInfo.ApplyErrorMargins(margin, e.CellRect.Size);

            // Get the calculated bounds of the text within the cell.
            Rect textBounds = e.DeflateRect(e.CellRect, margin);
            if (textBounds.IsEmpty)
                return;

            string text = this.GetDisplayText(style);
            GridTextBoxPaint.PaintText(drawingContext, textBounds, text, style);
        }

        /// <summary>
        /// Updates the visual element displayed inside the cell renderer.
        /// </summary>
        /// <param name="element">The current visual element</param>
        /// <param name="style">Cell cosmetics</param>
        internal override void RefreshCellStyle(Border element, GridRenderStyleInfo style)
        {
            base.RefreshCellStyle(element, style);

            Thickness margin = style.TextMargins.ToThickness();
            if (!style.HasImageIndex) margin = style.ErrorInfo.ApplyErrorMargins(margin, style.GridControl, style.CellRowColumnIndex);
            else margin = style.ApplyImageMargins(margin, style.GridControl);

            element.SetValue(FrameworkElement.MarginProperty, margin);
            TextBlock block = new TextBlock();
            block.Text = this.GetDisplayText(style);
            block.VerticalAlignment=System.Windows.VerticalAlignment.Center;
            
            element.Child = block;
            element.Padding = margin;
            if (style.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                block.FlowDirection= style.FlowDirection;
                block.TextWrapping = TextWrapping.NoWrap;
                block.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, block.Width, 0);
            }
            else
                block.LayoutTransform = Transform.Identity;
            VisualContainer.SetWantsMouseInput(block, false);
        }

        public override void ApplyCellStyle(Border element, GridRenderStyleInfo style)
        {
            Thickness margin = style.TextMargins.ToThickness();
            if (!style.HasImageIndex) margin = style.ErrorInfo.ApplyErrorMargins(margin, style.GridControl, style.CellRowColumnIndex);
            else margin = style.ApplyImageMargins(margin, style.GridControl);

            element.SetValue(FrameworkElement.MarginProperty, margin);
            TextBlock block = new TextBlock();
            block.Text = this.GetDisplayText(style);
            block.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            element.Child = block;
            element.Padding = margin;
            VisualContainer.SetWantsMouseInput(block, false);
            base.ApplyCellStyle(element, style);
        }

        /// <summary>
        /// Returns the text shown by the TextBlock hosted in the specified border.
        /// </summary>
        internal override string GetElementText(Border element)
        {
            TextBlock block = element.Child as TextBlock;

            if (block != null)
                return block.Text;
            else return string.Empty;
        }

                #endregion
    
        
    }

        #endregion
}
