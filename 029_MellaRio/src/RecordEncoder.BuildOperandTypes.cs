/*
 * Turns formula parse-tree nodes into byte tokens. BuildOperandTypes looks a node's name up as a
 * record definition, writes a function-style payload onto the node, and returns the operand kinds
 * its children should be encoded with; names with no usable definition are encoded through
 * EncodeNameReference instead. EncodeCellReference and EncodeNameReference resolve a name through
 * the context's named ranges into a 5-byte token, or into a 7-byte token when a sheet reference
 * comes back; EncodeExternalReference builds the 7-byte form for a given book. The three text
 * predicates classify name strings by trailing bracket, pipe, quotes and sheet separator.
 */
using System;

internal partial class RecordEncoder
{
    /// <summary>
    /// Returns one OperandKind per expected argument, and as side effects may change the node's
    /// Kind, Title and Payload.
    /// </summary>
    private OperandKind[] BuildOperandTypes(DocumentNode node, OperandKind kind, GridlineMode mode)
    {
        // Strips one of two recognised prefixes from the name and records which one matched; the
        // flags steer the special-code and unknown-name branches below.
        string name = node.Name();
        bool isLocalName = false;
        bool hasPrefix = false;
        if (name.StartsWith(""))
        {
            name = name.Substring("".Length);
            hasPrefix = true;
        }
        else if (name.StartsWith(""))
        {
            name = name.Substring("".Length);
            isLocalName = true;
        }

        RecordDefinition definition = RecordDefinition.FindRecordByName(name, mode);
        // A definition with a special code is treated as not found, so the node is encoded as a
        // name; its title gets the prefix added unless the name already carried it.
        if (definition != null && RecordDefinition.IsSpecialCode(definition.Code))
        {
            if (!hasPrefix)
            {
                node.Title = "" + node.Title;
            }
            definition = null;
        }

        if (definition == null)
        {
            // Local names are only registered: no payload is written, and UnsetKinds is returned
            // as the child kinds.
            if (isLocalName)
            {
                node.Kind(OperandKind2.Name);
                node.Title = node.Title.Substring("".Length);
                RegisterName(node, node.Title, kind);
                return RecordDefinition.UnsetKinds;
            }

            // Any other unknown name becomes a name-reference token; a failed lookup raises
            // CriteriaException from EncodeNameReference.
            node.Kind(OperandKind2.Name);
            node.Payload(EncodeNameReference(node, node.Title, kind));
            // Children alternate Reference at even positions and Value at odd ones; with 4
            // children the result is Reference, Value, Reference, Value.
            if (name == "")
            {
                OperandKind[] alternating = new OperandKind[node.Children().Count];
                for (int index = 0; index < alternating.Length; index++)
                {
                    alternating[index] = index % 2 != 0 ? OperandKind.Value : OperandKind.Reference;
                }
                return alternating;
            }
            if (name == "")
            {
                OperandKind[] values = new OperandKind[node.Children().Count];
                for (int index = 0; index < values.Length; index++)
                {
                    values[index] = OperandKind.Value;
                }
                return values;
            }
            return RecordDefinition.UnsetKinds;
        }

        // Code 255 is registered as a name rather than given a payload, but still hands back the
        // definition's argument kinds.
        if (definition.Code == 255)
        {
            node.Kind(OperandKind2.Name);
            RegisterName(node, node.Title, kind);
            return definition.ArgKinds;
        }

        // Fixed argument count gives a 3-byte payload: one kind byte, then two code bytes; the
        // argument count is not stored because the definition implies it.
        if (definition.MinArgs == definition.MaxArgs)
        {
            node.Payload(new byte[3]);
            // When IsFlagged holds, the reference byte is written whatever kind was requested.
            if (IsFlagged())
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
                        // An array-returning definition nested under a parent gets the array byte
                        // even when a value is requested.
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
            // Copies the first two bytes of BitConverter's form of the code, e.g. code 4 on a
            // little-endian machine gives 04 00 at offsets 1 and 2.
            Array.Copy(BitConverter.GetBytes(definition.Code), 0, node.Payload(), 1, 2);
            return definition.ArgKinds;
        }

        // Variable argument count gives a 4-byte payload: kind byte, argument count, then two code
        // bytes.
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
        // With null or no children the count byte stays 0; the byte cast wraps larger counts, so
        // 256 children store 0.
        if (node.Children() != null && node.Children().Count != 0)
        {
            node.Payload()[1] = (byte)node.Children().Count;
        }
        Array.Copy(BitConverter.GetBytes(definition.Code), 0, node.Payload(), 2, 2);
        return definition.ArgKinds;
    }

    /// <summary>
    /// Encodes a name as a token, first trying the formula source's own index when that source is a
    /// PivotCache2 or FormulaCell4, and otherwise resolving the upper-cased name through the named
    /// ranges.
    /// </summary>
    private byte[] EncodeCellReference(DocumentNode node, string name, OperandKind kind)
    {
        byte[] result;
        context.GetCurrentSheetIndex();
        string upperName = name.ToUpper();
        try
        {
            byte[] buffer;
            if (context.GetFormulaSource() != null)
            {
                if (context.GetFormulaSource() is PivotCache2)
                {
                    PivotCache2 cache = (PivotCache2)context.GetFormulaSource();
                    int cacheIndex = -1;
                    cacheIndex = cache.GetSheetIndex(name);
                    if (cacheIndex == -1)
                    {
                        // This and any other failure inside the try is caught below and resurfaces
                        // as InvalidFormula with ErrorMessage.
                        throw new CriteriaException(StatusCode.NameNotFound, "");
                    }
                    // The source-specific token is 6 bytes: two fixed leading bytes and the 4-byte
                    // index.
                    buffer = new byte[6];
                    buffer[0] = 24;
                    buffer[1] = 29;
                    Array.Copy(BitConverter.GetBytes(cacheIndex), 0, buffer, 2, 4);
                    return buffer;
                }
                if (context.GetFormulaSource() is FormulaCell4)
                {
                    FormulaCell4 formulaCell = (FormulaCell4)context.GetFormulaSource();
                    int referenceIndex = -1;
                    referenceIndex = formulaCell.ParseReference(name);
                    if (referenceIndex == -1)
                    {
                        throw new CriteriaException(StatusCode.NameNotFound, "");
                    }
                    buffer = new byte[6];
                    buffer[0] = 24;
                    buffer[1] = 29;
                    Array.Copy(BitConverter.GetBytes(referenceIndex), 0, buffer, 2, 4);
                    return buffer;
                }
            }

            // An unresolved node is promoted to Name before lookup, so ResolveExternal is asked
            // for a name match.
            if (node.Kind() == OperandKind2.Unresolved)
            {
                node.Kind(OperandKind2.Name);
            }

            NamedRangeCollection names = context.Names();
            // Without Context the lookup gets sheet index -1.
            int sheetIndex = Context != null ? Context.Context().GetWorksheet().GetIndex() : -1;
            int[] location = names.ResolveExternal(sheetIndex, upperName, node.Kind() == OperandKind2.Name, true);
            int sheetReference = location[0];
            int nameIndex = location[1];

            // A sheet reference of -1 gives the 5-byte form: kind byte, then the name index plus
            // one as a ushort, so index 0 is stored as 01 00.
            if (sheetReference == -1)
            {
                buffer = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, buffer, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        buffer[0] = 35;
                        break;
                    case OperandKind.Value:
                        buffer[0] = 67;
                        break;
                    case OperandKind.Array:
                        buffer[0] = 99;
                        break;
                }
            }
            else
            {
                // The 7-byte form places the sheet reference at offsets 1 and 2 and the one-based
                // name index at offsets 3 and 4.
                buffer = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)sheetReference), 0, buffer, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, buffer, 3, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        buffer[0] = 57;
                        break;
                    case OperandKind.Value:
                        buffer[0] = 89;
                        break;
                    case OperandKind.Array:
                        buffer[0] = 121;
                        break;
                }
            }

            // isDeferred is only ever set here, never cleared, and is set once a resolved name's
            // record data is longer than 8 bytes and matches two marker bytes at offsets 4 and 5.
            if (!isDeferred)
            {
                CellRecord record = context.Names().GetItem(nameIndex);
                byte[] data = record.Data();
                if (data != null && data.Length > 8 && data[4] == 25 && data[5] == 1)
                {
                    isDeferred = true;
                }
            }
            result = buffer;
        }
        catch (Exception)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, ErrorMessage);
        }
        return result;
    }

    /// <summary>
    /// Same token layout as EncodeCellReference, but the name is not upper-cased, the node is
    /// forced to Name first, and no formula-source or deferred checks are made.
    /// </summary>
    private byte[] EncodeNameReference(DocumentNode node, string name, OperandKind kind)
    {
        byte[] result;
        node.Kind(OperandKind2.Name);
        context.GetCurrentSheetIndex();
        try
        {
            byte[] buffer = null;
            NamedRangeCollection names = context.Names();
            int sheetIndex = Context != null ? Context.Context().GetWorksheet().GetIndex() : -1;
            int[] location = names.ResolveExternal(sheetIndex, name, true, true);
            int sheetReference = location[0];
            int nameIndex = location[1];

            if (sheetReference == -1)
            {
                buffer = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, buffer, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        buffer[0] = 35;
                        break;
                    case OperandKind.Value:
                        // Value requests get the value byte only when the node is not a Name; for
                        // names they get the same byte as Reference.
                        if (node.Kind() != OperandKind2.Name)
                        {
                            buffer[0] = 67;
                        }
                        else
                        {
                            buffer[0] = 35;
                        }
                        break;
                    case OperandKind.Array:
                        buffer[0] = 99;
                        break;
                }
            }
            else
            {
                buffer = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)sheetReference), 0, buffer, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, buffer, 3, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        buffer[0] = 57;
                        break;
                    case OperandKind.Value:
                        buffer[0] = 89;
                        break;
                    case OperandKind.Array:
                        buffer[0] = 121;
                        break;
                }
            }
            result = buffer;
        }
        catch (Exception)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, ErrorMessage);
        }
        return result;
    }

    /// <summary>
    /// True only for non-empty text ending in ']'.
    /// </summary>
    private bool IsBracketedName(string text)
    {
        return text.Length > 0 && text[text.Length - 1] == ']';
    }

    private bool IsSimpleSheetName(string text)
    {
        // Needs non-empty text that does not open with a single quote and contains a '|'
        // somewhere.
        return text.Length > 0 && text[0] != '\'' && text.IndexOf('|') != -1;
    }

    /// <summary>
    /// Scans from the end: a '!' outside quotes gives true, a ':' outside quotes gives false, and
    /// quoted runs are skipped whole. "A1:B2" gives false, "S!A1" gives true, and text with
    /// neither, including empty text, gives true.
    /// </summary>
    private bool IsSheetQualifiedName(string text)
    {
        int index = text.Length - 1;
        while (index >= 0)
        {
            char current = text[index];
            if (current == '!')
            {
                return true;
            }
            if (current == '"' || current == '\'')
            {
                char quote = text[index];
                index--;
                while (index >= 0 && text[index] != quote)
                {
                    index--;
                }
            }
            else if (current == ':')
            {
                return false;
            }
            index--;
        }
        return true;
    }

    /// <summary>
    /// Builds a 7-byte external-name token from referenceIndex and a name index found in the
    /// current book's named ranges or in the link of another book.
    /// </summary>
    internal static byte[] EncodeExternalReference(WorkbookContext workbook, int bookIndex, int referenceIndex, int scopeIndex, string name, OperandKind2 nodeKind, OperandKind kind)
    {
        int currentIndex = workbook.GetCurrentSheetIndex();
        byte[] buffer = null;
        int nameIndex = -1;

        if (bookIndex == currentIndex)
        {
            // If IndexOf returns -1, the stored one-based index becomes 0.
            nameIndex = workbook.GetNamedRanges().IndexOf(scopeIndex, name);
        }
        else
        {
            // Drops the first and last characters whenever the name opens with a quote and is
            // longer than 2, so "'Ab'" becomes "Ab".
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            Hyperlink3 link = workbook.GetExternalLinks().GetLink(bookIndex);
            if (link.Entries().Count > 0)
            {
                // Matching ignores case by upper-casing both sides, and with no break the last
                // matching entry wins.
                for (int index = 0; index < link.Entries().Count; index++)
                {
                    CellRecord3 entry = (CellRecord3)link.Entries()[index];
                    if (entry.Text().ToUpper() == name)
                    {
                        nameIndex = index;
                    }
                }
            }
            // An unknown name is appended to the link, and the index returned by Add is the one
            // encoded.
            if (nameIndex == -1)
            {
                CellRecord3 newEntry = new CellRecord3(link);
                newEntry.SetText(name);
                nameIndex = link.Entries().Add(newEntry);
            }
        }

        buffer = new byte[7];
        switch (kind)
        {
            case OperandKind.Reference:
                buffer[0] = 57;
                break;
            case OperandKind.Value:
                buffer[0] = 89;
                break;
            case OperandKind.Array:
                buffer[0] = 121;
                break;
        }
        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, buffer, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, buffer, 3, 2);
        return buffer;
    }
}
