/*
 * Makes the per-cell table border decisions and paints page backgrounds and watermarks, sending
 * each drawing operation either to a canvas or to a GDI+ Graphics depending on IsCanvasOutput. The
 * paired border predicates compare the two borders that meet on one shared edge, substituting the
 * spec's default line width for a side with no style. Another routine records the page border
 * x-positions into leftBorderX and rightBorderX at most once. DrawWatermark works out the
 * watermark area and hands text watermarks to DrawTextWatermark, which renders the text to a
 * bitmap, can fade it, and paints it straight or rotated.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
   /// <summary>
   /// Returns true only when the cell at the same index in the table's last row carries a
   /// vertical-merge flag, and every row between has at least cellIndex + 1 cells. When rowIndex is
   /// already the last row, the loop never runs, so the result is false.
   /// </summary>
   private bool IsVerticallyMerged(TableCell cell, int rowIndex)
   {
      if (cell == null || rowIndex < 0 || cell.CellFormat.VerticalMerge == CellMerge.None)
      {
         return false;
      }

      int cellIndex = cell.GetCellIndex();
      Table table = cell.OwnerRow.OwnerTable;
      TableRow lastRow = table.Rows.LastItem as TableRow;
      int rowCount = table.Rows.Count;

      // Rows between rowIndex and the last row are checked only for cell count; their merge flags
      // do not affect the result. For example, with rowIndex 1 and cellIndex 2, the result is
      // false if row 2 has two cells, and true if row 3 (the last row) has cell 2 merged.
      for (int i = rowIndex + 1; i < rowCount; i++)
      {
         TableRow row = table.Rows[i];
         if (cellIndex >= row.Cells.Count)
         {
            return false;
         }
         TableCell belowCell = row.Cells[cellIndex];
         if (belowCell.CellFormat.VerticalMerge != CellMerge.None && row == lastRow)
         {
            return true;
         }
      }
      return false;
   }

   private void CaptureMarginEdges(Section section, LayoutItem item)
   {
      // float.MinValue is the "not yet captured" marker, so the first call that records either
      // edge fixes both for later calls. If neither border has a style, nothing is recorded and
      // the next call tries again.
      if (leftBorderX != float.MinValue || rightBorderX != float.MinValue)
      {
         return;
      }

      PageSetup pageSetup = section.PageSetup;
      RectangleF bounds = item.Root().FirstFrames().GetItem(0).Box();
      float leftSpace = pageSetup.Borders.Left.Space;
      float rightSpace = pageSetup.Borders.Right.Space;

      if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
      {
         leftBorderX = bounds.X - leftSpace;
      }
      if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
      {
         // The right edge is measured from the first frame's X plus the client width, so it sits
         // rightSpace beyond the text area's right side.
         rightBorderX = pageSetup.ClientWidth + bounds.X + rightSpace;
      }
   }

   private LayoutItem FindContainingRow(LayoutItem item)
   {
      // The search starts at the parent, so the item itself is never returned even if it belongs
      // to a TableRow.
      LayoutItem current = item.Parent();
      while (!(current.Owner() is TableRow))
      {
         current = current.Parent();
      }
      return current;
   }

   /// <summary>
   /// Sums the widths of the cells before cellIndex in the cell's own row, then walks the target
   /// row's cells until their running width reaches that sum. For example, own widths [100, 50, 80]
   /// with cellIndex 2 give 150; target widths [120, 60] reach 180 &gt; 150 at column 1, so the
   /// method returns 1. Zero is returned when the sum exceeds the whole target row.
   /// </summary>
   private int FindColumnIndexByWidth(TableCell cell, int cellIndex, int rowIndex)
   {
      float precedingWidth = 0f;
      for (int i = 0; i < cellIndex; i++)
      {
         precedingWidth += cell.OwnerRow.Cells[i].LayoutWidth;
      }

      TableRow row = cell.OwnerRow.OwnerTable.Rows[rowIndex];
      float rowWidth = 0f;
      for (int column = 0; column < row.Cells.Count; column++)
      {
         rowWidth += row.Cells[column].LayoutWidth;
         // An exact match means the edge lines up with a column boundary, so the next column is
         // chosen, clamped to the last one. Target widths [150, 80] therefore return 1.
         if (precedingWidth == rowWidth)
         {
            if (column == row.Cells.Count - 1)
            {
               return column;
            }
            return column + 1;
         }
         if (precedingWidth < rowWidth)
         {
            return column;
         }
      }
      return 0;
   }

   /// <summary>
   /// Compares this cell's left border with the previous cell's right border, using the spec's
   /// vertical width for a side with no style. The comparison is strict, while
   /// ShouldDrawRightBorder uses &lt;= for the same edge. For the same spec, when at least one side
   /// has a style, exactly one of the two returns true for that edge.
   /// </summary>
   private bool ShouldDrawLeftBorder(TableCell cell, BorderSpec spec, int cellIndex)
   {
      if (cellIndex <= 0)
      {
         return false;
      }

      Borders borders = cell.CellFormat.Borders;
      Border previousRight = cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right;

      if (borders.Left.BorderType == BorderStyle.None)
      {
         return spec.VerticalBorder().LineWidth < previousRight.LineWidth;
      }
      if (previousRight.BorderType == BorderStyle.None)
      {
         return borders.Left.LineWidth < spec.VerticalBorder().LineWidth;
      }
      return borders.Left.LineWidth < previousRight.LineWidth;
   }

   /// <summary>
   /// nextIndex must be a valid cell index in this row. Equal widths give true here, and the
   /// matching left-side check returns false.
   /// </summary>
   private bool ShouldDrawRightBorder(TableCell cell, BorderSpec spec, int cellIndex, int cellCount, int nextIndex)
   {
      if (cellIndex >= cellCount)
      {
         return false;
      }

      Borders borders = cell.CellFormat.Borders;
      Border nextLeft = cell.OwnerRow.Cells[nextIndex].CellFormat.Borders.Left;

      if (borders.Right.BorderType == BorderStyle.None)
      {
         return spec.VerticalBorder().LineWidth <= nextLeft.LineWidth;
      }
      if (nextLeft.BorderType == BorderStyle.None)
      {
         return borders.Right.LineWidth <= spec.VerticalBorder().LineWidth;
      }
      return borders.Right.LineWidth <= nextLeft.LineWidth;
   }

   /// <summary>
   /// Compares this cell's top border with the bottom border of the same-index cell in the row
   /// above. The result is false for an already rendered item, for the first row, or when the row
   /// above is too short.
   /// </summary>
   private bool ShouldDrawBottomBorder(TableCell cell, BorderSpec spec, int cellIndex, int rowIndex, LayoutItem item)
   {
      if (item.IsRendered() || rowIndex <= 0)
      {
         return false;
      }

      Table table = cell.OwnerRow.OwnerTable;
      if (cellIndex >= table.Rows[rowIndex - 1].Cells.Count)
      {
         return false;
      }

      Borders borders = cell.CellFormat.Borders;
      Border aboveBottom = table.Rows[rowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom;

      if (borders.Top.BorderType == BorderStyle.None)
      {
         return spec.HorizontalBorder().LineWidth < aboveBottom.LineWidth;
      }
      if (aboveBottom.BorderType == BorderStyle.None)
      {
         return borders.Top.LineWidth < spec.HorizontalBorder().LineWidth;
      }
      return borders.Top.LineWidth < aboveBottom.LineWidth;
   }

   /// <summary>
   /// Despite the name, this compares this cell's bottom border with the top border of the cell at
   /// the same index in row nextRowIndex, using &lt;= to pair with the strict check in
   /// ShouldDrawBottomBorder.
   /// </summary>
   private bool ShouldDrawTopBorder(TableCell cell, BorderSpec spec, int cellIndex, int rowIndex, int rowCount, int nextRowIndex)
   {
      if (rowIndex >= rowCount)
      {
         return false;
      }

      Table table = cell.OwnerRow.OwnerTable;
      if (cellIndex >= table.Rows[nextRowIndex].Cells.Count)
      {
         return false;
      }

      Borders borders = cell.CellFormat.Borders;
      Border belowTop = table.Rows[nextRowIndex].Cells[cellIndex].CellFormat.Borders.Top;

      if (borders.Bottom.BorderType == BorderStyle.None)
      {
         return spec.HorizontalBorder().LineWidth <= belowTop.LineWidth;
      }
      if (belowTop.BorderType == BorderStyle.None)
      {
         return borders.Bottom.LineWidth <= spec.HorizontalBorder().LineWidth;
      }
      return borders.Bottom.LineWidth <= belowTop.LineWidth;
   }

   internal void FillBackground(Color color, int width, int height)
   {
      // The canvas path paints every colour, including white. The Graphics path skips white.
      if (IsCanvasOutput())
      {
         GetCanvas().Paint(color, new RectangleF(0f, 0f, width, height));
         return;
      }

      using (SolidBrush brush = new SolidBrush(color))
      {
         if (color != Color.White)
         {
            GetGraphics().FillRectangle(brush, new Rectangle(0, 0, width, height));
         }
      }
   }

   internal void DrawBackgroundImage(Image image, PageSetup pageSetup)
   {
      // The image is stretched to the full page size from the origin, ignoring its aspect ratio.
      GetGraphics().DrawImage(image, 0f, 0f, pageSetup.PageSize.Width, pageSetup.PageSize.Height);
   }

   internal void DrawWatermark(WatermarkBase watermark, DocumentLayout layout)
   {
      if (watermark == null)
      {
         return;
      }

      // The area spans from frame 2's corner, across the client width, down to frame 1's Y.
      RectangleF bounds = new RectangleF(
         layout.FirstFrames().GetItem(2).Box().X,
         layout.FirstFrames().GetItem(2).Box().Y,
         layout.PageSetup().ClientWidth,
         layout.FirstFrames().GetItem(1).Box().Y - layout.FirstFrames().GetItem(2).Box().Y);

      // Any watermark type not listed returns without drawing.
      switch (watermark.Type)
      {
         case WatermarkType.NoWatermark:
            return;
         case WatermarkType.PictureWatermark:
            DrawPictureWatermark(watermark as PictureWatermark, layout, bounds);
            return;
         case WatermarkType.TextWatermark:
            DrawTextWatermark(watermark as TextWatermark, bounds);
            return;
      }
   }

   private void DrawTextWatermark(TextWatermark watermark, RectangleF bounds)
   {
      float fontSize;
      // A font size of exactly 1 is always refitted. Otherwise the stored size is kept unless the
      // pixel width divided by 20 disagrees with ShapeSize.Width after truncation. For example,
      // 4000 / 20 = 200 against a width of 200.7 counts as equal, so FontSize is kept.
      if (watermark.FontSize == 1f)
      {
         fontSize = FitTextWatermarkFont(watermark);
      }
      else if (watermark.ShapeWidthInPixels == -1)
      {
         fontSize = watermark.FontSize;
      }
      else if ((int)(watermark.ShapeWidthInPixels / 20f) != (int)watermark.ShapeSize.Width)
      {
         fontSize = FitTextWatermarkFont(watermark);
      }
      else
      {
         fontSize = watermark.FontSize;
      }

      Font font = new Font(watermark.FontName, fontSize);
      SizeF size = bounds.Size;

      if (watermark.ShapeWidthInPixels != -1)
      {
         size.Width = watermark.ShapeWidthInPixels / 20f;
      }
      else
      {
         size.Width = watermark.ShapeSize.Width * 0.6934f;
      }

      if (watermark.ShapeHeightInPixels != -1)
      {
         size.Height = watermark.ShapeHeightInPixels / 20f;
      }
      else
      {
         size.Height = watermark.ShapeSize.Height * 0.67f;
      }

      // Centres the shape inside the area. A 500-wide area with a 200-wide shape moves X by 150.
      bounds.X += (bounds.Width - size.Width) / 2f;
      bounds.Y += (bounds.Height - size.Height) / 2f;
      bounds.Height = size.Height;
      bounds.Width = size.Width;

      int textWidth = 0;
      int textHeight = 0;
      // A 1x1 bitmap supplies a Graphics object only for measuring. The measured size is truncated
      // to whole pixels.
      using (Bitmap measureBitmap = new Bitmap(1, 1))
      {
         using (Graphics measureGraphics = Graphics.FromImage(measureBitmap))
         {
            textWidth = (int)measureGraphics.MeasureString(watermark.Text, font).Width;
            textHeight = (int)measureGraphics.MeasureString(watermark.Text, font).Height;
         }
      }
      // A zero size would make the Bitmap constructor throw, so an empty or unmeasurable text ends
      // the method here.
      if (textWidth <= 0 || textHeight <= 0)
      {
         font.Dispose();
         return;
      }

      // Sized to the measured text, which is truncated to whole pixels.
      Bitmap bitmap = new Bitmap(textWidth, textHeight);
      using (Graphics textGraphics = Graphics.FromImage(bitmap))
      {
         textGraphics.Clear(Color.White);
         textGraphics.SmoothingMode = SmoothingMode.HighQuality;
         using (SolidBrush textBrush = new SolidBrush(watermark.Color))
         {
            textGraphics.DrawString(watermark.Text, font, textBrush, 0f, 0f);
         }
      }
      font.Dispose();

      // Matrix33 halves each pixel's alpha, and the result is drawn over opaque white. The text
      // therefore comes out faded toward white rather than with transparent pixels.
      if (watermark.Semitransparent)
      {
         Bitmap translucent = new Bitmap(textWidth, textHeight);
         using (Graphics translucentGraphics = Graphics.FromImage(translucent))
         {
            translucentGraphics.Clear(Color.White);
            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix33 = 0.5f;
            using (ImageAttributes attributes = new ImageAttributes())
            {
               attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
               translucentGraphics.DrawImage(bitmap, new Rectangle(0, 0, textWidth, textHeight), 0, 0, textWidth, textHeight, GraphicsUnit.Pixel, attributes);
            }
         }
         // The pre-translucent bitmap is disposed and replaced; the bitmap held at the end is
         // disposed below.
         bitmap.Dispose();
         bitmap = translucent;
      }

      if (watermark.Layout == WatermarkLayout.Diagonal)
      {
         // Both output paths rotate by -45 degrees about the centre of the area, through
         // translate, rotate and translate-back.
         if (IsCanvasOutput())
         {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            TransformMatrix matrix = new TransformMatrix();
            matrix.Translate(centerX, centerY);
            matrix.Rotate(-45f);
            matrix.Translate(-centerX, -centerY);
            GetCanvas().Paint(bitmap, bounds, matrix);
         }
         else
         {
            // Saving and restoring the state keeps the rotation and interpolation mode from
            // affecting later drawing on the shared Graphics.
            GraphicsState state = GetGraphics().Save();
            GetGraphics().InterpolationMode = InterpolationMode.HighQualityBicubic;
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            GetGraphics().TranslateTransform(centerX, centerY);
            GetGraphics().RotateTransform(-45f);
            GetGraphics().TranslateTransform(-centerX, -centerY);
            GetGraphics().DrawImage(bitmap, bounds);
            GetGraphics().Restore(state);
         }
      }
      else if (IsCanvasOutput())
      {
         GetCanvas().Paint(bitmap, bounds);
      }
      else
      {
         GetGraphics().DrawImage(bitmap, bounds);
      }

      bitmap.Dispose();
   }
}
