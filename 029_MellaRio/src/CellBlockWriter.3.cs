/*
 * Turns parsed formula nodes into short byte records for function calls, defined names and
 * references into other workbooks. BuildCellValueRecords looks a function up by name and writes a
 * fixed- or variable-argument record, or falls back to a name record through BuildReferenceRecord
 * when the function is not known. The name builders resolve a name against the workbook's name
 * collection, or against the current table, and emit a 5-byte local or 7-byte external record
 * whose first byte depends on the operand kind. The static helpers ResolveCellRange and
 * LocateSheetIndex find or create external reference entries and rows in the reference table, so
 * they add to shared workbook state as a side effect. Three small string tests check for brackets,
 * a sheet qualifier and a separator character.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellBlockWriter
{
    #region Function Tokens

    private OperandKind[] BuildCellValueRecords(FormulaNode2 node, OperandKind kind, ParseOptions options)
    {
        string functionName = node.Text;
        // The prefix is removed before the lookup, so a name written with or without it resolves
        // to the same function.
        if (functionName.StartsWith(RecordTableEnumerator.GetString("", 1)))
        {
            functionName = functionName.Substring(RecordTableEnumerator.GetString("", 1).Length);
        }

        BinaryConstants function = BinaryConstants.Find(functionName, options);
        // A function found with code 480 is handled exactly like an unknown name.
        if (function != null && function.Code == 480)
        {
            function = null;
        }

        //unknown functions are written as name references
        if (function == null)
        {
            // Unknown functions become name records. The node is re-tagged first so later passes
            // treat it as a name, and the default argument kinds are returned because the function
            // has no kinds of its own.
            node.Kind(NodeKind.NameReference);
            node.Data = this.BuildReferenceRecord(node, node.Token, kind);
            return BinaryConstants.DefaultArgumentKinds;
        }

        // Code 255 is also written as a name, through WriteSharedString, but this path keeps the
        // function's own argument kinds.
        if (function.Code == 255)
        {
            node.Kind(NodeKind.NameReference);
            WriteSharedString(node, node.Token, kind);
            return function.ArgumentKinds;
        }

        //fixed number of arguments
        if (function.MinArguments == function.MaxArguments)
        {
            // Fixed-arity record layout: byte 0 is the token kind and bytes 1–2 hold the function
            // code. No argument count is stored because the function already defines it.
            node.Data = new byte[3];
            // When IsPrimary() holds, the reference form 33 is used whatever operand kind was
            // asked for.
            if (IsPrimary())
            {
                node.Data[0] = 33;
            }
            else
            {
                switch (kind)
                {
                    case OperandKind.Reference:
                        node.Data[0] = 33;
                        break;
                    case OperandKind.Value:
                        // A value-context call keeps 65 unless the function returns an array and
                        // the node has a parent. In that case it takes the array form 97. For
                        // example, an array-returning function nested as an argument gets 97,
                        // while the same function at the root gets 65.
                        if (function.ReturnKind != OperandKind.Array || node.Parent() == null)
                        {
                            node.Data[0] = 65;
                        }
                        else
                        {
                            node.Data[0] = 97;
                        }
                        break;
                    case OperandKind.Array:
                        node.Data[0] = 97;
                        break;
                }
            }
            // Only the low two bytes of the code are copied, so codes above 65535 would be cut
            // short.
            Array.Copy(BitConverter.GetBytes(function.Code), 0, node.Data, 1, 2);
            return function.ArgumentKinds;
        }

        //variable number of arguments
        node.Data = new byte[4];
        switch (kind)
        {
            case OperandKind.Reference:
                node.Data[0] = 34;
                break;
            case OperandKind.Value:
                node.Data[0] = 66;
                break;
            case OperandKind.Array:
                node.Data[0] = 98;
                break;
        }
        if (node.Arguments != null && node.Arguments().Count != 0)
        {
            // The count is cast to a byte, so more than 255 arguments would wrap. With no
            // arguments, byte 1 stays 0.
            node.Data[1] = (byte)node.Arguments().Count;
        }
        Array.Copy(BitConverter.GetBytes(function.Code), 0, node.Data, 2, 2);
        return function.ArgumentKinds;
    }

    #endregion

    #region Name Tokens

    private byte[] BuildStringRecord(FormulaNode2 node, string name, OperandKind kind)
    {
        byte[] data;
        byte[] result;
        // Called before any lookup so that a local reference entry exists for the name collection
        // to refer to.
        output.EnsureLocalReference();
        try
        {
            if (output.GetCurrentTable() != null)
            {
                // Inside an ArrayTable or Formula4 context, the name is resolved against that
                // table rather than the workbook. The result is 6 bytes: two fixed header bytes
                // followed by a 4-byte index.
                if (output.GetCurrentTable() is ArrayTable)
                {
                    ArrayTable table = (ArrayTable)output.GetCurrentTable();
                    int tableIndex = -1;
                    tableIndex = table.IndexOf(name);
                    if (tableIndex == -1)
                    {
                        // This exception is thrown inside the try, so the catch below replaces it.
                        // Callers receive InvalidFormula, not UnknownName.
                        throw new RecordException(ErrorCode.UnknownName, RecordTableEnumerator.GetString("", 13));
                    }
                    data = new byte[6];
                    data[0] = 24;
                    data[1] = 29;
                    Array.Copy(BitConverter.GetBytes(tableIndex), 0, data, 2, 4);
                    return data;
                }
                if (output.GetCurrentTable() is Formula4)
                {
                    Formula4 formula = (Formula4)output.GetCurrentTable();
                    int referenceIndex = -1;
                    referenceIndex = formula.FindReferenceIndex(name);
                    if (referenceIndex == -1)
                    {
                        throw new RecordException(ErrorCode.UnknownName, RecordTableEnumerator.GetString("", 13));
                    }
                    data = new byte[6];
                    data[0] = 24;
                    data[1] = 29;
                    Array.Copy(BitConverter.GetBytes(referenceIndex), 0, data, 2, 4);
                    return data;
                }
            }

            // A plain identifier is promoted to a name reference, which also sets the flag passed
            // to LookupName below.
            if (node.Kind() == NodeKind.Identifier)
            {
                node.Kind(NodeKind.NameReference);
            }

            NameRecordCollection names = output.GetNames();
            // With no owner, -1 is passed as the sheet index. Otherwise the active sheet's index
            // scopes the name lookup.
            int sheetIndex = owner == null ? -1 : owner.Workbook2().GetActiveSheet().GetIndex();
            // LookupName returns a pair: [0] is the external index, or -1 for a local name, and
            // [1] is the zero-based name index.
            int[] location = names.LookupName(sheetIndex, name, node.Kind() == NodeKind.NameReference, true);
            int externIndex = location[0];
            int nameIndex = location[1];

            if (externIndex == -1)
            {
                data = new byte[5];
                // Name indexes are stored one-based. For example, the first name (index 0) is
                // written as 1.
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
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
                // External layout: byte 0 is the kind, bytes 1–2 are the external index, and bytes
                // 3–4 are the one-based name index. Bytes 5–6 stay zero.
                data = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, data, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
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
            // Any failure while building, including a failed lookup, surfaces as a single
            // InvalidFormula error.
            throw new RecordException(ErrorCode.InvalidFormula, DefaultText);
        }
        return result;
    }

    /// <summary>
    /// Same encoding as BuildStringRecord, but with no table-context branch. The node is always
    /// forced to a name reference and the lookup flag is fixed to true.
    /// </summary>
    private byte[] BuildReferenceRecord(FormulaNode2 node, string name, OperandKind kind)
    {
        byte[] data;
        byte[] result;
        node.Kind(NodeKind.NameReference);
        output.EnsureLocalReference();
        try
        {
            NameRecordCollection names = output.GetNames();
            int sheetIndex = owner == null ? -1 : owner.Workbook2().GetActiveSheet().GetIndex();
            int[] location = names.LookupName(sheetIndex, name, true, true);
            int externIndex = location[0];
            int nameIndex = location[1];

            if (externIndex == -1)
            {
                data = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 35;
                        break;
                    case OperandKind.Value:
                        if (node.Kind() != NodeKind.NameReference)
                        {
                            data[0] = 67;
                        }
                        else
                        {
                            data[0] = 35;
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
                Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, data, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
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
            throw new RecordException(ErrorCode.InvalidFormula, DefaultText);
        }
        return result;
    }

    #endregion

    #region Formula Check

    /// <summary>
    /// True only for a non-empty string that starts with '[' and ends with ']'. For example, "[a]"
    /// passes and "[a" fails. A single "]" or "[" fails because both ends must match.
    /// </summary>
    private bool IsBracketedName(string value)
    {
        if (value.Length <= 0)
        {
            return false;
        }
        if (value[0] != '[')
        {
            return false;
        }
        if (value[value.Length - 1] != ']')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when the value is non-empty, does not start with an apostrophe, and contains '|'
    /// somewhere.
    /// </summary>
    private bool IsValidSheetName(string value)
    {
        if (value.Length <= 0)
        {
            return false;
        }
        if (value[0] == '\'')
        {
            return false;
        }
        if (value.IndexOf('|') == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Scans from the end. A '!' found before any ':' gives true, and a ':' found first gives
    /// false. A string with neither character, including an empty one, gives true. For example,
    /// "Sheet1!A1" gives true, "A1:B2" gives false, and "A1" gives true.
    /// </summary>
    private bool IsSheetQualified(string value)
    {
        int i = value.Length - 1;
        while (i >= 0)
        {
            if (value[i] == '!')
            {
                return true;
            }

            if (value[i] == ':')
            {
                return false;
            }
            i--;
        }
        return true;
    }

    #endregion

    #region External References

    internal static byte[] BuildCellReferenceRecord(Workbook2 workbook, int referenceIndex, int externSheetIndex, int sheetIndex, string name, NodeKind nodeKind, OperandKind kind)
    {
        // The local reference index is compared with the requested one to decide whether the name
        // belongs to this workbook or to an external reference.
        int localIndex = workbook.EnsureLocalReference();
        byte[] data = null;
        int nameIndex = -1;

        if (referenceIndex == localIndex)
        {
            nameIndex = workbook.GetNames().EnsureNameAt(sheetIndex, name);
        }
        else
        {
            // Surrounding apostrophes are stripped only when the name is longer than two
            // characters. Matching is case-insensitive because both sides are upper-cased.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            ExternalReference2 reference = workbook.GetExternalReferences()[referenceIndex];
            for (int i = 0; i < reference.Parts().Count; i++)
            {
                CellRecord4 part = (CellRecord4)reference.Parts()[i];
                // There is no break here, so if several parts match, the last matching index is
                // kept.
                if (part.Name.ToUpper() == name)
                {
                    nameIndex = i;
                }
            }
            if (nameIndex == -1)
            {
                // A missing name is appended to the reference's parts. Its upper-cased form
                // becomes the stored name, and its position becomes the index.
                CellRecord4 newPart = new CellRecord4(reference);
                newPart.Name = name;
                nameIndex = reference.Parts().Add(newPart);
            }
        }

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
        // The record holds the caller's externSheetIndex unchanged, followed by the one-based name
        // index, in the same 7-byte layout as the external name records above.
        Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, data, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
        return data;
    }

    private static int[] ResolveCellRange(Workbook2 workbook, string address, string sheetName, bool isExternal)
    {
        int referenceIndex = 0;
        int sheetRangeIndex = 0;
        RangeList references = workbook.GetExternalReferences();
        address = ExternalReference2.EscapeName(address, EncodingKind.Default);
        bool found = false;
        ExternalReference2 reference;

        if (references != null)
        {
            // A purely numeric address is taken as a direct index into the reference list and is
            // not matched by text.
            if (TextHelper.IsNumber(address))
            {
                referenceIndex = int.Parse(address);
                reference = references[referenceIndex];
                int[] sheetIndices = LocateSheetIndex(workbook, reference, reference.Address, sheetName, referenceIndex);
                // If the address does not match, LocateSheetIndex returns null and sheet index 0
                // is used.
                int sheetIndex = sheetIndices != null ? sheetIndices[0] : 0;
                sheetRangeIndex = workbook.GetReferenceTable().IndexOf(referenceIndex, sheetIndex);
                return new int[] { referenceIndex, sheetRangeIndex };
            }

            for (int i = 0; i < references.Count; i++)
            {
                reference = references[i];
                // Only entries whose IsUnset is true go on to the address and sheet comparison.
                if (!reference.IsUnset)
                {
                    continue;
                }
                int[] sheetIndices = LocateSheetIndex(workbook, reference, address, sheetName, i);
                found = sheetIndices != null;
                if (found)
                {
                    referenceIndex = i;
                    sheetRangeIndex = workbook.GetReferenceTable().IndexOf(i, sheetIndices[0]);
                    break;
                }
            }
        }

        if (!found)
        {
            // When no list exists yet, an internal entry is created first. The new external
            // reference therefore lands at index 1. For example, with a null list the internal
            // entry takes 0 and the external one takes 1.
            if (workbook.GetExternalReferences() == null)
            {
                workbook.SetExternalReferences(new RangeList());
                reference = new ExternalReference2();
                reference.Kind(CellValueKind3.Internal);
                workbook.GetExternalReferences().Add(reference);
            }

            reference = new ExternalReference2();
            reference.Kind(CellValueKind3.External);
            reference.Address = address;
            // Count is read before Add, so this equals the Count - 1 used for the reference-table
            // rows below.
            referenceIndex = workbook.GetExternalReferences().Count;
            workbook.GetExternalReferences().Add(reference);

            if (sheetName == null || sheetName == "")
            {
                // With no sheet name, the row uses 65534 for both bounds, the same value
                // LocateSheetIndex uses for the no-sheet case.
                reference.SheetNames(new string[] { RecordTableEnumerator.GetString("", 9) });
                sheetRangeIndex = workbook.GetReferenceTable().Add((ushort)(workbook.GetExternalReferences().Count - 1), (ushort)65534, (ushort)65534);
            }
            else
            {
                reference.SheetNames(new string[] { sheetName });
                sheetRangeIndex = workbook.GetReferenceTable().Add((ushort)(workbook.GetExternalReferences().Count - 1), (ushort)0, (ushort)0);
            }
        }

        return new int[] { referenceIndex, sheetRangeIndex };
    }

    private static int[] LocateSheetIndex(Workbook2 workbook, ExternalReference2 reference, string address, string sheetName, int referenceIndex)
    {
        int sheetIndex = -1;
        // The address comparison ignores case. Any mismatch returns null, which callers treat as
        // "not this reference".
        if (string.Compare(reference.Address, address, true) != 0)
        {
            return null;
        }

        bool found = false;
        if (sheetName == null || sheetName == "")
        {
            // A 65534 row is added for this reference only if none exists, so repeated calls do
            // not duplicate it.
            int rangeIndex = workbook.GetReferenceTable().IndexOf((ushort)referenceIndex, 65534);
            if (rangeIndex == -1)
            {
                workbook.GetReferenceTable().Add((ushort)referenceIndex, (ushort)65534, (ushort)65534);
            }
            sheetIndex = 65534;
            return new int[] { sheetIndex };
        }

        // The sheet name is upper-cased before searching. A name that is not found is therefore
        // added in upper case.
        sheetName = sheetName.ToUpper();
        for (int i = 0; i < reference.SheetNames().Length; i++)
        {
            if (reference.SheetNames()[i].ToUpper() == sheetName)
            {
                sheetIndex = i;
                found = true;
                break;
            }
        }

        if (!found)
        {
            // A new sheet is appended, and its position becomes both the first and last bound of a
            // new reference-table row.
            reference.AddSheetName(sheetName);
            sheetIndex = reference.SheetNames().Length - 1;
            workbook.GetReferenceTable().Add((ushort)referenceIndex, (ushort)sheetIndex, (ushort)sheetIndex);
        }
        return new int[] { sheetIndex };
    }

    #endregion
}
