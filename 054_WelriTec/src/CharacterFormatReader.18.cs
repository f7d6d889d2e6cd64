/*
 * Reads form-field settings from XML into a WelriTec form field object. ReadFormField walks the
 * child elements of a field element and sets the common properties itself. It hands type-specific
 * children to ReadCheckBoxField, ReadTextField or ReadDropDownField, each of which walks its own
 * element the same way. Values come from one attribute looked up through the namespaceUris table,
 * and text values for format and kind are mapped by ParseTextFormat and ParseTextFieldType.
 * ParseFormField rewinds a stream to choose which field subclass to create, and IsFormField tells
 * whether the current field is one of the three form kinds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
internal partial class CharacterFormatReader : IDisposable
{
/// <summary>
/// Returns at once for an empty element, leaving the field untouched. Otherwise it records the
/// element's local name and reads nodes until a node with that same name (its end tag) or the end
/// of input is reached, so the reader stops on the closing node.
/// </summary>
private void ReadFormField(XmlReader reader, WelriTec.Fields.FormField field)
{
string elementName = null, help = null, statusBarHelp = null, childName = null;
int index = default;
if (reader.IsEmptyElement)
return;
reader.MoveToContent();
elementName = reader.LocalName;
reader.Read();
SkipWhitespace(reader);
while (reader.LocalName != elementName && !reader.EOF)
{
if (reader.NodeType == XmlNodeType.Element)
{
childName = reader.LocalName;
if (childName != null)
{
// The table from child name to case number is built on first use and kept in LookupTables.ahsv, so
// later calls reuse it; child names not in it fall through and are skipped.
if (LookupTables.ahsv == null)
{
Dictionary<string, int> indexes = new Dictionary<string, int>(10);
indexes.Add((1353019 - 1353010).ToString(), 0);
indexes.Add((1353020 - 1353010).ToString(), 1);
indexes.Add((1357114 - 1353010).ToString(), 2);
indexes.Add((1353021 - 1353010).ToString(), 3);
indexes.Add((1357118 - 1353010).ToString(), 4);
indexes.Add((1353022 - 1353010).ToString(), 5);
indexes.Add((1357112 - 1353010).ToString(), 6);
indexes.Add((1353023 - 1353010).ToString(), 7);
indexes.Add((1357116 - 1353010).ToString(), 8);
indexes.Add((1353024 - 1353010).ToString(), 9);
LookupTables.ahsv = indexes;
}
if (LookupTables.ahsv.TryGetValue(childName, out index))
{
switch (index)
{
// The field is cast with as to the subclass that each type-specific reader expects.
case 0:
ReadCheckBoxField(reader, field as WelriTec.Fields.CheckBoxFormField);
break;
case 1:
ReadTextField(reader, field as WelriTec.Fields.TextFormField);
break;
case 2:
ReadDropDownField(reader, field as WelriTec.Fields.DropDownFormField);
break;
case 3:
// Name, MacroOnStart and MacroOnEnd are assigned even when the attribute is absent, in which case
// GetAttribute gives null and that null is stored.
field.Name = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
break;
case 4:
// Enabled and CalculateOnExit take the boolean that ShouldSkipElement returns for this child.
field.Enabled = ShouldSkipElement(reader);
break;
case 5:
field.CalculateOnExit = ShouldSkipElement(reader);
break;
case 6:
// Help and StatusBarHelp are overwritten only when the attribute is present, so an earlier value
// survives a child that lacks it.
help = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
if (help != null)
field.Help = help;
break;
case 7:
statusBarHelp = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
if (statusBarHelp != null)
field.StatusBarHelp = statusBarHelp;
break;
case 8:
field.MacroOnStart = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
break;
case 9:
field.MacroOnEnd = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
break;
}
}
}
}
// The reader advances after every node, handled or not, so the loop always moves forward;
// whitespace is skipped before the end-name check runs again.
reader.Read();
SkipWhitespace(reader);
}
}
private void ReadDropDownField(XmlReader reader, WelriTec.Fields.DropDownFormField field)
{
string elementName = null, childName = null;
string item;
int selectedIndex;
int defaultValue;
if (reader.IsEmptyElement)
return;
reader.MoveToContent();
elementName = reader.LocalName;
reader.Read();
SkipWhitespace(reader);
while (reader.LocalName != elementName && !reader.EOF)
{
if (reader.NodeType == XmlNodeType.Element)
{
childName = reader.LocalName;
// Each matching child appends its attribute value to DropDownItems in document order, so repeated
// children build up the item list.
if (childName == (2313030 - 2313021).ToString())
{
item = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
field.DropDownItems.Add(item);
}
else if (childName == (1353029 - 1353021).ToString())
{
// int.Parse throws if the attribute is missing or not an integer, which ends the read with an
// exception.
defaultValue = int.Parse(reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]));
field.DefaultDropDownValue = defaultValue;
}
else if (childName == (1357125 - 1353021).ToString())
{
selectedIndex = int.Parse(reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]));
field.DropDownSelectedIndex = selectedIndex;
}
}
reader.Read();
SkipWhitespace(reader);
}
}
private void ReadTextField(XmlReader reader, WelriTec.Fields.TextFormField field)
{
string elementName = null, format = null, childName = null;
string fieldType;
if (reader.IsEmptyElement)
return;
reader.MoveToContent();
elementName = reader.LocalName;
reader.Read();
SkipWhitespace(reader);
while (reader.LocalName != elementName && !reader.EOF)
{
if (reader.NodeType == XmlNodeType.Element)
{
childName = reader.LocalName;
if (childName == (3363854 - 3363845).ToString())
{
fieldType = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
field.TextFieldType = ParseTextFieldType(fieldType);
}
else if (childName == (3367946 - 3363845).ToString())
field.MaximumLength = int.Parse(reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]));
else if (childName == (3367941 - 3363845).ToString())
field.DefaultText = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
else if (childName == (3363848 - 3363845).ToString())
{
// How the format string is used depends on TextFieldType as already set, so the type child must
// come before the format child. For regular text the string becomes a casing value via
// ParseTextFormat; otherwise it is stored as-is in StringFormat.
format = reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()]);
if (field.TextFieldType != WelriTec.TextFormFieldType.RegularText)
field.StringFormat = format;
else
field.TextFormat = ParseTextFormat(format);
}
}
reader.Read();
SkipWhitespace(reader);
}
}
/// <summary>
/// Null and any unrecognised value map to TextFormat.None.
/// </summary>
private WelriTec.Documents.TextFormat ParseTextFormat(string value)
{
if (value == null)
return WelriTec.Documents.TextFormat.None;
if (value == (3367952 - 3367945).ToString()) return WelriTec.Documents.TextFormat.Lowercase;
if (value == (3367953 - 3367945).ToString()) return WelriTec.Documents.TextFormat.Uppercase;
if (value == (3359764 - 3367945).ToString()) return WelriTec.Documents.TextFormat.FirstCapital;
if (value == (3363858 - 3367945).ToString()) return WelriTec.Documents.TextFormat.Titlecase;
return WelriTec.Documents.TextFormat.None;
}
/// <summary>
/// Null and any unrecognised value fall back to RegularText.
/// </summary>
private WelriTec.TextFormFieldType ParseTextFieldType(string value)
{
if (value == null)
return WelriTec.TextFormFieldType.RegularText;
if (value == (168638 - 168624).ToString()) return WelriTec.TextFormFieldType.CurrentDate;
if (value == (168639 - 168624).ToString()) return WelriTec.TextFormFieldType.CurrentTime;
if (value == (168640 - 168624).ToString()) return WelriTec.TextFormFieldType.DateText;
if (value == (168634 - 168624).ToString()) return WelriTec.TextFormFieldType.Calculation;
if (value == (168641 - 168624).ToString()) return WelriTec.TextFormFieldType.NumberText;
return WelriTec.TextFormFieldType.RegularText;
}
private void ReadCheckBoxField(XmlReader reader, WelriTec.Fields.CheckBoxFormField field)
{
string elementName = null, childName = null;
bool autoSize = default;
if (reader.IsEmptyElement)
return;
reader.MoveToContent();
elementName = reader.LocalName;
reader.Read();
SkipWhitespace(reader);
while (reader.LocalName != elementName && !reader.EOF)
{
if (reader.NodeType == XmlNodeType.Element)
{
childName = reader.LocalName;
if (childName == (3071487 - 3071469).ToString())
{
// The boolean from ShouldSkipElement selects Auto when true and Exactly when false.
autoSize = ShouldSkipElement(reader);
field.SizeType = autoSize ? WelriTec.Documents.CheckBoxSizeType.Auto : WelriTec.Documents.CheckBoxSizeType.Exactly;
}
else if (childName == (3075587 - 3071469).ToString())
{
// The attribute is halved with integer division, so 24 gives 12 and 25 also gives 12. An explicit
// size always forces Exactly, overriding an earlier Auto.
field.CheckBoxSize = int.Parse(reader.GetAttribute((200863 - 200862).ToString(), namespaceUris[(484167 - 484162).ToString()])) / 2;
field.SizeType = WelriTec.Documents.CheckBoxSizeType.Exactly;
}
else if (childName == (3071491 - 3071469).ToString())
field.DefaultCheckBoxValue = ShouldSkipElement(reader);
else if (childName == (3079690 - 3071469).ToString())
field.Checked = ShouldSkipElement(reader);
}
reader.Read();
SkipWhitespace(reader);
}
}
/// <summary>
/// Rewinds the stream to the start, which needs a seekable stream, and scans nodes in document
/// order. The first node whose local name matches one of three names decides the subclass, and a
/// stream with no match yields a TextFormField.
/// </summary>
private WelriTec.Fields.FormField ParseFormField(Stream stream)
{
string name;
XmlReader reader;
stream.Position = 0L;
reader = XmlReaderFactory.cnm(stream);
while (reader.Read())
{
name = reader.LocalName;
if (name == null)
continue;
if (name == (484167 - 484162).ToString())
return new WelriTec.Fields.CheckBoxFormField(document);
if (name == (3059277 - 3059253).ToString())
return new WelriTec.Fields.DropDownFormField(document);
if (name == (1405195 - 1405185).ToString())
return new WelriTec.Fields.TextFormField(document);
}
return new WelriTec.Fields.TextFormField(document);
}
/// <summary>
/// True only when CurrentField's type is the check box, drop-down or text-input form kind; every
/// other field type gives false.
/// </summary>
private bool IsFormField()
{
switch (CurrentField().Type)
{
case WelriTec.FieldType.FieldFormCheckBox: return true;
case WelriTec.FieldType.FieldFormDropDown: return true;
case WelriTec.FieldType.FieldFormTextInput: return true;
default: return false;
}
}
}
