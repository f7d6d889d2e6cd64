/*
 * Turns a shape's numbered property collection into style attribute values and writes them as one
 * element. WriteShape replaces the shared shapeProperties object, then ReadShapeProperties walks
 * every property and fills its fields. It also keeps the phg counter, which counts the values that
 * take part in the output. After the loop it fills in defaults and calls the arrow head, crop
 * rectangle and fill helpers. WriteAttributes then writes the stored values in a fixed order, so
 * it depends on the read having run first, or on the ShapeProperties setter having supplied an
 * object.
 */
using WelriTec.Collections;
/// <summary>
/// Writes the style attributes of a shape.
/// </summary>
internal class ShapeStyleWriter
{
/// <summary>
/// Stays null until WriteShape or the ShapeProperties setter assigns it, and WriteAttributes
/// dereferences it without a check.
/// </summary>
private ShapeProperties shapeProperties = null;
private readonly DocumentContext context;
internal ShapeStyleWriter(DocumentContext context)
{
this.context = context;
}
internal void WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
{
// A fresh object for each shape keeps values read from the previous shape out of this one.
shapeProperties = new ShapeProperties();
this.ReadShapeProperties(shape);
this.WriteAttributes(shape.IsInline);
}
internal void WriteAttributes(bool isInline)
{
// phg is raised for each non-null property and lowered again for the ones that give no output, so
// a count of zero writes nothing at all, not even the opening and closing calls.
if (shapeProperties.phg > 0)
{
// The omd call here and the omf call at the end bracket every omx call, and the omx calls run in a
// fixed order.
ElementWriter3 shapePr = context.afbs();
shapePr.omd(ColumnCollection.b("", 13));
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pid);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pie);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pif);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pig);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pih);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pii);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pik);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pij);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pil);
// pir is written only while pis is true; otherwise the constant alternative takes its place.
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pis ? shapeProperties.pir : ColumnCollection.b("", 13));
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pit);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pim);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pin);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pio);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.piv);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.piw);
// pip, piq, phw and phu are written only when pir differs from this constant, and piq also needs
// context.afbp().aecq() to be false.
if (shapeProperties.pir != ColumnCollection.b("", 13))
{
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pip);
if (!context.afbp().aecq())
{
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.piq);
}
if (shapeProperties.pis)
{
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phw);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phu);
}
}
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phv);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phi);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phh);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phj);
// The four border formatters in phf write themselves at this point in the sequence.
shapeProperties.phf.vdc(shapePr);
// The phm, phn, phk and phl position values are written only for shapes that are not inline.
if (!isInline)
{
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phm);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phn);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phk);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phl);
}
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phs);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pht);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.phx);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pia);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.piu);
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pix ? ColumnCollection.b("", 13) : ColumnCollection.b("", 13));
shapePr.omx(ColumnCollection.b("", 13), shapeProperties.pix ? ColumnCollection.b("", 13) : ColumnCollection.b("", 13));
shapePr.omf(ColumnCollection.b("", 13));
}
}
/// <summary>
/// Reads the properties of the shape.
/// </summary>
/// <param name="shape"></param>
private void ReadShapeProperties(WelriTec.Fields.Shape.ShapeBase shape)
{
// Non-group shapes that pass xi() or are WordArt get a piu default here, and case 133 in the loop
// can still overwrite it.
if ((shape.xi() || shape.IsWordArt) && !shape.IsGroup)
{
shapeProperties.piu = ColumnCollection.b("", 5);
}
// phn and phl get defaults before the loop, and ids 912 and 914 can replace them.
shapeProperties.phn = ColumnCollection.b("", 5);
shapeProperties.phl = ColumnCollection.b("", 5);
ShapeAttributes shapePr = shape.ShapePr;
FillProvider shapeBs = new FillProvider();
FrameItem frame = null;
WelriTec.StrokeArrowWidth strokeStartWidth = WelriTec.StrokeArrowWidth.Medium;
WelriTec.StrokeArrowWidth strokeEndWidth = WelriTec.StrokeArrowWidth.Medium;
string lineCap = null;
// pis starts true and only property 443 can clear it.
shapeProperties.pis = true;
bool isPresetShade = false;
// True only for a ShapeObject that is stroked and has no image bytes; in every other case pih and
// all four border styles get defaults below.
bool hasNoImage = shape is WelriTec.Fields.ShapeObject && ((WelriTec.Fields.ShapeObject)shape).Stroked && !((WelriTec.Fields.ShapeObject)shape).HasImageBytes;
int fillFocus = 0;
bool hasFillFocus = false;
int fillAngle = 0;
if (!hasNoImage)
{
shapeProperties.pih = ColumnCollection.b("", 5);
shapeProperties.phf.vcx.BorderStyle = ColumnCollection.b("", 5);
shapeProperties.phf.vcy.BorderStyle = ColumnCollection.b("", 5);
shapeProperties.phf.vcz.BorderStyle = ColumnCollection.b("", 5);
shapeProperties.phf.vda.BorderStyle = ColumnCollection.b("", 5);
}
// The value of property 508 is unboxed to bool, so it must hold a boxed bool here.
if (shape.IsNeedDummyWhenInline && (bool)shapePr.ebh(508))
{
shapeProperties.pih = ColumnCollection.b("", 5);
}
// Loop through props.
for (int i = 0; i < shapePr.Count; i += 1)
{
// uzb gives the property id at index i and uzc gives its value, and a null value is skipped
// without being counted.
int propid = shapePr.uzb(i);
object value = shapePr.uzc(i);
if (value == null)
{
continue;
}
shapeProperties.phg += 1;
switch (propid)
{
case 133:
// Both None and Square overwrite piu; other modes keep the value set before the loop.
WelriTec.TextBoxWrapMode wrapMode = (WelriTec.TextBoxWrapMode)value;
if (wrapMode == WelriTec.TextBoxWrapMode.None)
{
shapeProperties.piu = ColumnCollection.b("", 5);
}
if (wrapMode == WelriTec.TextBoxWrapMode.Square)
{
shapeProperties.piu = ColumnCollection.b("", 5);
}
break;
case 190:
shapeProperties.pix = (bool)value;
break;
case 256:
// The four crop edges (ids 256 to 259) are stored in phq, phr, pho and php, and WriteCropRectangle
// reads them after the loop.
shapeProperties.phq = UnitConverter.efn((int)value);
break;
case 257:
shapeProperties.phr = UnitConverter.efn((int)value);
break;
case 258:
shapeProperties.pho = UnitConverter.efn((int)value);
break;
case 259:
shapeProperties.php = UnitConverter.efn((int)value);
break;
case 264:
shapeProperties.phh = ValueConverter3.aebg((int)value);
break;
case 265:
shapeProperties.phi = ValueConverter3.aebi((int)value);
break;
case 317:
if ((bool)value)
{
shapeProperties.phj = ColumnCollection.b("", 5);
}
else
{
shapeProperties.phg -= 1;
}
break;
case 318:
if ((bool)value)
{
shapeProperties.phj = ColumnCollection.b("", 5);
}
else
{
shapeProperties.phg -= 1;
}
break;
case 384:
// Id 384 sets both the written fill name pir and the type held by the fill provider.
shapeProperties.pir = DocEnumConverter.FillTypeToName((WelriTec.Fields.Shape.FillType)value);
shapeBs.onv(DocEnumConverter.ShadeFillTypeToName((WelriTec.Fields.Shape.FillType)value));
break;
case 385:
shapeProperties.phu = ValueConverter3.aeap((System.Drawing.Color)value);
// phw is a copy of phu, so both hold the same color text until the post-loop defaults.
shapeProperties.phw = shapeProperties.phu;
shapeBs.onw(shapeProperties.phu);
break;
case 386:
shapeProperties.pip = ValueConverter3.aear((int)value);
shapeProperties.piq = ValueConverter3.aeap((int)value);
shapeBs.onx(shapeProperties.pip);
break;
case 387:
shapeBs.ooc(ValueConverter3.aeap((System.Drawing.Color)value));
break;
case 388:
shapeBs.oob(ValueConverter3.aear((int)value));
break;
case 395:
fillAngle = (int)value;
shapeBs.ooa(ValueConverter3.aeas(fillAngle));
break;
case 396:
fillFocus = (int)value;
hasFillFocus = true;
break;
case 397:
shapeBs.onu(ValueConverter3.aebk((int)value));
break;
case 398:
shapeBs.ony(ValueConverter3.aebk((int)value));
break;
case 412:
// Only this one exact value marks the shade as preset, and ReplaceColor reads the flag later.
isPresetShade = (int)value == 1073741835;
break;
case 443:
shapeProperties.pis = (bool)value;
break;
case 448:
System.Drawing.Color lineColor = (System.Drawing.Color)value;
// An empty or transparent line color falls back to black, so the four borders and pij always get
// color text.
if (lineColor.IsEmpty || lineColor == System.Drawing.Color.Transparent)
{
lineColor = System.Drawing.Color.Black;
}
string lineColorText = ValueConverter3.aeap(lineColor);
string borderStyle = StringHelper.gnq(lineColorText) ? string.Format(ColumnCollection.b("", 5), lineColorText, ColumnCollection.b("", 5)) : ColumnCollection.b("", 5);
shapeProperties.phf.vcx.BorderStyle = borderStyle;
shapeProperties.phf.vcy.BorderStyle = borderStyle;
shapeProperties.phf.vcz.BorderStyle = borderStyle;
shapeProperties.phf.vda.BorderStyle = borderStyle;
shapeProperties.pij = lineColorText;
break;
case 449:
shapeProperties.pil = ValueConverter3.aear((int)value);
break;
case 459:
shapeProperties.pik = ValueConverter3.aebw((int)value);
break;
case 462:
WelriTec.LineDashing dashing = (WelriTec.LineDashing)value;
// Solid dashing leaves pii and pih untouched, but the property still stays counted in phg.
if (dashing == WelriTec.LineDashing.Solid)
{
break;
}
int styleIndex;
// When DocumentContext.afbk(shape) holds, the index comes from context.afdc().adzp(); otherwise
// the counter read by afcr is used and then stored plus one, so a counter of 3 gives index 3 and
// leaves 4.
if (DocumentContext.afbk(shape))
{
styleIndex = context.afdc().adzp();
}
else
{
styleIndex = context.afcr();
context.afcs(context.afcr() + 1);
}
// frame is kept in a local so that, after the loop, it can get the line cap and be registered.
frame = DocEnumConverter.BuildStyleTree(shape, styleIndex);
shapeProperties.pii = frame.ius();
shapeProperties.pih = ColumnCollection.b("", 5);
break;
case 464:
// The flag is true for the start arrow (464) and false for the end arrow (465); pif and pig later
// decide whether pid and pie are built.
shapeProperties.pif = context.afbk(shapePr, (WelriTec.Fields.Shape.ArrowType)value, true);
break;
case 465:
shapeProperties.pig = context.afbk(shapePr, (WelriTec.Fields.Shape.ArrowType)value, false);
break;
case 466:
// The arrow widths stay in locals that default to Medium, and GetArrowHead uses them after the
// loop.
strokeStartWidth = (WelriTec.StrokeArrowWidth)value;
break;
case 468:
strokeEndWidth = (WelriTec.StrokeArrowWidth)value;
break;
case 471:
// The cap is read again from shape.ShapePr with ebg rather than taken from value.
lineCap = (WelriTec.Core.DataStreamParser.Escher.LineCap)shape.ShapePr.ebg(471) == WelriTec.Core.DataStreamParser.Escher.LineCap.Round ? ColumnCollection.b("", 5) : ColumnCollection.b("", 5);
break;
case 508:
// When pih already equals this constant, property 508 adds nothing and is uncounted.
if (shapeProperties.pih != ColumnCollection.b("", 5))
{
shapeProperties.pih = (bool)value ? ColumnCollection.b("", 5) : ColumnCollection.b("", 5);
}
else
{
shapeProperties.phg -= 1;
}
break;
case 513:
shapeProperties.pim = ValueConverter3.aeap((System.Drawing.Color)value);
break;
case 516:
shapeProperties.pio = ValueConverter3.aear((int)value);
break;
case 517:
shapeProperties.piv = ValueConverter3.aebw((int)value);
break;
case 518:
shapeProperties.piw = ValueConverter3.aebw((int)value);
break;
case 574:
shapeProperties.pin = (bool)value ? ColumnCollection.b("", 5) : ColumnCollection.b("", 5);
break;
case 647:
shapeProperties.phv = ValueConverter3.aeap((System.Drawing.Color)value);
break;
case 900:
// Ids 900 to 903 map to vcz, vcx, vda and vcy in that order, not in field order.
this.SetBorderWidth(shapeProperties.phf.vcz, value);
break;
case 901:
this.SetBorderWidth(shapeProperties.phf.vcx, value);
break;
case 902:
this.SetBorderWidth(shapeProperties.phf.vda, value);
break;
case 903:
this.SetBorderWidth(shapeProperties.phf.vcy, value);
break;
case 911:
shapeProperties.phm = DocEnumConverter.FormatHorizontalPosition((WelriTec.HorizontalPosition)value);
break;
case 912:
shapeProperties.phn = DocEnumConverter.FormatRelativeHorizontalPosition((WelriTec.RelativeHorizontalPosition)value);
break;
case 913:
WelriTec.ShapeVerticalAlignment v = (WelriTec.ShapeVerticalAlignment)value;
shapeProperties.phk = DocEnumConverter.FormatShapeVerticalAlignment(v);
break;
case 914:
shapeProperties.phl = DocEnumConverter.FormatRelativeVerticalPosition((WelriTec.RelativeVerticalPosition)value);
break;
case 954:
shapeProperties.pia = (bool)value ? ColumnCollection.b("", 5) : ColumnCollection.b("", 5);
break;
case 4097:
shapeProperties.phy = (WelriTec.Documents.TextWrappingStyle)value;
break;
case 4098:
shapeProperties.phz = (WelriTec.Documents.TextWrappingType)value;
break;
case 4106:
// Border info ids 4106 to 4109 are stored on the formatters but never counted.
shapeProperties.phf.vcx.BorderInfo = (WelriTec.Formatting.Border)value;
shapeProperties.phg -= 1;
break;
case 4107:
shapeProperties.phf.vcz.BorderInfo = (WelriTec.Formatting.Border)value;
shapeProperties.phg -= 1;
break;
case 4108:
shapeProperties.phf.vcy.BorderInfo = (WelriTec.Formatting.Border)value;
shapeProperties.phg -= 1;
break;
case 4109:
shapeProperties.phf.vda.BorderInfo = (WelriTec.Formatting.Border)value;
shapeProperties.phg -= 1;
break;
default:
shapeProperties.phg -= 1;
break;
}
} // end loop.
// After the loop, while pis is still true, any phw or phu that fails StringHelper.gnq gets a
// default.
if (shapeProperties.pis)
{
if (!StringHelper.gnq(shapeProperties.phw))
{
shapeProperties.phw = ColumnCollection.b("", 5);
}
if (!StringHelper.gnq(shapeProperties.phu))
{
shapeProperties.phu = ColumnCollection.b("", 5);
}
}
// vdc decides from hasNoImage whether the borders add one counted value.
if (shapeProperties.phf.vdc(hasNoImage, false))
{
shapeProperties.phg += 1;
}
// When pih equals this constant, each border style that is null or matches the given constant is
// replaced.
if (shapeProperties.pih == ColumnCollection.b("", 5))
{
if (shapeProperties.phf.vcx.BorderStyle == null || shapeProperties.phf.vcx.BorderStyle == ColumnCollection.b("", 5))
{
shapeProperties.phf.vcx.BorderStyle = ColumnCollection.b("", 5);
}
if (shapeProperties.phf.vcy.BorderStyle == null || shapeProperties.phf.vcy.BorderStyle == ColumnCollection.b("", 5))
{
shapeProperties.phf.vcy.BorderStyle = ColumnCollection.b("", 5);
}
if (shapeProperties.phf.vcz.BorderStyle == null || shapeProperties.phf.vcz.BorderStyle == ColumnCollection.b("", 5))
{
shapeProperties.phf.vcz.BorderStyle = ColumnCollection.b("", 5);
}
if (shapeProperties.phf.vda.BorderStyle == null || shapeProperties.phf.vda.BorderStyle == ColumnCollection.b("", 5))
{
shapeProperties.phf.vda.BorderStyle = ColumnCollection.b("", 5);
}
}
// An arrow head command is built only for an end whose arrow value passed gnq, and GetArrowHead
// reads the arrow type again from shapePr.
if (StringHelper.gnq(shapeProperties.pif))
{
shapeProperties.pid = GetArrowHead(shapePr, strokeStartWidth, true);
}
if (StringHelper.gnq(shapeProperties.pig))
{
shapeProperties.pie = GetArrowHead(shapePr, strokeEndWidth, false);
}
// The dashed line frame is given the cap, and it reaches the two-argument adzo overload only when
// the lookup by its ius() returns null.
if (frame != null && DocumentContext.afbk(shape))
{
frame.rho(lineCap);
if (context.afdc().adzo(frame.ius(), (string)null, false, false) == null)
{
context.afdc().adzo(frame, false, false);
}
}
// Must run after the loop because it reads the crop edges stored by ids 256 to 259.
this.WriteCropRectangle(shape);
if (shapeProperties.phk == null || shapeProperties.phl == ColumnCollection.b("", 5))
{
shapeProperties.phk = ColumnCollection.b("", 5);
if (shapeProperties.phk == null)
{
shapeProperties.phg += 1;
}
}
if (shapeProperties.phk == ColumnCollection.b("", 5) && !StringHelper.gnq(shapeProperties.phl))
{
shapeProperties.phl = ColumnCollection.b("", 5);
}
// A missing horizontal position gets a default, which is counted.
if (shapeProperties.phm == null)
{
shapeProperties.phm = ColumnCollection.b("", 5);
shapeProperties.phg += 1;
}
// Built after the loop because it needs both phy (4097) and phz (4098), and it is counted only
// when the result is not null.
shapeProperties.phx = DocEnumConverter.TextWrappingToName(shapeProperties.phy, shapeProperties.phz);
if (shapeProperties.phx != null)
{
shapeProperties.phg += 1;
}
if (shapeProperties.pht == null)
{
shapeProperties.pht = ColumnCollection.b("", 5);
shapeProperties.phg += 1;
}
// The fill runs last and may set pit, which WriteAttributes writes.
this.ApplyFill(shapeBs, fillAngle, fillFocus, hasFillFocus, isPresetShade);
}
/// <summary>
/// Registers the fill of the shape and adjusts its colors.
/// </summary>
/// <param name="fill"></param>
/// <param name="fillAngle"></param>
/// <param name="fillFocus"></param>
/// <param name="hasFillFocus"></param>
/// <param name="isPresetShade"></param>
private void ApplyFill(FillProvider fill, int fillAngle, int fillFocus, bool hasFillFocus, bool isPresetShade)
{
// Only a fill whose pir equals this constant is named, registered and adjusted, so every other
// fill returns unchanged.
if (shapeProperties.pir != ColumnCollection.b("", 2))
{
return;
}
// The name is built from the context counter read by afcq(), and afcq()+1 is then passed to
// context.afbk.
fill.iut(string.Format(ColumnCollection.b("", 2), NumberParser.wag(context.afcq())));
context.afbk(context.afcq() + 1);
shapeProperties.pit = fill.ius();
context.afcd().adzo(fill, false, false);
if (fill.onu() == ColumnCollection.b("", 2))
{
// For this fill type the two colors swap when fillFocus is positive or exactly -100; for example,
// 50 swaps and -50 does not.
if (fillFocus > 0 || fillFocus == -100)
{
string color = fill.oob();
fill.onw(fill.ooc());
fill.ooc(color);
}
}
if (fill.onu() == ColumnCollection.b("", 2))
{
// Any focus that is not a multiple of 100 changes the type; for example, 50 changes it while 0,
// 100 and -100 keep it.
if (fillFocus % 100 != 0)
{
fill.onv(ColumnCollection.b("", 2));
}
// A focus in the range 0 to 99 swaps both the colors and the onv/ooa pair, unless a focus was
// given together with a negative angle; the default focus 0, with no focus given, always passes.
if (fillFocus >= 0 && fillFocus < 100 && (fillAngle >= 0 || !hasFillFocus))
{
string color = fill.oob();
fill.onw(fill.ooc());
fill.ooc(color);
string other = fill.ooa();
fill.onx(fill.onv());
fill.oob(other);
}
}
// Each color passes through ReplaceColor, which changes only the one matching constant.
fill.onw(ReplaceColor(fill.oob(), isPresetShade));
fill.ooc(ReplaceColor(fill.ooc(), isPresetShade));
}
private static string ReplaceColor(string color, bool isPresetShade)
{
// Only a color equal to this constant is replaced, and isPresetShade picks the replacement; any
// other text comes back as it was.
if (color == ColumnCollection.b("", 15))
{
return isPresetShade ? ColumnCollection.b("", 15) : ColumnCollection.b("", 15);
}
return color;
}
/// <summary>
/// Writes the crop rectangle of a top level shape holding an image.
/// </summary>
/// <param name="shape"></param>
private void WriteCropRectangle(WelriTec.Fields.Shape.ShapeBase shape)
{
// Crop output needs a top-level ShapeObject, at least one non-zero crop edge, image bytes and an
// ImageSize that is valid, and it returns early at the first check that fails.
if (!shape.IsTopLevel || !(shape is WelriTec.Fields.ShapeObject))
{
return;
}
WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shape;
if (shapeProperties.pho == 0 && shapeProperties.php == 0 && shapeProperties.phq == 0 && shapeProperties.phr == 0)
{
return;
}
if (!shapeObject.HasImageBytes)
{
return;
}
WelriTec.Fields.Shape.ImageSize imageSize = new WelriTec.Fields.Shape.ImageSize((int)shapeObject.ImageData.Size.Width, (int)shapeObject.ImageData.Size.Height);
if (!imageSize.IsValid)
{
return;
}
// The top and bottom fractions (phq and phr) scale by the pixel height and the left and right
// fractions (php and pho) by the pixel width, in that argument order.
shapeProperties.phs = string.Format(ColumnCollection.b("", 17),
ValueConverter3.aebg(shapeProperties.phq * imageSize.HeightPixels),
ValueConverter3.aebg(shapeProperties.php * imageSize.WidthPixels),
ValueConverter3.aebg(shapeProperties.phr * imageSize.HeightPixels),
ValueConverter3.aebg(shapeProperties.pho * imageSize.WidthPixels));
shapeProperties.phg += 1;
}
/// <summary>
/// Handles border formatting.
/// </summary>
/// <param name="border"></param>
/// <param name="value"></param>
private void SetBorderWidth(BorderFormatter border, object value)
{
// The value is unboxed to int, and a zero width leaves the formatter as it is and uncounts the
// property.
int width = (int)value;
if (width != 0)
{
// The converted width is stored only in RightWidth, whichever border formatter is passed in.
border.RightWidth = ValueConverter3.aebg(UnitConverter.efs(width));
}
else
{
shapeProperties.phg -= 1;
}
}
/// <summary>
/// Converts an arrow head of the shape's stroke to a command.
/// </summary>
/// <param name="shapePr"></param>
/// <param name="arrowWidth"></param>
/// <param name="isStart"></param>
/// <returns></returns>
private static string GetArrowHead(ShapeAttributes shapePr, WelriTec.StrokeArrowWidth arrowWidth, bool isStart)
{
int value;
WelriTec.Fields.Shape.ArrowType arrowType;
if (!isStart)
{
// The end arrow reads id 465 and the start arrow reads 464, and the method returns null when that
// id has no value.
value = 465;
}
else
{
value = 464;
}
if (shapePr.HasValue(value))
{
arrowType = (WelriTec.Fields.Shape.ArrowType)shapePr.ebg(value);
}
else
{
return null;
}
// Three width cases pick the string pair: Wide, any width other than Medium, and Medium.
if (arrowWidth == WelriTec.StrokeArrowWidth.Wide)
{
return FormatArrowHead(arrowType, ColumnCollection.b("", 16), ColumnCollection.b("", 16));
}
if (arrowWidth != WelriTec.StrokeArrowWidth.Medium)
{
return FormatArrowHead(arrowType, ColumnCollection.b("", 16), ColumnCollection.b("", 16));
}
return FormatArrowHead(arrowType, ColumnCollection.b("", 16), ColumnCollection.b("", 16));
}
/// <summary>
/// Converts the ArrowType to command.
/// </summary>
/// <param name="arrowType"></param>
/// <param name="openArrowHead"></param>
/// <param name="otherArrowHead"></param>
/// <returns></returns>
private static string FormatArrowHead(WelriTec.Fields.Shape.ArrowType arrowType, string openArrowHead, string otherArrowHead)
{
// Only an Open arrow uses the first string, and every other arrow type uses the second.
string value = arrowType == WelriTec.Fields.Shape.ArrowType.Open ? openArrowHead : otherArrowHead;
return string.Format(ColumnCollection.b("", 17), value);
}
/// <summary>
/// Assigning this replaces the object that WriteAttributes reads, so WriteAttributes can run
/// without ReadShapeProperties.
/// </summary>
internal ShapeProperties ShapeProperties
{
get
{
return shapeProperties;
}
set
{
shapeProperties = value;
}
}
}
