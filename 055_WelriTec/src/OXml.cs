/*
 * Writes fields, nested field content and footnote or endnote references as runs through the
 * shared xmlWriter. WriteField runs only for hyperlink fields that pass HasFollowingHyperlink; it
 * either opens a run whose attributes come from WriteFieldValue and then writes the following
 * siblings, or writes the field code as run text. WriteFieldValue files each cleaned field value
 * under a tag from NextRevisionTag in a dictionary chosen by where the field lives, then writes
 * that tag or the value as an attribute. WriteFootnote adds the note to a footnote or endnote map
 * under noteCounter and writes a reference carrying that same number.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class OXml : IDisposable
{
    /// <summary>
    /// Write nested field XML.
    /// </summary>
    /// <param name="field"></param>
    private void WriteField(Field field)
    {
        if (!HasFollowingHyperlink(field))
            return;

        // Attributes must be written before any child content of the run, so WriteFieldValue and
        // the begin attribute come before WriteParagraphContent adds child elements.
        if (field.Code == field.NestedFieldCode)
        {
            xmlWriter.WriteStartElement("r", "");
            WriteFieldValue(field);
            xmlWriter.WriteAttributeString("fldCharType", "", "begin");

            // Content after the field is written by walking its siblings; a null sibling writes
            // nothing.
            var nextPara = field.NextSibling as ParagraphBase;
            WriteParagraphContent(nextPara);

            xmlWriter.WriteEndElement();
            return;
        }

        // For any other field code, the code itself is written as text inside a run with the
        // field's character format.
        WriteEmptyField();
        xmlWriter.WriteStartElement("r", "");

        WriteRunProperties(field.CharacterFormat);

        if (field.CharacterFormat.IsDeleteRevision)
            xmlWriter.WriteStartElement("", "");
        else
            xmlWriter.WriteStartElement("", "");

        // Preserving space keeps leading and trailing blanks of the field code, which would
        // otherwise be dropped when the XML is read.
        xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
        xmlWriter.WriteString(StripControlChars(field.Code));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteParagraphContent(ParagraphBase paragraphBase)
    {
        int fieldCount = 0;

        if (paragraphBase == null)
            return;

        // Fields, field marks and text ranges are written; any other sibling type is skipped but
        // the walk still continues past it.
        if (paragraphBase is Field)
        {
            fieldCount++;
            WriteFieldElement(paragraphBase as Field);
        }
        else if (paragraphBase is FieldMark)
        {
            WriteFieldMark(paragraphBase as FieldMark);
            if ((paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd && fieldCount == 0)
                return;
        }
        else if (paragraphBase is TextRange)
        {
            TextRange textRange = paragraphBase as TextRange;

            // Write text
            xmlWriter.WriteStartElement("", "t", "");
            WriteRunProperties(textRange.CharacterFormat);
            WriteFormattedText(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
            xmlWriter.WriteEndElement();
        }

        // Recurses to the next sibling, so the walk stops at the end of the sibling chain or at
        // the early return for a field end mark.
        WriteParagraphContent(paragraphBase.NextSibling as ParagraphBase);
    }

    /// <summary>
    /// Write field XML.
    /// </summary>
    /// <param name="field">The field.</param>
    private void WriteFieldValue(Field field)
    {
        string tag = NextRevisionTag();
        // The quote character is removed before any test, so the checks below see the unquoted
        // value.
        string value = field.Value.Replace(Quote, string.Empty);
        DocumentObject owner = field.OwnerParagraph.OwnerTextBody.Owner;
        value = value.Replace("", "");
        bool isQuoted = value.StartsWith("");

        // The value is edited only when none of these five substrings occurs in it.
        if (value.IndexOf("") == -1 && value.IndexOf("") == -1 && value.IndexOf("") == -1
            && value.IndexOf("") == -1 && value.IndexOf("") == -1)
        {
            value = value.Replace(Separator + Separator, "");
            // The length check keeps Substring(0, 3) in range; a value of two characters or fewer
            // goes to the else branch.
            if (value.Length > 2 && value.Substring(0, 3) == "")
            {
                value = value.Remove(0, 3);
            }
            else if (field.IsLocal || field.FormattingString.IndexOf(Separator + Separator + "") != -1)
            {
                value = value.Insert(0, "");
            }
        }

        // Fields in a header or footer, or written while inHeaderFooter is set, are stored per
        // header/footer id rather than in the body, note or comment dictionaries.
        if (GetContainingSection(field.OwnerParagraph) is HeaderFooter || inHeaderFooter)
        {
            string id = string.Empty;
            Dictionary<string, HeaderFooter> typedHeaderFooters;
            foreach (HeaderFooterType headerType in headerFooters.Keys)
            {
                typedHeaderFooters = headerFooters[headerType];
                foreach (string key in typedHeaderFooters.Keys)
                {
                    // The loop does not stop at a match, so when several entries match, the key
                    // found last is used.
                    if (typedHeaderFooters[key] == GetContainingSection(field) as HeaderFooter
                        || (typedHeaderFooters[key].Type == headerFooterType && inHeaderFooter))
                    {
                        id = key;
                    }
                }
            }

            Dictionary<string, string> properties;
            // The inner dictionary for an id is created on its first field; Dictionary.Add throws
            // if the same tag is added twice for one id.
            if (!GetFieldProperties().ContainsKey(id))
            {
                properties = new Dictionary<string, string>();
                properties.Add(tag, value);
                GetFieldProperties().Add(id, properties);
            }
            else
            {
                properties = fieldProperties[id];
                properties.Add(tag, value);
            }
        }
        else if (!isQuoted)
        {
            // Outside headers and footers, only unquoted values are stored, and the owner of the
            // text body picks the dictionary; other owners store nothing.
            if (owner is Section || owner is TextBox || owner is TableRow)
            {
                GetBodyFields().Add(tag, value);
            }
            else if (owner is Footnote)
            {
                if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
                    GetFootnoteFields().Add(tag, value);
                else
                    GetEndnoteFields().Add(tag, value);
            }
            else if (owner is Comment)
            {
                GetCommentFields().Add(tag, value);
            }
        }

        // A quoted value is written straight from field.Value with quotes removed, not from the
        // edited value.
        if (isQuoted)
        {
            xmlWriter.WriteAttributeString("", "", field.Value.Replace(Quote, string.Empty));
            return;
        }
        xmlWriter.WriteAttributeString("", "", "", tag);
    }

    private bool HasFollowingHyperlink(Field field)
    {
        if (field.Type != FieldType.FieldHyperlink)
        {
            return false;
        }

        IDocumentObject sibling = field;
        int i = 0;
        // Steps up to two siblings ahead; for field, text, picture the loop lands on the picture
        // and the result is false, while reaching the end first leaves null, giving true.
        while (i < 2)
        {
            sibling = sibling.NextSibling;
            if (sibling == null)
            {
                break;
            }
            i++;
        }
        return !(sibling is DocPicture);
    }

    private bool IsWritableFieldType(FieldType fieldType)
    {
        // Database, skip-if and shape fields give false; every other type gives true.
        if (fieldType == FieldType.FieldDatabase || fieldType == FieldType.FieldSkipIf || fieldType == FieldType.FieldShape)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Convert footnote to word file xml content inside.
    /// </summary>
    /// <param name="footnote"></param>
    private void WriteFootnote(Footnote footnote)
    {
        footnote.ResetSpId();

        bool isEndnote = footnote.FootnoteType == FootnoteType.Endnote;
        if (isEndnote)
        {
            WriteEndnoteProtectionXml(true);
            footnoteOptionsWritten = true;
            // The map key is noteCounter before the increment below, so the id written into the
            // reference matches the map entry.
            GetEndnoteMap().Add(noteCounter, footnote);
        }
        else
        {
            WriteFootnoteProtectionXml(true);
            endnoteOptionsWritten = true;
            GetFootnoteMap().Add(noteCounter, footnote);
        }

        xmlWriter.WriteStartElement("tab", "");

        //marker character format
        WriteRunProperties(footnote.MarkerCharacterFormat);

        string elementName = isEndnote ? "" : "";
        xmlWriter.WriteStartElement(elementName, "");
        string noteType = footnote.IsAutoNumbered ? "" : "";
        xmlWriter.WriteAttributeString("type", "", noteType);
        xmlWriter.WriteAttributeString("id", "", noteCounter.ToString());
        xmlWriter.WriteEndElement();
        // One counter serves footnotes and endnotes alike, so each note gets the next number
        // whatever its type.
        noteCounter++;

        if (!footnote.IsAutoNumbered)
        {
            if (footnote.SymbolCode != 0)
            {
                xmlWriter.WriteStartElement("", "");
                // The symbol code is written in upper-case hexadecimal after the literal prefix;
                // for example 42 becomes "2A".
                xmlWriter.WriteAttributeString("", "", "" + Convert.ToString(footnote.SymbolCode, 16).ToUpper());
                xmlWriter.WriteAttributeString("", "", footnote.SymbolFontName);
                xmlWriter.WriteEndElement();
            }
            else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != "")
            {
                xmlWriter.WriteElementString("footnoteRef", "", footnote.CustomMarker);
            }
        }

        xmlWriter.WriteEndElement();
    }
}
