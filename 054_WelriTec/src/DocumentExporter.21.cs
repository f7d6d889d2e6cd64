/*
 * Writes hyperlink fields, and the runs that follow them, as XML elements through writer,
 * resolving element namespaces from namespaceMap. WriteHyperlink either opens a wrapping element,
 * lets CollectFieldData attach an id attribute and register the link target, and walks the
 * following siblings with WriteParagraph2, or falls back to an empty field element plus an element
 * holding the field code text. WriteParagraph2 recurses along NextSibling and uses the shared
 * currentFieldMark to resume after a field end found while walking past a nested hyperlink.
 * CollectFieldData files each target under a fresh id in a dictionary chosen by the field's
 * container.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Writes an outer element holding optional character formatting and an inner element. A null
    /// field gets neither the formatting nor the lock attribute, which is how WriteNullField uses
    /// it.
    /// </summary>
    private void WriteField(Field A_0)
    {
        writer.WriteStartElement("_HlkLocationVarName", namespaceMap["_HlkLocationVarName"]);
        if (A_0 != null)
        {
            WriteCharacterFormat2(A_0.CharacterFormat);
        }
        writer.WriteStartElement("_HlkName", namespaceMap["_HlkName"]);
        writer.WriteAttributeString("_HlkName", namespaceMap["_HlkName"], "ပီ");
        if (A_0 != null && A_0.IsLocked)
        {
            writer.WriteAttributeString("_HlkLocation", "_HlkLocation", namespaceMap["_HlkLocation"], "_HlkLocation");
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteNullField()
    {
        WriteField(null);
    }

    private void WriteHyperlink(Field A_0)
    {
        string b;
        Hyperlink a;
        // HasContentAfter is false for every non-hyperlink field, so those write nothing here.
        if (!HasContentAfter(A_0))
        {
            return;
        }
        b = A_0.GetCodeText();
        // The wrapping form is used only when Code matches the text from GetCodeText and the field
        // stays within one paragraph.
        if (A_0.Code == b && A_0.IsInSamePara)
        {
            a = new Hyperlink(A_0);
            writer.WriteStartElement("_HlkLocationVarName", namespaceMap["_HlkLocationVarName"]);
            // This must come right after the start element opens, because CollectFieldData writes
            // an attribute onto that open element.
            CollectFieldData(A_0);
            writer.WriteAttributeString("_HlkName", namespaceMap["_HlkName"], "ပီ");
            if (!string.IsNullOrEmpty(a.ToolTip))
            {
                writer.WriteAttributeString("_HlkLocation", namespaceMap["_HlkLocation"], a.ToolTip);
            }
            // The walk starts at the sibling after the field and runs until the chain ends or a
            // field end stops it.
            WriteParagraph2(A_0.NextSibling as ParagraphBase);
            writer.WriteEndElement();
            return;
        }
        WriteNullField();
        writer.WriteStartElement("_HlkLocationVarName", namespaceMap["_HlkLocationVarName"]);
        WriteCharacterFormat2(A_0.CharacterFormat);
        // A deleted revision switches the name of the inner element that holds the code text.
        if (!A_0.CharacterFormat.IsDeleteRevision)
        {
            writer.WriteStartElement("_HlkLocationVarName", namespaceMap["_HlkLocationVarName"]);
        }
        else
        {
            writer.WriteStartElement("_HlkName", namespaceMap["_HlkName"]);
        }
        writer.WriteAttributeString("_HlkLocation", "_HlkLocation", "_HlkLocation", "_HlkLocation");
        string c;
        // A prefix is added to Value only when Code is empty and the code text lacks that prefix;
        // otherwise Code is written as is, even when empty.
        if (string.IsNullOrEmpty(A_0.Code) && !b.StartsWith("ပီ"))
        {
            c = "ပီ" + A_0.Value;
        }
        else
        {
            c = A_0.Code;
        }
        writer.WriteString(SanitizeText(c));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteParagraph2(ParagraphBase A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        if (A_0 is Field)
        {
            ProcessField(A_0 as Field);
            // If processing a nested hyperlink stored a field end, the walk jumps to that mark so
            // it continues after it. Clearing the mark stops it from being reused.
            if ((A_0 as Field).Type == FieldType.FieldHyperlink && currentFieldMark != null)
            {
                A_0 = currentFieldMark;
                currentFieldMark = null;
            }
        }
        else if (A_0 is FieldMark)
        {
            ProcessFieldMark(A_0 as FieldMark);
            if ((A_0 as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                // Storing the end mark and returning ends this chain, leaving the caller to resume
                // from the mark.
                currentFieldMark = A_0 as FieldMark;
                return;
            }
        }
        else if (A_0 is TextRange)
        {
            var tr = A_0 as TextRange;
            // TryWriteRevision may open a parent element, and it is closed after the run.
            bool hasParent = TryWriteRevision(tr);
            writer.WriteStartElement("name", "name", namespaceMap["name"]);
            WriteCharacterFormat2(tr.CharacterFormat);
            WriteText(tr.Text, tr.CharacterFormat.IsDeleteRevision);
            writer.WriteEndElement();
            if (hasParent)
            {
                writer.WriteEndElement();
            }
        }
        else
        {
            WriteParagraph3(A_0);
        }
        WriteParagraph2(A_0.NextSibling as ParagraphBase);
    }

    /// <summary>
    /// Returns null for null or empty input. Otherwise it tries the pattern first. If that fails,
    /// it uses Quote positions: with quotes at 5 and 12, c is 6 and d is 12, so characters 6
    /// through 11 are returned. With a single quote at 5, c is 6 and d is 5, so everything after
    /// the quote is returned.
    /// </summary>
    private string ExtractArgument(string A_0)
    {
        Regex regex;
        Match a;
        string b;
        int c;
        int d;

        if (string.IsNullOrEmpty(A_0))
        {
            return null;
        }
        regex = new Regex("ပီ([^\"']+?)\\\"?$");
        a = regex.Match(A_0);
        b = null;
        if (a.Success)
        {
            b = a.Groups[1].Value.Replace("ပီ", string.Empty).Trim();
            var cs = new char[]
            {
                '"',
                '\''
            };
            b = b.TrimStart(cs).TrimEnd(cs);
            return b;
        }
        c = A_0.IndexOf(Quote) + 1;
        d = A_0.LastIndexOf(Quote);
        if (c == 0 && d == -1)
        {
            b = A_0.Replace("ပီ", string.Empty).Trim();
            return b;
        }
        if (d > c)
        {
            b = A_0.Substring(c, d - c);
            return b;
        }
        b = A_0.Substring(c);
        return b;
    }

    private void CollectFieldData(Field A_0)
    {
        string a = NextIdName();
        string b = A_0.Value.Replace(Quote, string.Empty);
        string key = A_0.GetCodeText();
        string d = ExtractArgument(key);
        string px;
        // The argument taken from the code text wins only when it is non-empty and differs from
        // the quote-stripped Value.
        if (string.IsNullOrEmpty(d) || b.Equals(d))
        {
            px = b;
        }
        else
        {
            px = d;
        }
        b = px;
        DocumentObject owner = A_0.GetOwnerParagraph().OwnerTextBody.Owner;
        b = b.Replace("ပီ", "ပီ");
        bool isLocalTarget = b.StartsWith("ပီ") || (A_0.IsLocal && string.IsNullOrEmpty(key) && string.IsNullOrEmpty(d));
        if (b.IndexOf("ပီ") == -1
            && b.IndexOf("ပီ") == -1
            && b.IndexOf("ပီ") == -1
            && b.IndexOf("ပီ") == -1
            && b.IndexOf("ပီ") == -1)
        {
            b = b.Replace(BackslashText + BackslashText, "ပီ");
            if (b.Length > 2 && b.Substring(0, 3) == "ပီ")
            {
                b = b.Remove(0, 3);
            }
            else if (A_0.IsLocal || A_0.FormattingString.IndexOf(BackslashText + BackslashText + "ပီ") != -1)
            {
                b = b.Insert(0, "ပီ");
            }
        }
        // Finds the key whose header or footer contains the field, or matches currentHeaderType.
        // The last match wins, and the key stays empty if nothing matches. Dictionary.Add throws
        // if that id is already stored under the name.
        if (FindAncestorContainer(A_0.GetOwnerParagraph()) is HeaderFooter || isHeaderFooter)
        {
            string name = string.Empty;
            foreach (var key1 in headerFooters.Keys)
            {
                Dictionary<string, HeaderFooter> dic = headerFooters[key1];
                foreach (var key2 in dic.Keys)
                {
                    if (dic[key2] == FindAncestorContainer(A_0) as HeaderFooter
                        || (dic[key2].Type == currentHeaderType && isHeaderFooter))
                    {
                        name = key2;
                    }
                }
            }
            Dictionary<string, string> attributes;
            if (!NestedAttributes().ContainsKey(name))
            {
                attributes = new Dictionary<string, string>();
                attributes.Add(a, b);
                NestedAttributes().Add(name, attributes);
            }
            else
            {
                attributes = nestedAttributes[name];
                attributes.Add(a, b);
            }
        }
        else if (!isLocalTarget)
        {
            // Non-local targets are routed by owner type. Owners not listed are not recorded, but
            // they still receive the id attribute below.
            if (owner is Section || owner is TextBox || owner is TableRow)
            {
                Keywords().Add(a, b);
            }
            else if (owner is Footnote)
            {
                if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
                {
                    Replacements().Add(a, b);
                }
                else
                {
                    Variables().Add(a, b);
                }
            }
            else if (owner is Comment)
            {
                Mappings().Add(a, b);
            }
        }
        if (isLocalTarget)
        {
            // Local targets carry the quote-stripped Value directly instead of an id.
            writer.WriteAttributeString("name", namespaceMap["name"], A_0.Value.Replace(Quote, string.Empty));
            return;
        }
        writer.WriteAttributeString("_HlkLocationVarName", "_HlkLocationVarName", namespaceMap["_HlkLocationVarName"], a);
    }

    /// <summary>
    /// True for a hyperlink unless its second following sibling is a ShapeObject. If the chain ends
    /// sooner, b is null and the result is true.
    /// </summary>
    private bool HasContentAfter(Field A_0)
    {
        if (A_0.Type != FieldType.FieldHyperlink)
        {
            return false;
        }
        IDocumentObject b = A_0;
        for (int a = 0; a < 2; a++)
        {
            b = b.NextSibling;
            if (b == null)
            {
                break;
            }
        }
        return !(b is ShapeObject);
    }

    private bool IsTextFieldType(FieldType A_0)
    {
        // Only shape, skip-if and database fields count as non-text.
        return !(A_0 == FieldType.FieldShape || A_0 == FieldType.FieldSkipIf || A_0 == FieldType.FieldDatabase);
    }
}
