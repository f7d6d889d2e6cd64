/*
 * Applies keyword/value pairs to the anchor of the shape being read (currentAnchor) and to the
 * pending shape item and text box state of the importer. Each of the two methods builds a static
 * keyword-to-index table the first time it gets past its early checks, reuses it afterwards, and
 * dispatches on the index; keywords missing from the table are ignored. Both methods share the
 * verticalOriginSet and horizontalOriginSet flags, so the order of the reset, explicit-origin and
 * default-origin keywords decides which origin wins. ApplyShapeProperty does nothing while
 * IsBackgroundSet is false, and index 2 of ApplyTextBoxProperty switches that flag on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class RtfImporter : IDisposable
{
/// <summary>
/// Updates currentAnchor from one keyword and its textual value. Numeric values go through Convert
/// or long.Parse, so non-numeric text throws FormatException, while a null value becomes 0 for the
/// Convert calls.
/// </summary>
private void ApplyShapeProperty(string context, string keyword, string value)
{
// This gate makes the method a no-op until IsBackgroundSet is true, so indices 0 and 1 turn off
// every later call until the flag is set again elsewhere.
if (!IsBackgroundSet)
{
return;
}
if (keyword == null)
{
return;
}
// The table is created once and stored statically, so every importer instance shares it after the
// first call.
if (AlignmentLookup.was == null)
{
AlignmentLookup.was = new Dictionary<string, int>(32)
{
  {spr2000.p(488, 6), 0},
  {spr2000.p(494, 6), 1},
  {spr2000.p(500, 6), 2},
  {spr2000.p(506, 6), 3},
  {spr2000.p(512, 6), 4},
  {spr2000.p(518, 6), 5},
  {spr2000.p(524, 6), 6},
  {spr2000.p(530, 6), 7},
  {spr2000.p(536, 6), 8},
  {spr2000.p(543, 6), 9},
  {spr2000.p(550, 6), 10},
  {spr2000.p(557, 6), 11},
  {spr2000.p(563, 6), 12},
  {spr2000.p(570, 6), 13},
  {spr2000.p(576, 6), 14},
  {spr2000.p(582, 6), 15},
  {spr2000.p(588, 6), 16},
  {spr2000.p(595, 6), 17},
  {spr2000.p(602, 6), 18},
  {spr2000.p(608, 6), 19},
  {spr2000.p(614, 6), 20},
  {spr2000.p(621, 6), 21},
  {spr2000.p(628, 6), 22},
  {spr2000.p(635, 6), 23},
  {spr2000.p(641, 6), 24},
  {spr2000.p(648, 6), 25},
  {spr2000.p(654, 6), 26},
  {spr2000.p(660, 6), 27},
  {spr2000.p(666, 6), 28},
  {spr2000.p(672, 6), 29},
  {spr2000.p(679, 6), 30},
  {spr2000.p(685, 6), 31}
};
}
int keywordIndex;
// Unknown keywords fall out here, so unsupported input leaves the anchor unchanged.
if (!AlignmentLookup.was.TryGetValue(keyword, out keywordIndex))
{
return;
}
switch (keywordIndex)
{
case 0:
IsBackgroundSet = false;
return;
case 1:
IsBackgroundSet = false;
return;
case 2:
IsBackgroundSet = true;
return;
case 3:
currentAnchor.Width2(Convert.ToSingle(value));
return;
case 4:
currentAnchor.HeightRatio(Convert.ToSingle(value));
return;
case 5:
currentAnchor.jmc(jiz(value));
return;
case 6:
currentAnchor.jma(jiz(value));
return;
case 7:
{
// After storing the parsed value, the value is also compared with the page width. This only
// happens when a document with a PageSetup is available and LeftOffset is still 0. For example,
// with a page width of 612 and a value of 700, jmc receives 612; a value of 500 leaves it alone.
currentAnchor.ZOrder = Convert.ToInt32(value);
if (jhr() == null)
{
return;
}
if (jhr().PageSetup == null)
{
return;
}
if (currentAnchor.LeftOffset() != 0f)
{
return;
}
float @in = Convert.ToInt32(value);
SizeF c = jhr().PageSetup.PageSize;
if (!(@in > c.Width))
{
return;
}
SizeF d = jhr().PageSetup.PageSize;
currentAnchor.jmc(d.Width);
return;
}
case 8:
{
// Same pattern as index 7, but it checks WidthRatio and compares the value with the page height
// before calling jma.
currentAnchor.ShapeId = Convert.ToInt32(value);
if (jhr() == null)
{
return;
}
if (jhr().PageSetup == null)
{
return;
}
if (currentAnchor.WidthRatio() != 0f)
{
return;
}
float @add = Convert.ToInt32(value);
SizeF e = jhr().PageSetup.PageSize;
if (!(@add > e.Height))
{
return;
}
SizeF p = jhr().PageSetup.PageSize;
currentAnchor.jma(p.Height);
return;
}
case 9:
// long.Parse throws ArgumentNullException on a null value, unlike the Convert calls above.
currentAnchor.LayoutFlags = long.Parse(value);
return;
case 10:
// Values outside 1 to 5 leave WrappingStyle unchanged. The same holds for index 11, which only
// accepts 0 to 3.
switch (Convert.ToInt32(value))
{
case 1:
currentAnchor.WrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
return;
case 2:
currentAnchor.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
return;
case 3:
currentAnchor.WrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
return;
case 4:
currentAnchor.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
return;
case 5:
currentAnchor.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
return;
}
return;
case 11:
switch (Convert.ToInt32(value))
{
case 0:
currentAnchor.WrappingType = WelriTec.Documents.TextWrappingType.Both;
return;
case 1:
currentAnchor.WrappingType = WelriTec.Documents.TextWrappingType.Left;
return;
case 2:
currentAnchor.WrappingType = WelriTec.Documents.TextWrappingType.Right;
return;
case 3:
currentAnchor.WrappingType = WelriTec.Documents.TextWrappingType.Largest;
return;
}
return;
case 12:
// This reset clears both flags, so a later default keyword (index 16 or 20) can again force the
// Page origin.
verticalOriginSet = false;
horizontalOriginSet = false;
return;
case 13:
currentAnchor.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Paragraph;
verticalOriginSet = true;
return;
case 14:
currentAnchor.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Margin;
verticalOriginSet = true;
return;
case 15:
currentAnchor.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Page;
verticalOriginSet = true;
return;
case 16:
// The default applies Page only when no explicit vertical origin was seen since the last reset. An
// explicit origin therefore wins whichever order the two keywords arrive in.
if (verticalOriginSet)
{
return;
}
currentAnchor.VerticalAnchor = WelriTec.Documents.VerticalOrigin.Page;
return;
case 17:
currentAnchor.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Page;
horizontalOriginSet = true;
return;
case 18:
currentAnchor.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Margin;
horizontalOriginSet = true;
return;
case 19:
currentAnchor.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Column;
horizontalOriginSet = true;
return;
case 20:
if (horizontalOriginSet)
{
return;
}
currentAnchor.HorizontalAnchor = WelriTec.Documents.HorizontalOrigin.Page;
return;
case 21:
currentAnchor.Width = jiz(value);
return;
case 22:
currentAnchor.Height = jiz(value);
return;
case 23:
{
// This only takes effect while Width is still 0. With page setup available, Width becomes the
// converted value minus the page width; for example, 800 with a page width of 612 gives 188.
if (currentAnchor.Width != 0f)
{
return;
}
if (jhr() == null || jhr().PageSetup == null)
{
currentAnchor.Width = jiz(value);
return;
}
float px = jiz(value);
SizeF by = jhr().PageSetup.PageSize;
currentAnchor.Width = px - by.Width;
return;
}
case 24:
{
if (currentAnchor.Height != 0f)
{
return;
}
if (jhr() == null || jhr().PageSetup == null)
{
currentAnchor.Height = jiz(value);
return;
}
float doc = jiz(value);
SizeF dc = jhr().PageSetup.PageSize;
currentAnchor.Height = doc - dc.Height;
return;
}
case 25:
// Only the value 1 locks the anchor; 0, 2 or a null value (converted to 0) unlock it.
if (Convert.ToInt32(value) != 1)
{
currentAnchor.IsLocked = false;
return;
}
currentAnchor.IsLocked = true;
return;
case 26:
currentAnchor.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Top;
return;
case 27:
currentAnchor.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Center;
return;
case 28:
currentAnchor.VerticalAlignment = WelriTec.ShapeVerticalAlignment.Bottom;
return;
case 29:
currentAnchor.LineSpacing = Convert.ToInt32(value);
return;
case 30:
// LineCount is set to 1 whatever the value holds.
currentAnchor.LineCount = 1;
return;
case 31:
currentAnchor.Index = Convert.ToInt32(value);
return;
}
}
/// <summary>
/// Updates the pending ShapeProperties item and the text-box parsing state from one keyword. Unlike
/// ApplyShapeProperty, it is not gated by IsBackgroundSet.
/// </summary>
private void ApplyTextBoxProperty(string context, string keyword, string value)
{
if (keyword == null)
{
return;
}
if (AlignmentLookup.wat == null)
{
// The capacity of 26 matches the number of entries added, so filling the table does not resize it.
Dictionary<string, int> @this = new Dictionary<string, int>(26);
@this.Add(spr2000.p(488, 6), 0);
@this.Add(spr2000.p(494, 6), 1);
@this.Add(spr2000.p(500, 6), 2);
@this.Add(spr2000.p(506, 6), 3);
@this.Add(spr2000.p(512, 6), 4);
@this.Add(spr2000.p(518, 6), 5);
@this.Add(spr2000.p(524, 6), 6);
@this.Add(spr2000.p(530, 6), 7);
@this.Add(spr2000.p(536, 6), 8);
@this.Add(spr2000.p(543, 6), 9);
@this.Add(spr2000.p(550, 6), 10);
@this.Add(spr2000.p(557, 6), 11);
@this.Add(spr2000.p(563, 6), 12);
@this.Add(spr2000.p(570, 6), 13);
@this.Add(spr2000.p(576, 6), 14);
@this.Add(spr2000.p(582, 6), 15);
@this.Add(spr2000.p(588, 6), 16);
@this.Add(spr2000.p(595, 6), 17);
@this.Add(spr2000.p(602, 6), 18);
@this.Add(spr2000.p(608, 6), 19);
@this.Add(spr2000.p(614, 6), 20);
@this.Add(spr2000.p(621, 6), 21);
@this.Add(spr2000.p(628, 6), 22);
@this.Add(spr2000.p(635, 6), 23);
@this.Add(spr2000.p(641, 6), 24);
@this.Add(spr2000.p(648, 6), 25);
AlignmentLookup.wat = @this;
}
int keywordIndex;
if (!AlignmentLookup.wat.TryGetValue(keyword, out keywordIndex))
{
return;
}
switch (keywordIndex)
{
case 0:
IsIgnoringGroup = true;
return;
case 1:
IsInCaption = true;
// Index 1 opens a new text box. The margins come from ShapeProperties, and any margin equal to
// float.MaxValue is skipped, so the text box keeps the margin it was created with.
textBox = new TextBox(document);
if (ShapeProperties.etu() != float.MaxValue)
{
textBox.Format.InternalMargin.Top = ShapeProperties.etu();
}
if (ShapeProperties.ett() != float.MaxValue)
{
textBox.Format.InternalMargin.Right = ShapeProperties.ett();
}
if (ShapeProperties.etv() != float.MaxValue)
{
textBox.Format.InternalMargin.Bottom = ShapeProperties.etv();
}
if (ShapeProperties.ets() != float.MaxValue)
{
textBox.Format.InternalMargin.Left = ShapeProperties.ets();
}
ShapeProperties.GetTextBoxes().Add(textBox);
// The current body, paragraph and IsInParagraph flag are saved on three stacks before text is
// redirected into textBox.Body. Restoring the outer context requires popping all three stacks.
BodyStackAlt.Push(currentBody);
currentBody = textBox.Body;
ParagraphStack.Push(currentParagraph);
currentParagraph = null;
FlagStack.Push(IsInParagraph);
IsInParagraph = false;
return;
case 2:
IsBackgroundSet = true;
return;
case 3:
switch (Convert.ToInt32(value))
{
case 1:
ShapeProperties.epv(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
return;
case 2:
ShapeProperties.epv(WelriTec.Documents.TextWrappingStyle.Square);
return;
case 3:
ShapeProperties.epv(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
return;
case 4:
ShapeProperties.epv(WelriTec.Documents.TextWrappingStyle.Tight);
return;
case 5:
ShapeProperties.epv(WelriTec.Documents.TextWrappingStyle.Through);
return;
}
return;
case 4:
switch (Convert.ToInt32(value))
{
case 0:
ShapeProperties.epv(WelriTec.Documents.TextWrappingType.Both);
return;
case 1:
ShapeProperties.epv(WelriTec.Documents.TextWrappingType.Left);
return;
case 2:
ShapeProperties.epv(WelriTec.Documents.TextWrappingType.Right);
return;
case 3:
ShapeProperties.epv(WelriTec.Documents.TextWrappingType.Largest);
return;
}
return;
case 5:
verticalOriginSet = false;
horizontalOriginSet = false;
return;
case 6:
{
ShapeItem dc = ShapeProperties;
// int.Parse throws on non-numeric or null input; any nonzero number sets the fixed flag.
dc.SetIsFixed(int.Parse(value) != 0);
return;
}
case 7:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph);
verticalOriginSet = true;
return;
case 8:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeVerticalPosition.Margin);
verticalOriginSet = true;
return;
case 9:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
verticalOriginSet = true;
return;
case 10:
if (verticalOriginSet)
{
return;
}
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
return;
case 11:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
horizontalOriginSet = true;
return;
case 12:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin);
horizontalOriginSet = true;
return;
case 13:
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeHorizontalPosition.Column);
horizontalOriginSet = true;
return;
case 14:
if (horizontalOriginSet)
{
return;
}
ShapeProperties.epv(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
return;
case 15:
ShapeProperties.__n7902699be42c8a8e46fbbb45((double)jiz(value));
return;
case 16:
ShapeProperties.eqy((double)jiz(value));
return;
case 17:
// The stored value is the converted keyword value minus eqw(); for example, 300 with eqw()
// returning 100 passes 200 to erc. Index 18 does the same with eqx() and ere.
ShapeProperties.erc(jiz(value) - ShapeProperties.eqw());
return;
case 18:
ShapeProperties.ere(jiz(value) - ShapeProperties.eqx());
return;
case 19:
// This flag is only changed when the wrapping style is InFrontOfText; then a value of 1 sets it
// true and any other value sets it false.
if (ShapeProperties.ery() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
{
return;
}
if (Convert.ToInt32(value) != 1)
{
ShapeProperties.__ne629fa6598d732768f7c726b(false);
return;
}
ShapeProperties.__ne629fa6598d732768f7c726b(true);
return;
case 20:
ShapeProperties.epv(WelriTec.Fields.Shape.VerticalAlignment.Top);
return;
case 21:
ShapeProperties.epv(WelriTec.Fields.Shape.VerticalAlignment.Center);
return;
case 22:
ShapeProperties.epv(WelriTec.Fields.Shape.VerticalAlignment.Bottom);
return;
case 23:
// Index 23 sets IsInRowProps, index 24 switches from it to IsInNumbering, and index 25 clears
// both.
IsInRowProps = true;
return;
case 24:
IsInNumbering = true;
IsInRowProps = false;
return;
case 25:
// The top of FooterTextStack is replaced rather than added to, so the stack depth stays the same,
// and both text buffers are emptied.
FooterTextStack.Pop();
FooterTextStack.Push(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
IsInNumbering = false;
IsInRowProps = false;
CurrentText = string.Empty;
AccumulatedText = string.Empty;
return;
}
}
}
