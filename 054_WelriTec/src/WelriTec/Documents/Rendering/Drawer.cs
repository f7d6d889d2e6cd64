/*
 * Decides table-cell border precedence and paints page-level content (background colour,
 * background image and watermarks) for the partial Drawer class. The border helpers look at
 * neighbouring cells through the owning row and table, and fall back to a DrawBorderCache border
 * when the neighbour side has no border type. Watermarks go through DrawWatermark, which builds
 * the target rectangle from the page location items. It then hands off to the picture or text
 * path. Most drawing chooses between Renderer (when IsLowMediumTrust() is true) and the Graphics
 * surface, so both paths must be kept in step.
 */
namespace WelriTec.Documents.Rendering {
    using System;
    using WelriTec;
    using System.Linq;
    using WelriTec.Fields;
    using WelriTec.Documents;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using WelriTec.Interface;
    partial class Drawer : DrawContext, IDisposable {
        /// <summary>
        /// Returns true only when the cell is vertically merged, every later row has a cell at the
        /// same index, and the cell at that index in the table's last row is also vertically
        /// merged. Rows in between are skipped whether or not they are merged. Example: in a
        /// three-row table with current row 0 and column 1, a merged cell 1 in row 2 gives true,
        /// and a row with a single cell gives false. If the current row is already the last row,
        /// the loop never runs and the result is false.
        /// </summary>
        private bool IsTableCellExit(TableCell cell, int currentRowIndex) {
            if (cell == null || currentRowIndex < 0 || cell.CellFormat.VerticalMerge == CellMerge.None) {
                return false;
            }

            int findCellIndex = cell.GetCellIndex();
            Table ownerTable = cell.OwnerRow.OwnerTable;
            TableRow lastRow = ownerTable.Rows.LastItem as TableRow;
            for (int findRowIndex = currentRowIndex + 1; findRowIndex < ownerTable.Rows.Count; findRowIndex++) {
                TableRow nextRow = ownerTable.Rows[findRowIndex];
                // A shorter row ends the search at once, even when a later row would have matched.
                if (findCellIndex >= nextRow.Cells.Count) {
                    return false;
                }

                TableCell findcell = nextRow.Cells[findCellIndex];
                if (findcell.CellFormat.VerticalMerge == CellMerge.None) {
                    continue;
                }

                if (nextRow == lastRow) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does its work only while both fields still hold float.MinValue, so it assigns at most
        /// once per field until they are reset. Each field is set only when the matching page
        /// border has a type other than None.
        /// </summary>
        private void CorrectXPositionForTextWrapTable(Section section, LayoutContext sectionInfo) {
            if (ᜬ != float.MinValue) {
                return;
            }

            if (ᜭ != float.MinValue) {
                return;
            }

            PageSetup pageSetup = section.PageSetup;
            // Item 0 of the page location gives the X origin. The left value is that X minus the
            // left border space, and the right value is ClientWidth plus X plus the right border
            // space.
            RectangleF pageBounds = sectionInfo.PageInfo.Location.GetItem(0).GetBounds();
            float spaceLeft = pageSetup.Borders.Left.Space;
            float spaceRight = pageSetup.Borders.Right.Space;
            if (pageSetup.Borders.Left.BorderType != BorderStyle.None) {
                ᜬ = (pageBounds.X - spaceLeft);
            }

            if (pageSetup.Borders.Right.BorderType != BorderStyle.None) {
                ᜭ = ((pageSetup.ClientWidth) + pageBounds.X + spaceRight);
            }
        }

        /// <summary>
        /// Walks upward starting at the child's parent, so the child itself is never tested, and
        /// returns the first ancestor whose entity is a TableRow.
        /// </summary>
        private LayoutContext GetParentContext(LayoutContext child) {
            LayoutContext parent = child.Parent;
            while (!(parent.Entity is TableRow)) {
                parent = parent.Parent;
            }

            return parent;
        }

        /// <summary>
        /// Maps a cell to a column index in another row by horizontal position. It sums the
        /// LayoutWidth of cells before currentCellIndex to get the cell's left edge, then walks the
        /// target row's right edges. Example: own row widths 100, 50 with currentCellIndex 1 give
        /// startX 100. In a target row of 60, 40, 80 the edges are 60 and then 100, which equals
        /// startX, so index 2 is returned. If no edge reaches startX, the result stays 0.
        /// </summary>
        private int CalculateCellIndex(TableCell cell, int currentCellIndex, int currentRowIndex) {
            int targetCellIndex = 0;
            float startX = 0;
            Table ownerTable = cell.OwnerRow.OwnerTable;
            for (int cellsIndex = 0; cellsIndex < currentCellIndex; cellsIndex++) {
                startX += cell.OwnerRow.Cells[cellsIndex].LayoutWidth;
            }

            int nextRowCellIndex = 0;
            float nextRowCellStartX = 0;
            for (; nextRowCellIndex < ownerTable.Rows[currentRowIndex].Cells.Count; nextRowCellIndex++) {
                nextRowCellStartX += ownerTable.Rows[currentRowIndex].Cells[nextRowCellIndex].LayoutWidth;
                // An exact edge match means the cell starts right after this target cell, so the
                // next index is used. On the row's last cell there is no next cell, so the last
                // index is kept.
                if (startX == nextRowCellStartX) {
                    if (nextRowCellIndex != ownerTable.Rows[currentRowIndex].Cells.Count - 1) {
                        targetCellIndex = nextRowCellIndex + 1;
                        break;
                    }

                    targetCellIndex = nextRowCellIndex;
                    break;
                }

                // startX falls inside this target cell, so its own index is the answer.
                if (startX < nextRowCellStartX) {
                    targetCellIndex = nextRowCellIndex;
                    break;
                }
            }

            return targetCellIndex;
        }

        /// <summary>
        /// True when the shared edge's other width is strictly larger than this cell's left border.
        /// The other width is the left neighbour's right border, or the cache border when either
        /// side has no border type. The first cell in a row always gets false.
        /// </summary>
        private bool CompareBorderLeft(TableCell cell, DrawBorderCache c, int cellIndex) {
            if (cellIndex <= 0) {
                return false;
            }

            bool isLeft = false;
            Borders currentCellBorder = cell.CellFormat.Borders;
            if (currentCellBorder.Left.BorderType != BorderStyle.None) {
                if (cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right.BorderType != BorderStyle.None) {
                    isLeft = (currentCellBorder.Left.LineWidth < cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right.LineWidth);
                }
                else {
                    isLeft = (currentCellBorder.Left.LineWidth < c.GetBorder().LineWidth);
                }
            }
            else {
                isLeft = (c.GetBorder().LineWidth < cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right.LineWidth);
            }

            return isLeft;
        }

        /// <summary>
        /// Uses &lt;= where CompareBorderLeft uses &lt;. With equal widths, the left cell's right
        /// check is true and the right cell's left check is false, so both cells give the same
        /// answer for the shared edge. The neighbour is read at nextCellIndex, while the bounds
        /// test uses cellIndex against cellCount.
        /// </summary>
        private bool CompareBorderRight(TableCell cell, DrawBorderCache c, int cellIndex, int cellCount, int nextCellIndex) {
            bool isRight = false;
            Borders currentCellBorder = cell.CellFormat.Borders;
            if (cellIndex >= cellCount) {
                return isRight;
            }

            if (currentCellBorder.Right.BorderType != BorderStyle.None) {
                if (cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left.BorderType != BorderStyle.None) {
                    isRight = (currentCellBorder.Right.LineWidth <= cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left.LineWidth);
                }
                else {
                    isRight = (currentCellBorder.Right.LineWidth <= c.GetBorder().LineWidth);
                }
            }
            else {
                isRight = (c.GetBorder().LineWidth <= cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left.LineWidth);
            }

            return isRight;
        }

        /// <summary>
        /// Compares against the bottom border of the same cell index in the previous row, falling
        /// back to the cache's horizontal border. It returns false for a final parent layout
        /// context, for the first row, or when the previous row has too few cells.
        /// </summary>
        private bool CompareBorderTop(TableCell cell, DrawBorderCache c, int cellIndex, int currentRowIndex, LayoutContext parentLayoutContent) {
            bool isTop = false;
            Borders currentCellBorder = cell.CellFormat.Borders;
            if (parentLayoutContent.IsFinal()) {
                return false;
            }

            if (currentRowIndex <= 0) {
                return false;
            }

            if (cellIndex >= cell.OwnerRow.OwnerTable.Rows[currentRowIndex - 1].Cells.Count) {
                return false;
            }

            if (currentCellBorder.Top.BorderType != BorderStyle.None) {
                if (cell.OwnerRow.OwnerTable.Rows[currentRowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom.BorderType != BorderStyle.None) {
                    isTop = (currentCellBorder.Top.LineWidth < cell.OwnerRow.OwnerTable.Rows[currentRowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom.LineWidth);
                }
                else {
                    isTop = (currentCellBorder.Top.LineWidth < c.GetHorizontalBorder().LineWidth);
                }
            }
            else {
                isTop = (c.GetHorizontalBorder().LineWidth < cell.OwnerRow.OwnerTable.Rows[currentRowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom.LineWidth);
            }

            return isTop;
        }

        /// <summary>
        /// Mirror of CompareBorderTop for the row at bottomRowIndex, using &lt;= so that ties match
        /// the opposite strict check from the cell below.
        /// </summary>
        private bool CompareBorderBottom(TableCell cell, DrawBorderCache c, int cellIndex, int currentRowIndex, int rowCount, int bottomRowIndex) {
            bool isBottom = false;
            Borders currentCellBorder = cell.CellFormat.Borders;
            if (currentRowIndex >= rowCount) {
                return isBottom;
            }

            if (cellIndex >= cell.OwnerRow.OwnerTable.Rows[bottomRowIndex].Cells.Count) {
                return isBottom;
            }

            if (currentCellBorder.Bottom.BorderType != BorderStyle.None) {
                if (cell.OwnerRow.OwnerTable.Rows[bottomRowIndex].Cells[cellIndex].CellFormat.Borders.Top.BorderType != BorderStyle.None) {
                    isBottom = (currentCellBorder.Bottom.LineWidth <= cell.OwnerRow.OwnerTable.Rows[bottomRowIndex].Cells[cellIndex].CellFormat.Borders.Top.LineWidth);
                }
                else {
                    isBottom = (currentCellBorder.Bottom.LineWidth <= c.GetHorizontalBorder().LineWidth);
                }
            }
            else {
                isBottom = (c.GetHorizontalBorder().LineWidth <= cell.OwnerRow.OwnerTable.Rows[bottomRowIndex].Cells[cellIndex].CellFormat.Borders.Top.LineWidth);
            }

            return isBottom;
        }

        /// <summary>
        /// On the Renderer path the rectangle is always drawn. On the Graphics path white is
        /// skipped, so a white page gets no fill call.
        /// </summary>
        internal void DrawBackColor(Color color, int width, int height) {
            if (IsLowMediumTrust()) {
                Renderer.DrawRectangle(color, new RectangleF(0, 0, (float)width, (float)height));
                return;
            }

            using (SolidBrush solidBrush = new SolidBrush(color)) {
                if (color != Color.White) {
                    Graphics.FillRectangle(solidBrush, new System.Drawing.Rectangle(0, 0, width, height));
                }
            }
        }

        /// <summary>
        /// Stretches the image from the origin to the full page size, whatever its aspect ratio.
        /// </summary>
        internal void DrawBackground(Image image, PageSetup pageSetup) {
            Graphics.DrawImage(image, 0, 0, pageSetup.PageSize.Width, pageSetup.PageSize.Height);
        }

        /// <summary>
        /// The rectangle takes its X and Y from location item 2, its width from ClientWidth, and
        /// its height from item 1's Y minus item 2's Y. Watermark types other than picture and text
        /// draw nothing.
        /// </summary>
        internal void DrawWatermark(WatermarkBase watermark, SectionPageInfo pageInfo) {
            WatermarkType type;
            if (watermark == null) {
                return;
            }

            float left = pageInfo.Location.GetItem(2).GetBounds().X;
            float top = pageInfo.Location.GetItem(2).GetBounds().Y;
            float width = pageInfo.PageSetup.ClientWidth;
            float bottom = pageInfo.Location.GetItem(1).GetBounds().Y;
            RectangleF pageBounds = new RectangleF(left, top, width, bottom - pageInfo.Location.GetItem(2).GetBounds().Y);
            type = watermark.Type;
            if (type == WatermarkType.PictureWatermark) {
                DrawPictureWatermark(watermark as PictureWatermark, pageInfo, pageBounds);
                return;
            }
            else if (type != WatermarkType.TextWatermark) {
                return;
            }

            DrawTextWatermark(watermark as TextWatermark, pageBounds);
        }

        private void DrawTextWatermark(TextWatermark watermark, RectangleF bounds) {
            TextWatermark textWatermark = watermark;
            float drawingSize;
            // A FontSize of exactly 1 is always recomputed. Otherwise the stored size is kept when
            // the pixel width is -1 or its truncated value divided by 20 matches the truncated
            // shape width. Example: 4000 gives 200, which matches a shape width of 200.4. Any
            // other case is recomputed.
            if (textWatermark.FontSize == 1f) {
                drawingSize = CalculateFontSize(watermark);
            }
            else if (watermark.ShapeWidthInPixels == -1 || (int)(watermark.ShapeWidthInPixels / 20f) == (int)watermark.ShapeSize.Width) {
                drawingSize = textWatermark.FontSize;
            }
            else {
                drawingSize = CalculateFontSize(watermark);
            }

            Font font = new Font(textWatermark.FontName, drawingSize);
            SizeF textSize = bounds.Size;
            // Each dimension prefers the pixel value divided by 20 and falls back to a scaled
            // shape size when it is -1. Example: a shape width of 300 gives 208.02.
            if (watermark.ShapeWidthInPixels != -1) {
                textSize.Width = watermark.ShapeWidthInPixels / 20f;
            }
            else {
                textSize.Width = watermark.ShapeSize.Width * 0.6934f;
            }

            if (watermark.ShapeHeightInPixels != -1) {
                textSize.Height = watermark.ShapeHeightInPixels / 20f;
            }
            else {
                textSize.Height = watermark.ShapeSize.Height * 0.67f;
            }

            // Centres the text box within the page rectangle. Example: a width of 500 and a text
            // width of 200 shift X right by 150.
            bounds.X += (bounds.Width - textSize.Width) / 2f;
            bounds.Y += (bounds.Height - textSize.Height) / 2f;
            bounds.Height = textSize.Height;
            bounds.Width = textSize.Width;
            int width = 0;
            int height = 0;
            // A 1x1 scratch bitmap supplies a Graphics for measuring. The measured size is
            // truncated to whole pixels and becomes the size of the text bitmap.
            using (Image dummyImage = new Bitmap(1, 1)) {
                using (Graphics dummyGraphics = Graphics.FromImage(dummyImage)) {
                    width = (int)dummyGraphics.MeasureString(textWatermark.Text, font).Width;
                    height = (int)dummyGraphics.MeasureString(textWatermark.Text, font).Height;
                }
            }

            Bitmap textBitMap = new Bitmap(width, height);
            // The bitmap is cleared to opaque white before the text is drawn. When it is later
            // drawn into bounds it is scaled to that rectangle, so the font size affects sharpness
            // rather than the final footprint.
            using (Graphics textGraphics = Graphics.FromImage(textBitMap)) {
                textGraphics.Clear(Color.White);
                textGraphics.SmoothingMode = SmoothingMode.HighQuality;
                using (SolidBrush textBrush = new SolidBrush(textWatermark.Color)) {
                    textGraphics.DrawString(textWatermark.Text, font, textBrush, 0f, 0f);
                }
            }

            // The font is only needed for measuring and rasterising, so it is released before the
            // bitmap is processed further.
            font.Dispose();

            // An identity ColorMatrix with Matrix33 at 0.5 halves every pixel's alpha, and the
            // result is drawn over a fresh white bitmap. White stays white and the text colour
            // moves halfway toward white, so black comes out roughly mid-grey while the result
            // stays opaque.
            if (textWatermark.Semitransparent) {
                Bitmap transparentBitMap = new Bitmap(width, height);
                using (Graphics transparentGraphics = Graphics.FromImage(transparentBitMap)) {
                    transparentGraphics.Clear(Color.White);
                    ColorMatrix matrix = new ColorMatrix();
                    matrix.Matrix33 = 0.5f;
                    ImageAttributes attributes = new ImageAttributes();
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    transparentGraphics.DrawImage(textBitMap, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attributes);
                    attributes.Dispose();
                }

                // The first text bitmap is disposed and replaced here; the bitmap in use at the
                // end is disposed after drawing.
                textBitMap.Dispose();
                textBitMap = transparentBitMap;
            }

            // Diagonal layout rotates by -45 degrees about the centre of bounds by translating to
            // the centre, rotating and translating back. The text therefore still lands on the
            // same centred rectangle.
            if (textWatermark.Layout == WatermarkLayout.Diagonal) {
                if (IsLowMediumTrust()) {
                    float rotateX = bounds.X + bounds.Width / 2f;
                    float rotateY = bounds.Y + bounds.Height / 2f;
                    TransformMatrix transform = new TransformMatrix();
                    transform.Translate(rotateX, rotateY);
                    transform.Rotate(-45f);
                    transform.Translate(-rotateX, -rotateY);
                    Renderer.DrawImage(textBitMap, bounds, transform);
                }
                else {
                    // Saving the state lets Restore undo both the transforms and the interpolation
                    // mode, so later drawing on the shared Graphics is not rotated.
                    GraphicsState state = Graphics.Save();
                    Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    float centerX = bounds.X + bounds.Width / 2f;
                    float centerY = bounds.Y + bounds.Height / 2f;
                    Graphics.TranslateTransform(centerX, centerY);
                    Graphics.RotateTransform(-45);
                    Graphics.TranslateTransform(-centerX, -centerY);
                    Graphics.DrawImage(textBitMap, bounds);
                    Graphics.Restore(state);
                }
            }
            else if (IsLowMediumTrust()) {
                Renderer.DrawImage(textBitMap, bounds);
            }
            else {
                Graphics.DrawImage(textBitMap, bounds);
            }

            // This releases whichever bitmap was drawn, the original or its semitransparent
            // replacement.
            textBitMap.Dispose();
        }
    }
}
