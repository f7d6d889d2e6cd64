/*
 * Draws spreadsheet cells onto a PDF canvas. DrawCellRange walks a block of rows and columns using
 * prefix sums of row and column sizes, skips merged cells and cells with no height or width, and
 * passes each remaining cell to DrawCellContent. LayoutCellContent works out the cell's effective
 * format, shrinks the bounds for indent and border, and builds the brush and string format. It
 * then draws the text through DrawCellText2 or, for rotated text, DrawCellText, and draws the
 * borders last. DrawCellBorder chooses a one-unit offset for each edge, and DrawHeaderFooter
 * gathers the page's header and footer strings and renders them.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using System;
using RectangleF = System.Drawing.RectangleF;
using SizeF = System.Drawing.SizeF;
using Rectangle = System.Drawing.Rectangle;
namespace MellaRio.Converter
{
    public partial class ZalviTraer : IDisposable
    {
        //计算绘制区域，绘制旋转文本
        private void DrawCellText(ExtendedFormat2 format, XlsRange range, string formula, PdfTrueTypeFont font, PdfBrush brush, RectangleF clipBounds, RectangleF bounds, PdfStringFormat sf, PdfCanvas canvas)
        {
            // This check comes before canvas.Save, so an early return leaves no saved state
            // behind. Every later path reaches the matching Restore.
            if (string.IsNullOrEmpty(formula))
            {
                return;
            }

            // Clipping to bounds cuts off rotated text that spills out of the cell. The
            // translation makes the placement below relative to the cell's top-left corner.
            canvas.Save();
            canvas.SetClip(bounds);
            canvas.TranslateTransform(bounds.X, bounds.Y);
            PdfMetafile picture = null;
            RectangleF pictureBounds = new RectangleF();

            int rotation = format.GetRotation();
            // Rotations up to 90 become negative angles, and larger ones are shifted down by 90:
            // rotation 45 gives -45, and 135 gives 45. LayoutCellContent sends 0 and 255
            // elsewhere, so the rotations 1 to 180 that reach here give a nonzero angle.
            float angle = rotation <= 90 ? -rotation : rotation - 90;
            // This is the length of a line at this slope that spans the cell height. With height
            // 20 and angle 30°, the width is 20 / 0.5 = 40. It serves as the wrap width for plain
            // text.
            float width = (float)(bounds.Height / Math.Sin(Math.Abs(angle) * Math.PI / 180d));

            if (range.HasRichText && formula.Trim().Length > 0)
            {
                //获取富文本
                string source = range.RichText.RtfText;
                //转化为像素值，1磅=4/3像素，除于1.333 = 乘以 0.75
                width = bounds.Width / 1.3333334F;
                // The RTF is rendered to a metafile, and the image bounds from GetImageBounds
                // become the unrotated size of the content.
                System.Drawing.Imaging.Metafile rtfImage = RtfMetafileRenderer.RenderRtfToMetafile(source);
                picture = new PdfMetafile(rtfImage);
                pictureBounds = GetImageBounds(rtfImage, sf);
            }
            else
            {
                font = CreateScaledFont(font);
                // Measuring with the slanted width as the limit gives the size of the text as laid
                // out along the rotated line.
                SizeF size = font.MeasureString(formula, width, sf);
                pictureBounds = new RectangleF(PointF.Empty, size);
            }

            // The box that encloses the rotated content can start at negative coordinates.
            // Translating by -X,-Y before rotating moves the whole rotated drawing into the
            // template's own area, which is sized to that box.
            RectangleF rotatedBounds = GetRotatedBounds(pictureBounds, angle);
            PdfTemplate template = new PdfTemplate(rotatedBounds.Size);
            template.Graphics.TranslateTransform(-rotatedBounds.X, -rotatedBounds.Y);
            template.Graphics.RotateTransform(angle);

            if (picture == null)
            {
                template.Graphics.DrawString(formula, font, brush, pictureBounds, sf);
            }
            else
            {
                // The metafile is drawn scaled by the same 4/3 factor that the width conversion
                // above divides by.
                float scale = 1.3333334F;
                template.Graphics.ScaleTransform(scale, scale);
                picture.Draw(template.Graphics);
            }

            float templateWidth = template.Width;
            float templateHeight = template.Height;
            float x = 0f;
            float y = 0f;

            // The template is placed inside the cell by horizontal alignment. With a cell 100 wide
            // and a template 40 wide, Center gives x = 30 and Right gives 60. A template wider
            // than the cell gives a negative x, and the clip trims the overflow.
            switch (sf.Alignment)
            {
                case PdfTextAlignment.Left:
                case PdfTextAlignment.Justify:
                    x = 0f;
                    break;
                case PdfTextAlignment.Center:
                    x = (bounds.Width - templateWidth) / 2f;
                    break;
                case PdfTextAlignment.Right:
                    x = bounds.Width - templateWidth;
                    break;
            }

            // Vertical placement follows the same pattern. Any alignment not listed leaves y at 0.
            switch (sf.LineAlignment)
            {
                case PdfVerticalAlignment.Top:
                    y = 0f;
                    break;
                case PdfVerticalAlignment.Middle:
                    y = (bounds.Height - templateHeight) / 2f;
                    break;
                case PdfVerticalAlignment.Bottom:
                    y = bounds.Height - templateHeight;
                    break;
            }

            PointF point = new PointF(x, y);
            template.Draw(canvas, point);
            canvas.Restore();
        }

        //计算单元格格式、缩进、字体，绘制文本和边框
        private void LayoutCellContent(ExtendedFormat2 format, XlsRange range, RectangleF clipBounds, RectangleF bounds, PdfCanvas canvas)
        {
            // The cell style is applied to the format already returned by the formatter, so the
            // second step works on the first step's result.
            format = cellFormatter.ApplyFormats(range, format);
            format = cellValueResolver.ApplyCellStyle(range, format);

            // The indent count is turned into a width through the cell's average character width.
            // Left alignment moves the text start right and narrows the box. Right alignment only
            // narrows the box, so the text ends short of the right edge. Other alignments ignore
            // the indent.
            if (format.GetIndent() > 0)
            {
                float indent = MeasureAverageCharWidth(range, format.GetIndent());
                switch (format.GetHorizontalAlignment())
                {
                    case HorizontalAlignType.Left:
                        {
                            bounds = new RectangleF(bounds.Left + indent, bounds.Top, bounds.Width - indent, bounds.Height);
                        }
                        break;
                    case HorizontalAlignType.Right:
                        {
                            bounds = new RectangleF(bounds.Left, bounds.Top, bounds.Width - indent, bounds.Height);
                        }
                        break;
                }
            }

            IFont cellFont = format.GetFont();
            PdfBrush brush = new PdfSolidBrush((PdfRGBColor)ToOpaqueColor(cellFont.Color));
            PdfStringFormat sf = new PdfStringFormat();

            sf.Alignment = GetTextAlignment(format, range);
            sf.LineAlignment = ConvertCellVerticalAlignment(format);
            sf.LineLimit = false;
            sf.NoClip = true;
            // Text wraps at words when the cell has no style at all or when its style asks for
            // wrapping.
            sf.WordWrap = (range.Style == null || range.Style.WrapText) ? PdfWordWrapType.Word : PdfWordWrapType.None;

            string formula = range.NumberText;
            formula = WrapText(formula, format.GetRotation());

            if (!string.IsNullOrEmpty(formula))
            {
                System.Drawing.Font nativeFont = cellFont.GenerateNativeFont();
                bool unicode = false;
                // The font is treated as Unicode when any character of its name lies above 255.
                if (!string.IsNullOrEmpty(nativeFont.Name))
                {
                    foreach (char c in nativeFont.Name)
                    {
                        if (c > 255)
                        {
                            unicode = true;
                        }
                    }
                }
                PdfTrueTypeFont font = new PdfTrueTypeFont(nativeFont, unicode);

                // Cells whose style name equals this fixed value get hyperlink annotations over
                // their bounds. They are always drawn through DrawCellText2, with no border inset
                // and whatever their rotation.
                if (range.CellStyleName == SheetFinishedEventHandler.b("", 14))
                {
                    AddHyperLinkAnnotations(range, bounds);
                    DrawCellText2(format, range, formula, font, brush, clipBounds, bounds, sf, canvas);
                }
                else
                {
                    int rotation = format.GetRotation();
                    //边框相关，偏移框框
                    if (sf.Alignment != PdfTextAlignment.Right)
                    {
                        bounds.X += borderWidth;
                        bounds.Height -= borderWidth;
                    }
                    else
                    {
                        bounds.Width -= borderWidth;
                        bounds.Height -= borderWidth;
                    }

                    // Rotation 0 and rotation 255 use the unrotated drawing path. Every other
                    // value goes to DrawCellText.
                    if (rotation == 255 || rotation == 0)
                    {
                        DrawCellText2(format, range, formula, font, brush, clipBounds, bounds, sf, canvas);
                    }
                    else
                    {
                        DrawCellText(format, range, formula, font, brush, clipBounds, bounds, sf, canvas);
                    }
                }
            }

            // Borders are drawn for every cell, including cells with no text, and use clipBounds
            // rather than the inset text bounds.
            DrawCellBorders(format.GetBorders(), clipBounds, canvas, range);
        }

        //逐个绘制区域内未合并的单元格
        private void DrawCellRange(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, PdfCanvas canvas, PrefixSumTable rowMetrics, PrefixSumTable columnMetrics)
        {
            // Two range objects are repositioned for each cell instead of being created for each
            // one. boundsCell is handed to GetCellBounds for its own lookups.
            MigratedRange cell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
            MigratedRange boundsCell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);

            for (int row = firstRow; row <= lastRow; row++)
            {
                // y is the total height of the rows before this one in the block, so the first row
                // starts at 0. With row heights 15 and 20, the third row starts at y = 35. Rows
                // whose height is zero or less are skipped entirely.
                int y = rowMetrics.RangeSum(firstRow, row - 1);
                int height = rowMetrics.RangeSum(row);
                if (height <= 0)
                {
                    continue;
                }

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int x = columnMetrics.RangeSum(firstColumn, column - 1);
                    // The shared cell object is moved to this position before the merge check.
                    // Merged cells are skipped, so this loop does not draw them.
                    cell.ResetRowColumn(row, column);
                    if (cell.HasMerged)
                    {
                        continue;
                    }

                    int width = columnMetrics.RangeSum(column);
                    if (width <= 0)
                    {
                        continue;
                    }

                    // cellBounds is the cell's own integer box. textBounds comes from
                    // GetCellBounds, using the column sizes from firstColumn onward, and both are
                    // passed to DrawCellContent.
                    RectangleF cellBounds = new Rectangle(x, y, width, height);
                    RectangleF textBounds = GetCellBounds(cell, cellBounds, columnMetrics, firstColumn, boundsCell);
                    DrawCellContent(cell, cellBounds, textBounds, canvas);
                }
            }
        }

        //根据边框位置计算偏移，绘制边框
        private void DrawCellBorder(IBorders borders, IBorder border, float x1, float y1, float x2, float y2, PdfCanvas canvas, XlsRange range)
        {
            PdfPen pen = CreateBorderPen(border);
            BordersLineType lineType = (border as XlsBorder).BorderIndex;
            int offsetX;
            int offsetY;

            // For the four edges, the offsets point away from the cell, with y growing downward as
            // in the layout above: left is (-1,0), top (0,-1), bottom (0,1) and right (1,0). Any
            // other border index gets (1,1).
            switch (lineType)
            {
                case BordersLineType.EdgeLeft:
                    offsetX = -1;
                    offsetY = 0;
                    break;
                case BordersLineType.EdgeTop:
                    offsetX = 0;
                    offsetY = -1;
                    break;
                case BordersLineType.EdgeBottom:
                    offsetX = 0;
                    offsetY = 1;
                    break;
                case BordersLineType.EdgeRight:
                    offsetX = 1;
                    offsetY = 0;
                    break;
                default:
                    offsetX = 1;
                    offsetY = 1;
                    break;
            }

            // Both helpers receive the same pen, coordinates and offsets.
            DrawBorder(canvas, pen, borders, lineType, x1, y1, x2, y2, offsetX, offsetY, range);
            DrawCellBorder(canvas, pen, borders, lineType, x1, y1, x2, y2, offsetX, offsetY, range);
        }

        //解析页眉页角
        private void DrawHeaderFooter(LanvoDex.PdfDocument doc, Worksheet sheet, float yTopMargin, float yBottomMargin)
        {
            RectangleF headerFooterSize = new RectangleF();

            // If any of the six header or footer images is set, CreateCurrentPage is called before
            // any rendering.
            if (sheet.PageSetup.RightHeaderImage != null
                || sheet.PageSetup.CenterHeaderImage != null
                || sheet.PageSetup.LeftHeaderImage != null
                || sheet.PageSetup.LeftFooterImage != null
                || sheet.PageSetup.CenterFooterImage != null
                || sheet.PageSetup.RightFooterImage != null)
            {
                CreateCurrentPage();
            }

            //页眉
            if (sheet.PageSetup.LeftHeaderImage != null
                || sheet.PageSetup.CenterHeaderImage != null
                || sheet.PageSetup.RightHeaderImage != null)
            {
                // The header area is the full page width and 50 units tall only when a header
                // image exists. Otherwise it stays an empty rectangle.
                headerFooterSize = new RectangleF(0f, 0f, document.PageSettings.Width, 50f);
            }

            PdfPageTemplateElement pdfPageTemplateElement = new PdfPageTemplateElement(headerFooterSize);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // Non-empty header texts are collected under fixed keys, and RenderHeaderFooter runs
            // only when at least one of them is non-empty.
            if (sheet.PageSetup.LeftHeader != "")
            {
                dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.LeftHeader);
            }
            if (sheet.PageSetup.CenterHeader != "")
            {
                dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.CenterHeader);
            }
            if (sheet.PageSetup.RightHeader != "")
            {
                dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.RightHeader);
            }

            if (sheet.PageSetup.LeftHeader != ""
                || sheet.PageSetup.CenterHeader != ""
                || sheet.PageSetup.RightHeader != "")
            {
                RenderHeaderFooter(dictionary, document, sheet, yTopMargin, pdfPageTemplateElement, SheetFinishedEventHandler.b("", 4), yBottomMargin);
            }

            //页角
            if (sheet.PageSetup.LeftFooter != null
                || sheet.PageSetup.CenterFooter != null
                || sheet.PageSetup.RightFooter != null)
            {
                // The footer gets a new element and a new dictionary, so no header entries carry
                // over. Its area is always the full page width and 50 units tall.
                headerFooterSize = new RectangleF(0f, 0f, document.PageSettings.Width, 50f);
                pdfPageTemplateElement = new PdfPageTemplateElement(headerFooterSize);
                dictionary = new Dictionary<string, string>();

                if (sheet.PageSetup.LeftFooter != "")
                {
                    dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.LeftFooter);
                }
                if (sheet.PageSetup.CenterFooter != "")
                {
                    dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.CenterFooter);
                }
                if (sheet.PageSetup.RightFooter != "")
                {
                    dictionary.Add(SheetFinishedEventHandler.b("", 4), sheet.PageSetup.RightFooter);
                }

                if (sheet.PageSetup.LeftFooter != ""
                    || sheet.PageSetup.CenterFooter != ""
                    || sheet.PageSetup.RightFooter != "")
                {
                    // The footer is rendered with the same top and bottom margins as the header.
                    RenderHeaderFooter(dictionary, document, sheet, yTopMargin, pdfPageTemplateElement, SheetFinishedEventHandler.b("", 4), yBottomMargin);
                }
            }
        }
    }
}
