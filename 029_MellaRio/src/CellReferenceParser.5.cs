/*
 * Turns a parsed formula node for a function call or a defined name into the byte payload the node
 * carries, and reports which value class each argument of the call should be parsed in.
 * ParseTokens looks the call's label up with FunctionDef.FindFunction. A fixed-arity function gets
 * a three-byte payload and a variable-arity one gets four; a label with no usable definition
 * becomes a name reference built by EncodeNameRef. EncodeReference and EncodeExternalName build
 * name-reference payloads from the workbook's name tables. In every encoder the lead byte depends
 * on whether the caller wants a Reference, Value or Array result.
 */
using System;
using System.Text;
internal partial class CellReferenceParser
{
    /// <summary>
    /// Returns the value classes to use for the node's arguments, and fills in node's kind, payload
    /// or tag as side effects.
    /// </summary>
    private ValueKind2[] ParseTokens(SpreadsheetNode node, ValueKind2 valueKind, ParseFlags flags)
    {
        string label;
        label = node.Label();
        bool isForwarded;
        isForwarded = false;
        bool isQualified;
        isQualified = false;
        // The two prefix checks are exclusive, so at most one prefix is stripped. The first marks
        // the call as qualified and the second as forwarded.
        if (label.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰴ蝻莨賈", 3)))
        {
            label = label.Substring(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰴ蝻莨賈", 3).Length);
            isQualified = true;
        }
        else if (label.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰳ賒蜚莬萺蜚ⴎ蛊蜊覊螱賒蜚莬萺蜚", 3)))
        {
            label = label.Substring(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰳ賒蜚莬萺蜚ⴎ蛊蜊覊螱賒蜚莬萺蜚", 3).Length);
            isForwarded = true;
        }
        FunctionDef function;
        function = FunctionDef.FindFunction(label, flags);
        // A function found with a placeholder id is treated as unknown. Unless the label was
        // qualified, node.tag gets another constant prefix in front, and the node then goes down
        // the unknown-name path below.
        if (function != null && FunctionDef.IsPlaceholderId(function.Id))
        {
            if (!isQualified)
            {
                node.tag = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰳ蛻熯《设賛蘉蔰豧莥ħ藉蔓蛼熱蔞蘂蛼竾Ⱂ", 3) + node.tag;
            }
            function = null;
        }
        if (function == null)
        {
            node.NodeKind(NodeKind3.Function);
            // A forwarded call strips the forwarded prefix from node.tag, not from label, before
            // writing the tag as a shared string.
            if (isForwarded)
            {
                node.tag = node.tag.Substring(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪覬蹡蔣茋襥萂茋Ⰳ賒蜚莬萺蜚ⴎ蛊蜊覊螱賒蜚莬萺蜚", 3).Length);
                this.WriteSharedString(node, node.tag, valueKind);
                return FunctionDef.RefParams;
            }
            node.Payload(this.EncodeNameRef(node, node.tag, valueKind));
            // For this one label the argument classes alternate by position: indexes 0, 2 and 4
            // get Reference, and 1, 3 and 5 get Value. A node with zero children gets an empty
            // array.
            if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3))
            {
                ValueKind2[] classes = new ValueKind2[node.Children().Count];
                for (int index = 0; index < classes.Length; index++)
                {
                    classes[index] = (index % 2 == 0) ? ValueKind2.Reference : ValueKind2.Value;
                }
                return classes;
            }
            return FunctionDef.RefParams;
        }
        // Id 255 is written through WriteSharedString like a forwarded call, but it returns the
        // definition's own parameter classes.
        if (function.Id == 255)
        {
            node.NodeKind(NodeKind3.Function);
            this.WriteSharedString(node, node.tag, valueKind);
            return function.ParamClasses;
        }
        // Fixed arity: byte 0 is the class byte and bytes 1–2 take the first two bytes
        // BitConverter yields for the id. Payload byte 0 stays 0 if valueKind matches no case.
        if (function.MinArgs == function.MaxArgs)
        {
            node.Payload(new byte[3]);
            // When GetIsMerged is true, the Reference byte 33 is used whatever class was asked
            // for.
            if (this.GetIsMerged())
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
                        // A Value request for an array-returning function that has a parent node
                        // is promoted to the Array byte 97. At the root it keeps 65.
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
            System.Array.Copy(System.BitConverter.GetBytes(function.Id), 0, node.Payload(), 1, 2);
        }
        else
        {
            // Variable arity: byte 0 is the class byte (34/66/98), byte 1 the argument count, and
            // bytes 2–3 the id. With no children, byte 1 keeps its 0.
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
            if (node.Children() != null && node.Children().Count != 0)
            {
                node.Payload()[1] = (byte)node.Children().Count;
            }
            System.Array.Copy(System.BitConverter.GetBytes(function.Id), 0, node.Payload(), 2, 2);
        }
        return function.ParamClasses;
    }
    /// <summary>
    /// Builds a name-token payload for name. Any exception inside the try surfaces as a
    /// FormulaException3 with InvalidFormula and DefaultPrefix, including the two UnknownName
    /// exceptions thrown here.
    /// </summary>
    private byte[] EncodeReference(SpreadsheetNode node, string name, ValueKind2 valueKind)
    {
        byte[] bytes = null;
        Workbook.ffe();
        string upperName = name.ToUpper();
        try
        {
            if (Workbook.fdz() != null)
            {
                // When fdz() holds a FormatDescriptor or a ParsedFormula, the name is resolved
                // there with its original casing. The result is six bytes: 24, 29 and then a
                // four-byte index. Index -1 means not found.
                if (Workbook.fdz() is FormatDescriptor)
                {
                    FormatDescriptor descriptor;
                    descriptor = (FormatDescriptor)Workbook.fdz();
                    int descriptorIndex = -1;
                    descriptorIndex = descriptor.gjm(name);
                    if (descriptorIndex == -1)
                    {
                        throw new FormulaException3(ErrorCode.UnknownName, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪賛蘉蔰豧莥ħ蔿賙豈", 0));
                    }
                    bytes = new byte[6];
                    bytes[0] = 24;
                    bytes[1] = 29;
                    Array.Copy(System.BitConverter.GetBytes(descriptorIndex), 0, bytes, 2, 4);
                    return bytes;
                }
                if (Workbook.fdz() is ParsedFormula)
                {
                    ParsedFormula formula;
                    formula = (ParsedFormula)Workbook.fdz();
                    int referenceIndex = -1;
                    referenceIndex = formula.FindReferenceIndex(name);
                    if (referenceIndex == -1)
                    {
                        throw new FormulaException3(ErrorCode.UnknownName, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("蛻熯《聨裂菪蚒蜚莬萺蜚", 0));
                    }
                    bytes = new byte[6];
                    bytes[0] = 24;
                    bytes[1] = 29;
                    Array.Copy(System.BitConverter.GetBytes(referenceIndex), 0, bytes, 2, 4);
                    return bytes;
                }
            }
            // A Reference node is switched to Function before the lookup, so the lookup's third
            // argument is true for both kinds.
            if (node.NodeKind() == NodeKind3.Reference)
            {
                node.NodeKind(NodeKind3.Function);
            }
            RangeResolver resolver;
            resolver = Workbook.fef();
            // Without a Sheet the lookup runs with key -1. The resolver gets the upper-cased name.
            int sheetKey = (Sheet != null) ? Sheet.GetCell().GetWorksheet().argb() : -1;
            int[] location;
            location = resolver.zui(sheetKey, upperName, node.NodeKind() == NodeKind3.Function, true);
            int linkIndex = location[0];
            int nameIndex = location[1];
            // When the name has a link index, the payload is 7 bytes: the lead byte, the link at
            // 1–2, and nameIndex+1 at 3–4, with bytes 5–6 left zero. For example nameIndex 0 is
            // stored as 1.
            if (linkIndex != -1)
            {
                bytes = new byte[7];
                Array.Copy(System.BitConverter.GetBytes((ushort)linkIndex), 0, bytes, 1, 2);
                Array.Copy(System.BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, bytes, 3, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        bytes[0] = 57;
                        break;
                    case ValueKind2.Value:
                        bytes[0] = 89;
                        break;
                    case ValueKind2.Array:
                        bytes[0] = 121;
                        break;
                }
            }
            else
            {
                // When there is no link, the payload is 5 bytes with nameIndex+1 at 1–2. The lead
                // bytes 35/67/99 step by 32 per class, just as 57/89/121 do above.
                bytes = new byte[5];
                Array.Copy(System.BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, bytes, 1, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        bytes[0] = 35;
                        break;
                    case ValueKind2.Value:
                        bytes[0] = 67;
                        break;
                    case ValueKind2.Array:
                        bytes[0] = 99;
                        break;
                }
            }
            // NeedsHeader, once true, is never reset here. It is set when the resolved name's
            // source record is longer than 8 bytes and has 25 and 1 at offsets 4 and 5.
            if (!NeedsHeader)
            {
                CellFormulaSource source;
                source = Workbook.fef().zuk(nameIndex);
                byte[] record = source.tao();
                if (record != null && record.Length > 8 && record[4] == 25 && record[5] == 1)
                {
                    NeedsHeader = true;
                }
            }
            return bytes;
        }
        catch (System.Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, DefaultPrefix);
        }
    }
    /// <summary>
    /// Works like the resolver path of EncodeReference. It differs in a few ways: it first forces
    /// the node kind to Function, passes name without upper-casing, always asks the resolver in
    /// function mode, skips the fdz() tables, and never touches NeedsHeader.
    /// </summary>
    private byte[] EncodeNameRef(SpreadsheetNode node, string name, ValueKind2 valueKind)
    {
        node.NodeKind(NodeKind3.Function);
        byte[] bytes = null;
        Workbook.ffe();
        try
        {
            RangeResolver resolver;
            resolver = Workbook.fef();
            int sheetKey = (Sheet != null) ? Sheet.GetCell().GetWorksheet().argb() : -1;
            int[] location;
            location = resolver.zui(sheetKey, name, true, true);
            int linkIndex = location[0];
            int nameIndex = location[1];
            if (linkIndex != -1)
            {
                bytes = new byte[7];
                Array.Copy(System.BitConverter.GetBytes((ushort)linkIndex), 0, bytes, 1, 2);
                Array.Copy(System.BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, bytes, 3, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        bytes[0] = 57;
                        break;
                    case ValueKind2.Value:
                        bytes[0] = 89;
                        break;
                    case ValueKind2.Array:
                        bytes[0] = 121;
                        break;
                }
            }
            else
            {
                bytes = new byte[5];
                Array.Copy(System.BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, bytes, 1, 2);
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        bytes[0] = 35;
                        break;
                    case ValueKind2.Value:
                        bytes[0] = (node.NodeKind() != NodeKind3.Function) ? (byte)67 : (byte)35;
                        break;
                    case ValueKind2.Array:
                        bytes[0] = 99;
                        break;
                }
            }
            return bytes;
        }
        catch (System.Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, DefaultPrefix);
        }
    }
    /// <summary>
    /// Returns true only for non-empty text whose last character is ']'.
    /// </summary>
    private bool IsTableReference(string text)
    {
        return text.Length > 0 && text[text.Length - 1] == ']';
    }
    /// <summary>
    /// Empty text and text opening with a single quote return false. Otherwise the result depends
    /// only on whether '|' appears anywhere.
    /// </summary>
    private bool HasInvalidChars(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        if (text[0] == '\'')
        {
            return false;
        }
        return text.IndexOf('|') != -1;
    }
    /// <summary>
    /// Scans from the end and skips any quoted run by jumping back to its matching opening quote.
    /// Finding '!' outside quotes gives true and ':' gives false; reaching the start, including on
    /// empty text, gives true. "A1:B2" returns false at ':', while "Sheet1!A1" returns true at '!'.
    /// </summary>
    private bool NeedsQuoting(string text)
    {
        int position = text.Length - 1;
        while (position >= 0)
        {
            char current = text[position];
            if (current == '!')
            {
                return true;
            }
            if (current == '"' || current == '\'')
            {
                char quote = current;
                position--;
                while (position >= 0 && text[position] != quote)
                {
                    position--;
                }
            }
            else if (current == ':')
            {
                return false;
            }
            position--;
        }
        return true;
    }
    /// <summary>
    /// Builds a seven-byte external-name payload: the class byte, externSheetIndex at 1–2 and
    /// nameIndex+1 at 3–4. The kind argument is not read.
    /// </summary>
    internal static byte[] EncodeExternalName(Workbook2 workbook, int bookIndex, int externSheetIndex, int sheetIndex, string name, NodeKind3 kind, ValueKind2 valueKind)
    {
        int currentBook = workbook.ffe();
        byte[] bytes = null;
        int nameIndex = -1;
        // Names in the current book are resolved through zuj by sheet. Names in other books are
        // looked up in, or appended to, that book's external-name list.
        if (bookIndex == currentBook)
        {
            nameIndex = workbook.fef().zuj(sheetIndex, name);
        }
        else
        {
            // This removes the first and last characters whenever the name is longer than two
            // characters and starts with a quote, without checking the last character.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            ExternalLink link;
            link = workbook.fem().pfr(bookIndex);
            if (link.ExternalNames().Count > 0)
            {
                // The comparison ignores case because both sides are upper-cased. The loop has no
                // break, so when names repeat the last match wins.
                for (int index = 0; index < link.ExternalNames().Count; index++)
                {
                    FormulaRecord record;
                    record = (FormulaRecord)link.ExternalNames()[index];
                    if (record.SourceText().ToUpper() == name)
                    {
                        nameIndex = index;
                    }
                }
            }
            // If nothing matched, a new record holding the upper-cased name is appended, and the
            // index returned by Add is used.
            if (nameIndex == -1)
            {
                FormulaRecord added;
                added = new FormulaRecord(link);
                added.SourceText(name);
                nameIndex = link.ExternalNames().Add(added);
            }
        }
        bytes = new byte[7];
        switch (valueKind)
        {
            case ValueKind2.Reference:
                bytes[0] = 57;
                break;
            case ValueKind2.Value:
                bytes[0] = 89;
                break;
            case ValueKind2.Array:
                bytes[0] = 121;
                break;
        }
        Array.Copy(System.BitConverter.GetBytes((ushort)externSheetIndex), 0, bytes, 1, 2);
        // The stored name index is one more than the list index, so the first external name is
        // written as 1.
        Array.Copy(System.BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, bytes, 3, 2);
        return bytes;
    }
}
