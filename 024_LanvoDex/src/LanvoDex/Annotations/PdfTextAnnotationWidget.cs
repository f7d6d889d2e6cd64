/*
 * Exposes a text (note) annotation's dictionary entries as properties, with most of them internal.
 * The constructor rejects null text and then assigns Text after the base class has taken the
 * dictionary. Author, State and StateModel remember the last string they read in private fields.
 * Subject, Opacity, IconNmae and Open read the dictionary afresh each time and fall back to fixed
 * defaults.
 */
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
public class PdfTextAnnotationWidget : PdfStyledAnnotationWidget
{
private PdfCrossTable crossTable;
/// <summary>
/// These caches start empty. After a successful read, they keep returning that value even if the
/// entry is later removed or replaced by a non-string.
/// </summary>
private string author = string.Empty;
private string state = string.Empty;
private string statemodel = string.Empty;

internal PdfTextAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, RectangleF bounds, string text)
: base(dictionary, crossTable)
{
// Null text is refused after the base constructor has run but before Text is set.
if (text == null)
{
throw new ArgumentNullException("text");
}
Dictionary = dictionary;
this.crossTable = crossTable;
Text = text;
}
internal DateTime CreationDate
{
get
{
PdfString sm;
if (Dictionary.ContainsKey("CreationDate"))
{
sm = Dictionary["CreationDate"] as PdfString;
if (sm != null)
{
return Dictionary.DateTimeDictionaryStrToDt(sm);
}
}
return DateTime.MinValue;
}
set
{
Dictionary.SetDateTime("CreationDate", value);
}
}
internal string State
{
get
{
PdfString pdfString;
if (Dictionary.ContainsKey("State"))
{
pdfString = Dictionary["State"] as PdfString;
if (pdfString != null)
{
state = pdfString.Value;
}
}
return state;
}
}
internal string StateModel
{
get
{
PdfString pdfString;
if (Dictionary.ContainsKey("StateModel"))
{
pdfString = Dictionary["StateModel"] as PdfString;
if (pdfString != null)
{
statemodel = pdfString.Value;
}
}
return statemodel;
}
}
public string Author
{
get
{
PdfString pdfString;
if (Dictionary.ContainsKey("T"))
{
pdfString = Dictionary["T"] as PdfString;
if (pdfString != null)
{
author = pdfString.Value;
}
}
return author;
}
set
{
// The next Author read picks up this value and overwrites the cached author.
Dictionary.SetProperty("T", new PdfString(value));
}
}
internal string Subject
{
get
{
PdfString pdfString = null;
if (Dictionary.ContainsKey("Subj"))
{
pdfString = Dictionary["Subj"] as PdfString;
if (pdfString != null)
{
return pdfString.Value;
}
}
// Unlike Author, Subject is not cached, so a missing entry always yields an empty string.
return string.Empty;
}
set
{
Dictionary.SetProperty("Subj", new PdfString(value));
}
}
internal float Opacity
{
get
{
NumericPrimitive pdfNumber;
if (Dictionary.ContainsKey("CA"))
{
pdfNumber = Dictionary["CA"] as NumericPrimitive;
if (pdfNumber != null)
{
return pdfNumber.Priority();
}
}
// A missing or non-numeric CA entry means full opacity.
return 1;
}
}
internal PdfTextAnnotationIcon IconNmae
{
get
{
PdfName iconName;
string name;
if (Dictionary.ContainsKey("Name"))
{
iconName = Dictionary["Name"] as PdfName;
name = iconName.Value;
if (name != null)
{
switch (name)
{
case "Comment":
return PdfTextAnnotationIcon.Comment;
case "Key":
return PdfTextAnnotationIcon.Key;
case "Note":
return PdfTextAnnotationIcon.Note;
case "Help":
return PdfTextAnnotationIcon.Help;
case "NewParagraph":
return PdfTextAnnotationIcon.NewParagraph;
case "Paragraph":
return PdfTextAnnotationIcon.Paragraph;
case "Insert":
return PdfTextAnnotationIcon.Insert;
}
}
// Unrecognized names fall back to Comment, as does a missing Name entry.
return PdfTextAnnotationIcon.Comment;
}
return PdfTextAnnotationIcon.Comment;
}
}
internal bool Open
{
get
{
// Open defaults to false when the entry is absent.
bool result = false;
if (Dictionary.ContainsKey("Open"))
{
var pdfBoolean = Dictionary["Open"] as PdfBoolean;
result = pdfBoolean.Value;
}
return result;
}
}
}
}
