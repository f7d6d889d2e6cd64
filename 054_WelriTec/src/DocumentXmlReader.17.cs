/*
 * Reads form fields from field XML and adds them to a paragraph's item collection. ReadField walks
 * the children of a field element. For each non-empty fldChar it gets a stream from hhk, builds a
 * FormField from it and pushes that field onto the field stack. It then reads the same stream
 * again from the start with a new XmlReader, so that ReadFormField can set the field's properties.
 * ReadFormField routes each child element through a cached name-to-index table, and passes
 * check-box, text and drop-down subtrees to their own readers. The pending characterFormat is
 * applied to the next form field read and then cleared.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
internal partial class DocumentXmlReader: IDisposable{

/// <summary>
/// Loops until the reader sits on a node whose local name matches the opening element, which is
/// normally its end tag; nested non-fldChar elements are not handled here.
/// </summary>
private void ReadField(XmlReader reader, ParagraphItemCollection paragraphItems)
{

// An empty element has no children and no end tag, so moving on would start consuming sibling
// content.
if (reader.IsEmptyElement)
{
return;
}
reader.MoveToContent();

// The name is captured before Read moves past the start tag, because the loop needs it to
// recognise the matching end.
string elementName = reader.LocalName;

reader.Read();

hfy(reader);

while (reader.LocalName != elementName)
{

if (reader.NodeType == XmlNodeType.Element)
{

if (reader.LocalName == "fldChar" && !reader.IsEmptyElement)
{

Stream stream = hhk(reader);

FormField formField = ReadFormField(stream);

GetFieldStack().Push(formField);

// The stream has already been read by ReadFormField(stream), so it is rewound to let the second
// reader parse the same markup from its first byte.
stream.Position = 0;

XmlReader fieldReader = XmlReaderFactory.pdc(stream);

ReadFormField(fieldReader, formField);

if (characterFormat != null)
{
formField.ApplyCharacterFormat(characterFormat);
}
// Cleared after use so one pending format affects only a single form field.
characterFormat = null;

// The field has already been pushed onto the stack at this point, even when the owner is not a
// Paragraph and nothing is appended.
if (paragraphItems.OwnerBase is Paragraph)
{
AppendItem(formField, paragraphItems);
}
}
}

if (reader.NodeType == XmlNodeType.Whitespace)
{
hfy(reader);
}
}
}


private void ReadFormField(XmlReader reader, FormField formField)
{

if (reader.IsEmptyElement)
{
return;
}
reader.MoveToContent();

string elementName = reader.LocalName;

reader.Read();

hfy(reader);

// The loop stops at the first end element or at a node named like the opening element, whichever
// comes first.
while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
{

if (reader.NodeType == XmlNodeType.Element)
{

string childName = reader.LocalName;

if (childName != null)
{

// The table is built on the first call and kept in LookupTables, so later calls reuse it; the
// capacity of 10 matches the ten entries added.
if (LookupTables.KeyIndexes == null)
{

Dictionary<string, int> keyIndexes = new Dictionary<string, int>(10);

keyIndexes.Add(ClipboardData.b("\u00cb\u00a5\u00c1\u00c0\u00b5\u00bb\u00aaؚښ؜؞نبۻ۹", 9), 0);

keyIndexes.Add(ClipboardData.b("\u00c1\u00b4\u00bbۣۧۡ۩واًٍُ", 9), 1);

keyIndexes.Add(ClipboardData.b("\u00c1\u00a5\u00c1\u00b5\u00bb\u00aaؚښ؜؞آؠ؜ئ", 9), 2);

keyIndexes.Add(ClipboardData.b("\u00ca\u00ad\u00c0\u00bc\u00b4\u00b6\u00c1\u00b5\u00bb\u00aa؜ؚجؤؘ؞ؠ", 9), 3);

keyIndexes.Add(ClipboardData.b("\u00aa\u00bb\u00c0\u00bd\u00bd\u00c3مزؠٳع؂ؤً", 9), 4);

keyIndexes.Add(ClipboardData.b("\u00c0\u00b6\u00c8\u00bd\u00b5\u00ba\u00b8\u00c8\u00bd\u00b5\u00bb\u00aa", 9), 5);

keyIndexes.Add(ClipboardData.b("\u00c2\u00b7\u00c1\u00b8\u00ba\u00c2", 9), 6);

keyIndexes.Add(ClipboardData.b("\u00c8\u00bd\u00b5\u00ba\u00b8\u00c8\u00bd\u00b5\u00bb\u00aa", 9), 7);

keyIndexes.Add(ClipboardData.b("\u00c3\u00b8\u00bd\u00ba\u00bb\u00ac", 9), 8);

keyIndexes.Add(ClipboardData.b("\u00c1\u00b4\u00bbޓސٯڋ؞ؚ؎؜ؚؖ\u0633", 9), 9);

LookupTables.KeyIndexes = keyIndexes;
}

int keyIndex;

// Child names not in the table are skipped silently.
if (LookupTables.KeyIndexes.TryGetValue(childName, out keyIndex))
{

switch (keyIndex)
{

case 0:
// The "as" casts give null when the field is a different subtype, so the specific reader then
// receives null.
ReadCheckBoxField(reader, formField as CheckBoxFormField);
break;

case 1:
ReadTextField(reader, formField as TextFormField);
break;

case 2:
ReadDropDownField(reader, formField as DropDownFormField);
break;

case 3:
formField.Name = reader.GetAttribute(ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9), ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9));
break;

case 4:
// Enabled and CalculateOnExit hold whatever HasChildAttributes returns for the current element.
formField.Enabled = HasChildAttributes(reader);
break;

case 5:
formField.CalculateOnExit = HasChildAttributes(reader);
break;

case 6:
{
string help = reader.GetAttribute(ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9), ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9));
// Help and StatusBarHelp keep their previous value when the attribute is absent, whereas Name and
// both macros are assigned even when GetAttribute returns null.
if (help != null)
{
formField.Help = help;
}
break;
}

case 7:
{
string statusBarHelp = reader.GetAttribute(ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9), ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9));
if (statusBarHelp != null)
{
formField.StatusBarHelp = statusBarHelp;
}
break;
}

case 8:
formField.MacroOnStart = reader.GetAttribute(ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9), ClipboardData.b("\u00c8\u00b7\u00b6\u00ad\u00c7\u00c1\u00b7\u00b4\u00b1\u00b9\u00b7\u00bd؏ܑܑܥשٵٹן", 9));
break;

case 9:
formField.MacroOnEnd = reader.GetAttribute(ClipboardData.b("\u00ca\u00ad\u00bd\u00bf\u00b3\u00b8\u00b6\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9), ClipboardData.b("\u00c8\u00b7\u00b6\u00ad\u00c7\u00bb\u00bd\u00b5\u00bd\u00bd\u00b1\u00b9\u00b7\u00bd\u00ad܏ܑܑܥשٵٹן", 9));
break;
}
}
}
}
reader.Read();

hfy(reader);
}
}


private void ReadDropDownField(XmlReader reader, DropDownFormField dropDownField)
{

if (reader.IsEmptyElement)
{
return;
}
reader.MoveToContent();

string elementName = reader.LocalName;

reader.Read();

hfy(reader);

while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
{

if (reader.NodeType == XmlNodeType.Element)
{

string childName = reader.LocalName;

if (childName == ClipboardData.b("\u00cc\u00b5\u00b0\u00c1\u00b5\u00b0\u00ba\u00ae\u00be\u00bc\u00b0\u00b1\u00b9\u00b7\u00bd\u00ad\u089e\u0820ۦ࡙์قƧژ\u061dԦσᱶڻཋռԽہScŌ˶ٻή\u0953ۡƏࣃ৭ȿʞМђࡊFࢱ۷ࢠ࡝şԪ࢞ͳ͜Ӻ\u0d3fȏ˧Ӊ֛f߮\u0b51୦נ㸀ᇗ܀\uf11e೻ึဃ੩٤붆ޠૹ\u0ad7ઇێඨठԦٺԢཨḆ\u0f4cفѕТזߔ\u05cd٧ڋವ๸d༡\u0b5dࣛૣ೤෺ୢ༾Γգɪγ\u07bf˯ە˃۲ۣȡ", 16))
{

string item = reader.GetAttribute(ClipboardData.b("\u00c3\u00b8\u00ba\u00bf\u00e2\u00b3\u00c1\u00b1\u00ab\u00b7\u00bc\u00b7\u00c3", 16), ClipboardData.b("\u00c3\u00b8\u00ba\u00bf\u00e2\u00b3\u00c1\u00b1\u00ab\u00b7\u00bc\u00b7\u00c3", 16));

// Each matching element appends one entry in document order, and duplicates are kept.
dropDownField.DropDownItems.Add(item);
}
else if (childName == ClipboardData.b("\u00c1\u00b4\u00b0\u00c9\u00b3\u00b8\u00bf\u00b4\u00c3\u00b7\u00bd\u00e2\u00b9\u00ac\u00bf\u00c3\u00c5\u00b8\u00bb\u00c0", 16))
{

// int.Parse throws ArgumentNullException if the attribute is missing and FormatException if it is
// not an integer.
dropDownField.DropDownSelectedIndex = int.Parse(reader.GetAttribute(ClipboardData.b("\u00c1\u00b4\u00b0\u00c9\u00b3\u00b8\u00bf\u00b4\u00c3\u00b7\u00bd\u00cf\u00bc\u00b0\u00b7\u00bb\u00aa\u00c5\u00b8\u00bb\u00c0", 16), ClipboardData.b("\u00c1\u00b4\u00b0\u00c9\u00b3\u00b8\u00bf\u00b4\u00c3\u00b7\u00bd\u00cf\u00bc\u00b0\u00b7\u00bb\u00aa\u00c5\u00b8\u00bb\u00c0", 16)));
}
else if (childName == ClipboardData.b("\u00c8\u00b7\u00b6\u00ad\u00c4\u00bd\u00bf\u00c3\u00ba\u00ad\u00bd\u00c2\u00e2\u00b3\u00c1\u00b1\u00ab\u00b7\u00bc\u00b7\u00c3", 16))
{

dropDownField.DefaultDropDownValue = int.Parse(reader.GetAttribute(ClipboardData.b("\u00c3\u00b8\u00ba\u00bf\u00e2\u00b3\u00c1\u00b1\u00ab\u00b7\u00bc\u00b7\u00c3", 16), ClipboardData.b("\u00c3\u00b8\u00ba\u00bf\u00e2\u00b3\u00c1\u00b1\u00ab\u00b7\u00bc\u00b7\u00c3", 16)));
}
}
reader.Read();

hfy(reader);
}
}


private void ReadTextField(XmlReader reader, TextFormField textField)
{

if (reader.IsEmptyElement)
{
return;
}
reader.MoveToContent();

string elementName = reader.LocalName;

reader.Read();

hfy(reader);

while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
{

if (reader.NodeType == XmlNodeType.Element)
{

string childName = reader.LocalName;

if (childName == "type")
{

// The val attribute goes through ParseTextFieldType, so a missing or unknown value becomes
// RegularText.
textField.TextFieldType = ParseTextFieldType(reader.GetAttribute("val", ClipboardData.b("", 12)));
}
else if (childName == "default")
{

textField.DefaultText = reader.GetAttribute("val", ClipboardData.b("", 12));
}
else if (childName == "result")
{

// The val of the "result" element is stored as MaximumLength, and int.Parse fails on missing or
// non-numeric text.
textField.MaximumLength = int.Parse(reader.GetAttribute("val", ClipboardData.b("", 12)));
}
else if (childName == "format")
{

string format = reader.GetAttribute("val", ClipboardData.b("", 12));

// The branch depends on the TextFieldType already set, so a "type" element must come before
// "format". For example, with NUMBER then "0.00", StringFormat becomes "0.00"; with a regular
// type, "Uppercase" becomes TextFormat.Uppercase.
if (textField.TextFieldType == WelriTec.TextFormFieldType.RegularText)
{
textField.TextFormat = ParseTextFormat(format);
}
else
{
textField.StringFormat = format;
}
}
}
reader.Read();

hfy(reader);
}
}


/// <summary>
/// Matching is exact and case-sensitive, so "uppercase" or null returns None; "FirstCap" maps to
/// FirstCapital.
/// </summary>
private WelriTec.Documents.TextFormat ParseTextFormat(string value)
{

if (value == null)
{
return WelriTec.Documents.TextFormat.None;
}

if (value == "Uppercase")
{
return WelriTec.Documents.TextFormat.Uppercase;
}

if (value == "Lowercase")
{
return WelriTec.Documents.TextFormat.Lowercase;
}

if (value == "FirstCap")
{
return WelriTec.Documents.TextFormat.FirstCapital;
}

if (value == "Titlecase")
{
return WelriTec.Documents.TextFormat.Titlecase;
}
return WelriTec.Documents.TextFormat.None;
}


/// <summary>
/// Null, unknown values and any different casing all give RegularText; for example "number" is not
/// NumberText.
/// </summary>
private WelriTec.TextFormFieldType ParseTextFieldType(string value)
{

if (value == null)
{
return WelriTec.TextFormFieldType.RegularText;
}

if (value == "NUMBER")
{
return WelriTec.TextFormFieldType.NumberText;
}

// Three date and time keywords all collapse to DateText, so the specific keyword is not kept here.
if (value == "DATE" || value == "CURRENTDATE" || value == "CURRENTTIME")
{
return WelriTec.TextFormFieldType.DateText;
}
return WelriTec.TextFormFieldType.RegularText;
}
}
