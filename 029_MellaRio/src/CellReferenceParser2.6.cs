/*
 * Turns parsed formula nodes into byte tokens for function calls, defined names and names in
 * external workbooks, and also holds helpers that test name text and find or create external-link
 * and reference-table entries. EncodeTokenArray looks up a function by the node's label and writes
 * its token into the node's payload, falling back to EncodeRangeToken when no usable function is
 * found. The name encoders ask the range resolver for a link index and a name index and pack them,
 * in BitConverter byte order, into 5- or 7-byte tokens. ResolveReference and FindIndexInSheet both
 * read and extend the workbook's external-link collection and reference table. Each token's first
 * byte is one of three codes, picked by value kind: Reference, Value or Array.
 */
using System;

internal partial class CellReferenceParser2
{
    /// <summary>
    /// Writes the token for a function-call node into its payload and returns the parameter classes
    /// its arguments should be encoded with. A label with the prefix removed is looked up with the
    /// given flags.
    /// </summary>
    private ValueKind2[] EncodeTokenArray(SpreadsheetNode node, ValueKind2 valueKind, ParseFlags flags)
    {
        string name = node.Label();
        if (name.StartsWith("fco"))
        {
            name = name.Substring("fco".Length);
        }

        FunctionDef function = FunctionDef.FindFunction(name, flags);
        // Function id 480 is handled the same as a label with no matching function.
        if (function != null && function.Id == 480)
        {
            function = null;
        }

        // The node becomes a name and gets a range token built from its tag. FunctionDef.RefParams
        // is returned in place of a function's own parameter classes.
        if (function == null)
        {
            node.NodeKind(NodeKind3.Name);
            node.Payload(EncodeRangeToken(node, node.tag, valueKind));
            return FunctionDef.RefParams;
        }

        if (function.Id == 255)
        {
            node.NodeKind(NodeKind3.Name);
            WriteStringCell(node, node.tag, valueKind);
            return function.ParamClasses;
        }

        // Fixed-argument functions get a 3-byte payload: the code, then two bytes of the id. There
        // is no argument-count byte, because the count is already known from the definition.
        if (function.MinArgs == function.MaxArgs)
        {
            node.Payload(new byte[3]);
            // When IsLocked() is true, the Reference code is written whatever the value kind is.
            if (IsLocked())
            {
                node.Payload()[0] = 33;
            }
            else
            {
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        node.Payload()[0] = 33;
                        break;
                    case ValueKind2.Value:
                        // A Value request is raised to the Array code only when the function
                        // returns an array and the node has a parent.
                        if (function.ReturnClass == ValueKind2.Array && node.Parent() != null)
                        {
                            node.Payload()[0] = 97;
                        }
                        else
                        {
                            node.Payload()[0] = 65;
                        }
                        break;
                    case ValueKind2.Array:
                        node.Payload()[0] = 97;
                        break;
                }
            }
            // Only the first two bytes of the id are copied. On a little-endian platform these are
            // the low 16 bits.
            Array.Copy(BitConverter.GetBytes(function.Id), 0, node.Payload(), 1, 2);
            return function.ParamClasses;
        }

        // Variable-argument functions get a 4-byte payload: the code, the argument count, then the
        // 2-byte id at offset 2.
        node.Payload(new byte[4]);
        switch (valueKind)
        {
            case ValueKind2.Reference:
                node.Payload()[0] = 34;
                break;
            case ValueKind2.Value:
                node.Payload()[0] = 66;
                break;
            case ValueKind2.Array:
                node.Payload()[0] = 98;
                break;
        }
        // With no children the count byte stays 0. The cast keeps only the low 8 bits of the
        // count, so 256 children would be stored as 0.
        if (node.Children() != null && node.Children().Count != 0)
        {
            node.Payload()[1] = (byte)node.Children().Count;
        }
        Array.Copy(BitConverter.GetBytes(function.Id), 0, node.Payload(), 2, 2);
        return function.ParamClasses;
    }

    /// <summary>
    /// Encodes a name, first trying the current lookup context and then the workbook's defined
    /// names. Any exception inside the try, including the undefined-name errors thrown below,
    /// reaches the caller as an InvalidFormula error that carries errorMessage.
    /// </summary>
    private byte[] EncodeNamedToken(SpreadsheetNode node, string name, ValueKind2 valueKind)
    {
        byte[] token;
        NameLookup.ActiveSheetIndex();
        try
        {
            if (NameLookup.CurrentContext() != null)
            {
                if (NameLookup.CurrentContext() is FormatDescriptor)
                {
                    FormatDescriptor descriptor = (FormatDescriptor)NameLookup.CurrentContext();
                    int index = descriptor.IndexOfName(name);
                    if (index == -1)
                    {
                        throw new FormulaException3(ErrorCode.UndefinedName, "");
                    }
                    // Both context branches build the same 6-byte token: two fixed bytes, then the
                    // full 4-byte index found in that context.
                    token = new byte[6];
                    token[0] = 24;
                    token[1] = 29;
                    Array.Copy(BitConverter.GetBytes(index), 0, token, 2, 4);
                    return token;
                }
                if (NameLookup.CurrentContext() is ParsedFormula)
                {
                    ParsedFormula formula = (ParsedFormula)NameLookup.CurrentContext();
                    int index = formula.FindReferenceIndex(name);
                    if (index == -1)
                    {
                        throw new FormulaException3(ErrorCode.UndefinedName, "");
                    }
                    token = new byte[6];
                    token[0] = 24;
                    token[1] = 29;
                    Array.Copy(BitConverter.GetBytes(index), 0, token, 2, 4);
                    return token;
                }
            }

            // An identifier is turned into a name before resolving, so the flag passed to
            // ResolveName is true in that case as well.
            if (node.NodeKind() == NodeKind3.Identifier)
            {
                node.NodeKind(NodeKind3.Name);
            }

            RangeResolver resolver = NameLookup.GetRangeResolver();
            // -1 is used as the sheet index when there is no workbook context.
            int sheetIndex = WorkbookContext == null ? -1 : WorkbookContext.ActiveSheet().Owner().Index();
            int[] location = resolver.ResolveName(sheetIndex, name, node.NodeKind() == NodeKind3.Name, true);
            int linkIndex = location[0];
            int nameIndex = location[1];

            // With no link index, the token holds 5 bytes: the code, then the name index plus one
            // in bytes 1–2. Bytes 3–4 stay zero. For example, name index 4 is stored as 5.
            if (linkIndex == -1)
            {
                token = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 1, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        token[0] = 35;
                        break;
                    case ValueKind2.Value:
                        token[0] = 67;
                        break;
                    case ValueKind2.Array:
                        token[0] = 99;
                        break;
                }
            }
            else
            {
                // With a link index, the token holds 7 bytes: the code, the 2-byte link index, the
                // one-based 2-byte name index, then two zero bytes.
                token = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)linkIndex), 0, token, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 3, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        token[0] = 57;
                        break;
                    case ValueKind2.Value:
                        token[0] = 89;
                        break;
                    case ValueKind2.Array:
                        token[0] = 121;
                        break;
                }
            }
        }
        catch (Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, errorMessage);
        }
        return token;
    }

    /// <summary>
    /// Works like the defined-name part of EncodeNamedToken, but it skips the context lookup and
    /// always resolves with the name flag set. The node is marked as a name before resolving.
    /// </summary>
    private byte[] EncodeRangeToken(SpreadsheetNode node, string name, ValueKind2 valueKind)
    {
        byte[] token;
        node.NodeKind(NodeKind3.Name);
        NameLookup.ActiveSheetIndex();
        try
        {
            RangeResolver resolver = NameLookup.GetRangeResolver();
            int sheetIndex = WorkbookContext == null ? -1 : WorkbookContext.ActiveSheet().Owner().Index();
            int[] location = resolver.ResolveName(sheetIndex, name, true, true);
            int linkIndex = location[0];
            int nameIndex = location[1];

            if (linkIndex == -1)
            {
                token = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 1, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        token[0] = 35;
                        break;
                    case ValueKind2.Value:
                        token[0] = node.NodeKind() != NodeKind3.Name ? (byte)67 : (byte)35;
                        break;
                    case ValueKind2.Array:
                        token[0] = 99;
                        break;
                }
            }
            else
            {
                token = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)linkIndex), 0, token, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 3, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        token[0] = 57;
                        break;
                    case ValueKind2.Value:
                        token[0] = 89;
                        break;
                    case ValueKind2.Array:
                        token[0] = 121;
                        break;
                }
            }
        }
        catch (Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, errorMessage);
        }
        return token;
    }

    private bool IsBracketedName(string name)
    {
        return name.Length > 0 && name[0] == '[' && name[name.Length - 1] == ']';
    }

    private bool IsUnquotedName(string name)
    {
        // This is true for text such as "a|b" and false for "'a|b" or text with no '|'.
        return name.Length > 0 && name[0] != '\'' && name.IndexOf('|') != -1;
    }

    /// <summary>
    /// Scans from the end of the text and stops at whichever of '!' or ':' comes first. "Sheet1!A1"
    /// gives true, "Sheet1!A1:B2" gives false because the ':' is reached first, and text containing
    /// neither character, including empty text, gives true.
    /// </summary>
    private bool HasSheetPrefix(string text)
    {
        for (int i = text.Length - 1; i >= 0; i--)
        {
            char ch = text[i];
            if (ch == '!')
            {
                return true;
            }
            if (ch == ':')
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Builds a 7-byte external-name token. When linkIndex equals the active sheet index, the name
    /// is looked up through the range resolver; otherwise it is matched among the link's external
    /// names.
    /// </summary>
    internal static byte[] EncodeNameReference(Workbook2 workbook, int linkIndex, int referenceIndex, int sheetIndex, string name, NodeKind3 nodeKind, ValueKind2 valueKind)
    {
        int currentIndex = workbook.ActiveSheetIndex();
        byte[] token;
        int nameIndex = -1;

        if (linkIndex == currentIndex)
        {
            nameIndex = workbook.GetRangeResolver().FindName(sheetIndex, name);
        }
        else
        {
            // The first and last characters are dropped, so "'Rate'" becomes "Rate" and then
            // "RATE" for the case-insensitive match.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            ExternalLink link = workbook.ExternalLinks().GetItem(linkIndex);
            // The loop does not stop at a match, so if several names match, the index of the last
            // one is kept.
            for (int i = 0; i < link.ExternalNames().Count; i++)
            {
                FormulaRecord record = (FormulaRecord)link.ExternalNames()[i];
                if (record.SourceText().ToUpper() == name)
                {
                    nameIndex = i;
                }
            }
            // A name that is not found is added as a new record, and the index returned by Add is
            // used.
            if (nameIndex == -1)
            {
                FormulaRecord record = new FormulaRecord(link);
                record.SourceText(name);
                nameIndex = link.ExternalNames().Add(record);
            }
        }

        token = new byte[7];
        switch (valueKind)
        {
            case ValueKind2.Reference:
                token[0] = 57;
                break;
            case ValueKind2.Value:
                token[0] = 89;
                break;
            case ValueKind2.Array:
                token[0] = 121;
                break;
        }
        // The token holds referenceIndex, not linkIndex, in bytes 1–2, followed by the one-based
        // name index.
        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, token, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 3, 2);
        return token;
    }

    /// <summary>
    /// Returns the link index and the reference-table entry index for a path and sheet, adding a
    /// new link and entry when none match.
    /// </summary>
    private static int[] ResolveReference(Workbook2 workbook, string path, string sheetName, bool flag)
    {
        int linkIndex = 0;
        int entryIndex = 0;
        ReferenceCollection links = workbook.ExternalLinks();
        path = ExternalLink.NormalizePath(path, CalcMode.Default);
        bool found = false;
        ExternalLink link;

        if (links != null)
        {
            // A numeric path is taken as a link index directly. Because the link's own target is
            // passed, the target check in FindIndexInSheet always matches.
            if (NameValidator.IsNumeric(path))
            {
                linkIndex = int.Parse(path);
                link = links.GetItem(linkIndex);
                int[] sheet = FindIndexInSheet(workbook, link, link.Target, sheetName, linkIndex);
                int sheetIndex = sheet != null ? sheet[0] : 0;
                entryIndex = workbook.ReferenceTable().IndexOfReference(linkIndex, sheetIndex);
                return new int[] { linkIndex, entryIndex };
            }

            for (int i = 0; i < links.Count; i++)
            {
                link = links.GetItem(i);
                // Only links whose IsNone is true are searched, and the first one with a matching
                // target is used.
                if (!link.IsNone)
                {
                    continue;
                }
                int[] sheet = FindIndexInSheet(workbook, link, path, sheetName, i);
                found = sheet != null;
                if (found)
                {
                    linkIndex = i;
                    entryIndex = workbook.ReferenceTable().IndexOfReference(i, sheet[0]);
                    break;
                }
            }
        }

        if (found)
        {
            return new int[] { linkIndex, entryIndex };
        }

        // A new collection gets a Self link at position 0, so the first added path goes to index
        // 1.
        if (workbook.ExternalLinks() == null)
        {
            workbook.SetExternalLinks(new ReferenceCollection());
            ExternalLink self = new ExternalLink();
            self.Kind = RecordKind.Self;
            workbook.ExternalLinks().Add(self);
        }

        link = new ExternalLink();
        link.Kind = RecordKind.None;
        link.Target = path;
        // The index is read before Add, so it equals the Count - 1 that is passed to AddReference
        // below.
        linkIndex = workbook.ExternalLinks().Count;
        workbook.ExternalLinks().Add(link);

        // With no sheet name, the link gets a single placeholder sheet and a reference with 65534
        // as both the first and last values. A named sheet is recorded as sheet 0.
        if (sheetName == null || sheetName == "")
        {
            link.SheetNames = new string[] { "fcv" };
            entryIndex = workbook.ReferenceTable().AddReference((ushort)(workbook.ExternalLinks().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            link.SheetNames = new string[] { sheetName };
            entryIndex = workbook.ReferenceTable().AddReference((ushort)(workbook.ExternalLinks().Count - 1), (ushort)0, (ushort)0);
        }
        return new int[] { linkIndex, entryIndex };
    }

    /// <summary>
    /// Returns null when the link's target differs from the path, ignoring case. Otherwise it
    /// returns a one-element array holding the sheet position.
    /// </summary>
    private static int[] FindIndexInSheet(Workbook2 workbook, ExternalLink link, string path, string sheetName, int linkIndex)
    {
        int index = -1;
        if (string.Compare(link.Target, path, true) != 0)
        {
            return null;
        }

        bool found = false;
        // With no sheet name, a 65534 reference entry is added if one is missing, and 65534 itself
        // is returned as the index.
        if (sheetName == null || sheetName == "")
        {
            int entry = workbook.ReferenceTable().IndexOfReference((ushort)linkIndex, 65534);
            if (entry == -1)
            {
                workbook.ReferenceTable().AddReference((ushort)linkIndex, (ushort)65534, (ushort)65534);
            }
            index = 65534;
            return new int[] { index };
        }

        // Because the name is upper-cased here, a sheet added below is stored in upper case.
        sheetName = sheetName.ToUpper();
        for (int i = 0; i < link.SheetNames.Length; i++)
        {
            if (link.SheetNames[i].ToUpper() == sheetName.ToUpper())
            {
                index = i;
                found = true;
                break;
            }
        }

        // An unknown sheet is appended to the link, and a reference entry is added that uses its
        // new position as both the first and last sheet.
        if (!found)
        {
            link.AddSheetName(sheetName);
            index = link.SheetNames.Length - 1;
            workbook.ReferenceTable().AddReference((ushort)linkIndex, (ushort)index, (ushort)index);
        }
        return new int[] { index };
    }
}
