/*
 * Turns parsed formula nodes for functions and names into the byte payloads of a binary formula
 * record, and keeps the workbook's link and reference tables in step with any external names it
 * meets. WriteCellRecord looks a function name up in RecordDefinition and writes either a fixed-
 * or a variable-argument token, or else falls back to BuildNameRecord or EncodeExternalName. It
 * returns the argument kinds the caller uses to encode the node's children. The name builders
 * resolve a name through the workbook's NamedRangeCollection and pick a 5-byte local form or a
 * 7-byte sheet-qualified form, with the first byte chosen by the operand kind. The static helpers
 * find or create link entries, sub-addresses and reference-table rows, so calling them can grow
 * the workbook's tables as a side effect.
 */
using System;

internal partial class CellFormulaEncoder
{
    #region Methods
    /// <summary>
    /// Writes the payload for a function-call node and returns the operand kinds expected for its
    /// arguments. An unknown name becomes a name reference with RecordDefinition.UnsetKinds.
    /// </summary>
    private OperandKind[] WriteCellRecord(DocumentNode node, OperandKind kind, GridlineMode mode)
    {
        string name = node.Name();
        // The prefix returned by RecordTableEnumerator.b for key 0 is stripped once, so the lookup
        // below sees the bare function name.
        if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            name = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0).Length);
        }

        RecordDefinition definition = RecordDefinition.FindRecordByName(name, mode);
        // A definition with code 480 is handled exactly as if no definition had been found.
        if (definition != null && definition.Code == 480)
        {
            definition = null;
        }

        // Unknown names are encoded as defined-name references instead of function tokens.
        if (definition == null)
        {
            node.Kind(OperandKind2.NameReference);
            node.Payload(this.BuildNameRecord(node, node.Title, kind));
            return RecordDefinition.UnsetKinds;
        }

        // Code 255 switches to an external-name encoding, but the definition's argument kinds are
        // still returned.
        if (definition.Code == 255)
        {
            node.Kind(OperandKind2.NameReference);
            this.EncodeExternalName(node, node.Title, kind);
            return definition.ArgKinds;
        }

        // For a fixed argument count, the count is implied by the code, so the payload is a kind
        // byte followed by two bytes of the function code.
        if (definition.MinArgs == definition.MaxArgs)
        {
            node.Payload(new byte[3]);
            // A volatile encoder always writes the same first byte as the Reference context,
            // whatever kind was requested.
            if (this.IsVolatile)
            {
                node.Payload()[0] = 33;
            }
            else
            {
                switch (kind)
                {
                    case OperandKind.Reference:
                        node.Payload()[0] = 33;
                        break;
                    case OperandKind.Value:
                        // In a Value context, a function whose result is an array and which sits
                        // under a parent node gets the Array-context byte, while a top-level call
                        // keeps the Value byte.
                        if (definition.ResultKind == OperandKind.Array && node.Parent() != null)
                        {
                            node.Payload()[0] = 97;
                        }
                        else
                        {
                            node.Payload()[0] = 65;
                        }
                        break;
                    case OperandKind.Array:
                        node.Payload()[0] = 97;
                        break;
                }
            }

            // Only the two low-order bytes that BitConverter yields for the code are copied, into
            // offsets 1 and 2.
            System.Array.Copy(BitConverter.GetBytes(definition.Code), 0, node.Payload(), 1, 2);
            return definition.ArgKinds;
        }

        // For a variable argument count, the payload is four bytes: a kind byte, an argument-count
        // byte, then two bytes of the function code.
        node.Payload(new byte[4]);
        switch (kind)
        {
            case OperandKind.Reference:
                node.Payload()[0] = 34;
                break;
            case OperandKind.Value:
                node.Payload()[0] = 66;
                break;
            case OperandKind.Array:
                node.Payload()[0] = 98;
                break;
        }

        // With no children the count byte stays 0, because a new array is zero-filled.
        if (node.Children() != null && node.Children().Count != 0)
        {
            // The cast keeps only the low 8 bits, so a node with 256 children would write 0.
            node.Payload()[1] = (byte)node.Children().Count;
        }

        // The code lands at offsets 2 and 3 here, one byte later than in the fixed-argument form,
        // because of the count byte.
        System.Array.Copy(BitConverter.GetBytes(definition.Code), 0, node.Payload(), 2, 2);
        return definition.ArgKinds;
    }

    /// <summary>
    /// Encodes a name operand. When the context's current owner is a PivotCache2 or a FormulaCell4,
    /// the owner resolves the name itself. Otherwise the name goes through the workbook's named
    /// ranges.
    /// </summary>
    private byte[] BuildFormulaRecord(DocumentNode node, string name, OperandKind kind)
    {
        byte[] result;
        this.Context.GetActiveSheetIndex();
        try
        {
            if (this.Context.GetCurrentOwner() != null)
            {
                // Both owner-specific paths build the same 6-byte form: two fixed bytes followed
                // by the full 4-byte index the owner returned.
                if (this.Context.GetCurrentOwner() is PivotCache2)
                {
                    PivotCache2 cache = (PivotCache2)this.Context.GetCurrentOwner();
                    int fieldIndex = -1;
                    fieldIndex = cache.GetSheetIndex(name);
                    if (fieldIndex == -1)
                    {
                        // This throw sits inside the try, so the catch below rethrows it as
                        // InvalidFormula with DefaultText rather than InvalidName.
                        throw new CriteriaException(StatusCode.InvalidName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    }

                    byte[] fieldData = new byte[6];
                    fieldData[0] = 24;
                    fieldData[1] = 29;
                    System.Array.Copy(BitConverter.GetBytes(fieldIndex), 0, fieldData, 2, 4);
                    return fieldData;
                }

                if (this.Context.GetCurrentOwner() is FormulaCell4)
                {
                    FormulaCell4 cell = (FormulaCell4)this.Context.GetCurrentOwner();
                    int referenceIndex = -1;
                    referenceIndex = cell.ParseReference(name);
                    if (referenceIndex == -1)
                    {
                        throw new CriteriaException(StatusCode.InvalidName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    }

                    byte[] cellData = new byte[6];
                    cellData[0] = 24;
                    cellData[1] = 29;
                    System.Array.Copy(BitConverter.GetBytes(referenceIndex), 0, cellData, 2, 4);
                    return cellData;
                }
            }

            // A plain identifier is promoted to a name reference before resolution, and that
            // changes the flag passed to ResolveExternal.
            if (node.Kind() == OperandKind2.Identifier)
            {
                node.Kind(OperandKind2.NameReference);
            }

            NamedRangeCollection names = this.Context.GetNamedRanges();
            // Without a token, -1 is passed as the sheet index.
            int sheetIndex = this.Token == null ? -1 : this.Token.Context().GetWorksheet().GetIndex();
            // ResolveExternal returns a pair: the sheet or reference slot first, then the
            // zero-based name index.
            int[] position = names.ResolveExternal(sheetIndex, name, node.Kind() == OperandKind2.NameReference, true);
            int sheet = position[0];
            int index = position[1];

            byte[] data;
            // Sheet -1 means the name needs no sheet qualifier, so the short 5-byte form is used.
            // Bytes 3 and 4 stay zero.
            if (sheet == -1)
            {
                data = new byte[5];
                // The stored index is one-based: a name found at index 0 is written as 1. The
                // ushort cast truncates values above 65535.
                System.Array.Copy(BitConverter.GetBytes((ushort)(index + 1)), 0, data, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 35;
                        break;
                    case OperandKind.Value:
                        data[0] = 67;
                        break;
                    case OperandKind.Array:
                        data[0] = 99;
                        break;
                }
            }
            else
            {
                // The qualified form stores the sheet value in bytes 1–2 and the one-based name
                // index in bytes 3–4.
                data = new byte[7];
                System.Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, 1, 2);
                System.Array.Copy(BitConverter.GetBytes((ushort)(index + 1)), 0, data, 3, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 57;
                        break;
                    case OperandKind.Value:
                        data[0] = 89;
                        break;
                    case OperandKind.Array:
                        data[0] = 121;
                        break;
                }
            }

            result = data;
        }
        catch (Exception)
        {
            // Any failure in the block, including the InvalidName throws above, surfaces to
            // callers as a single InvalidFormula error.
            throw new CriteriaException(StatusCode.InvalidFormula, DefaultText);
        }

        return result;
    }

    /// <summary>
    /// Encodes a defined-name operand through the named ranges only, marking the node as a name
    /// reference before anything else. It produces the same 5- and 7-byte layouts as
    /// BuildFormulaRecord.
    /// </summary>
    private byte[] BuildNameRecord(DocumentNode node, string name, OperandKind kind)
    {
        byte[] result;
        node.Kind(OperandKind2.NameReference);
        this.Context.GetActiveSheetIndex();
        try
        {
            NamedRangeCollection names = this.Context.GetNamedRanges();
            int sheetIndex = this.Token == null ? -1 : this.Token.Context().GetWorksheet().GetIndex();
            // The name-reference flag is always true here, unlike BuildFormulaRecord, which passes
            // it based on the node's kind.
            int[] position = names.ResolveExternal(sheetIndex, name, true, true);
            int sheet = position[0];
            int index = position[1];

            byte[] data;
            if (sheet == -1)
            {
                data = new byte[5];
                System.Array.Copy(BitConverter.GetBytes((ushort)(index + 1)), 0, data, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 35;
                        break;
                    case OperandKind.Value:
                        if (node.Kind() == OperandKind2.NameReference)
                        {
                            data[0] = 35;
                        }
                        else
                        {
                            data[0] = 67;
                        }
                        break;
                    case OperandKind.Array:
                        data[0] = 99;
                        break;
                }
            }
            else
            {
                data = new byte[7];
                System.Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, 1, 2);
                System.Array.Copy(BitConverter.GetBytes((ushort)(index + 1)), 0, data, 3, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 57;
                        break;
                    case OperandKind.Value:
                        data[0] = 89;
                        break;
                    case OperandKind.Array:
                        data[0] = 121;
                        break;
                }
            }

            result = data;
        }
        catch (Exception)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, DefaultText);
        }

        return result;
    }

    /// <summary>
    /// True only for a non-empty string that both starts with '[' and ends with ']'; a lone "[" is
    /// not matched because it does not end with ']'.
    /// </summary>
    private bool IsBracketed(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        if (text[0] != '[')
        {
            return false;
        }
        if (text[text.Length - 1] != ']')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when the text contains '|' and does not begin with a single quote, so "'a|b'" is false
    /// while "a|b" is true.
    /// </summary>
    private bool IsExternalReference(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        if (text[0] == '\'')
        {
            return false;
        }
        if (text.IndexOf('|') == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Scans from the end and decides on whichever of '!' or ':' appears last. "Sheet1!A1" gives
    /// true and "A1:B2" gives false.
    /// </summary>
    private bool IsSheetQualified(string text)
    {
        for (int i = text.Length - 1; i >= 0; i--)
        {
            char c = text[i];
            if (c == '!')
            {
                return true;
            }
            if (c == ':')
            {
                return false;
            }
        }

        // Text with neither character, including an empty string, counts as sheet-qualified.
        return true;
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Builds a 7-byte sheet-qualified name token. On the active sheet the name is looked up in the
    /// named ranges by scope; on any other sheet it is found or appended among the link entries for
    /// that sheet.
    /// </summary>
    internal static byte[] EncodeSheetReference(WorkbookContext context, int sheetIndex, int referenceIndex, int scope, string name, OperandKind2 nodeKind, OperandKind kind)
    {
        int activeSheet = context.GetActiveSheetIndex();
        byte[] data = null;
        int index = -1;

        if (sheetIndex == activeSheet)
        {
            index = context.GetNamedRanges().IndexOf(scope, name);
        }
        else
        {
            // Surrounding quotes are dropped before matching: "'Q1'" becomes "Q1". Two-character
            // strings are left alone.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }

            name = name.ToUpper();
            Hyperlink3 link = context.GetLinks().GetEntry(sheetIndex);
            if (link.Entries().Count > 0)
            {
                for (int i = 0; i < link.Entries().Count; i++)
                {
                    CellRecord3 entry = (CellRecord3)link.Entries()[i];
                    // Matching ignores case, and the loop does not stop early, so when several
                    // entries match, the last one wins.
                    if (entry.Text().ToUpper() == name)
                    {
                        index = i;
                    }
                }
            }

            // An unmatched name is appended to the link's entries in upper case, and the index
            // returned by Add is used.
            if (index == -1)
            {
                CellRecord3 record = new CellRecord3(link);
                record.SetText(name);
                index = link.Entries().Add(record);
            }
        }

        // Unlike the instance builders, this always uses the qualified layout, with referenceIndex
        // in bytes 1–2 and the one-based name index in bytes 3–4.
        data = new byte[7];
        switch (kind)
        {
            case OperandKind.Reference:
                data[0] = 57;
                break;
            case OperandKind.Value:
                data[0] = 89;
                break;
            case OperandKind.Array:
                data[0] = 121;
                break;
        }

        System.Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, 1, 2);
        System.Array.Copy(BitConverter.GetBytes((ushort)(index + 1)), 0, data, 3, 2);
        return data;
    }

    /// <summary>
    /// Returns a link index and a reference-table index for an external file and sheet, reusing a
    /// matching link where one exists and otherwise appending a new external link and reference
    /// row.
    /// </summary>
    private static int[] ResolveRange(WorkbookContext context, string fileName, string sheetName, bool isLocal)
    {
        int linkIndex = 0;
        int referenceIndex = 0;
        NameCollection links = context.GetLinks();
        fileName = Hyperlink3.EncodeAddress(fileName, ValidationType.None);
        bool found = false;

        if (links != null)
        {
            // A purely numeric file name is taken as a link index and resolved directly, without
            // searching by address.
            if (SpreadsheetUtilities.IsNumericLiteral(fileName))
            {
                linkIndex = int.Parse(fileName);
                int column = 0;
                Hyperlink3 numberedLink = links.GetEntry(linkIndex);
                int[] columns = FindColumnIndex(context, numberedLink, numberedLink.Address(), sheetName, linkIndex);
                // When FindColumnIndex returns null, column 0 is used for the reference lookup.
                column = columns != null ? columns[0] : 0;
                referenceIndex = context.GetReferenceTable().FindReference(linkIndex, column);
                return new int[] { linkIndex, referenceIndex };
            }

            for (int i = 0; i < links.Count; i++)
            {
                Hyperlink3 link = links.GetEntry(i);
                if (!link.IsEmpty())
                {
                    continue;
                }

                int[] columns = FindColumnIndex(context, link, fileName, sheetName, i);
                found = columns != null;
                if (found)
                {
                    int column = columns[0];
                    linkIndex = i;
                    referenceIndex = context.GetReferenceTable().FindReference(i, column);
                    break;
                }
            }
        }

        if (found)
        {
            return new int[] { linkIndex, referenceIndex };
        }

        // A workbook without links first gets a collection whose first entry is an internal link,
        // so the first external link created lands at index 1.
        if (context.GetLinks() == null)
        {
            context.SetLinks(new NameCollection());
            Hyperlink3 selfLink = new Hyperlink3();
            selfLink.Kind(RecordKind2.Internal);
            context.GetLinks().AddEntry(selfLink);
        }

        Hyperlink3 created = new Hyperlink3();
        created.Kind(RecordKind2.External);
        created.Address(fileName);
        // The count is read before the add, so it equals the new link's position.
        linkIndex = context.GetLinks().Count;
        context.GetLinks().AddEntry(created);

        // With no sheet name, the reference row uses 65534 for both bounds; otherwise it points at
        // sub-address 0, the only one just set.
        if (sheetName == null || sheetName == "")
        {
            created.SubAddresses(new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) });
            referenceIndex = context.GetReferenceTable().AddReference((ushort)(context.GetLinks().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            created.SubAddresses(new string[] { sheetName });
            referenceIndex = context.GetReferenceTable().AddReference((ushort)(context.GetLinks().Count - 1), (ushort)0, (ushort)0);
        }

        return new int[] { linkIndex, referenceIndex };
    }

    /// <summary>
    /// Returns a one-element array with the sub-address index for the sheet, or null when the
    /// link's address differs from the given one. Missing sub-addresses and reference rows are
    /// created on the way.
    /// </summary>
    private static int[] FindColumnIndex(WorkbookContext context, Hyperlink3 link, string address, string sheetName, int linkIndex)
    {
        int index = -1;
        // The address comparison ignores case.
        if (string.Compare(link.Address(), address, true) != 0)
        {
            return null;
        }

        bool found = false;
        // An empty sheet name maps to 65534, and a reference row for that value is added only if
        // none exists yet.
        if (sheetName == null || sheetName == "")
        {
            int existing = context.GetReferenceTable().FindReference((ushort)linkIndex, 65534);
            if (existing == -1)
            {
                context.GetReferenceTable().AddReference((ushort)linkIndex, (ushort)65534, (ushort)65534);
            }
            index = 65534;
        }
        else
        {
            // Sheet names are compared in upper case, and a new sub-address is stored upper-cased
            // too.
            sheetName = sheetName.ToUpper();
            for (int i = 0; i < link.SubAddresses().Length; i++)
            {
                if (link.SubAddresses()[i].ToUpper() == sheetName)
                {
                    index = i;
                    found = true;
                    break;
                }
            }

            // A sheet that is not found is appended as the last sub-address, and a reference row
            // spanning just that index is added.
            if (!found)
            {
                link.AddSubAddress(sheetName);
                index = link.SubAddresses().Length - 1;
                context.GetReferenceTable().AddReference((ushort)linkIndex, (ushort)index, (ushort)index);
            }
        }

        return new int[] { index };
    }
    #endregion
}
