/*
 * Turns arc, bounds and text data held in ActionDictionary nodes into content elements.
 * FlattenCurve cuts an arc out of a full ellipse as up to four cubic Bézier curves. WriteEntries
 * packs four parsed attribute lengths into an ActionInfo and adds it to a RenderContext3.
 * WriteTextEntry makes one child node per character and passes each to ProcessDocumentActions. Y
 * values pass through Difference with the page height on the way in and again on the output
 * control points.
 */
using System;
using System.Collections;
using System.Drawing;
internal partial class ActionTextLayout
{
/// <summary>
/// Returns a list of float arrays, one cubic Bézier per kept quarter of a circle or ellipse running
/// from (startX, startY) to the end point in Arguments[5] and Arguments[6]. Arguments[0] and [1]
/// are the requested radii, Arguments[3] is read as the large-arc flag and Arguments[4] as the
/// sweep flag.
/// </summary>
internal System.Collections.ArrayList FlattenCurve(ActionDictionary node, ref ActionTextLayout.PathSegment segment, 
ActionTextLayout.PathSegment previous, System.Drawing.SizeF pageSize, bool relative, float startX, float startY)
{
startY = this.Difference(startY, pageSize.Height);
System.Collections.ArrayList curves = new System.Collections.ArrayList();
float sweepFlag = (float)(segment.Arguments[4]);
float largeArcFlag = (float)(segment.Arguments[3]);
float halfWidth = ((float)(segment.Arguments[5]) - startX) / 2f;
float halfHeight = ((float)(segment.Arguments[6]) - startY) / 2f;
// By default the chord is the diameter. For start (0,0) and end (0,4), halfWidth is 0, halfHeight
// is 2, the radius is 2 and the centre is (0,2).
float radiusX = (float)System.Math.Sqrt((double)(halfWidth * halfWidth + halfHeight * halfHeight));
float radiusY = radiusX;
float centerX = startX + halfWidth;
float centerY = startY + halfHeight;
float midX = centerX;
float midY = centerY;
float pivotX = centerX;
float pivotY = centerY;
// A requested radius larger than half the chord moves the centre off the chord, so it has to be
// solved for.
if (radiusX < (float)(segment.Arguments[0]) || radiusY < (float)(segment.Arguments[1]))
{
float requestedRadiusX = (float)(segment.Arguments[0]);
float requestedRadiusY = (float)(segment.Arguments[1]);
float chordMidX = startX + ((float)(segment.Arguments[5]) - startX) / 2f;
float chordMidY = startY + ((float)(segment.Arguments[6]) - startY) / 2f;
float halfChord = (float)System.Math.Sqrt(System.Math.Pow((double)(chordMidX - (float)(segment.Arguments[5])), 
2d) + System.Math.Pow(
(double)(chordMidY - (float)(segment.Arguments[6])), 2d));
// Pythagoras on the requested X radius and the half chord gives the centre's distance from the
// chord midpoint. With radius 5 and half chord 2 this is sqrt(21), about 4.58.
float centerDistance = (float)System.Math.Sqrt(System.Math.Pow((double)requestedRadiusX, 2d) - System.Math.Pow(
(double)halfChord, 2d));
float endX = (float)(segment.Arguments[5]);
float endY = (float)(segment.Arguments[6]);
// The centre lies on the chord's perpendicular bisector, y = intercept - slope * x. The quadratic
// below intersects that line with a circle of radius centerDistance around the chord midpoint.
float slope = (endX - chordMidX) / (endY - chordMidY);
float intercept = slope * chordMidX + chordMidY;
float quadA = slope * slope + 1f;
float quadB = 2f * chordMidY * slope - 2f * chordMidX - 2f * slope * intercept;
float quadC = chordMidX * chordMidX - 2f * chordMidY * intercept + chordMidY * chordMidY + intercept * intercept - centerDistance * centerDistance;
float root;
// The root is chosen by the end point's side of the midpoint. For start (0,0), end (0,4) and
// radius 5, slope is 0, quadB is 0, quadC is -21, and endY >= 2 picks x = +4.58, so the centre is
// (4.58, 2).
if (endY >= chordMidY)
{
root = (quadB * -1f + (float)System.Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / 
(2f * quadA);
}
else
{
root = (quadB * -1f - (float)System.Math.Sqrt((double)(quadB * quadB - 4f * quadA * quadC))) / 
(2f * quadA);
}
centerX = root;
centerY = intercept - slope * root;
// The sweep flag mirrors the centre through the chord midpoint (pivot) to the other side of the
// chord.
if (sweepFlag != 0f)
{
centerX += (pivotX - centerX) * 2f;
centerY += (pivotY - centerY) * 2f;
}
radiusX = requestedRadiusX;
radiusY = requestedRadiusY;
}
// The large-arc flag mirrors the centre through the same midpoint again, so when both flags are
// set the two mirrors cancel.
if (largeArcFlag != 0f)
{
centerX -= (centerX - midX) * 2f;
centerY -= (centerY - midY) * 2f;
}
// Curves are sampled at this many points, and a sample index divided by it becomes the split
// parameter t.
int sampleCount = 10000;
System.Collections.ArrayList quadrantCurves = 
BezierMath.EllipseToCurves(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
// Each quarter box is radius by radius. The boxes go top-left, top-right, bottom-right,
// bottom-left around the centre and are paired with the ellipse curves by index.
CurveSegment[] segments = new CurveSegment[4];
segments[0] = new CurveSegment(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
segments[1] = new CurveSegment(centerX, centerY - radiusY, radiusX, radiusY);
segments[2] = new CurveSegment(centerX, centerY, radiusX, radiusY);
segments[3] = new CurveSegment(centerX - radiusX, centerY, radiusX, radiusY);
for (int quadrant = 0; quadrant < 4; quadrant++)
{
float[] points = (float[])quadrantCurves[quadrant];
segments[quadrant].Points = points;
// A quarter holding the start or end point is kept, and the flags record which endpoint it must be
// trimmed at.
if (this.IsWithinBounds(startX, startY, segments[quadrant]) && this.IsWithinBounds((float)segment.Arguments[5], (float)
segment.Arguments[6], segments[quadrant]))
{
segments[quadrant].ContainsEnd = true;
segments[quadrant].ContainsStart = true;
segments[quadrant].Included = true;
continue;
}
if (this.IsWithinBounds(startX, startY, segments[quadrant]))
{
segments[quadrant].ContainsStart = true;
segments[quadrant].Included = true;
continue;
}
if (this.IsWithinBounds((float)segment.Arguments[5], (float)segment.Arguments[6], 
segments[quadrant]))
{
segments[quadrant].ContainsEnd = true;
segments[quadrant].Included = true;
}
}
// A quarter whose two neighbours are kept, with neither endpoint running toward it, is filled in.
// With the start in 0 and the end in 2, quarter 1 is added and quarter 3 is not, because 2 holds
// the end.
for (int quadrant = 0; quadrant < 4; quadrant++)
{
int previousIndex = 3;
if (quadrant > 0)
{
previousIndex = quadrant - 1;
}
int nextIndex = 0;
if (quadrant < 3)
{
nextIndex = quadrant + 1;
}
if (segments[previousIndex].Included && segments[nextIndex].Included && !segments[previousIndex].ContainsEnd && !segments[nextIndex].ContainsStart)
{
segments[quadrant].Included = true;
}
}
for (int current = 0; current < 4; current++)
{
if (!segments[current].Included)
{
continue;
}
System.Drawing.PointF[] samples = this.SampleBezierCurve(segments[current].Points, sampleCount);
bool splitAtEnd = false;
if (segments[current].ContainsStart)
{
System.Drawing.PointF start = new System.Drawing.PointF(startX, startY);
System.Drawing.PointF nearestStart = new System.Drawing.PointF(samples[0].X, samples[0].Y);
int startIndex = -1;
// A sample only replaces the current nearest point when it is strictly closer in both X and Y, not
// by plain distance.
for (int sample = 1; sample < samples.Length; sample++)
{
if (System.Math.Abs(nearestStart.X - start.X) > System.Math.Abs(samples[sample].X - start.X) && 
System.Math.Abs(nearestStart.Y - start.Y) > System.Math.Abs(samples[sample].Y - start.Y))
{
nearestStart.X = samples[sample].X;
nearestStart.Y = samples[sample].Y;
startIndex = sample;
}
}
// If no sample beats sample 0, the whole quarter is dropped.
if (startIndex == -1)
{
continue;
}
// Trimming at the start uses splitAtEnd false. The curve is resampled so the end search runs on
// the trimmed curve.
segments[current].Points = BezierMath.SplitCurve(segments[current].Points, (float)startIndex / (float)sampleCount, splitAtEnd);
samples = this.SampleBezierCurve(segments[current].Points, sampleCount);
}
splitAtEnd = true;
if (segments[current].ContainsEnd)
{
System.Drawing.PointF end = new System.Drawing.PointF(
(float)segment.Arguments[5], (float)segment.Arguments[6]);
System.Drawing.PointF nearestEnd = new System.Drawing.PointF(samples[0].X, samples[0].Y);
int endIndex = -1;
for (int sample = 1; sample < samples.Length; sample++)
{
if (System.Math.Abs(nearestEnd.X - end.X) > System.Math.Abs(samples[sample].X - end.X) && 
System.Math.Abs(nearestEnd.Y - end.Y) > System.Math.Abs(samples[sample].Y - end.Y))
{
nearestEnd.X = samples[sample].X;
nearestEnd.Y = samples[sample].Y;
endIndex = sample;
}
}
if (endIndex == -1)
{
continue;
}
segments[current].Points = BezierMath.SplitCurve(segments[current].Points, (float)endIndex / (float)sampleCount, splitAtEnd);
}
// Only the y values of the four control points (odd indices) go back through Difference.
segments[current].Points[1] = this.Difference(segments[current].Points[1], pageSize.Height);
segments[current].Points[3] = this.Difference(segments[current].Points[3], pageSize.Height);
segments[current].Points[5] = this.Difference(segments[current].Points[5], pageSize.Height);
segments[current].Points[7] = this.Difference(segments[current].Points[7], pageSize.Height);
if (!segments[current].Included)
{
continue;
}
curves.Add(segments[current].Points);
}
// With the sweep flag and exactly three curves, the first curve is rotated to the back.
if (sweepFlag != 0f && curves.Count == 3)
{
float[] first = (float[])curves[0];
curves[0] = curves[1];
curves[1] = curves[2];
curves[2] = first;
}
return curves;
}
/// <summary>
/// Mirrors point through center. Point (1,2) with center (3,3) gives (5,4).
/// </summary>
private System.Drawing.PointF ReflectPoint(System.Drawing.PointF point, System.Drawing.PointF center)
{
return new System.Drawing.PointF { X = center.X + (center.X - point.X), Y = center.Y + (center.Y - 
point.Y)};
}
/// <summary>
/// Expects boxed int keys 0 to Count-1 holding boxed floats. A missing key yields null and the
/// unboxing cast throws.
/// </summary>
private FloatVector ConvertToFloats(ActionDictionary node, System.Collections.Hashtable values, bool relative)
{
float[] numbers = new float[values.Count];
int index = 0;
for (index = 0; index < values.Count; index++)
{
numbers[index] = (float)values[index];
}
return new FloatVector(numbers);
}
/// <summary>
/// Falls back to an empty string when the +9 key is absent, and any exception is swallowed.
/// </summary>
internal void ReadStringEntry(ActionDictionary node)
{
try
{
string value;
if (node.Attributes.ContainsKey(ActionTextLayout.wa.huz + 9))
{
value = node.Attributes[ActionTextLayout.wa.huz + 9].ToString();
}
else
{
value = "";
}
}
catch (Exception)
{
}
}
/// <summary>
/// Builds a four-float bounds vector from the +9, +5, +13 and +1 attributes, wraps it in an
/// AnnotationPath inside an ActionInfo, and adds it to the context. Any exception stops the add
/// silently.
/// </summary>
internal void WriteEntries(ActionDictionary node, RenderContext3 context, System.Drawing.SizeF pageSize)
{
try
{
ActionInfo info = new ActionInfo();
float[] bounds = new float[4];
IDictionaryEnumerator entries = node.Attributes.GetEnumerator();
try
{
while (entries.MoveNext())
{
DictionaryEntry entry = (DictionaryEntry)entries.Current;
string key;
if ((key = entry.Key.ToString()) == null)
{
continue;
}
// Each key writes a fixed slot, so the enumeration order does not matter. Absent keys leave their
// slot at 0.
if (key == (ActionTextLayout.wa.huz + 9))
{
bounds[0] = this.ParseLength(node.Attributes[ActionTextLayout.wa.huz + 9].ToString(), 
ActionTextLayout.wa.huz + 9, node);
continue;
}
if (key == (ActionTextLayout.wa.huz + 5))
{
bounds[1] = this.Difference(this.ParseLength(node.Attributes[ActionTextLayout.wa.huz + 5].ToString(), 
ActionTextLayout.wa.huz + 5, node), pageSize.Height);
continue;
}
if (key == (ActionTextLayout.wa.huz + 13))
{
bounds[2] = this.ParseLength(node.Attributes[ActionTextLayout.wa.huz + 13].ToString(), 
ActionTextLayout.wa.huz + 13, node);
continue;
}
if (key == (ActionTextLayout.wa.huz + 1))
{
bounds[3] = this.Difference(this.ParseLength(node.Attributes[ActionTextLayout.wa.huz + 1].ToString(), 
ActionTextLayout.wa.huz + 1, node), pageSize.Height);
}
}
}
finally
{
// Disposes the enumerator as a foreach would, even when parsing throws.
if (entries is System.IDisposable)
{
((System.IDisposable)entries).Dispose();
}
}
FloatVector vector = new FloatVector(bounds);
AnnotationPath path = new AnnotationPath();
path.Add((IContentElement)vector);
info.Add((IContentElement)path);
// Extra steps run only when the matching attributes exist. Styles are applied before the info is
// added to the context.
if (node.Attributes.ContainsKey(ActionTextLayout.wa.huz + 9))
{
this.EmitTransformedPath(node, (IContentElement)info, pageSize);
}
if (node.Attributes.ContainsKey(ActionTextLayout.wa.huz + 13) || node.Attributes.ContainsKey(ActionTextLayout.wa.huz + 5))
{
info.SetNodes(this.ResolveNodes(pageSize, node));
}
this.ApplyStyles(info, node, pageSize, context);
context.Add((IContentElement)info);
}
catch (Exception)
{
}
}
/// <summary>
/// Places each character of text in turn, starting at (x, y) and advancing the x position by each
/// glyph's measured width.
/// </summary>
internal void WriteTextEntry(ActionDictionary node, RenderContext3 context, string text, float x, float y, 
ActionStyle style, System.Drawing.SizeF pageSize)
{
// The glyph map is loaded anew on every call. A character missing from it gets a node without path
// data.
ActionRegistry registry = new GlyphMapLoader();
((GlyphMapLoader)registry).Load();
float offset = 0;
string characters = text;
for (int index = 0; index < characters.Length; index++)
{
char character = characters[index];
ActionDictionary glyphNode = new ActionDictionary(ActionTextLayout.wa.huz + 17, new System.Collections.Hashtable(), 
node);
if (registry.Glyphs.ContainsKey(character.ToString()))
{
glyphNode.Attributes.Add(ActionTextLayout.wa.huz + 17, ((FontEntry)registry.Glyphs[character.ToString()]).PathData);
}
string transform;
transform = ActionTextLayout.wa.huz + 17 + 0.01f.ToString() +
ActionTextLayout.wa.huz + 17;
transform += ActionTextLayout.wa.huz + 17;
string prefix = transform;
string[] parts = new string[6];
parts[0] = prefix;
parts[1] = ActionTextLayout.wa.huz + 17;
float position = x + offset;
parts[2] = position.ToString();
parts[3] = ActionTextLayout.wa.huz + 17;
parts[4] = y.ToString();
parts[5] = ActionTextLayout.wa.huz + 17;
transform = string.Concat(parts);
glyphNode.Attributes.Add(ActionTextLayout.wa.huz + 17, transform);
this.ProcessDocumentActions(glyphNode, context, pageSize, false);
// The offset is advanced after processing, so each glyph is placed at x plus the widths of the
// glyphs before it.
offset += this.MeasureGlyph(character, style);
}
}
}
