/*
 * Reads workbook XML through an XmlTextReader and builds sheet and defined-name data on the
 * workbook reached through registry.Owner.ahgx(). ReadSheet must drive the pass: it calls ReadRoot
 * first, which checks the root and stores the atomized namespace strings that every later
 * ReferenceEquals test depends on. It then walks the root's child elements, sending matching ones
 * to ReadSheets or ReadDefinedNames and skipping the rest. ReadSheets creates a WorkbookContext
 * per qualifying element and records it in the registry by position, id and relation id.
 * ReadDefinedNames resolves sheet-scoped names through those entries, so it only finds sheets
 * already registered.
 */
using System;

using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class WorkbookSheetReader
{
    /// <summary>
    /// Supplied by the caller and shared across both passes: ReadSheets writes sheet entries into
    /// it, and ReadDefinedNames reads them back by position.
    /// </summary>
    private LookupRegistry registry;
    /// <summary>
    /// Set by ReadRoot from the reader's NameTable; until then it is null, so no namespace
    /// reference test can succeed.
    /// </summary>
    private string mainNamespace;
    private string relationshipNamespace;
    private int activeIndex;

    // Methods
    internal WorkbookSheetReader(LookupRegistry registry)
    {
        this.registry = registry;
    }

    internal void ReadSheet(XmlTextReader reader)
    {
        int key = 2;
        ReadRoot(reader);
        // A self-closing root has no children, so the method returns before the child loop and
        // without calling fel.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Moves onto the first child; the loop stops on the root's end tag, which is left
        // unconsumed.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Non-element nodes such as text are skipped so the loop always advances.
                reader.Skip();
            }
            else if (reader.LocalName == CellsColor.b("", key) && ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                // Only elements whose namespace is the same atomized instance as the root's are
                // dispatched; a matching local name in any other namespace falls through to Skip.
                ReadSheets(reader);
            }
            else if (reader.LocalName == CellsColor.b("", key) && ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                ReadDefinedNames(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        registry.Owner.ahgx().fel(activeIndex);
    }

    /// <summary>
    /// Each child passes through the per-element code only if its local name and namespace match
    /// and it has attributes.
    /// </summary>
    private void ReadSheets(XmlTextReader reader)
    {
        int key = 5;
        // Counts only elements that pass that filter, including those later rejected by the type
        // test, so registered positions can have gaps: if the second qualifying element has a
        // non-matching type, position 1 is never registered.
        int sheetIndex = 0;
        string name;
        string sheetId;
        string relationId;
        string sheetType;
        string state;

        // Called before the empty-element check, so it runs even when the list has no children.
        registry.Owner.ahgx().fgb();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != CellsColor.b("", key) || !ReferenceEquals(reader.NamespaceURI, mainNamespace) || !reader.HasAttributes)
            {
                reader.Skip();
                continue;
            }

            // Reset for each element so attribute values never carry over from the previous one.
            name = null;
            sheetId = null;
            relationId = null;
            sheetType = null;
            state = null;
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                {
                    name = reader.Value;
                }
                else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                {
                    ValueConverter4.adtl(reader.Value);
                    sheetId = reader.Value;
                }
                else if (reader.LocalName == CellsColor.b("", key) && ReferenceEquals(relationshipNamespace, reader.NamespaceURI))
                {
                    relationId = reader.Value;
                }
                else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                {
                    sheetType = reader.Value;
                }
                else if (reader.LocalName == CellsColor.b("", key))
                {
                    state = reader.Value;
                }
            }

            // A missing type attribute is treated the same as the matching type value.
            if (sheetType == null || sheetType == CellsColor.b("", key))
            {
                // Only null is tested for sheetId, so an empty id string passes while an empty
                // name or relation id throws.
                if (name == null || name.Length == 0 || relationId == null || relationId.Length == 0 || sheetId == null)
                {
                    throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", key));
                }

                WorkbookContext sheet = registry.Owner.ahgx().few(registry.Owner.ahgx().fff());
                sheet.aree(name);
                // A state value matching neither comparison leaves ardp uncalled.
                if (state != null)
                {
                    if (state == CellsColor.b("", key))
                    {
                        sheet.ardp(false, false);
                    }
                    else if (state == CellsColor.b("", key))
                    {
                        sheet.ardp(false, true);
                    }
                }

                registry.Register(sheet, sheetIndex, sheetId, relationId);
            }

            // Returns from the attributes to the element so Skip passes over the whole element,
            // children included.
            reader.MoveToElement();
            reader.Skip();
            sheetIndex++;
        }

        // Consumes the closing tag, leaving the caller's loop on the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Matching elements are processed even without attributes; they then have no name and throw at
    /// the null check.
    /// </summary>
    private void ReadDefinedNames(XmlTextReader reader)
    {
        int key = 8;
        Workbook2 workbook;
        int sheetIndex;
        bool isHidden;
        string name;
        string formula;
        string upperName;
        bool hasPrefix;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        workbook = registry.Owner.ahgx();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != CellsColor.b("", key) || !ReferenceEquals(reader.NamespaceURI, mainNamespace))
            {
                reader.Skip();
                continue;
            }

            // -1 stands for a name that carries no sheet-position attribute.
            sheetIndex = -1;
            isHidden = false;
            name = null;
            formula = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                    {
                        name = reader.Value;
                    }
                    else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                    {
                        sheetIndex = ValueConverter4.adtl(reader.Value);
                    }
                    else if (reader.LocalName == CellsColor.b("", key) && reader.NamespaceURI == "")
                    {
                        isHidden = reader.Value == CellsColor.b("", key);
                    }
                }

                // Back on the element so ReadString reads its text content.
                reader.MoveToElement();
            }

            formula = reader.ReadString();
            if (name == null || formula == null)
            {
                throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", key));
            }

            // The search runs on the upper-cased formula; a formula containing '[' is also skipped
            // whole.
            if (formula.ToUpper().IndexOf(CellsColor.b("", key)) != -1 || formula.IndexOf('[') != -1)
            {
                reader.Skip();
                continue;
            }

            // Both sides are upper-cased, so the name match ignores case, and it applies only when
            // the position was registered by ReadSheets.
            if (name.ToUpper().Equals(CellsColor.b("", key).ToUpper()) && registry.Entries.ContainsKey(sheetIndex))
            {
                WorkbookContext sheet = registry.Resolve(sheetIndex);
                int separator = formula.IndexOf('!');
                // Keeps the text after the first '!'; with no '!', IndexOf returns -1 and
                // Substring(0) keeps the whole formula. For example, S!$A$1:$D$9 becomes
                // $A$1:$D$9.
                formula = formula.Substring(separator + 1);
                sheet.arfk().nfv(formula);
            }
            else if (name.ToUpper().Equals(CellsColor.b("", key).ToUpper()) && registry.Entries.ContainsKey(sheetIndex))
            {
                WorkbookContext sheet = registry.Resolve(sheetIndex);
                int comma = formula.IndexOf(',');
                // A single range is routed by StartsWithDigit: $1:$3 goes to nfj and $A:$C to nfh.
                if (comma == -1)
                {
                    string reference = formula.Substring(formula.IndexOf('!') + 1);
                    if (StartsWithDigit(reference))
                    {
                        sheet.arfk().nfj(reference);
                    }
                    else
                    {
                        sheet.arfk().nfh(reference);
                    }
                }
                else
                {
                    // With a comma, the first part goes to nfh and the second to nfj, each cut
                    // after its first '!'. For example, S!$A:$B,S!$1:$2 yields $A:$B and $1:$2.
                    string part = formula.Substring(0, comma);
                    sheet.arfk().nfh(part.Substring(part.IndexOf('!') + 1));
                    part = formula.Substring(comma + 1);
                    sheet.arfk().nfj(part.Substring(part.IndexOf('!') + 1));
                }
            }
            else
            {
                upperName = name.ToUpper();
                hasPrefix = upperName.StartsWith(CellsColor.b("", key));
                if (hasPrefix)
                {
                    // Drops the first six characters; upperName is then recomputed from the
                    // shortened name and later passed to taz.
                    name = name.Substring(6);
                    upperName = name.ToUpper();
                }

                if (sheetIndex != -1)
                {
                    // A sheet-scoped position is replaced by argb() of the sheet registered there;
                    // -1 is passed through unchanged.
                    sheetIndex = registry.Resolve(sheetIndex).argb();
                }

                // The two-argument zuk returns an index, and the one-argument zuk fetches the
                // CellFormulaSource at that index.
                int nameIndex = workbook.fef().zuk(sheetIndex, name);
                CellFormulaSource source = workbook.fef().zuk(nameIndex);
                if (hasPrefix)
                {
                    source.taz(upperName);
                }

                source.tar(CellsColor.b("", key) + formula);
                source.tar(isHidden);
            }

            // Moves past the node where ReadString stopped, normally the element's end tag.
            reader.Read();
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Skips '$' and ':' and reports whether the first other character is an ASCII digit; "$12:$15"
    /// gives true and "$B:$D" false. An empty string, or one made only of those two characters,
    /// throws FormulaException3.
    /// </summary>
    private bool StartsWithDigit(string reference)
    {
        int key = 5;
        for (int index = 0; index < reference.Length; index++)
        {
            char ch = reference[index];
            if (ch == '$' || ch == ':')
            {
                continue;
            }

            return ch >= '0' && ch <= '9';
        }

        throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", key));
    }

    private void ReadRoot(XmlTextReader reader)
    {
        int key = 6;
        // Only significant whitespace is reported, so formatting whitespace between elements
        // produces no nodes for the loops to skip.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        if (!ValueConverter4.adrt(namespaceUri))
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", key) + namespaceUri);
        }

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != CellsColor.b("", key))
        {
            // The root must be an element with the expected local name; otherwise InvalidFormat is
            // thrown.
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", key));
        }

        XmlNameTable nameTable = reader.NameTable;
        // Add returns the instance already held by the reader's table, so NamespaceURI values from
        // this reader can later be compared with ReferenceEquals.
        mainNamespace = nameTable.Add(namespaceUri);
        relationshipNamespace = nameTable.Add(CellsColor.b("", key));
    }
}
