/*
 * Draws page decorations: border lines placed around the header, footer and text area or at fixed
 * distances from the page edge, and a picture watermark; it also picks a font size for a text
 * watermark. Each border side is drawn through DrawBorderLine and skipped when its BorderType is
 * None. The text-relative mode also stores the left and right border x positions in leftBorderX
 * and rightBorderX for use after the call. The picture watermark is drawn either by the renderer
 * from GetPsRenderer or by the Graphics from GetGraphics, chosen by GetUsePsConversion.
 */
using System;
using System.Drawing;
using WelriTec;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
/// <summary>
/// Each side's Space value is the gap between the border and what it is measured from. In Text mode
/// the header and footer rectangles give the reference lines, and the IncludeHeader and
/// IncludeFooter flags decide whether the border encloses them or stays between them.
/// </summary>
internal void DrawPageBorders(PageSetup pageSetup, RectangleF headerBounds, RectangleF footerBounds) {
float leftSpace=pageSetup.Borders.Left.Space,
rightSpace=pageSetup.Borders.Right.Space,
topSpace=pageSetup.Borders.Top.Space,
bottomSpace=pageSetup.Borders.Bottom.Space;
PageBorderOffsetFrom offsetFrom = pageSetup.PageBorderOffsetFrom;
// Only Text and PageEdge are handled; any other offset value draws no border.
switch (offsetFrom)
{
case PageBorderOffsetFrom.Text:
// Holds the top reference line used whenever the header is not enclosed. It is recomputed in each
// branch that needs it.
float top;
if (pageSetup.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
{
// Both areas are enclosed, so the side runs from topSpace above the header's top edge to
// bottomSpace below the footer's bottom edge.
if (pageSetup.PageBorderIncludeFooter && pageSetup.PageBorderIncludeHeader)
{
DrawBorderLine(pageSetup.Borders.Left, new PointF(headerBounds.X - leftSpace, headerBounds.Y - topSpace), new PointF(headerBounds.X - leftSpace, footerBounds.Bottom + bottomSpace));
}
else if (pageSetup.PageBorderIncludeHeader)
{
DrawBorderLine(pageSetup.Borders.Left, new PointF(headerBounds.X - leftSpace, headerBounds.Y - topSpace), new PointF(headerBounds.X - leftSpace, footerBounds.Y - bottomSpace));
}
else if (pageSetup.PageBorderIncludeFooter)
{
// With only the footer included, a header ending above the top margin starts the border at the
// margin, otherwise below the header.
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Left, new PointF(headerBounds.X - leftSpace, top + topSpace), new PointF(headerBounds.X - leftSpace, footerBounds.Bottom + bottomSpace));
}
else
{
// When neither area is enclosed, the line starts at the later of the top margin and the header
// bottom, moved down by topSpace. For example, margin 72, header bottom 60 and topSpace 4 give a
// top of 76. The line ends bottomSpace above the footer's top edge.
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Left, new PointF(headerBounds.X - leftSpace, top + topSpace), new PointF(headerBounds.X - leftSpace, footerBounds.Y - bottomSpace));
}
// Recorded only when the left side is drawn; otherwise the field keeps its earlier value.
leftBorderX = headerBounds.X - leftSpace;
}
if (pageSetup.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
{
if (pageSetup.PageBorderIncludeFooter && pageSetup.PageBorderIncludeHeader)
{
// The right edge is the header's x plus the client width, moved out by rightSpace. For example, X
// 72, ClientWidth 451 and rightSpace 4 give 527.
DrawBorderLine(pageSetup.Borders.Right, new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, headerBounds.Y - topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Bottom + bottomSpace));
}
else if (pageSetup.PageBorderIncludeHeader)
{
DrawBorderLine(pageSetup.Borders.Right, new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, headerBounds.Y - topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Y - bottomSpace));
}
else if (pageSetup.PageBorderIncludeFooter)
{
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Right, new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, top + topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Bottom + bottomSpace));
}
else
{
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Right, new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, top + topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Y - bottomSpace));
}
// Recorded only when the right side is drawn, like leftBorderX.
rightBorderX = pageSetup.ClientWidth + headerBounds.X + rightSpace;
}
// The top side always spans from the left border x to the right border x, even when those sides
// are not drawn.
if (pageSetup.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
{
if (pageSetup.PageBorderIncludeHeader)
{
DrawBorderLine(pageSetup.Borders.Top, new PointF(headerBounds.X - leftSpace, headerBounds.Y - topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, headerBounds.Y - topSpace));
}
else if (pageSetup.PageBorderIncludeFooter)
{
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Top, new PointF(headerBounds.X - leftSpace, top + topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, top + topSpace));
}
else
{
if (headerBounds.Bottom < pageSetup.Margins.Top)
top = pageSetup.Margins.Top;
else
top = headerBounds.Bottom;
DrawBorderLine(pageSetup.Borders.Top, new PointF(headerBounds.X - leftSpace, top + topSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, top + topSpace));
}
}
if (pageSetup.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
{
// The bottom edge lies below the footer when the footer is enclosed and above it otherwise, with
// bottomSpace on the outer or inner side accordingly.
if (pageSetup.PageBorderIncludeFooter)
DrawBorderLine(pageSetup.Borders.Bottom, new PointF(headerBounds.X - leftSpace, footerBounds.Bottom + bottomSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Bottom + bottomSpace));
else
DrawBorderLine(pageSetup.Borders.Bottom, new PointF(headerBounds.X - leftSpace, footerBounds.Y - bottomSpace), new PointF(pageSetup.ClientWidth + headerBounds.X + rightSpace, footerBounds.Y - bottomSpace));
}
break;
case PageBorderOffsetFrom.PageEdge:
// In PageEdge mode every coordinate is measured from the page rectangle itself, so header, footer
// and margins play no part.
float pageRight = pageSetup.PageSize.Width - rightSpace;
if (pageSetup.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(pageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, pageSetup.PageSize.Height - bottomSpace));
if (pageSetup.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(pageSetup.Borders.Right, new PointF(pageRight, topSpace), new PointF(pageRight, pageSetup.PageSize.Height - bottomSpace));
if (pageSetup.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(pageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(pageRight, topSpace));
if (pageSetup.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(pageSetup.Borders.Bottom, new PointF(leftSpace, pageSetup.PageSize.Height - bottomSpace), new PointF(pageRight, pageSetup.PageSize.Height - bottomSpace));
break;
}
}
/// <summary>
/// Draws a section's borders only when they are offset from the page edge. The other offset values
/// fall through the switch and draw nothing here.
/// </summary>
internal void DrawSectionBorders(Section section, RectangleF bounds)
{
float leftSpace,
rightSpace,
topSpace,
bottomSpace;
switch (section.PageSetup.PageBorderOffsetFrom)
{
case PageBorderOffsetFrom.PageEdge:
leftSpace = section.PageSetup.Borders.Left.Space;
rightSpace = section.PageSetup.Borders.Right.Space;
topSpace = section.PageSetup.Borders.Top.Space;
bottomSpace = section.PageSetup.Borders.Bottom.Space;
if (section.PageSetup.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(section.PageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, section.PageSetup.PageSize.Height - bottomSpace));
if (section.PageSetup.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(section.PageSetup.Borders.Right, new PointF(section.PageSetup.PageSize.Width - rightSpace, topSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, section.PageSetup.PageSize.Height - bottomSpace));
if (section.PageSetup.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(section.PageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, topSpace));
if (section.PageSetup.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
DrawBorderLine(section.PageSetup.Borders.Bottom, new PointF(leftSpace, section.PageSetup.PageSize.Height - bottomSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, section.PageSetup.PageSize.Height - bottomSpace));
break;
}
}
private float FitTextWatermarkFont(TextWatermark watermark)
{
float result = 5;
float element = 0;
float height = 0;
float size = 5;
// The target is one twentieth of the shape width in pixels. For example, a shape 2000 pixels wide
// gives a target of 100.
element = watermark.ShapeWidthInPixels / 20f;
// A 1×1 bitmap only supplies a Graphics for MeasureString; nothing is drawn on it.
using (Bitmap bmp = new Bitmap(1, 1))
{
using (Graphics g = Graphics.FromImage(bmp))
{
// The font grows in 0.5-point steps from 5. The result keeps the last size whose measured text
// width did not exceed the target, so it returns 5 when even 5 points is too wide or the target is
// negative.
while (height <= element)
{
using (System.Drawing.Font font = new System.Drawing.Font(watermark.FontName, size))
{
SizeF csize = g.MeasureString(watermark.Text, font);
// Despite its name, this holds the measured text width, truncated to a whole number.
height = (int)csize.Width;
}
// A zero width, as for empty text, would never exceed the target, so the loop stops and returns
// the current result.
if (height == 0)
break;
if (height <= element)
{
result = size;
size += 0.5f;
}
}
g.Dispose();
}
bmp.Dispose();
}
return result;
}

private void DrawPictureWatermark(PictureWatermark watermark, PageLayoutCalculator layout, RectangleF bounds)
{
float scale;
Bitmap orig;
// Automatic scaling fits the picture to the last section's client width. A picture taller than it
// is wide is fitted to the client height instead. For example, client width 500 and picture width
// 250 give a scale of 200 percent.
if (watermark.ScalingAuto)
{
float width = watermark.Document.LastSection.PageSetup.ClientWidth;
scale = width / watermark.WordPicture.Width * 100;
if (watermark.WordPicture.Width < watermark.WordPicture.Height)
{
float height = watermark.Document.LastSection.PageSetup.ClientHeight;
scale = height / watermark.WordPicture.Height * 100;
}
watermark.WordPicture.WidthScale = scale;
watermark.WordPicture.HeightScale = scale;
// Clearing the flag stores the computed scale in WidthScale and HeightScale, so later calls reuse
// it instead of fitting again.
watermark.ScalingAuto = false;
}
orig = new Bitmap(watermark.Picture);
bounds = ComputeWatermarkBounds(watermark, bounds, layout);
// Only the position comes from ComputeWatermarkBounds; the size is replaced by the picture size
// times the stored percentages.
bounds.Height = watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100);
bounds.Width = watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100);
if (watermark.IsWashout)
{
Bitmap faded = CreateFadedBitmap(orig, 0.5f, bounds);
// CreateFadedBitmap may return a new bitmap. If it does, the unfaded copy is disposed here, and
// the finally block disposes the faded one.
if (faded != orig)
orig.Dispose();
orig = faded;
}
try
{
// The finally block disposes the bitmap on this early return as well as after the Graphics draw.
if (GetUsePsConversion())
{
GetPsRenderer().DrawImage(orig, bounds);
return;
}
GetGraphics().DrawImage(orig, bounds);
}
finally
{
orig.Dispose();
}
}
}
