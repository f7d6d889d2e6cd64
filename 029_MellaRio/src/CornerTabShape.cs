/*
 * Builds a closed GraphicsPath outlining a bent arrow. A band of thickness fltToeSize runs along
 * one side of the rectangle, turns along the top or bottom edge, and becomes a shaft on the far
 * side that ends in a triangular arrowhead. Every size comes from the smaller side of the
 * rectangle. It uses fixed fractions when Shape.aorn has no adjustment values, and otherwise the
 * first five entries of Shape.aorn.ktl, each read as parts per 100000. Shape.aora then picks one
 * of four mirror images of the outline. The handle size and the derived inner radius pick rounded,
 * half-rounded or square corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renderer for the bent-arrow outline; everything it adds is in CreateBasePath, and all other
/// behaviour comes from ShapeRenderer7.
/// </summary>
internal class CornerTabShape : ShapeRenderer7 {

/// <summary>
/// Keeps no state of its own; canvas, position and style go straight to the base constructor.
/// </summary>
internal CornerTabShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
{
}

/// <summary>
/// Returns a new path in the coordinates of rect. When Shape.aora is not 1 to 4, no segments are
/// added and the path holds no figure.
/// </summary>
internal override GraphicsPath CreateBasePath(RectangleF rect)
{
GraphicsPath gp = null;
// fltValfret, fltNew1X and fltNewWidth are derived from the adjusted sizes after the fallback
// below, so they must not be computed earlier.
float fltValfret, fltNew1X, fltNewWidth;
int intShapeType;

float x = rect.X;
float y = rect.Y;
float fltWidth = rect.Width;
float fltHeight = rect.Height;

float fltToeSize = 0;
float fltTangLength = 0;
float fltSlantSize = 0;
float fltHandleSize = 0;
float fltHandlePosToBottomParralelSize = 0;
// Every size scales with the smaller side, so the band keeps its proportions in wide and tall
// rectangles; for a 200 by 100 rectangle minSize is 100.
float minSize = Math.Min(fltWidth, fltHeight);

// With no adjustment list, or an empty one, fixed fractions are used; the null test comes first so
// Count is never read on a null object.
if (Shape.aorn == null || Shape.aorn.ktl.Count <= 0)
{
  // The defaults give band thickness, half the arrowhead width and arrowhead depth of 25 each for
  // minSize 100, and an outer corner radius of 42.665.
  fltToeSize = minSize * 0.25f;
  fltTangLength = minSize * 0.25f;
  fltSlantSize = minSize * 0.25f;
  fltHandleSize = minSize * 0.42665f;

  // Both branches give 0.75 of the height: for 100 by 200, minSize 100 times 75000 / (100000 *
  // 0.5) is 150, and for 200 by 100, 100 times 0.75 is 75.
  if (fltHeight > fltWidth)
  {
    fltHandlePosToBottomParralelSize = minSize * (75000f / (100000f * (fltWidth / fltHeight)));
  }
  else
  {
    fltHandlePosToBottomParralelSize = minSize * 0.75f;
  }
}
else
{
  // Indices 0 through 4 are read, so a non-empty list needs at least five entries; a value of
  // 25000 with minSize 100 gives 25.
  fltToeSize = (float)(minSize * (Convert.ToSingle((Shape.aorn.ktl[0])) / (float)100000.0));
  fltTangLength = (float)(minSize * Convert.ToSingle((Shape.aorn.ktl[1])) / (float)(100000.0));
  fltSlantSize = (float)(minSize * Convert.ToSingle((Shape.aorn.ktl[2])) / (float)(100000.0));
  fltHandleSize = (float)(minSize * Convert.ToSingle((Shape.aorn.ktl[3])) / (float)(100000.0));

  // The division by width / height cancels minSize when the rectangle is taller than wide, so in
  // both branches the tip distance is height * ktl[4] / 100000.
  if (fltHeight > fltWidth)
  {
    fltHandlePosToBottomParralelSize = (float)(((minSize * Convert.ToSingle((Shape.aorn.ktl[4]))) / ((float)100000.0 * fltWidth / fltHeight)));
  }
  else
  {
    fltHandlePosToBottomParralelSize = (float)(((minSize * Convert.ToSingle((Shape.aorn.ktl[4]))) / (float)(100000.0)));
  }
}

// With no arrowhead width the band thickness is taken from Shape.aosk().aihs() divided by four,
// and the head gets no depth.
if (fltTangLength == 0)
{
  fltToeSize = Shape.aosk().aihs() / 4f;
  fltSlantSize = 0;
}

gp = new GraphicsPath();

// Inset of the shaft's outer edge from the outer wing point. Since the head spans 2 *
// fltTangLength, the shaft is 2 * fltTangLength - 2 * fltValfret wide, which equals fltToeSize;
// defaults give 25 - 12.5 = 12.5.
fltValfret = fltTangLength - fltToeSize / 2;
// Left end of the straight outer edge along the band: the outer corner arc drawn from here ends
// exactly on the shaft's outer edge. With the defaults on 200 by 100 it is x + 144.835.
fltNew1X = x + (fltWidth - fltHandleSize - fltValfret);
// Inner corner radius, the outer radius less the band thickness, so inner and outer arcs share
// centres; defaults give 42.665 - 25 = 17.665, and zero or less selects square inner corners.
fltNewWidth = fltHandleSize - fltToeSize;

// A zero tip distance forces square inner corners by zeroing the inner radius.
if (fltHandlePosToBottomParralelSize == 0)
{
  fltNewWidth = 0;
}

// Each case draws the same outline mirrored; the three branches inside differ only in how the
// corners are shaped.
switch (intShapeType = Shape.aora)
{
// Leg down the left side, band along the top, shaft down the right side with the arrowhead
// pointing down at y + fltHandlePosToBottomParralelSize.
case 1:
   // Rounded outer and inner corners. A negative handle size matches none of the three branches,
   // so nothing is added for that orientation.
   if (fltHandleSize > 0 && fltNewWidth > 0)
   {
      // GDI+ angles run clockwise from the positive x axis with y pointing down, so 180 sweeping
      // 90 goes from the left point of the circle to its top.
      gp.AddArc(x, y, fltHandleSize * 2, fltHandleSize * 2, 180, 90);
      gp.AddLine(x + fltHandleSize, y, fltNew1X, y);
      // Bounding box spans fltNew1X - fltHandleSize to fltNew1X + fltHandleSize, so the arc ends
      // on the shaft's outer edge x + fltWidth - fltValfret at height y + fltHandleSize.
      gp.AddArc(fltNew1X - fltHandleSize, y, (2 * fltHandleSize), (2 * fltHandleSize), 270, 90);
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHandleSize, x + (fltWidth - fltValfret), y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      // Out to the right wing, in to the tip at x + fltWidth - fltTangLength, back out to the left
      // wing at x + fltWidth - 2 * fltTangLength, then in to the shaft's inner edge.
      gp.AddLine(x + (fltWidth - fltValfret), y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - fltTangLength), y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltWidth - fltTangLength), y + fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      // Stops at the inner arc's centre height y + fltToeSize + fltNewWidth so the reversed arc
      // below continues without a gap.
      gp.AddLine(x + (fltWidth - 2*fltTangLength) + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + (fltToeSize + fltNewWidth));
      // Negative sweep because the outline now runs back toward the left. The box's right edge
      // fltNew1X + fltNewWidth equals x + fltWidth - fltTangLength - fltToeSize / 2, the shaft's
      // inner edge.
      gp.AddArc(fltNew1X - fltNewWidth, y + fltToeSize, (2 * fltNewWidth), (2 * fltNewWidth), 0, -90);
      // Ends at height y + fltToeSize + fltNewWidth, which equals y + fltHandleSize, where the
      // leg's inner line below starts.
      gp.AddArc(x + fltToeSize, y + fltToeSize, (2 * fltNewWidth), (2 * fltNewWidth), 270, -90);
      gp.AddLine(x + fltToeSize, y + fltHandleSize, x + fltToeSize, y + fltHeight);
      gp.AddLine(x + fltToeSize, y + fltHeight, x, y + fltHeight);
      // Stops at (x, y + fltHandleSize), the start of the first arc, so CloseFigure adds no
      // visible edge.
      gp.AddLine(x, y + fltHeight, x, y + fltHandleSize);
   }
   else if (fltHandleSize == 0)
   {
      // Square outer and inner corners; the outline starts at the top-left corner and runs
      // clockwise.
      gp.AddLine(x, y, x + fltWidth - fltValfret, y);
      gp.AddLine(x + fltWidth - fltValfret, y, x + fltWidth - fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + fltWidth - fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + fltWidth, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      // The tip x, fltWidth - (fltToeSize / 2 + fltValfret), reduces to fltWidth - fltTangLength,
      // the same tip as in the rounded branch.
      gp.AddLine(x + fltWidth, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + fltWidth - (fltToeSize/2 + fltValfret), y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltWidth - (fltToeSize/2 + fltValfret), y + fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + fltWidth - 2*fltTangLength + fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + fltWidth - 2*fltTangLength + fltValfret, y + fltToeSize);
      // Inner corner is the square meeting of the shaft's inner edge and the band's underside at y
      // + fltToeSize.
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltToeSize, x + fltToeSize, y + fltToeSize);
      gp.AddLine(x + fltToeSize, y + fltToeSize, x + fltToeSize, y + fltHeight);
      gp.AddLine(x + fltToeSize, y + fltHeight, x, y + fltHeight);
      gp.AddLine(x, y + fltHeight, x, y);
   }
   else if (fltHandleSize > 0 && fltNewWidth <= 0)
   {
      // Rounded outer corners with square inner corners, used when the handle size does not exceed
      // the band thickness or the tip distance is zero.
      gp.AddArc(x, y, fltHandleSize * 2, fltHandleSize * 2, 180, 90);
      gp.AddLine(x + fltHandleSize, y, fltNew1X, y);
      gp.AddArc(fltNew1X - fltHandleSize, y, (2 * fltHandleSize), (2 * fltHandleSize), 270, 90);
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHandleSize, x + (fltWidth - fltValfret), y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + (fltWidth - fltValfret), y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - fltTangLength), y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltWidth - fltTangLength), y + fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      // Goes straight to y + fltToeSize instead of stopping above an arc, since there is no inner
      // radius to leave room for.
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth - 2*fltTangLength + fltValfret, y + fltToeSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltToeSize, x + fltToeSize, y + fltToeSize);
      gp.AddLine(x + fltToeSize, y + fltToeSize, x + fltToeSize, y + fltHeight);
      gp.AddLine(x + fltToeSize, y + fltHeight, x, y + fltHeight);
      gp.AddLine(x, y + fltHeight, x, y + fltHandleSize);
   }
   break;

// The outline of case 1 reflected top to bottom: band along the bottom, arrowhead pointing up at y
// + fltHeight - fltHandlePosToBottomParralelSize.
case 2:
   if (fltHandleSize > 0 && fltNewWidth > 0)
   {
      // Reflection flips the arc direction, so 180 sweeping -90 goes from the left point down to
      // the bottom point of the circle.
      gp.AddArc(x, y + fltHeight - (2 * fltHandleSize), (fltHandleSize * 2), (fltHandleSize * 2), 180, -90);
      gp.AddLine(x + fltHandleSize, y + fltHeight, fltNew1X, y + fltHeight);
      gp.AddArc(fltNew1X - fltHandleSize, y + fltHeight - (2 * fltHandleSize), (2 * fltHandleSize), (2 * fltHandleSize), 90, -90);
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHeight - fltHandleSize, x + (fltWidth - fltValfret), y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - fltTangLength), y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltWidth - fltTangLength), y + fltHeight - fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + (fltWidth - 2*fltTangLength) + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + fltHeight - (fltToeSize + fltNewWidth));
      // Inner arcs sit above the band, their boxes reaching down to y + fltHeight - fltToeSize;
      // sweeps are the mirrored ones of case 1.
      gp.AddArc(fltNew1X - fltNewWidth, y + fltHeight - fltToeSize - (2 * fltNewWidth), (2 * fltNewWidth), (2 * fltNewWidth), 0, 90);
      gp.AddArc(x + fltToeSize, y + fltHeight - fltToeSize - (2 * fltNewWidth), (2 * fltNewWidth), (2 * fltNewWidth), 90, 90);
      gp.AddLine(x + fltToeSize, y + fltHeight - fltHandleSize, x + fltToeSize, y);
      gp.AddLine(x + fltToeSize, y, x, y);
      gp.AddLine(x, y, x, y + fltHeight - fltHandleSize);
   }
   else if (fltHandleSize == 0)
   {
      // Square corners for the bottom band, written as y + fltHeight -
      // fltHandlePosToBottomParralelSize + fltSlantSize, the same as subtracting the head base
      // distance.
      gp.AddLine(x, y + fltHeight, x + fltWidth - fltValfret, y + fltHeight);
      gp.AddLine(x + fltWidth - fltValfret, y + fltHeight, x + fltWidth - fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + fltWidth - fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + fltWidth, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + fltWidth, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + fltWidth - (fltToeSize/2 + fltValfret), y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltWidth - (fltToeSize/2 + fltValfret), y + fltHeight - fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltToeSize, x + fltToeSize, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltToeSize, y + fltHeight - fltToeSize, x + fltToeSize, y);
      gp.AddLine(x + fltToeSize, y, x, y);
      gp.AddLine(x, y, x, y + fltHeight);
   }
   else if (fltHandleSize > 0 && fltNewWidth <= 0)
   {
      // Rounded outer corners, square inner corner at y + fltHeight - fltToeSize.
      gp.AddArc(x, y + fltHeight - (2 * fltHandleSize), (fltHandleSize * 2), (fltHandleSize * 2), 180, -90);
      gp.AddLine(x + fltHandleSize, y + fltHeight, fltNew1X, y + fltHeight);
      gp.AddArc(fltNew1X - fltHandleSize, y + fltHeight - (2 * fltHandleSize), (2 * fltHandleSize), (2 * fltHandleSize), 90, -90);
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHeight - fltHandleSize, x + (fltWidth - fltValfret), y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + (fltWidth - fltValfret), y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - fltTangLength), y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltWidth - fltTangLength), y + fltHeight - fltHandlePosToBottomParralelSize, x + fltWidth - 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth - 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + (fltWidth - 2*fltTangLength) + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltWidth - 2*fltTangLength + fltValfret, y + fltHeight - fltToeSize, x + fltToeSize, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltToeSize, y + fltHeight - fltToeSize, x + fltToeSize, y);
      gp.AddLine(x + fltToeSize, y, x, y);
      gp.AddLine(x, y, x, y + fltHeight - fltHandleSize);
   }
   break;

// Case 1 turned half a turn: leg on the right, band along the bottom, shaft on the left with the
// arrowhead pointing up.
case 3:
   if (fltHandleSize > 0 && fltNewWidth > 0)
   {
      // Starts at the bottom-right outer corner, sweeping from the right point to the bottom point
      // of the circle.
      gp.AddArc(x + fltWidth - (2 * fltHandleSize), y + fltHeight - (2 * fltHandleSize), (fltHandleSize * 2), (fltHandleSize * 2), (0), 90);
      gp.AddLine(x + fltWidth - fltHandleSize, y + fltHeight, x + fltValfret + fltHandleSize, y + fltHeight);
      // Box's left edge is x + fltValfret, so the arc ends on the shaft's outer edge, mirroring
      // fltNew1X in case 1.
      gp.AddArc(x + fltValfret, y + fltHeight - (2 * fltHandleSize), (2 * fltHandleSize), (2 * fltHandleSize), 90, 90);
      gp.AddLine(x + fltValfret, y + fltHeight - fltHandleSize, x + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      // Arrowhead measured from the left edge: wing at x, tip at x + fltTangLength, other wing at
      // x + 2 * fltTangLength.
      gp.AddLine(x, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + fltHeight - (fltToeSize + fltNewWidth));
      // Left inner arc starts at x + fltToeSize + fltValfret, whose right edge at that radius
      // meets the shaft's inner edge x + 2 * fltTangLength - fltValfret, just as in case 1.
      gp.AddArc(x + fltToeSize + fltValfret, y + fltHeight - fltToeSize - (2 * fltNewWidth), (2 * fltNewWidth), (2 * fltNewWidth), 180, -90);
      gp.AddArc(x + fltWidth - fltToeSize - (2 * fltNewWidth), y + fltHeight - fltToeSize - (2 * fltNewWidth), (2 * fltNewWidth), (2 * fltNewWidth), 90, -90);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight - fltHandleSize, x + fltWidth - fltToeSize, y);
      gp.AddLine(x + fltWidth - fltToeSize, y, x + fltWidth, y);
      gp.AddLine(x + fltWidth, y, x + fltWidth, y + fltHeight - fltHandleSize);
   }
   else if (fltHandleSize == 0)
   {
      // Square-corner form starting at the bottom-right corner and running left along the bottom
      // edge.
      gp.AddLine(x + fltWidth, y + fltHeight, x + fltValfret, y + fltHeight);
      gp.AddLine(x + fltValfret, y + fltHeight, x + fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + (fltToeSize/2 + fltValfret), y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltToeSize/2 + fltValfret), y + fltHeight - fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + 2*fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + 2*fltTangLength - fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHeight - fltHandlePosToBottomParralelSize + fltSlantSize, x + 2*fltTangLength - fltValfret, y + fltHeight - fltToeSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHeight - fltToeSize, x + fltWidth - fltToeSize, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight - fltToeSize, x + fltWidth - fltToeSize, y);
      gp.AddLine(x + fltWidth - fltToeSize, y, x + fltWidth, y);
      gp.AddLine(x + fltWidth, y, x + fltWidth, y + fltHeight);
   }
   else if (fltHandleSize > 0 && fltNewWidth <= 0)
   {
      // Rounded outer corners with a square inner corner at x + fltWidth - fltToeSize.
      gp.AddArc(x + fltWidth - (2 * fltHandleSize), y + fltHeight - (2 * fltHandleSize), (fltHandleSize * 2), (fltHandleSize * 2), (0), 90);
      gp.AddLine(x + fltWidth - fltHandleSize, y + fltHeight, x + fltValfret + fltHandleSize, y + fltHeight);
      gp.AddArc(x + fltValfret, y + fltHeight - (2 * fltHandleSize), (2 * fltHandleSize), (2 * fltHandleSize), 90, 90);
      gp.AddLine(x + fltValfret, y + fltHeight - fltHandleSize, x + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltTangLength, y + fltHeight - fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHeight - (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + fltHeight - fltToeSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHeight - fltToeSize, x + fltWidth - fltToeSize, y + fltHeight - fltToeSize);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight - fltToeSize, x + fltWidth - fltToeSize, y);
      gp.AddLine(x + fltWidth - fltToeSize, y, x + fltWidth, y);
      gp.AddLine(x + fltWidth, y, x + fltWidth, y + fltHeight - fltHandleSize);
   }
   break;

// Case 1 reflected left to right: leg on the right, band along the top, shaft on the left with the
// arrowhead pointing down.
case 4:
   if (fltHandleSize > 0 && fltNewWidth > 0)
   {
      // Starts at the right point of the top-right outer circle and sweeps back to its top point.
      gp.AddArc(x + fltWidth - (2 * fltHandleSize), y, fltHandleSize * 2, fltHandleSize * 2, 0, -90);
      gp.AddLine(x + fltWidth - fltHandleSize, y, x + fltValfret + fltHandleSize, y);
      gp.AddArc(x + fltValfret, y, (2 * fltHandleSize), (2 * fltHandleSize), 270, -90);
      gp.AddLine(x + fltValfret, y + fltHandleSize, x + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltTangLength, y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltTangLength, y + fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + (fltToeSize + fltNewWidth));
      // Inner arcs hang below the band at y + fltToeSize; sweeping 180 to 270 then 270 to 360 runs
      // the inner edge left to right.
      gp.AddArc(x + fltToeSize + fltValfret, y + fltToeSize, (2 * fltNewWidth), (2 * fltNewWidth), 180, 90);
      gp.AddArc(x + fltWidth - fltToeSize - (2 * fltNewWidth), y + fltToeSize, (2 * fltNewWidth), (2 * fltNewWidth), 270, 90);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHandleSize, x + fltWidth - fltToeSize, y + fltHeight);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight, x + fltWidth, y + fltHeight);
      gp.AddLine(x + fltWidth, y + fltHeight, x + fltWidth, y + fltHandleSize);
   }
   else if (fltHandleSize == 0)
   {
      // Square-corner form starting at the top-right corner and running left along the top edge.
      gp.AddLine(x + fltWidth, y, x + fltValfret, y);
      gp.AddLine(x + fltValfret, y, x + fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize, x, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + (fltToeSize/2 + fltValfret), y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + (fltToeSize/2 + fltValfret), y + fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + 2*fltTangLength, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + 2*fltTangLength - fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltHandlePosToBottomParralelSize - fltSlantSize, x + 2*fltTangLength - fltValfret, y + fltToeSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltToeSize, x + fltWidth - fltToeSize, y + fltToeSize);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltToeSize, x + fltWidth - fltToeSize, y + fltHeight);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight, x + fltWidth, y + fltHeight);
      gp.AddLine(x + fltWidth, y + fltHeight, x + fltWidth, y);
   }
   else if (fltHandleSize > 0 && fltNewWidth <= 0)
   {
      // Rounded outer corners with a square inner corner at (x + fltWidth - fltToeSize, y +
      // fltToeSize).
      gp.AddArc(x + fltWidth - (2 * fltHandleSize), y, fltHandleSize * 2, fltHandleSize * 2, 0, -90);
      gp.AddLine(x + fltWidth - fltHandleSize, y, x + fltValfret + fltHandleSize, y);
      gp.AddArc(x + fltValfret, y, (2 * fltHandleSize), (2 * fltHandleSize), 270, -90);
      gp.AddLine(x + fltValfret, y + fltHandleSize, x + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + fltTangLength, y + fltHandlePosToBottomParralelSize);
      gp.AddLine(x + fltTangLength, y + fltHandlePosToBottomParralelSize, x + 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize));
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + (fltHandlePosToBottomParralelSize - fltSlantSize), x + 2*fltTangLength - fltValfret, y + fltToeSize);
      gp.AddLine(x + 2*fltTangLength - fltValfret, y + fltToeSize, x + fltWidth - fltToeSize, y + fltToeSize);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltToeSize, x + fltWidth - fltToeSize, y + fltHeight);
      gp.AddLine(x + fltWidth - fltToeSize, y + fltHeight, x + fltWidth, y + fltHeight);
      gp.AddLine(x + fltWidth, y + fltHeight, x + fltWidth, y + fltHandleSize);
   }
   break;

// Any other value of Shape.aora leaves the path empty.
default:
   break;
}

// GraphicsPath joins consecutive segments of one figure with straight lines, and CloseFigure joins
// the last point back to the first.
gp.CloseFigure();
return gp;
}

}
