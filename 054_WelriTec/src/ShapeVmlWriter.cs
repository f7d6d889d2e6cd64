/// <summary>
/// Writes one shape's geometry, handles and 3D extrusion settings through a shared content writer,
/// reading typed values from the shape's property bag. WriteShape is the entry point. It calls
/// UnitConverter3.ntx and possibly ntz, evaluates the shape's formulas into formulaResults, and
/// then takes one of two paths. Round rectangles get their own block. Every other shape gets a
/// block holding its attributes and then its handles. Path, text-box and handle formatting all
/// index formulaResults, so the formulas must be evaluated before any of those run, and that array
/// is replaced on each WriteShape call.
/// </summary>
internal class ShapeVmlWriter {
/// <summary>
/// Obtained from context.zta() in the constructor; every attribute and block below is written
/// through this one instance.
/// </summary>
private readonly ContentWriter2 writer;
/// <summary>
/// Only read in FormatHandleValue, where it adds to the index offset; the constructor sets it to
/// null, so that offset is zero.
/// </summary>
private readonly BorderSpec2[] formulaSpecs;
/// <summary>
/// Holds one result per shape formula, in formula order, for the shape being written; it is null
/// when the shape has no formulas.
/// </summary>
private int[] formulaResults;
internal ShapeVmlWriter(DocumentContext3 context) {
this.writer = context.zta();
this.formulaSpecs = null;
}
/// <summary>
/// Indices 1024 to 1151 read earlier formula results, so 1026 gives results[2]; a reference to the
/// current or a later formula reads 0 because the array starts zeroed. The remaining indices map to
/// fixed shape geometry or conversions.
/// </summary>
private static int GetOperandValue(WelriTec.Fields.ShapeObject shape, int[] results, int index) {
if (index >= 1024 && index <= 1151) {
return results[index - 1024];
}
switch (index) {
case 320:
// This is the coordinate-space centre, computed with integer division: origin 0 and width 21601
// give 10800.
return shape.CoordOriginX + shape.CoordSizeWidth / 2;
case 321:
return shape.CoordOriginY + shape.CoordSizeHeight / 2;
case 322:
return shape.CoordSizeWidth;
case 323:
return shape.CoordSizeHeight;
case 327:
// Indices 327 through 334 pass 1 through 8 to rb, in that order.
return shape.rb(1);
case 328:
return shape.rb(2);
case 329:
return shape.rb(3);
case 330:
return shape.rb(4);
case 331:
return shape.rb(5);
case 332:
return shape.rb(6);
case 333:
return shape.rb(7);
case 334:
return shape.rb(8);
case 339:
return shape.LimoX;
case 340:
return shape.LimoY;
case 508:
// Maps the boolean to 1 or 0 so it can take part in integer arithmetic.
return shape.IsStroked ? 1 : 0;
case 1271:
return (int)UnitConverter2.abpn((int)shape.LineWidth);
case 1272:
return (int)LengthConverter.lno(shape.Width);
case 1273:
return (int)LengthConverter.lno(shape.Height);
case 1276:
return UnitConverter2.abpo(shape.Width);
case 1277:
return UnitConverter2.abpo(shape.Height);
case 1278:
// Indices 1278 and 1279 convert half the width or height, before any integer truncation.
return UnitConverter2.abpo(shape.Width * 0.5);
case 1279:
return UnitConverter2.abpo(shape.Height * 0.5);
}
// Any other index throws, which aborts the whole evaluation and therefore the shape write.
throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 12), string.Format(WelriTec.BookmarkStart.b("", 12), (object)index));
}
/// <summary>
/// Evaluates the formulas in order and returns null for a null or empty list. Each of the three
/// operands is either a literal or, when its flag (kcv, kcw, kcx) is set, an index resolved through
/// GetOperandValue.
/// </summary>
internal static int[] EvaluateFormulas(WelriTec.Fields.ShapeObject shape) {
BorderSpec2[] formulas = shape.Formulas;
if (formulas == null || formulas.Length == 0) {
return null;
}
int[] results = new int[formulas.Length];
for (int i = 0; i < formulas.Length; i++) {
BorderSpec2 formula = formulas[i];
int x = formula.kcv() ? GetOperandValue(shape, results, formula.kcs) : formula.kcs;
int y = formula.kcw() ? GetOperandValue(shape, results, formula.kct) : formula.kct;
int z = formula.kcx() ? GetOperandValue(shape, results, formula.kcu) : formula.kcu;
int value;
switch (formula.kcq) {
case FormulaOperation.Sum:
// For example, x=100, y=50, z=30 gives 120.
value = x + y - z;
break;
case FormulaOperation.Product:
value = x * y;
// A zero divisor skips the division instead of throwing, so 10, 20, 0 gives 200; 10, 20, 3 gives
// 66 after truncation.
if (z != 0) {
value /= z;
}
break;
case FormulaOperation.Mid:
// Integer division truncates: (3 + 4) / 2 gives 3.
value = (x + y) / 2;
break;
case FormulaOperation.Abs:
value = System.Math.Abs(x);
break;
case FormulaOperation.Min:
value = System.Math.Min(x, y);
break;
case FormulaOperation.Max:
value = System.Math.Max(x, y);
break;
case FormulaOperation.If:
// Zero counts as not positive, so x=0 selects z.
value = x > 0 ? y : z;
break;
case FormulaOperation.Mod:
// This is the length of the vector (x, y, z), truncated; 3, 4, 0 gives 5. The squares are summed
// as int before the conversion to double.
value = (int)System.Math.Sqrt((double)(x * x + y * y + z * z));
break;
case FormulaOperation.Atan2:
// The angle goes through AngleMath.ahcy and is then scaled by 65536, producing a fixed-point value
// with 16 fractional bits.
value = (int)(AngleMath.ahcy(System.Math.Atan2((double)y, (double)x)) * 65536d);
break;
case FormulaOperation.Sin:
// Dividing y by 65536 turns the fixed-point angle into a fraction before ahcx and the sine; the
// result is scaled by x and truncated.
value = (int)(x * System.Math.Sin(AngleMath.ahcx(y / 65536f)));
break;
case FormulaOperation.Cos:
value = (int)(x * System.Math.Cos(AngleMath.ahcx(y / 65536f)));
break;
case FormulaOperation.CosAtan2:
// The cosine is taken of the angle of the vector (y, z): x=100, y=3, z=4 gives 100 * 0.6 = 60.
value = (int)(x * System.Math.Cos(System.Math.Atan2((double)z, (double)y)));
break;
case FormulaOperation.SinAtan2:
value = (int)(x * System.Math.Sin(System.Math.Atan2((double)z, (double)y)));
break;
case FormulaOperation.Sqrt:
value = (int)System.Math.Floor(System.Math.Sqrt((double)x));
break;
case FormulaOperation.SumAngle:
// Only y and z are shifted into fixed point: x=0, y=90, z=0 gives 5898240.
value = x + y * 65536 - z * 65536;
break;
case FormulaOperation.Ellipse:
// For example, x=3, y=5, z=10 gives 10 * sqrt(1 - 0.36) = 8.
value = (int)(z * System.Math.Sqrt(1d - System.Math.Pow((double)x / (double)y, 2d)));
break;
case FormulaOperation.Tan:
value = (int)(x * System.Math.Tan(AngleMath.ahcx(y / 65536f)));
break;
default:
throw new System.ArgumentOutOfRangeException();
}
// Storing the value here makes it visible to later formulas through indices 1024 + i.
results[i] = value;
}
return results;
}
internal void WriteShape(WelriTec.Fields.ShapeObject shape) {
// These static UnitConverter3 calls run before the formulas are evaluated and before anything is
// written.
UnitConverter3.ntx(1d);
if (UnitConverter3.ntx(shape.CoordSizeWidth, shape.CoordSizeHeight)) {
UnitConverter3.ntz(shape.CoordSizeWidth, shape.CoordSizeHeight);
}
this.formulaResults = EvaluateFormulas(shape);
// Round rectangles skip the generic attributes and the handles completely.
if (shape.ShapeType == WelriTec.Documents.ShapeType.RoundRectangle) {
this.WriteRoundRectangle(shape);
return;
}
ContentWriter2 output = this.writer;
// The block is opened with jii and closed with jik; attributes are written before handles inside
// it.
output.jii(WelriTec.BookmarkStart.b("", 16));
this.WriteShapeAttributes(shape);
this.WriteHandles(shape);
output.jik(WelriTec.BookmarkStart.b("", 16));
}
/// <summary>
/// Attributes are written in a fixed order: a constant pair, the optional flag 241, adjustments,
/// coordinate size, path, text box, the two flips, extrusion, colour 344, and then arrays 337 and
/// 338.
/// </summary>
private void WriteShapeAttributes(WelriTec.Fields.ShapeObject shape) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
object flag = shape.ShapePr.dcj(241);
// The pair is written only when property 241 holds a boxed true; null or false writes nothing.
if (flag != null && (bool)flag) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
}
this.WriteAdjustments(shape);
this.WriteCoordSize(shape);
this.WritePath(shape);
this.WriteTextBoxRect(shape);
// A flip of Both satisfies both tests, so both flip attributes are written.
if (shape.FlipOrientation == AlignmentKind2.Horizontal || shape.FlipOrientation == AlignmentKind2.Both) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
}
if (shape.FlipOrientation == AlignmentKind2.Vertical || shape.FlipOrientation == AlignmentKind2.Both) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
}
this.WriteExtrusion(shape.ShapePr);
object color = shape.ShapePr.dcj(344);
if (color != null) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 6), DocEnumConverter2.zwi((ColorKind2)color));
}
// Properties 337 and 338 are fetched as raw objects; each writer below returns without output when
// given null.
this.WritePointArray(shape.__nd4735e3a265e16eee03f5971(337));
this.WriteIntArray(shape.__nd4735e3a265e16eee03f5971(338));
}
/// <summary>
/// Each point appends its two coordinates to the running text through FormatPathValue without
/// down-scaling. Leading and trailing spaces are trimmed before the attribute is written.
/// </summary>
private void WritePointArray(object value) {
if (value == null) {
return;
}
string text = "";
PathPoint2[] points = (PathPoint2[])value;
for (int i = 0; i < points.Length; i++) {
PathPoint2 point = points[i];
text = string.Format(WelriTec.BookmarkStart.b("", 14), (object)text, (object)this.FormatPathValue(point.ysl()), (object)this.FormatPathValue(point.ysm()));
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 14), text.Trim(new char[] { ' ' }));
}
private void WriteIntArray(object value) {
if (value == null) {
return;
}
string text = "";
int[] values = (int[])value;
for (int i = 0; i < values.Length; i++) {
text = string.Format(WelriTec.BookmarkStart.b("", 12), (object)text, (object)UnitConverter3.nub(values[i]));
}
// The trim removes the characters of the returned format string, not only spaces.
this.writer.pwl(WelriTec.BookmarkStart.b("", 12), text.Trim(WelriTec.BookmarkStart.b("", 12).ToCharArray()));
}
/// <summary>
/// Runs only when property 700 holds a boxed true. Defaults are set first and overridden by any
/// properties that are present. Several attributes are then written only when they differ from
/// those defaults.
/// </summary>
private void WriteExtrusion(ShapeProperties props) {
object enabled = props.dcj(700);
if (enabled == null || !(bool)enabled) {
return;
}
int skewAmount = 50;
int skewAngle = 14745600;
int rotationX = 0;
int rotationY = 0;
int shininess = 5;
int backDepth = 457200;
int foreDepth = 0;
bool isMetal = false;
bool hasColor = false;
int ambientIntensity = 19661;
int specularity = 0;
int diffusity = 1;
int viewpointX = 1260000;
int viewpointY = -1260000;
int viewpointZ = 9000000;
int viewpointOriginX = 32768;
int viewpointOriginY = -32768;
bool lightFace = true;
ItemKind4 extrusionType = ItemKind4.Parallel;
bool lockRotationCenter = true;
bool lightHarsh = true;
int lightLevel = 39322;
int lightPositionX = 50000;
int lightPositionY = 0;
int lightPositionZ = 10000;
bool lightHarsh2 = false;
int lightLevel2 = 39322;
int lightPosition2X = -50000;
int lightPosition2Y = 0;
int lightPosition2Z = 10000;
int orientationX = 0;
int orientationY = 0;
int orientationZ = 0;
bool skipOrientation = false;
// Every property is visited by position; null values and unlisted ids are ignored, and when an id
// occurs twice the later value wins.
for (int i = 0; i < props.Count; i++) {
int propertyId = props.jdy(i);
object value = props.jdz(i);
if (value == null) {
continue;
}
switch (propertyId) {
case 640:
specularity = (int)value;
break;
case 641:
diffusity = (int)value;
break;
case 642:
shininess = (int)value;
break;
case 644:
foreDepth = (int)value;
break;
case 645:
backDepth = (int)value;
break;
case 647:
// Any non-null value for 647 sets the flag; the stored value itself is never read.
hasColor = true;
break;
case 701:
isMetal = (bool)value;
break;
case 703:
lockRotationCenter = (bool)value;
break;
case 704:
rotationY = (int)value;
break;
case 705:
rotationX = (int)value;
break;
case 710:
orientationX = (int)value;
break;
case 711:
orientationY = (int)value;
break;
case 712:
orientationZ = (int)value;
break;
case 713:
extrusionType = (ItemKind4)value;
break;
case 715:
viewpointX = (int)value;
break;
case 716:
viewpointY = (int)value;
break;
case 717:
viewpointZ = (int)value;
break;
case 718:
viewpointOriginX = (int)value;
break;
case 719:
viewpointOriginY = (int)value;
break;
case 720:
skewAngle = (int)value;
break;
case 721:
skewAmount = (int)value;
break;
case 722:
ambientIntensity = (int)value;
break;
case 723:
lightPositionX = (int)value;
break;
case 724:
lightPositionY = (int)value;
break;
case 725:
lightPositionZ = (int)value;
break;
case 726:
lightLevel = (int)value;
break;
case 727:
lightPosition2X = (int)value;
break;
case 728:
lightPosition2Y = (int)value;
break;
case 729:
lightPosition2Z = (int)value;
break;
case 730:
lightLevel2 = (int)value;
break;
case 764:
skipOrientation = (bool)value;
break;
case 765:
lightFace = (bool)value;
break;
case 766:
lightHarsh = (bool)value;
break;
case 767:
lightHarsh2 = (bool)value;
break;
}
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17));
// Orientation is written only when some axis is nonzero and property 764 has not set
// skipOrientation.
if ((orientationX != 0 || orientationY != 0 || orientationZ != 0) && !skipOrientation) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nub(orientationX), (object)UnitConverter3.nub(orientationY), (object)UnitConverter3.nub(orientationZ)));
}
// For a default value, several of these calls write an empty string rather than skipping the
// attribute.
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), lockRotationCenter ? "" : WelriTec.BookmarkStart.b("", 17));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), lightHarsh ? WelriTec.BookmarkStart.b("", 17) : WelriTec.BookmarkStart.b("", 17));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), UnitConverter3.nub(lightLevel));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nub(lightPositionX), (object)UnitConverter3.nub(lightPositionY), (object)UnitConverter3.nub(lightPositionZ)));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), lightHarsh2 ? WelriTec.BookmarkStart.b("", 17) : WelriTec.BookmarkStart.b("", 17));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), UnitConverter3.nub(lightLevel2));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nub(lightPosition2X), (object)UnitConverter3.nub(lightPosition2Y), (object)UnitConverter3.nub(lightPosition2Z)));
// The viewpoint origin is written only when it differs from the defaults 32768 and -32768.
if (viewpointOriginX != 32768 || viewpointOriginY != -32768) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nub(viewpointOriginX), (object)UnitConverter3.nub(viewpointOriginY)));
}
// The viewpoint goes through nvf, unlike the light positions, which use nub.
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nvf(viewpointX), (object)UnitConverter3.nvf(viewpointY), (object)UnitConverter3.nvf(viewpointZ)));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), extrusionType == ItemKind4.Perspective ? WelriTec.BookmarkStart.b("", 17) : "");
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), lightFace ? "" : WelriTec.BookmarkStart.b("", 17));
if (rotationX != 0 || rotationY != 0) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nub(rotationX), (object)UnitConverter3.nub(rotationY)));
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)NumberParser.adfm(skewAmount), (object)UnitConverter3.nub(skewAngle)));
// Depth is written only when it differs from 457200 and 0; a foreDepth larger than backDepth is
// replaced by a fixed string instead of its converted value.
if (backDepth != 457200 || foreDepth != 0) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)UnitConverter3.nvf(backDepth), (object)(foreDepth > backDepth ? WelriTec.BookmarkStart.b("", 17) : NumberParser.adfk(UnitConverter2.abpk(foreDepth)))));
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), hasColor ? WelriTec.BookmarkStart.b("", 17) : "");
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), specularity == 0 ? "" : UnitConverter3.nut(specularity));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), diffusity == 1 ? "" : UnitConverter3.nut(diffusity));
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), isMetal ? WelriTec.BookmarkStart.b("", 17) : "");
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), UnitConverter3.nut(ambientIntensity));
// Shininess is scaled by ten, so 7 writes 70.
if (shininess != 5) {
this.writer.pwl(WelriTec.BookmarkStart.b("", 17), string.Format(WelriTec.BookmarkStart.b("", 17), (object)NumberParser.adfm(shininess * 10)));
}
}
/// <summary>
/// Each handle gets its own block containing the position, the flags that are set, and range limits
/// when ucf is true. ucp and ucq are formatted as x values, ucr and ucs as y values.
/// </summary>
private void WriteHandles(WelriTec.Fields.ShapeObject shape) {
FormulaState[] handles = shape.Handles;
if (handles == null) {
return;
}
ContentWriter2 output = this.writer;
for (int i = 0; i < handles.Length; i++) {
FormulaState handle = handles[i];
output.jii(WelriTec.BookmarkStart.b("", 0));
this.writer.pwl(WelriTec.BookmarkStart.b("", 0), this.FormatHandlePosition(shape, handle.ucl, handle.ucm));
if (handle.ucj) {
this.writer.pwk(WelriTec.BookmarkStart.b("", 0), handle.ucj);
}
if (handle.uck) {
this.writer.pwk(WelriTec.BookmarkStart.b("", 0), handle.uck);
}
if (handle.uci) {
this.writer.pwk(WelriTec.BookmarkStart.b("", 0), handle.uci);
}
if (handle.ucf) {
// ucp and ucr are skipped when equal to int.MinValue; ucq and ucs are skipped when equal to
// int.MaxValue.
if (handle.ucp.Level() != int.MinValue) {
this.WriteHandleAttribute(WelriTec.BookmarkStart.b("", 0), shape, handle.ucp, true);
}
if (handle.ucq.Level() != int.MaxValue) {
this.WriteHandleAttribute(WelriTec.BookmarkStart.b("", 0), shape, handle.ucq, true);
}
if (handle.ucr.Level() != int.MinValue) {
this.WriteHandleAttribute(WelriTec.BookmarkStart.b("", 0), shape, handle.ucr, false);
}
if (handle.ucs.Level() != int.MaxValue) {
this.WriteHandleAttribute(WelriTec.BookmarkStart.b("", 0), shape, handle.ucs, false);
}
}
output.jik(WelriTec.BookmarkStart.b("", 0));
}
}
private void WriteHandleAttribute(string name, WelriTec.Fields.ShapeObject shape, TitledValue value, bool isX) {
this.writer.pwl(name, this.FormatHandleValue(shape, value, isX));
}
private string FormatHandlePosition(WelriTec.Fields.ShapeObject shape, FormulaOperand x, FormulaOperand y) {
return string.Format(WelriTec.BookmarkStart.b("", 17), (object)this.FormatOperand(shape, x, true), (object)this.FormatOperand(shape, y, false));
}
/// <summary>
/// An unmarked value is written literally. Marked levels 0 and 1 map to fixed strings chosen by
/// axis, and level 2 maps to the coordinate centre. Levels of 256 and above are written as
/// adjustment references (258 refers to 2). Lower levels address formulas at level minus 3.
/// </summary>
private string FormatHandleValue(WelriTec.Fields.ShapeObject shape, TitledValue value, bool isX) {
if (!value.IsMarked()) {
return NumberParser.adfm(value.Level());
}
switch (value.Level()) {
case 0:
return isX ? WelriTec.BookmarkStart.b("", 12) : WelriTec.BookmarkStart.b("", 12);
case 1:
return isX ? WelriTec.BookmarkStart.b("", 12) : WelriTec.BookmarkStart.b("", 12);
case 2:
int center = isX ? shape.CoordOriginX + shape.CoordSizeWidth / 2 : shape.CoordOriginY + shape.CoordSizeHeight / 2;
return NumberParser.adfm(center);
}
if (value.Level() >= 256) {
return string.Format(WelriTec.BookmarkStart.b("", 12), (object)NumberParser.adfm(value.Level() - 256));
}
int offset = this.formulaSpecs == null ? 0 : this.formulaSpecs.Length;
// Without formulas this returns null, and pwl then receives null.
if (shape.Formulas == null) {
return null;
}
// A reference beyond the formulas falls back to the literal level: with 5 formulas, level 8 writes
// "8", while level 7 reads formulaResults[4].
if (value.Level() - 3 >= offset + shape.Formulas.Length) {
return NumberParser.adfm(value.Level());
}
return NumberParser.adfm(this.formulaResults[value.Level() - 3]);
}
/// <summary>
/// Formula operands index formulaResults directly through cvo, with no minus-3 shift as in
/// FormatHandleValue; adjustment operands wrap cvo in a format, and any other kind writes cvo
/// literally.
/// </summary>
private string FormatOperand(WelriTec.Fields.ShapeObject shape, FormulaOperand operand, bool isX) {
switch (operand.cvn()) {
case FillMode.TopLeft:
return isX ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7);
case FillMode.BottomRight:
return isX ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7);
case FillMode.Center:
int center = isX ? shape.CoordOriginX + shape.CoordSizeWidth / 2 : shape.CoordOriginY + shape.CoordSizeHeight / 2;
return NumberParser.adfm(center);
case FillMode.Formula:
return NumberParser.adfm(this.formulaResults[operand.cvo()]);
case FillMode.Adjustment:
return string.Format(WelriTec.BookmarkStart.b("", 7), (object)NumberParser.adfm(operand.cvo()));
default:
return NumberParser.adfm(operand.cvo());
}
}
private void WriteTextBoxRect(WelriTec.Fields.ShapeObject shape) {
TextBoxRect[] rects = shape.TextBoxRects;
if (rects == null || rects.Length <= 0) {
return;
}
// When there are several rectangles, the second is used, so three rectangles select rects[1].
TextBoxRect rect = rects.Length == 1 ? rects[0] : rects[1];
string text = string.Format(WelriTec.BookmarkStart.b("", 13), this.FormatPathValue(rect.cvf), this.FormatPathValue(rect.cvg), this.FormatPathValue(rect.cvh), this.FormatPathValue(rect.cvi));
this.writer.pwl(WelriTec.BookmarkStart.b("", 13), text);
}
/// <summary>
/// Adjustment slots 327 to 336 are read in turn. A missing value falls back to the shape-type
/// defaults from ShapeLookup. Absent slots are skipped, so later values move left, and the
/// attribute is written even when the text is empty.
/// </summary>
private void WriteAdjustments(WelriTec.Fields.ShapeObject shape) {
string text = "";
for (int i = 0; i < 10; i++) {
object value = shape.ShapePr.dcj(327 + i);
if (value == null) {
ShapeProperties defaults = ShapeLookup.GetShapeDescriptor(shape.ShapeType);
if (defaults != null) {
value = defaults.dcj(327 + i);
}
}
if (value != null) {
int adjustment = UnitConverter3.nty((int)value);
text = string.Format(WelriTec.BookmarkStart.b("", 1), (object)text, (object)NumberParser.adfm(adjustment));
}
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 1), text.Trim());
}
private void WriteCoordSize(WelriTec.Fields.Shape.ShapeBase shape) {
// The origin is always written as 0, 0; the shape's CoordOriginX and CoordOriginY are not used
// here.
this.writer.pwl(WelriTec.BookmarkStart.b("", 11), string.Format(WelriTec.BookmarkStart.b("", 11), 0, 0, UnitConverter3.nty(shape.CoordSizeWidth), UnitConverter3.nty(shape.CoordSizeHeight)));
}
/// <summary>
/// Walks the segments, with each one consuming qow() vertices in sequence. A command is appended
/// only when it changes, except when both the new command and the previous one are among the
/// strings compared below.
/// </summary>
private void WritePath(WelriTec.Fields.ShapeObject shape) {
PathSegment[] segments = shape.SegmentInfo;
PathPoint2[] points = shape.Vertices;
if (points == null) {
return;
}
string path = "";
string previous = "";
int pointIndex = 0;
for (int i = 0; i < segments.Length; i++) {
PathSegment segment = segments[i];
// Skipped segments do not advance pointIndex, so their vertices are taken by the next segment.
if (segment.qou() == PathSegmentType.None) {
continue;
}
string command = DocEnumConverter2.CodeKindToName(segment.qou());
if (!Utilities.IsNonEmptyString(command)) {
continue;
}
int count = segment.qow();
if (previous != command) {
bool repeated = (command == WelriTec.BookmarkStart.b("", 12) || command == WelriTec.BookmarkStart.b("", 12))
&& (previous == WelriTec.BookmarkStart.b("", 12) || previous == WelriTec.BookmarkStart.b("", 12));
if (!repeated) {
path = string.Format(WelriTec.BookmarkStart.b("", 12), (object)path, (object)command);
}
}
for (int j = pointIndex; j < pointIndex + count; j++) {
PathPoint2 point = points[j];
bool isCurveEnd;
if (segment.qou() == PathSegmentType.RelativeCurveTo || segment.qou() == PathSegmentType.CurveTo) {
// In curve segments every third point (the 3rd and 6th of six) is divided by 65536 instead of
// being converted through nty.
isCurveEnd = (j - pointIndex + 1) % 3 == 0;
} else {
isCurveEnd = false;
}
path = string.Format(WelriTec.BookmarkStart.b("", 12), (object)path, (object)this.FormatPathValue(point.ysl(), isCurveEnd), (object)this.FormatPathValue(point.ysm(), isCurveEnd));
}
pointIndex += count;
previous = command;
}
this.writer.pwl(WelriTec.BookmarkStart.b("", 12), path.Trim());
}
/// <summary>
/// A marked value indexes formulaResults. Down-scaling uses integer division that truncates toward
/// zero: 196608 gives 3 and -70000 gives -1. Otherwise the value is converted through nty.
/// </summary>
private string FormatPathValue(TitledValue value, bool scaleDown) {
int result = value.IsMarked() ? this.formulaResults[value.Level()] : value.Level();
if (scaleDown) {
result /= 65536;
} else {
result = UnitConverter3.nty(result);
}
return NumberParser.adfm(result);
}
private string FormatPathValue(TitledValue value) {
return this.FormatPathValue(value, false);
}
/// <summary>
/// Writes a separate block with an arc derived from adjustment 327, which defaults to 0 here with
/// no ShapeLookup fallback. The size is 21600 * 46 = 993600; an adjustment of 3600 gives arcSize
/// 165600 and a remainder of 828000.
/// </summary>
private void WriteRoundRectangle(WelriTec.Fields.ShapeObject shape) {
ContentWriter2 output = this.writer;
output.jii(WelriTec.BookmarkStart.b("", 19));
output.pwl(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
object adjustment = shape.ShapePr.dcj(327);
double factor = 46d;
int adjustmentValue = adjustment == null ? 0 : (int)adjustment;
int arcSize = (int)(adjustmentValue * factor);
int size = (int)(21600d * factor);
string formula = string.Format(WelriTec.BookmarkStart.b("", 19), (object)arcSize, (object)(size - arcSize), (object)size);
// The arc size is written as an integer through pwk.
output.pwk(WelriTec.BookmarkStart.b("", 19), arcSize);
output.pwl(WelriTec.BookmarkStart.b("", 19), string.Format(WelriTec.BookmarkStart.b("", 19), (object)size));
output.pwl(WelriTec.BookmarkStart.b("", 19), formula);
this.WriteTextBoxRect(shape);
output.jik(WelriTec.BookmarkStart.b("", 19));
}
}
