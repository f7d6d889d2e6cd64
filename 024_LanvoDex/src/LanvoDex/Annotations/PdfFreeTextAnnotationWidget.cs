/*
 * Reads and writes a free-text annotation's entries straight from its PDF dictionary, which the
 * constructor hands to both the base class and Dictionary. Each getter looks up one key, checks
 * the object's type and otherwise returns a fixed default: DateTime.MinValue, an empty string, 1,
 * Solid or an empty color. Setters write back through SetDateTime or SetProperty. Intent is the
 * exception: it throws instead of defaulting.
 */
using System;
using LanvoDex.Fields;
using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
public class PdfFreeTextAnnotationWidget : PdfStyledAnnotationWidget
{
internal PdfFreeTextAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
: base(dictionary, crossTable)
{
Dictionary = dictionary;
CrossTable = crossTable;
}
public DateTime CreationDate
{
get
{
PdfString pdfString;
if (Dictionary.ContainsKey("CreationDate"))
{
pdfString = Dictionary["CreationDate"] as PdfString;
if (pdfString != null)
{
return Dictionary.DateTimeDictionaryStrToDt(pdfString);
}
}
// MinValue stands for both a missing entry and one that is not a PdfString.
return DateTime.MinValue;
}
set
{
Dictionary.SetDateTime("CreationDate", value);
}
}
public DateTime ModifiedDate
{
get
{
PdfString pdfString;
if (Dictionary.ContainsKey("ModDate"))
{
pdfString = Dictionary["ModDate"] as PdfString;
if (pdfString != null)
{
return Dictionary.DateTimeDictionaryStrToDt(pdfString);
}
}
return DateTime.MinValue;
}
set
{
Dictionary.SetDateTime("ModDate", value);
}
}
public PdfAnnotationIntent Intent
{
get
{
// Intent has no fallback: a missing IT entry, or any name besides the two below, reaches the
// throw.
PdfName item = Dictionary["IT"] as PdfName;
if (item != null)
{
if (item.Value == "FreeTextCallout")
{
return PdfAnnotationIntent.FreeTextCallout;
}
if (item.Value == "FreeTextTypeWriter")
{
return PdfAnnotationIntent.FreeTextTypeWriter;
}
}
throw new ArgumentException("intent");
}
}
public string Author
{
get
{
if (Dictionary.ContainsKey("T"))
{
var pdfString = Dictionary["T"] as PdfString;
if (pdfString != null)
{
return pdfString.Value;
}
}
return string.Empty;
}
set
{
Dictionary.SetProperty("T", new PdfString(value));
}
}
public string Subject
{
get
{
if (Dictionary.ContainsKey("Subj"))
{
var pdfString = Dictionary["Subj"] as PdfString;
if (pdfString != null)
{
return pdfString.Value;
}
}
return string.Empty;
}
set
{
Dictionary.SetProperty("Subj", new PdfString(value));
}
}
public float Opacity
{
get
{
if (Dictionary.ContainsKey("CA"))
{
var pdfNumber = Dictionary["CA"] as NumericPrimitive;
if (pdfNumber != null)
{
return pdfNumber.Priority();
}
}
// Without a numeric CA entry the annotation counts as fully opaque.
return 1;
}
}
public float BorderWidth
{
get
{
if (Border != null)
{
return (float)Border.Width;
}
// Border comes from the base class; with none, the width defaults to 1.
return 1;
}
}
public PdfRGBColor BorderColor
{
get
{
string[] array = null;
PdfString pdfString = Dictionary["RC"] as PdfString;
string s = pdfString.Value;
// The color is the text before the first "<", minus the character just before it, split on spaces.
// For "0 0 1 <p>", the "<" is at 6, so Substring(0, 5) gives "0 0 1", and the result is (0, 0, 1).
// A "<" at index 0 or no "<" at all gives Empty.
int num = s.IndexOf("<");
if (num < 1)
{
return PdfRGBColor.Empty;
}
array = s.Substring(0, num - 1).Split(' ');
// Anything other than exactly three space-separated parts, including doubled spaces, gives Empty
// rather than a partial color.
if (array.Length != 3)
{
return PdfRGBColor.Empty;
}
return new PdfRGBColor(float.Parse(array[0]), float.Parse(array[1]), float.Parse(array[2]));
}
}
public PdfBorderStyle BorderStyle
{
get
{
PdfDictionary borderDictionary = Dictionary["BS"] as PdfDictionary;
if (borderDictionary != null)
{
PdfName pdfName = borderDictionary["S"] as PdfName;
if (pdfName != null)
{
string value = pdfName.Value;
if (value == "S")
{
return PdfBorderStyle.Solid;
}
if (value == "D")
{
return PdfBorderStyle.Dashed;
}
if (value == "B")
{
return PdfBorderStyle.Beveled;
}
if (value == "I")
{
return PdfBorderStyle.Inset;
}
if (value == "U")
{
return PdfBorderStyle.Underline;
}
}
}
// A missing BS dictionary, a missing S name or an unlisted style name all fall back to Solid.
return PdfBorderStyle.Solid;
}
}
}
}
