/*
 * Writes document fields, mainly hyperlinks, through the nzz writer, using attribute values looked
 * up in odc. VisitFieldWithCode filters fields with isAddText. It then either writes an inline
 * link and walks the following siblings with VisitParagraphBase, or writes a default field start
 * followed by the field code. VisitInlineField pairs the key returned by ᜆ with a link target. It
 * stores the pair in a dictionary chosen by the field's container: header/footer section,
 * body-like owner, footnote, endnote or comment. VisitParagraphBase keeps a field-end mark in odh
 * between calls so that a later hyperlink field can resume the walk after it.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;

internal partial class sprᬶ : IDisposable
{
    #region Private Methods

    /// <summary>
    /// Writes the start with the field's character format, then Value followed by FormattingString,
    /// then the display Text, and finishes with the EndHyperlink sequence.
    /// </summary>
    private void VisitField(Field field)
    {
        nzz.ᜃ("", odc[""]);
        ᜊ(field.CharacterFormat);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], "");
        // Only locked fields get the extra attribute call inside the start element.
        if (field.IsLocked)
        {
            nzz.ᜀ("", "", odc[""], "");
        }
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜀ("", "", "", "");
        // Value and FormattingString are joined with no separator; a null part adds nothing,
        // because C# concatenation treats null as empty.
        nzz.ᜀ("" + field.Value
            + field.FormattingString);
        nzz.ᜁ();
        nzz.ᜁ();
        WriteCSSAfter();
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", "", "");
        nzz.ᜀ(field.Text);
        nzz.ᜁ();
        nzz.ᜁ();
        EndHyperlink();
    }

    private void WriteCSSAfter()
    {
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], "");
        nzz.ᜁ();
        nzz.ᜁ();
    }

    private void EndHyperlink()
    {
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], "");
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Accepts null, in which case both the character format and the lock attribute are skipped;
    /// WriteDefaultFieldStart relies on this.
    /// </summary>
    private void WriteFieldStart(Field field)
    {
        nzz.ᜃ("", odc[""]);
        if (field != null)
            ᜊ(field.CharacterFormat);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], "");
        if (field != null && field.IsLocked)
            nzz.ᜀ("", "", odc[""], "");
        nzz.ᜁ();
        nzz.ᜁ();
    }

    private void WriteDefaultFieldStart()
    {
        WriteFieldStart(null);
    }

    private void VisitFieldWithCode(Field field)
    {
        // Non-hyperlink fields, and hyperlinks whose second following sibling is a DocPicture,
        // produce no output here.
        if (!isAddText(field))
            return;

        // Inline path: the siblings after the field are written inside the element opened here,
        // and the early return skips the code output below.
        if (field.Code == field.ᜨ() && field.IsInSamePara)
        {
            nzz.ᜃ("", odc[""]);
            VisitInlineField(field);
            nzz.ᜁ("", odc[""], "");
            VisitParagraphBase(field.NextSibling as ParagraphBase);
            nzz.ᜁ();
            return;
        }

        WriteDefaultFieldStart();
        nzz.ᜃ("", odc[""]);
        ᜊ(field.CharacterFormat);
        // A deletion revision selects a different odc entry for the element.
        if (field.CharacterFormat.IsDeleteRevision)
            nzz.ᜃ("", odc[""]);
        else
            nzz.ᜃ("", odc[""]);
        nzz.ᜀ("", "", "", "");
        nzz.ᜀ(ᜌ(field.Code));
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Recurses along NextSibling and stops at null or at a sibling that is not a ParagraphBase, so
    /// a long run means deep recursion.
    /// </summary>
    private void VisitParagraphBase(ParagraphBase paragraphBase)
    {
        if (paragraphBase == null)
            return;

        if (paragraphBase is Field)
        {
            ᜉ(paragraphBase as Field);
            // A later hyperlink resumes from the stored end mark's next sibling; clearing odh
            // makes the mark usable only once.
            if ((paragraphBase as Field).Type == FieldType.FieldHyperlink && odh != null)
            {
                paragraphBase = odh;
                odh = null;
            }
        }
        else if (paragraphBase is FieldMark)
        {
            ᜀ(paragraphBase as FieldMark);
            if ((paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                // The walk stops at a field end and remembers the mark instead of visiting what
                // follows it.
                odh = paragraphBase as FieldMark;
                return;
            }
        }
        else if (paragraphBase is TextRange)
        {
            TextRange text = paragraphBase as TextRange;
            // The result of ᜁ(text) decides whether one extra close call follows the run.
            bool isTextRange = ᜁ(text);
            nzz.ᜂ("", "", odc[""]);
            ᜊ(text.CharacterFormat);
            ᜁ(text.Text, text.CharacterFormat.IsDeleteRevision);
            nzz.ᜁ();
            if (isTextRange)
                nzz.ᜁ();
        }
        VisitParagraphBase(paragraphBase.NextSibling as ParagraphBase);
    }

    /// <summary>
    /// Returns the text between the first and last nzu. Example: with nzu at indexes 5 and 12,
    /// startIndex is 6 and the result is indexes 6 to 11. With a single nzu at 5, endIndex 5 is not
    /// greater than 6, so everything from index 6 is returned. With no nzu, the whole string is
    /// returned with nzt removed and trimmed. Null or empty input returns null.
    /// </summary>
    private string GetHFFileName(string firstFieldValue)
    {
        int startIndex = 0, endIndex = -1;
        string fileName;

        if (string.IsNullOrEmpty(firstFieldValue))
            return null;

        startIndex = firstFieldValue.IndexOf(nzu) + 1;
        endIndex = firstFieldValue.LastIndexOf(nzu);

        if (startIndex == 0 && endIndex == -1)
            fileName = firstFieldValue.Replace(nzt, string.Empty).Trim();
        else if (endIndex > startIndex)
            fileName = firstFieldValue.Substring(startIndex, endIndex - startIndex);
        else
            fileName = firstFieldValue.Substring(startIndex);

        return fileName;
    }

    private void VisitInlineField(Field field)
    {
        string firstFieldValue = ᜆ();
        string lastFieldValue = field.Value.Replace(nzu, string.Empty);
        string fileName = GetHFFileName(field.Code);
        // A file name taken from the field code replaces the value unless that name is empty or
        // already equal to the value.
        lastFieldValue = (string.IsNullOrEmpty(fileName) || lastFieldValue.Equals(fileName)) ? lastFieldValue : fileName;
        DocumentObject document = field.OwnerParagraph.OwnerTextBody.Owner;
        lastFieldValue = lastFieldValue.Replace(nzt, nzt);
        // Values starting with nzt are not stored in the body, footnote or comment dictionaries,
        // and they take the other write call at the end.
        bool isDelete = lastFieldValue.StartsWith(nzt);

        if (lastFieldValue.IndexOf(nzt) == -1
            && lastFieldValue.IndexOf("") == -1
            && lastFieldValue.IndexOf("") == -1
            && lastFieldValue.IndexOf("") == -1
            && lastFieldValue.IndexOf("") == -1)
        {
            lastFieldValue = lastFieldValue.Replace(nzt + nzt, "");
            // The length check keeps Substring(0, 3) in range.
            if (lastFieldValue.Length > 2 && lastFieldValue.Substring(0, 3) == "")
                lastFieldValue = lastFieldValue.Remove(0, 3);
            else if (field.IsLocal || field.FormattingString.IndexOf(nzt + nzt + "") != -1)
                lastFieldValue = lastFieldValue.Insert(0, "");
        }

        if (ᜁ(field.OwnerParagraph) is HeaderFooter || ocx)
        {
            string sectionKey = string.Empty;
            foreach (HeaderFooterType type in obg.Keys)
            {
                Dictionary<string, HeaderFooter> hfForEachSection = obg[type];
                foreach (string key in hfForEachSection.Keys)
                {
                    // The key of the last matching entry across all types wins; sectionKey stays
                    // empty if nothing matches.
                    if (hfForEachSection[key] == (ᜁ((DocumentObject)field) as HeaderFooter) || (hfForEachSection[key].Type == ocw && ocx))
                        sectionKey = key;
                }
            }

            if (!odu().ContainsKey(sectionKey))
            {
                Dictionary<string, string> pictureURIs = new Dictionary<string, string>();
                // Dictionary.Add throws if firstFieldValue is already a key in that section's map.
                pictureURIs.Add(firstFieldValue, lastFieldValue);
                odu().Add(sectionKey, pictureURIs);
            }
            else
            {
                Dictionary<string, string> pictureURIs = oce[sectionKey];
                pictureURIs.Add(firstFieldValue, lastFieldValue);
            }
        }
        else if (!isDelete)
        {
            // Owners other than the listed types record nothing.
            if (document is Section || document is TextBox || document is TableRow)
                ᝡ().Add(firstFieldValue, lastFieldValue);
            else if (document is Footnote)
            {
                if ((document as Footnote).FootnoteType == FootnoteType.Footnote)
                    ods().Add(firstFieldValue, lastFieldValue);
                else
                    odt().Add(firstFieldValue, lastFieldValue);
            }
            else if (document is Comment)
                ᝏ().Add(firstFieldValue, lastFieldValue);
        }

        if (isDelete)
            nzz.ᜁ("", odc[""], field.Value.Replace(nzu, string.Empty));
        else
            nzz.ᜀ("", "", odc[""], firstFieldValue);
    }

    private bool isAddText(Field filed)
    {
        if (filed.Type != FieldType.FieldHyperlink)
            return false;
        int times = 0;
        IDocumentObject docObj = filed;
        // Takes up to two NextSibling steps. If the chain ends early, docObj is null and the
        // result is true. Example: field, text, picture returns false, while field, picture, text
        // returns true.
        while (times < 2)
        {
            docObj = docObj.NextSibling;
            if (docObj == null)
                break;
            times++;
        }
        if (docObj is WelriTec.Fields.DocPicture)
            return false;
        return true;
    }

    private bool CheckFieldType(FieldType fieldType)
    {
        // FieldDatabase, FieldSkipIf and FieldShape return false; every other type returns true.
        switch (fieldType)
        {
            case FieldType.FieldDatabase:
            case FieldType.FieldSkipIf:
            case FieldType.FieldShape:
                return false;
        }
        return true;
    }

    #endregion
}
