/*
 * Builds a shape's frame and drawing properties from the attributes of a streaming reader and
 * attaches them to the shape. ApplyFrameSettings may start from a clone of a named parent style's
 * properties. It passes each attribute first to DocumentContext8.wwv for the shape's Details,
 * Options and Extras parts, and maps any that remain through a shared 37-entry name table to a
 * case index. Values that depend on other attributes or on style lookups are held in locals until
 * the loop ends. Borders, edge angles and anchor position are then applied by the private helpers,
 * in that order.
 */
using System.Collections.Generic;

internal class ShapeFormatWriter {
/// <summary>
/// Private constructor: the class is used only through its static methods.
/// </summary>
private ShapeFormatWriter() {
}
/// <summary>
/// Reads attributes from the reader returned by context.wxa(), so the reader must be positioned on
/// the shape's attributes when this is called.
/// </summary>
internal static void ApplyFrameSettings(DocumentContext8 context, ShapeNode shape) {
StreamDocumentReader reader = context.wxa();
ShapeProperties objectParaFormat = new ShapeProperties();
// When the shape names a parent and that name resolves to a ShapeNode with properties, work starts
// from the Clone() result rather than the parent's own object. Otherwise work starts from an empty
// set.
if (Utilities.IsNonEmptyString(shape.fif()))
{
CaptionInfo parentStyle = context.wxb().dgz(shape.fif(), WelriTec.BookmarkStart.b("", 5));
ShapeNode parentShape = parentStyle as ShapeNode;
if (parentShape != null && parentShape.pvx() != null)
{
objectParaFormat = (ShapeProperties)parentShape.pvx().Clone();
}
}
// These locals are only collected in the loop and applied after it, because each one needs other
// attributes or a style lookup to be finished first.
string strokeValue = null;
string strokeStyleName = null;
string firstAngle = "";
string secondAngle = "";
string positionName = null;
string anchorMode = null;
WelriTec.ShapeVerticalAlignment shapeVerticalAlignment = WelriTec.ShapeVerticalAlignment.None;
// A default wrap style is set before any attribute is read, overriding any inherited value; case 3
// replaces it.
objectParaFormat.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Square);
// The three wrap hints are read once before the loop with defaults and are later passed to zwj in
// case 3.
string firstWrapHint = reader.jhm(WelriTec.BookmarkStart.b("", 5), "");
string secondWrapHint = reader.jhm(WelriTec.BookmarkStart.b("", 5), "");
string thirdWrapHint = reader.jhm(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
while (reader.jhw())
{
// An attribute that wwv consumes for one of the shape's three parts is skipped here, so it never
// reaches the table lookup.
if (DocumentContext8.wwv(reader, shape.Details()))
{
continue;
}
if (DocumentContext8.wwv(reader, shape.Options()))
{
continue;
}
if (DocumentContext8.wwv(reader, shape.Extras()))
{
continue;
}
string attributeName = reader.jhl();
if (attributeName == null)
{
continue;
}
// The name-to-index table is built on the first call, stored in LookupTables.ahxw and reused by
// every later call. Names not in it are ignored.
if (LookupTables.ahxw == null)
{
Dictionary<string, int> table = new Dictionary<string, int>(37);
table.Add(WelriTec.BookmarkStart.b("", 5), 0);
table.Add(WelriTec.BookmarkStart.b("", 5), 1);
table.Add(WelriTec.BookmarkStart.b("", 5), 2);
table.Add(WelriTec.BookmarkStart.b("", 5), 3);
table.Add(WelriTec.BookmarkStart.b("", 5), 4);
table.Add(WelriTec.BookmarkStart.b("", 5), 5);
table.Add(WelriTec.BookmarkStart.b("", 5), 6);
table.Add(WelriTec.BookmarkStart.b("", 5), 7);
table.Add(WelriTec.BookmarkStart.b("", 5), 8);
table.Add(WelriTec.BookmarkStart.b("", 5), 9);
table.Add(WelriTec.BookmarkStart.b("", 5), 10);
table.Add(WelriTec.BookmarkStart.b("", 5), 11);
table.Add(WelriTec.BookmarkStart.b("", 5), 12);
table.Add(WelriTec.BookmarkStart.b("", 5), 13);
table.Add(WelriTec.BookmarkStart.b("", 5), 14);
table.Add(WelriTec.BookmarkStart.b("", 5), 15);
table.Add(WelriTec.BookmarkStart.b("", 5), 16);
table.Add(WelriTec.BookmarkStart.b("", 5), 17);
table.Add(WelriTec.BookmarkStart.b("", 5), 18);
table.Add(WelriTec.BookmarkStart.b("", 5), 19);
table.Add(WelriTec.BookmarkStart.b("", 5), 20);
table.Add(WelriTec.BookmarkStart.b("", 5), 21);
table.Add(WelriTec.BookmarkStart.b("", 5), 22);
table.Add(WelriTec.BookmarkStart.b("", 5), 23);
table.Add(WelriTec.BookmarkStart.b("", 5), 24);
table.Add(WelriTec.BookmarkStart.b("", 5), 25);
table.Add(WelriTec.BookmarkStart.b("", 5), 26);
table.Add(WelriTec.BookmarkStart.b("", 5), 27);
table.Add(WelriTec.BookmarkStart.b("", 5), 28);
table.Add(WelriTec.BookmarkStart.b("", 5), 29);
table.Add(WelriTec.BookmarkStart.b("", 5), 30);
table.Add(WelriTec.BookmarkStart.b("", 5), 31);
table.Add(WelriTec.BookmarkStart.b("", 5), 32);
table.Add(WelriTec.BookmarkStart.b("", 5), 33);
table.Add(WelriTec.BookmarkStart.b("", 5), 34);
table.Add(WelriTec.BookmarkStart.b("", 5), 35);
table.Add(WelriTec.BookmarkStart.b("", 5), 36);
LookupTables.ahxw = table;
}
int attributeIndex;
if (!LookupTables.ahxw.TryGetValue(attributeName, out attributeIndex))
{
continue;
}
switch (attributeIndex)
{
case 0:
case 1:
objectParaFormat.SetAttr(190, reader.jhn() == WelriTec.BookmarkStart.b("", 5));
break;
case 2:
// The raw text is cleaned by the chained replacements, trimmed, and split on single spaces. The
// first four parts are parsed by nun and passed in order to pvz, pvy, pwb and pwa.
string clipText = reader.jhn().Replace(WelriTec.BookmarkStart.b("", 5), "").Replace(WelriTec.BookmarkStart.b("", 5), "").Replace(WelriTec.BookmarkStart.b("", 5), "").Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5)).Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
char[] trimChars = new char[] {
' '};
string[] clipParts = clipText.Trim(trimChars).Split(new char[] {
' '});
shape.pvz(UnitConverter3.nun(clipParts[0]));
shape.pvy(UnitConverter3.nun(clipParts[1]));
shape.pwb(UnitConverter3.nun(clipParts[2]));
shape.pwa(UnitConverter3.nun(clipParts[3]));
break;
case 3:
objectParaFormat.SetAttr(4097, DocEnumConverter2.zwj(reader.jhn(), firstWrapHint, secondWrapHint, thirdWrapHint));
objectParaFormat.SetAttr(4098, DocEnumConverter2.zwr(reader.jhn()));
break;
case 4:
objectParaFormat.SetAttr(911, DocEnumConverter2.zwy(reader.jhn()));
break;
case 5:
objectParaFormat.SetAttr(912, DocEnumConverter2.zwx(reader.jhn()));
break;
case 6:
// The vertical alignment is held back and its attribute is removed. After the loop it is written
// only if the vertical relation is not Line.
shapeVerticalAlignment = DocEnumConverter2.zwv(reader.jhn());
objectParaFormat.Remove(913);
break;
case 7:
objectParaFormat.SetAttr(914, DocEnumConverter2.zwu(reader.jhn()));
break;
case 8:
objectParaFormat.SetAttr(459, UnitConverter3.nuv(reader.jhn()));
break;
case 9:
objectParaFormat.SetAttr(448, UnitConverter3.nup(reader.jhn()));
break;
case 10:
objectParaFormat.SetAttr(449, UnitConverter3.nur(reader.jhn()));
break;
case 11:
objectParaFormat.SetAttr(513, UnitConverter3.nup(reader.jhn()));
break;
case 12:
// jhn() is compared with two values; if neither matches, the attribute keeps its current value.
if (reader.jhn() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(574, true);
}
else if (reader.jhn() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(574, false);
}
break;
case 13:
objectParaFormat.SetAttr(516, UnitConverter3.nur(reader.jhn()));
break;
case 14:
objectParaFormat.SetAttr(517, UnitConverter3.nuv(reader.jhn()));
break;
case 15:
objectParaFormat.SetAttr(518, UnitConverter3.nuv(reader.jhn()));
break;
case 16:
objectParaFormat.SetAttr(954, reader.jhn() == WelriTec.BookmarkStart.b("", 5));
break;
case 17:
// The raw stroke value is kept for dash resolution and for the border decision after the loop,
// besides setting attribute 508 here.
strokeValue = reader.jhn();
if (strokeValue != null)
{
if (strokeValue == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(508, false);
}
else if (strokeValue == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(508, true);
}
}
break;
case 18:
strokeStyleName = UnitConverter3.nvd(reader.jhn());
break;
case 19:
DocEnumConverter2.zwi(context, reader.jhn(), objectParaFormat, true);
break;
case 20:
DocEnumConverter2.zwi(context, reader.jhn(), objectParaFormat, false);
break;
case 21:
// Case 21 sets key 385 only if it is still unset, while case 22 always overwrites it. After a 22
// the value from 22 stays, whichever comes next. ApplyPosition may still overwrite the key later.
if (objectParaFormat.dcj(385) == null)
{
objectParaFormat.SetAttr(385, UnitConverter3.nup(reader.jhn()));
}
break;
case 22:
objectParaFormat.SetAttr(385, UnitConverter3.nup(reader.jhn()));
break;
case 23:
objectParaFormat.SetAttr(647, UnitConverter3.nup(reader.jhn()));
break;
case 24:
positionName = reader.jhn();
break;
case 25:
anchorMode = reader.jhn();
break;
case 26:
objectParaFormat.SetAttr(386, UnitConverter3.nut(reader.jhn()));
break;
case 27:
objectParaFormat.SetAttr(386, UnitConverter3.nur(reader.jhn()));
break;
case 28:
objectParaFormat.SetAttr(265, UnitConverter3.nus(reader.jhn()));
break;
case 29:
objectParaFormat.SetAttr(264, UnitConverter3.nuq(reader.jhn()));
break;
case 30:
if (reader.jhn() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(317, true);
}
else if (reader.jhn() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(318, true);
}
break;
case 31:
firstAngle = reader.jhn();
break;
case 32:
secondAngle = reader.jhn();
break;
case 33:
if (reader.jhn() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(133, TextWrapMode.NoWrap);
}
else
{
objectParaFormat.SetAttr(133, TextWrapMode.Wrap);
}
break;
}
}
object verticalRelation = objectParaFormat.dcj(914);
// If no case 6 attribute was read and the relation is not Line, the key is written with
// ShapeVerticalAlignment.None, replacing any value cloned from the parent.
if (verticalRelation == null || (WelriTec.RelativeVerticalPosition)verticalRelation != WelriTec.RelativeVerticalPosition.Line)
{
objectParaFormat.SetAttr(913, shapeVerticalAlignment);
}
// The stroke style is looked up by name; a missing name or a different type gives null, and
// ResolveDashStyle then works from strokeValue alone.
FramePropertyBuilder strokeStyle = context.wxb().dgz(strokeStyleName, (string) null, false, false) as FramePropertyBuilder;
WelriTec.LineDashing lineDashing = DocEnumConverter2.ResolveDashStyle(strokeValue, strokeStyle);
// A Solid result is not stored, so the key stays absent or keeps the value it already has.
if (lineDashing != WelriTec.LineDashing.Solid)
{
objectParaFormat.SetAttr(462, lineDashing);
}
// The stroke style's colour text sets Auto when it matches the compared string, or Custom when it
// is any other non-empty text. Otherwise the colour mode is left alone.
if (strokeStyle != null)
{
if (strokeStyle.ulk() == WelriTec.BookmarkStart.b("", 5))
{
objectParaFormat.SetAttr(471, ColorMode.Auto);
}
else if (Utilities.IsNonEmptyString(strokeStyle.ulk()))
{
objectParaFormat.SetAttr(471, ColorMode.Custom);
}
}
// Borders are forced on every side unless the stroke value equals the compared string.
ShapeFormatWriter.ApplyBorders(objectParaFormat, shape, strokeValue != WelriTec.BookmarkStart.b("", 5));
ShapeFormatWriter.ApplyEdgeAngle(firstAngle, objectParaFormat, true);
ShapeFormatWriter.ApplyEdgeAngle(secondAngle, objectParaFormat, false);
PositionInfo position = context.wxb().dgz(positionName, (string) null, false, false) as PositionInfo;
ShapeFormatWriter.ApplyPosition(objectParaFormat, anchorMode, position);
// The properties are attached to the shape only when at least one key is present.
if (objectParaFormat.Count > 0)
{
shape.pvy(objectParaFormat);
}
}

/// <summary>
/// Does nothing when no anchor mode was read. One mode value clears key 443 and stops. Any other
/// value sets key 443 and derives key 384 from the mode together with the looked-up position.
/// </summary>
private static void ApplyPosition(ShapeProperties properties, string anchorMode, PositionInfo position) {
if (anchorMode == null)
{
return;
}
if (anchorMode == WelriTec.BookmarkStart.b("", 19))
{
properties.SetAttr(443, false);
return;
}
properties.SetAttr(443, true);
properties.SetAttr(384, DocEnumConverter2.zwi(anchorMode, position));
if (anchorMode != WelriTec.BookmarkStart.b("", 19))
{
return;
}
// Offsets are copied only from a non-null position, and each one only when its text is non-empty,
// so missing fields leave keys unchanged.
if (position == null)
{
return;
}
if (Utilities.IsNonEmptyString(position.abtq()))
{
properties.SetAttr(385, UnitConverter3.nup(position.abtq()));
}
if (Utilities.IsNonEmptyString(position.abtt()))
{
properties.SetAttr(387, UnitConverter3.nup(position.abtt()));
}
if (Utilities.IsNonEmptyString(position.abtr()))
{
properties.SetAttr(386, UnitConverter3.nur(position.abtr()));
}
if (Utilities.IsNonEmptyString(position.abto()))
{
properties.SetAttr(388, UnitConverter3.nur(position.abto()));
}
if (Utilities.IsNonEmptyString(position.abtn()))
{
properties.SetAttr(397, UnitConverter3.nuu(position.abtn()));
}
if (Utilities.IsNonEmptyString(position.abtp()))
{
properties.SetAttr(398, UnitConverter3.nuu(position.abtp()));
}
if (Utilities.IsNonEmptyString(position.abtm()))
{
// The parsed value is divided by ten before it is stored, so a parsed 250 is stored as 25.
properties.SetAttr(395, UnitConverter3.nuc(position.abtm()) / 10);
}
if (position.abtl() == WelriTec.BookmarkStart.b("", 19))
{
properties.SetAttr(396, -1);
}
if (position.abtl() == WelriTec.BookmarkStart.b("", 19))
{
properties.SetAttr(396, 100);
}
}

/// <summary>
/// Empty angle text leaves the properties untouched. isFirst chooses the key pair: 466/464 for the
/// first angle, 468/465 for the second.
/// </summary>
private static void ApplyEdgeAngle(string angleText, ShapeProperties properties, bool isFirst) {
if (!Utilities.IsNonEmptyString(angleText))
{
return;
}
// Only 140, 210, 245, 315, 350 and 420 have an effect; any other parsed angle sets nothing. For
// example, 315 sets Page kind with Center mode, while 350 sets only End mode.
int angle = UnitConverter3.nuy(angleText);
int modeKey = isFirst? 466: 468;
int kindKey = isFirst? 464: 465;
// Angles above 245 are matched first. 315 and 420 add Page kind, as 245 does below.
if (angle > 245)
{
if (angle == 315)
{
properties.SetAttr(kindKey, BorderKind.Page);
properties.SetAttr(modeKey, BorderMode.Center);
return;
}
if (angle == 350)
{
properties.SetAttr(modeKey, BorderMode.End);
return;
}
if (angle == 420)
{
properties.SetAttr(kindKey, BorderKind.Page);
properties.SetAttr(modeKey, BorderMode.End);
}
return;
}
if (angle == 140)
{
properties.SetAttr(modeKey, BorderMode.Start);
return;
}
if (angle == 210)
{
properties.SetAttr(modeKey, BorderMode.Center);
return;
}
if (angle == 245)
{
properties.SetAttr(kindKey, BorderKind.Page);
properties.SetAttr(modeKey, BorderMode.Start);
}
}

/// <summary>
/// For each side, a border is written when the side's border exists with a style other than None,
/// when includeEmpty is true, or when that side's spacing is non-zero. Top pairs with wut, Bottom
/// with wuu, Left with wuw and Right with wuv.
/// </summary>
private static void ApplyBorders(ShapeProperties properties, FormattedTextRun run, bool includeEmpty) {
CellBorderInfo borders = run.Details();
BorderSpacing spacing = run.Extras();
run.Options();
if ((borders.wut() != null && borders.wut().Style() != WelriTec.Documents.BorderStyle.None) || includeEmpty || spacing.get_Top() != 0d)
{
// The side's spacing goes into the border conversion, so a side with no border but non-zero
// spacing still gets a border entry.
HyperlinkWriter.jpl(properties.adzp().Top, BorderInfo.ToBorderFormat(borders.wut(), spacing.get_Top(), 0));
}
if ((borders.wuu() != null && borders.wuu().Style() != WelriTec.Documents.BorderStyle.None) || includeEmpty || spacing.get_Bottom() != 0d)
{
HyperlinkWriter.jpl(properties.adzp().Bottom, BorderInfo.ToBorderFormat(borders.wuu(), spacing.get_Bottom(), 0));
}
if ((borders.wuw() != null && borders.wuw().Style() != WelriTec.Documents.BorderStyle.None) || includeEmpty || spacing.get_Left() != 0d)
{
HyperlinkWriter.jpl(properties.adzp().Left, BorderInfo.ToBorderFormat(borders.wuw(), spacing.get_Left(), 0));
}
if ((borders.wuv() != null && borders.wuv().Style() != WelriTec.Documents.BorderStyle.None) || includeEmpty || spacing.get_Right() != 0d)
{
HyperlinkWriter.jpl(properties.adzp().Right, BorderInfo.ToBorderFormat(borders.wuv(), spacing.get_Right(), 0));
}
}
}
