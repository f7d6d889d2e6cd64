/*
 * Writes character and document language settings as XML elements through the shared xmlWriter,
 * turning each numeric locale ID into text with GetLocaleName. WriteToggleProperty writes a
 * flag-style element in one of two forms, or skips it.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal partial class sprọ : IDisposable
{
private void WriteCharacterLanguage(CharacterFormat A_0)
{
xmlWriter.WriteStartElement(BookmarkStart.b("",10), BookmarkStart.b("",10));
// Each attribute is written only when the format holds a value for that key, so the element can
// end up with no attributes.
if (A_0.HasValue(73))
{
string asciiLanguage = GetLocaleName((int)A_0.LocaleIdASCII);
xmlWriter.WriteAttributeString(BookmarkStart.b("",10), BookmarkStart.b("",10), BookmarkStart.b("",10), asciiLanguage);
}
if (A_0.HasValue(74))
{
string farEastLanguage = GetLocaleName((int)A_0.LocaleIdFarEast);
xmlWriter.WriteAttributeString(BookmarkStart.b("",10), BookmarkStart.b("",10), BookmarkStart.b("",10), farEastLanguage);
}
if (A_0.HasValue(78))
{
string biLanguage = GetLocaleName((int)A_0.LocaleIdBi);
xmlWriter.WriteAttributeString(BookmarkStart.b("",10), BookmarkStart.b("",10), BookmarkStart.b("",10), biLanguage);
}
xmlWriter.WriteEndElement();
}
private void WriteLanguageSettings(LanguageSettings A_0)
{
xmlWriter.WriteStartElement(BookmarkStart.b("",3), BookmarkStart.b("",3));
// Unlike WriteCharacterLanguage, all three attributes are written unconditionally.
string first = GetLocaleName((int)A_0.ᜂ());
xmlWriter.WriteAttributeString(BookmarkStart.b("",3), BookmarkStart.b("",3), BookmarkStart.b("",3), first);
string second = GetLocaleName((int)A_0.ᜀ());
xmlWriter.WriteAttributeString(BookmarkStart.b("",3), BookmarkStart.b("",3), BookmarkStart.b("",3), second);
string third = GetLocaleName((int)A_0.ᜁ());
xmlWriter.WriteAttributeString(BookmarkStart.b("",3), BookmarkStart.b("",3), BookmarkStart.b("",3), third);
xmlWriter.WriteEndElement();
}
private string GetLocaleName(int A_0)
{
// ID 1034 returns a fixed string instead of the enum name.
if (A_0 == 1034)
{
return BookmarkStart.b("",19);
}
// A member named like "x_y" becomes "x-y"; an ID with no LocaleIDs member gives its digits as
// text.
return ((LocaleIDs)A_0).ToString().Replace('_', '-');
}
private void WriteToggleProperty(short A_0, string A_1, CharacterFormat A_2)
{
// When ᜂ is true the bare element is written. Otherwise, if ᜆ is true, the element gets one extra
// attribute. If neither holds, nothing is written.
bool isOn = A_2.ᜂ(A_0);
if (isOn)
{
xmlWriter.WriteStartElement(A_1, BookmarkStart.b("",3));
xmlWriter.WriteEndElement();
return;
}
if (A_2.ᜆ(A_0))
{
xmlWriter.WriteStartElement(A_1, BookmarkStart.b("",3));
xmlWriter.WriteAttributeString(BookmarkStart.b("",3), BookmarkStart.b("",3), BookmarkStart.b("",3));
xmlWriter.WriteEndElement();
}
}
}
