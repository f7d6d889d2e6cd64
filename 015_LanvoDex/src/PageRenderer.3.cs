/*
 * Turns a glyph outline held by the document into pixels on a Canvas2. BuildCanvas sizes the
 * canvas from the document metrics in font units, scaled by scale/unitsPerEm. When hinting is
 * enabled, ApplyHints snaps each hint range to the pixel grid and AdjustSegments then rewrites the
 * path coordinates in place. When drawing is enabled, RasterizePath samples lines and cubic curves
 * into points in font units, and the Plot methods convert each point to a pixel and keep or drop
 * it by its fraction and direction. All switches, step sizes and tolerances come from the shared
 * ComparisonTolerance instance.
 */
using System;

internal class PageRenderer
{
private Document3 document;
/// <summary>
/// dpi and zoom are passed to each new Canvas2 and also give ToPoints its zoom*dpi/72 factor.
/// </summary>
private int dpi;
private double zoom;
public PageRenderer(Document3 A_0, int A_1, double A_2)
{
document = A_0;
dpi = A_1;
zoom = A_2;
}
public Canvas2 BuildCanvas()
{
Canvas2 canvas = new Canvas2(dpi, zoom);
int unitsPerEm = document.GetUnitsPerEm();
double scale = canvas.GetScale();
// The first two values are floored like the traced samples. For the baseline, integer division
// follows the cast, so it is truncated twice. With width 1000, scale 24.5 and 2048 units per em,
// both ways give 11.
canvas.SetWidth((int)Math.Floor((double)document.GetWidth() * scale / unitsPerEm));
canvas.SetHeight((int)Math.Floor((double)document.GetHeight() * scale / unitsPerEm));
canvas.SetBaseline((int)((double)document.GetBaseline() * scale) / unitsPerEm);
// Every hint group is snapped before AdjustSegments runs, because AdjustX reads the zone offsets
// that ApplyHints sets.
if (ComparisonTolerance.Instance().IsHintingEnabled() && document.GetHintGroups().Count > 0)
{
foreach (ParsedElementList group in document.GetHintGroups())
{
this.ApplyHints(group, canvas);
}
this.AdjustSegments(document.GetPath().GetSegments());
}
if (ComparisonTolerance.Instance().IsDrawingEnabled())
{
this.RasterizePath(document.GetPath(), canvas, unitsPerEm, scale);
}
return canvas;
}
/// <summary>
/// The result is truncated toward zero. Example: zoom 1, dpi 144 gives factor 2, so 1000 units at
/// 2048 units per em gives 2000/2048 = 0.98, which becomes 0.
/// </summary>
public double ToPoints(double A_0)
{
double factor = (double)zoom * dpi / 72.0;
return (int)((double)A_0 * factor / document.GetUnitsPerEm());
}
/// <summary>
/// The pen starts at the origin, so a line or curve that comes before any MutablePoint is drawn
/// from (0, 0). A MutablePoint only moves the pen, and each drawn segment leaves the pen at its end
/// point.
/// </summary>
private void RasterizePath(ItemCollection2 A_0, Canvas2 A_1, int A_2, double A_3)
{
double lastX = 0;
double lastY = 0;
foreach (IMatrixCloneable segment in A_0.GetSegments())
{
if (segment is MutablePoint)
{
MutablePoint point = (MutablePoint)segment;
lastX = point.X();
lastY = point.Y();
}
if (segment is Vector2)
{
Vector2 line = (Vector2)segment;
this.EmitLine(A_1, A_3, A_2, lastX, lastY, line.X(), line.Y());
lastX = line.X();
lastY = line.Y();
}
if (segment is EmptyGlyph)
{
EmptyGlyph glyph = (EmptyGlyph)segment;
this.EmitLine(A_1, A_3, A_2, lastX, lastY, glyph.X(), glyph.Y());
lastX = glyph.X();
lastY = glyph.Y();
}
if (segment is CompoundGlyph)
{
CompoundGlyph curve = (CompoundGlyph)segment;
this.EmitCurve(A_1, A_3, A_2, lastX, lastY, curve.X1(), curve.Y1(), curve.X2(), curve.Y2(), curve.X3(), curve.Y3());
lastX = curve.X3();
lastY = curve.Y3();
}
}
}
/// <summary>
/// Steps along x when x changes at least as much as y, and along y otherwise, interpolating the
/// other coordinate. A zero-length line takes the y branch, where the x == x test avoids dividing
/// by zero. LineStep must be positive or the loop never ends.
/// </summary>
private void EmitLine(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, double A_5, double A_6)
{
double lastX = 0;
double lastY = 0;
int count = 0;
if (A_3 != A_5 && Math.Abs(A_5 - A_3) >= Math.Abs(A_6 - A_4))
{
double x = A_3;
while ((A_5 > A_3) ? x <= A_5 : x >= A_5)
{
double y = (A_6 - A_4) * ((x - A_3) / (A_5 - A_3)) + A_4;
// The first two samples are never plotted. Stepping 0 to 10 by 1 gives 11 samples, of which x =
// 2..10 are plotted. The end point is reached only if the steps land on it exactly.
if (count > 1)
{
this.PlotLinePoint(A_0, A_1, A_2, x, y, (x > lastX), (y > lastY));
}
lastX = x;
lastY = y;
count++;
x += (A_5 > A_3) ? ComparisonTolerance.Instance().LineStep() : -ComparisonTolerance.Instance().LineStep();
}
}
else
{
double y = A_4;
while ((A_6 > A_4) ? y <= A_6 : y >= A_6)
{
double x = (A_3 != A_5) ? (A_5 - A_3) * ((y - A_4) / (A_6 - A_4)) + A_3 : A_3;
if (count > 1)
{
this.PlotLinePoint(A_0, A_1, A_2, x, y, (x > lastX), (y > lastY));
}
lastX = x;
lastY = y;
count++;
y += (A_6 > A_4) ? ComparisonTolerance.Instance().LineStep() : -ComparisonTolerance.Instance().LineStep();
}
}
}
/// <summary>
/// Power-basis form of a cubic Bezier with control points (A_3,A_4), (A_5,A_6), (A_7,A_8),
/// (A_9,A_10). At t = 1 the sum ax+bx+cx+start equals the end point.
/// </summary>
public void EmitCurve(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, double A_5, double A_6, double A_7, double A_8, double A_9, double A_10)
{
double startX = A_3;
double startY = A_4;
double lastX = 0;
double lastY = 0;
double cx = 3 * (A_5 - startX);
double cy = 3 * (A_6 - startY);
double bx = 3 * (A_7 - A_5) - cx;
double by = 3 * (A_8 - A_6) - cy;
double ax = A_9 - startX - cx - bx;
double ay = A_10 - startY - cy - by;
int steps = (int)(ComparisonTolerance.Instance().CurveSteps());
double delta = 1.0 / (steps - 1.0);
int index = 0;
while (index < steps)
{
double t = index * delta;
double x = ax * Math.Pow(t, 3) + bx * Math.Pow(t, 2) + cx * t + startX;
double y = ay * Math.Pow(t, 3) + by * Math.Pow(t, 2) + cy * t + startY;
if (index > 1)
{
this.PlotCurvePoint(A_0, A_1, A_2, x, y, (x > lastX), (y > lastY));
}
lastX = x;
lastY = y;
index++;
}
}
/// <summary>
/// Converts font units to pixels, splits each coordinate into a whole pixel and a fraction, then
/// picks a threshold pair by direction of travel. Example: x = 100, scale 24.5, 2048 units per em
/// gives 1.196, so the pixel is 1 with fraction 0.196. Moving up-right, that fails fracX &gt; 0.2
/// and no pixel is set.
/// </summary>
private void PlotLinePoint(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, bool A_5, bool A_6)
{
// Flipping inverts both direction flags, so each quadrant uses the thresholds of the opposite one.
if (ComparisonTolerance.Instance().IsFlipped())
{
A_5 = !A_5;
A_6 = !A_6;
}
double pixelX = A_3 * A_1 / A_2;
double pixelY = A_4 * A_1 / A_2;
double fracX = pixelX - Math.Floor(pixelX);
double fracY = pixelY - Math.Floor(pixelY);
pixelX = Math.Floor(pixelX);
pixelY = Math.Floor(pixelY);
if (A_6 && A_5)
{
if (fracX > 0.2 && fracY < 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
else if (A_6)
{
if (fracX > 0.3 && fracY > 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
else if (A_5)
{
if (fracX < 0.7 && fracY < 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
else
{
if (fracX < 0.9 && fracY > 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
}
/// <summary>
/// Same conversion as PlotLinePoint, but with curve-specific thresholds for each direction.
/// </summary>
private void PlotCurvePoint(Canvas2 A_0, double A_1, int A_2, double A_3, double A_4, bool A_5, bool A_6)
{
if (ComparisonTolerance.Instance().IsFlipped())
{
A_5 = !A_5;
A_6 = !A_6;
}
double pixelX = A_3 * A_1 / A_2;
double pixelY = A_4 * A_1 / A_2;
double fracX = pixelX - Math.Floor(pixelX);
double fracY = pixelY - Math.Floor(pixelY);
pixelX = Math.Floor(pixelX);
pixelY = Math.Floor(pixelY);
if (A_6 && A_5)
{
if (fracX > 0.2 && fracY < 0.3)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
else if (fracX > 0.5 && fracY < 0.3)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY) + 1);
}
}
else if (A_6)
{
if (fracX > 0.5 && fracY > 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
else if (A_5)
{
if (fracX < 0.7 && fracY < 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
else
{
if (fracX < 0.6 && fracY > 0.5)
{
A_0.SetPixel((int)(pixelX), (int)(pixelY));
}
}
}
/// <summary>
/// Segments whose Bounds is null keep their coordinates. Y is adjusted first because AdjustX uses
/// the new Y to find partners at the same height. Each curve point is adjusted on its own, using
/// the segment's bounds.
/// </summary>
private void AdjustSegments(ParsedObjectList A_0)
{
foreach (IMatrixCloneable segment in A_0)
{
if (segment.Bounds() == null)
{
continue;
}
if (segment is MutablePoint)
{
MutablePoint point = (MutablePoint)segment;
point.Y(AdjustY(segment, point.Y()));
// AdjustX can also shift X on other segments in this same list, including ones not yet visited,
// which are adjusted again when reached.
point.X(AdjustX(segment, point.X(), point.Y(), document.GetPath().GetSegments()));
continue;
}
if (segment is Vector2)
{
Vector2 line = (Vector2)segment;
line.Y(AdjustY(segment, line.Y()));
line.X(AdjustX(segment, line.X(), line.Y(), document.GetPath().GetSegments()));
continue;
}
if (segment is CompoundGlyph)
{
CompoundGlyph curve = (CompoundGlyph)segment;
curve.SetY1(AdjustY(segment, curve.Y1()));
curve.SetX1(AdjustX(segment, curve.X1(), curve.Y1(), document.GetPath().GetSegments()));
curve.SetY2(AdjustY(segment, curve.Y2()));
curve.SetX2(AdjustX(segment, curve.X2(), curve.Y2(), document.GetPath().GetSegments()));
curve.SetY3(AdjustY(segment, curve.Y3()));
curve.SetX3(AdjustX(segment, curve.X3(), curve.Y3(), document.GetPath().GetSegments()));
continue;
}
if (segment is EmptyGlyph)
{
EmptyGlyph glyph = (EmptyGlyph)segment;
glyph.Y(AdjustY(segment, glyph.Y()));
glyph.X(AdjustX(segment, glyph.X(), glyph.Y(), document.GetPath().GetSegments()));
continue;
}
}
}
/// <summary>
/// A zone containing x returns zone.Adjust(x). Otherwise, with stem alignment on, the method looks
/// for another point, line or EmptyGlyph end at the same Y on the opposite side of the zone, at a
/// matching distance. Both then move by the zone offset. Curves are never partners, and the first
/// match wins.
/// </summary>
private double AdjustX(IMatrixCloneable A_0, double A_1, double A_2, ParsedObjectList A_3)
{
foreach (IRange range in A_0.Bounds())
{
Bounds3 zone = range as Bounds3;
if (zone == null)
{
continue;
}
if (zone.Contains(A_1))
{
return zone.Adjust(A_1);
}
if (!ComparisonTolerance.Instance().IsStemAlignmentEnabled())
{
continue;
}
bool below;
double distance;
this.GetZoneDistance(zone, A_1, out distance, out below);
foreach (IMatrixCloneable other in A_3)
{
if (other == A_0)
{
continue;
}
double otherDistance;
bool otherBelow;
if (other is MutablePoint)
{
MutablePoint point = (MutablePoint)other;
if (!DoubleComparison.CompareWithTolerance(A_2, point.Y(), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
this.GetZoneDistance(zone, point.X(), out otherDistance, out otherBelow);
if (below == otherBelow)
{
continue;
}
if (!DoubleComparison.CompareWithTolerance(Math.Abs(distance), Math.Abs(otherDistance), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
point.X(point.X() + zone.Offset());
return A_1 + zone.Offset();
}
else if (other is Vector2)
{
Vector2 line = (Vector2)other;
if (!DoubleComparison.CompareWithTolerance(A_2, line.Y(), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
this.GetZoneDistance(zone, line.X(), out otherDistance, out otherBelow);
if (below == otherBelow)
{
continue;
}
if (!DoubleComparison.CompareWithTolerance(Math.Abs(distance), Math.Abs(otherDistance), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
line.X(line.X() + zone.Offset());
return A_1 + zone.Offset();
}
else if (other is EmptyGlyph)
{
EmptyGlyph glyph = (EmptyGlyph)other;
if (!DoubleComparison.CompareWithTolerance(A_2, glyph.Y(), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
this.GetZoneDistance(zone, glyph.X(), out otherDistance, out otherBelow);
if (below == otherBelow)
{
continue;
}
if (!DoubleComparison.CompareWithTolerance(Math.Abs(distance), Math.Abs(otherDistance), ComparisonTolerance.Instance().Epsilon()))
{
continue;
}
glyph.X(glyph.X() + zone.Offset());
return A_1 + zone.Offset();
}
}
}
return A_1;
}
/// <summary>
/// Example: base 100, base extent 20. x = 90 gives below with distance 10. x = 130 gives distance
/// 10, and x = 110 gives -10, which is why callers compare absolute values.
/// </summary>
private void GetZoneDistance(Bounds3 A_0, double A_1, out double A_2, out bool A_3)
{
A_3 = false;
if (A_1 < A_0.BaseValue())
{
A_3 = true;
A_2 = A_0.BaseValue() - A_1;
}
else
{
A_2 = A_1 - (A_0.BaseValue() + A_0.BaseExtent());
}
return;
}
/// <summary>
/// The first BoxElement containing y decides the result. With no match, y is returned unchanged.
/// </summary>
private double AdjustY(IMatrixCloneable A_0, double A_1)
{
foreach (IRange range in A_0.Bounds())
{
BoxElement box = range as BoxElement;
if (box == null)
{
continue;
}
if (box.Contains(A_1))
{
double adjusted = box.Adjust(A_1);
return adjusted;
}
}
return A_1;
}
private void ApplyHints(ParsedElementList A_0, Canvas2 A_1)
{
int unitsPerEm = document.GetUnitsPerEm();
double scale = A_1.GetScale();
// Font units per pixel. With 2048 units per em and scale 24.5, this is about 83.59.
double pixelSize = unitsPerEm / scale;
foreach (IRange range in A_0)
{
// A range that is a BoxElement is handled here and skipped by the Bounds3 branch below. Ranges of
// any other type are ignored.
BoxElement box = range as BoxElement;
if (box != null)
{
double low = box.BaseValue() * scale / unitsPerEm;
double lowRounded = Math.Round(low);
double high = (box.BaseValue() + box.CurrentExtent()) * scale / unitsPerEm;
double highRounded = Math.Round(high);
double shift = ComparisonTolerance.Instance().HintShift();
bool snappedLow = false;
// Snaps whichever edge lies closer to a whole pixel. Example: base 100 gives 1.196, 0.196 away
// from 1. Extent 180 gives a top of 3.35, 0.35 away from 3. The low edge wins, so the current
// value becomes about 83.59 plus the shift.
if (Math.Abs(low - lowRounded) < Math.Abs(high - highRounded))
{
if (box.CurrentExtent() < 0)
{
// The sign choice moves HintShift toward the inside of the range for both the low and the high
// edge.
shift = -shift;
}
box.SetCurrentValue(unitsPerEm * lowRounded / scale + shift);
box.SetOffset(box.CurrentValue() - box.BaseValue());
snappedLow = true;
}
else
{
if (box.CurrentExtent() > 0)
{
shift = -shift;
}
// The high edge uses CurrentExtent, while the snapping below uses BaseExtent.
box.SetCurrentValue(unitsPerEm * highRounded / scale - box.CurrentExtent() + shift);
box.SetOffset(box.CurrentValue() - box.BaseValue());
snappedLow = false;
}
if (ComparisonTolerance.Instance().IsSnappingEnabled() && Math.Abs(box.BaseExtent()) > pixelSize)
{
int pixels = (int)(Math.Abs(box.BaseExtent()) / pixelSize);
// Rounds the extent down to whole pixels only when the remainder is under half a pixel. Extent 180
// becomes 2 pixels (167.18 minus Epsilon), while 240 leaves a remainder of 72.8 and is kept.
if (pixels > 0 && Math.Abs(box.BaseExtent()) - pixels * pixelSize < pixelSize / 2)
{
box.SetCurrentExtent(pixels * pixelSize - ComparisonTolerance.Instance().Epsilon());
if (box.BaseExtent() < 0)
{
box.SetCurrentExtent(-box.CurrentExtent());
}
if (!snappedLow)
{
// This keeps current value plus new extent equal to the old current value plus base extent, for
// either sign of extent.
double correction = Math.Abs(box.BaseExtent() - box.CurrentExtent());
double current = box.CurrentValue();
box.SetCurrentValue(current + (box.BaseExtent() > 0 ? correction : -correction));
}
}
}
continue;
}
// Same snapping as for boxes. The offset set here is what AdjustX adds during stem alignment.
Bounds3 zone = range as Bounds3;
if (zone == null)
{
continue;
}
double zoneLow = zone.BaseValue() * scale / unitsPerEm;
double zoneLowRounded = Math.Round(zoneLow);
double zoneHigh = (zone.BaseValue() + zone.CurrentExtent()) * scale / unitsPerEm;
double zoneHighRounded = Math.Round(zoneHigh);
double zoneShift = ComparisonTolerance.Instance().HintShift();
bool zoneSnappedLow = false;
if (Math.Abs(zoneLow - zoneLowRounded) < Math.Abs(zoneHigh - zoneHighRounded))
{
if (zone.CurrentExtent() < 0)
{
zoneShift = -zoneShift;
}
zone.SetCurrentValue(unitsPerEm * zoneLowRounded / scale + zoneShift);
zone.SetOffset(zone.CurrentValue() - zone.BaseValue());
zoneSnappedLow = true;
}
else
{
if (zone.CurrentExtent() > 0)
{
zoneShift = -zoneShift;
}
zone.SetCurrentValue(unitsPerEm * zoneHighRounded / scale - zone.CurrentExtent() + zoneShift);
zone.SetOffset(zone.CurrentValue() - zone.BaseValue());
zoneSnappedLow = false;
}
if (ComparisonTolerance.Instance().IsSnappingEnabled() && Math.Abs(zone.BaseExtent()) > pixelSize)
{
int zonePixels = (int)(Math.Abs(zone.BaseExtent()) / pixelSize);
if (zonePixels > 0 && Math.Abs(zone.BaseExtent()) - zonePixels * pixelSize < pixelSize / 2)
{
zone.SetCurrentExtent(zonePixels * pixelSize - ComparisonTolerance.Instance().Epsilon());
if (zone.BaseExtent() < 0)
{
zone.SetCurrentExtent(-zone.CurrentExtent());
}
if (!zoneSnappedLow)
{
double zoneCorrection = Math.Abs(zone.BaseExtent() - zone.CurrentExtent());
double zoneCurrent = zone.CurrentValue();
zone.SetCurrentValue(zoneCurrent + (zone.BaseExtent() > 0 ? zoneCorrection : -zoneCorrection));
}
}
}
}
}
}
