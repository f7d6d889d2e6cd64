/*
 * Reads frame-placement and tab-stop attributes from an XmlReader and writes them onto a
 * ParagraphFormat. Each attribute is looked up by local name plus the namespace stored in
 * attributeNames. Known string values are mapped to enum or integer settings. A missing or
 * unrecognised attribute leaves the existing property unchanged, so defaults or values inherited
 * earlier survive. ReadTabs moves the reader itself and relies on the three Parse helpers at the
 * end to turn tab attribute strings into enum values.
 */
using System.Collections.Generic;

internal partial class DocxReader : System.IDisposable
{
    /// <summary>
    /// The integer codes differ per axis: "margin" gives horizontal 1 but vertical 0, and "page"
    /// gives 2 versus 1. Horizontally, "text" and "column" both collapse to 0, while vertically
    /// only margin, page and text are recognised.
    /// </summary>
    void ReadFramePosition(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
{
string hAnchorValue = reader.GetAttribute("hAnchor", attributeNames["hAnchor"]);
string vAnchorValue = reader.GetAttribute("vAnchor", attributeNames["vAnchor"]);
if (hAnchorValue == "margin")
{
paragraphFormat.FrameHorizontalPos = 1;
}
else if (hAnchorValue == "page")
{
paragraphFormat.FrameHorizontalPos = 2;
}
else if (hAnchorValue == "text")
{
paragraphFormat.FrameHorizontalPos = 0;
}
else if (hAnchorValue == "column")
{
paragraphFormat.FrameHorizontalPos = 0;
}
if (vAnchorValue == "margin")
{
paragraphFormat.FrameVerticalPos = 0;
}
else if (vAnchorValue == "page")
{
paragraphFormat.FrameVerticalPos = 1;
}
else if (vAnchorValue == "text")
{
paragraphFormat.FrameVerticalPos = 2;
}
}
/// <summary>
/// Each attribute is handled on its own, so a frame element carrying only "y" changes FrameY and
/// nothing else.
/// </summary>
void ReadFrameProperties(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
{
string xAlignValue = reader.GetAttribute("xAlign", attributeNames["xAlign"]);

// Horizontalpostion
if (string.IsNullOrEmpty(xAlignValue) == false)
{
if (xAlignValue == "right")
{
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.Right;
}
else if (xAlignValue == "center")
{
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.Center;
}
else if (xAlignValue == "inside")
{
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.Inside;
}
else if (xAlignValue == "outside")
{
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.Outside;
}
else if (xAlignValue == "left")
{
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.Left;
}
else if (xAlignValue == "inline")
{
// "inline" has no horizontal counterpart, so it becomes HorizontalPosition.None.
paragraphFormat.FrameHorizontalPosition = WelriTec.HorizontalPosition.None;
}
}

string xValue = reader.GetAttribute("x", attributeNames["x"]);
if (string.IsNullOrEmpty(xValue) == false)
{
// The narrowing cast means a converted length must fit in a short, within ±32767 twips, to be kept
// exactly.
paragraphFormat.FrameX = (short)ParseLengthToTwips(xValue);
}

string yAlignValue = reader.GetAttribute("yAlign", attributeNames["yAlign"]);

// Verticalposition
if (string.IsNullOrEmpty(yAlignValue) == false)
{
// The seven-entry table is built on the first yAlign seen and reused on every later call.
if (AttributeLookup.FrameAlignments == null)
{
AttributeLookup.FrameAlignments = new Dictionary<string, int>(7)
{
{
"top",
0
},
{
"bottom",
1
},
{
"center",
2
},
{
"inline",
3
},
{
"inside",
4
},
{
"outside",
5
},
{
"none",
6
}
};
}
int FrameVerticalPos;
// The default string comparer is case-sensitive, so "Top" or any unlisted value leaves
// FrameVerticalPosition untouched. For example, "center" finds 2 and the switch sets Center.
if (AttributeLookup.FrameAlignments.TryGetValue(yAlignValue, out FrameVerticalPos))
{
switch (FrameVerticalPos)
{
case 0:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Top;
break;
case 1:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Bottom;
break;
case 2:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Center;
break;
case 3:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Inline;
break;
case 4:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Inside;
break;
case 5:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.Outside;
break;
case 6:
paragraphFormat.FrameVerticalPosition = WelriTec.VerticalPosition.None;
break;
}
}
}

string yValue = reader.GetAttribute("y", attributeNames["y"]);
if (string.IsNullOrEmpty(yValue) == false)
{
paragraphFormat.FrameY = (short)ParseLengthToTwips(yValue);
}

// A null attribute matches no branch, so an absent wrap keeps the current FrameWrapType.
string textWrappingValue = reader.GetAttribute("wrap", attributeNames["wrap"]);
if (textWrappingValue == "around")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.Around;
}
else if (textWrappingValue == "auto")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.Auto;
}
else if (textWrappingValue == "none")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.None;
}
else if (textWrappingValue == "notBeside")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.NotBeside;
}
else if (textWrappingValue == "through")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.Through;
}
else if (textWrappingValue == "tight")
{
paragraphFormat.FrameWrapType = WelriTec.FrameTextWrap.Tight;
}

// horizontal distance from text
string distFromHortValue = reader.GetAttribute("hSpace", attributeNames["hSpace"]);
if (string.IsNullOrEmpty(distFromHortValue) == false)
{
paragraphFormat.FrameHorizontalDistanceFromText = (short)ParseLengthToTwips(distFromHortValue);
}

// Vertical distance from text
string distFromVertValue = reader.GetAttribute("vSpace", attributeNames["vSpace"]);
if (string.IsNullOrEmpty(distFromVertValue) == false)
{
paragraphFormat.FrameVerticalDistanceFromText = (short)ParseLengthToTwips(distFromVertValue);
}
}
/// <summary>
/// The reader must be on a tabs element or an XmlException is thrown. An empty element returns
/// without moving the reader. Otherwise the loop stops when it reaches the closing tabs node or
/// EOF, and leaves the reader there.
/// </summary>
void ReadTabs(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat paragraphFormat)
{
if (reader.LocalName != "tabs")
{
throw new System.Xml.XmlException("tabs");
}
if (reader.IsEmptyElement)
{
return;
}
string name = reader.LocalName;
reader.Read();
SkipWhitespaceNodes(reader);
while (reader.LocalName != name && !reader.EOF)
{
if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "tab")
{
WelriTec.Tab tab = null;
// float.MaxValue marks a pos that gave no usable value, and such a tab is neither found nor
// created.
float position = ReadTwipsAttribute(reader, "pos", attributeNames["pos"]);
string value = reader.GetAttribute("val", attributeNames["val"]);
if (position != float.MaxValue)
{
// A tab is matched on an exactly equal position, so a repeated pos updates that tab instead of
// adding a duplicate.
foreach (WelriTec.Tab tab2 in paragraphFormat.Tabs)
{
if (tab2.Position == position)
{
tab = tab2;
break;
}
}
if (tab == null)
{
tab = paragraphFormat.Tabs.AddTab();
}
// A cleared stop is stored as a left tab at position 0, with the old position times 20 kept in
// DeletePosition. For example, 36 becomes 720.
if (value == "clear")
{
tab.Justification = WelriTec.Documents.TabJustification.Left;
tab.DeletePosition = position * 20f;
tab.Position = 0f;
}
else
{
tab.Position = position;
}
tab.TabRelativePosition = ParseTabRelativeTo(reader.GetAttribute("relativeTo", attributeNames["relativeTo"]));
}
// "clear" is skipped here because the branch above has already set the justification.
if (value != null && value != "clear")
{
tab.Justification = ParseTabJustification(value);
}
string leaderValue = reader.GetAttribute("leader", attributeNames["leader"]);
if (leaderValue != null)
{
tab.TabLeader = ParseTabLeader(leaderValue);
}
}
// Advancing one node and skipping whitespace lets the loop condition test the next meaningful
// node.
reader.Read();
SkipWhitespaceNodes(reader);
}
}
/// <summary>
/// Null or unknown values fall back to Left. Note that "center" maps to Centered.
/// </summary>
WelriTec.Documents.TabJustification ParseTabJustification(string value)
{
string text;
if ((text = value) != null)
{
if (text == "center")
{
return WelriTec.Documents.TabJustification.Centered;
}
if (text == "decimal")
{
return WelriTec.Documents.TabJustification.Decimal;
}
if (text == "bar")
{
return WelriTec.Documents.TabJustification.Bar;
}
if (text == "right")
{
return WelriTec.Documents.TabJustification.Right;
}
if (text == "list")
{
return WelriTec.Documents.TabJustification.List;
}
}
return WelriTec.Documents.TabJustification.Left;
}

/// <summary>
/// Only "margin" selects Margin. Null and every other value give Indent.
/// </summary>
WelriTec.Documents.TabRelativeToPosition ParseTabRelativeTo(string value)
{
string text;
if ((text = value) != null)
{
if (text == "margin")
{
return WelriTec.Documents.TabRelativeToPosition.Margin;
}
if (text == "indent")
{
return WelriTec.Documents.TabRelativeToPosition.Indent;
}
}
return WelriTec.Documents.TabRelativeToPosition.Indent;
}

/// <summary>
/// Some names differ from their values: "hyphen" becomes Hyphenated, "dot" becomes Dotted and
/// "underscore" becomes Single. Anything else gives NoLeader.
/// </summary>
WelriTec.Documents.TabLeader ParseTabLeader(string value)
{
string text;
if ((text = value) != null)
{
if (text == "middleDot")
{
return WelriTec.Documents.TabLeader.MiddleDot;
}
if (text == "hyphen")
{
return WelriTec.Documents.TabLeader.Hyphenated;
}
if (text == "dot")
{
return WelriTec.Documents.TabLeader.Dotted;
}
if (text == "heavy")
{
return WelriTec.Documents.TabLeader.Heavy;
}
if (text == "underscore")
{
return WelriTec.Documents.TabLeader.Single;
}
}
return WelriTec.Documents.TabLeader.NoLeader;
}
}
