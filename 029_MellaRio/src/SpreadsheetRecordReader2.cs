/// <summary>
/// Turns a cell's binary formula token stream into a tree of DocumentNode objects by walking it in
/// postfix order. ReadRecord reads one token at a time and pushes operand nodes onto a working
/// stack, while operator, attribute and function tokens pop their arguments and push a node that
/// owns them as children. Token 1 hands off to another cell's stored token data, ReadAttribute
/// parses embedded sub-streams with nested ReadRecord calls, and array-constant tokens take their
/// values from a trailing area after the token stream. Function arity comes from built-in tables, a
/// RecordDefinition lookup, the token itself, or a defined-name or external-book entry reached
/// through the shared WorkbookContext. Within this class hasSharedFormula is cleared at the start
/// of every ReadRecord call and set only while resolving a defined-name function call.
/// </summary>
internal class SpreadsheetRecordReader2
{
    /// <summary>
    /// Workbook state handed to every node created here, and used to look up defined names,
    /// external sheets and external books when a function token refers to them.
    /// </summary>
    private WorkbookContext context;

    /// <summary>
    /// Cleared at the start of every ReadRecord call, including the nested calls made for attribute
    /// sub-streams, so after a read it reflects only the most recent call. ReadVariableFunction
    /// sets it when a defined-name function matches RecordDefinition.IsFlagName.
    /// </summary>
    internal bool hasSharedFormula;

    internal SpreadsheetRecordReader2(WorkbookContext workbookContext)
    {
        context = workbookContext;
    }

    /// <summary>
    /// Returns the node built for the last token read, or null when a token is unknown, a
    /// referenced cell has no handle, or a unary or variable-argument token finds too few operands.
    /// The layout depends on the arguments: data null means the cell's own raw data, offset -1
    /// means a supplied buffer with the same length-prefixed layout, and any other offset means the
    /// tokens run from offset to the buffer's end.
    /// </summary>
    internal DocumentNode ReadRecord(Cell cell, byte[] data, int offset)
    {
        // end bounds the token loop. arrayOffset is where ReadArrayConstant finds the values of
        // the next array constant, and it is advanced past each one read.
        int end = 0;
        int arrayOffset = 0;
        DocumentNode node = null;
        DocumentNode operand = null;
        System.Collections.ArrayList stack = null;
        hasSharedFormula = false;
        // Length-prefixed layout: a 4-byte length, the tokens, 4 more bytes, then array-constant
        // data. For a length of 10 the tokens span bytes 4 to 13, end is 14 and array data starts
        // at 18.
        if (data == null)
        {
            data = cell.RawData();
            int length = System.BitConverter.ToInt32(data, 0);
            offset = 4;
            end = offset + length;
            arrayOffset = end + 4;
        }
        else if (offset == -1)
        {
            // Same layout as the cell's raw data; token 1 uses it when it forwards to another
            // cell's handle data.
            int length = System.BitConverter.ToInt32(data, 0);
            offset = 4;
            end = offset + length;
            arrayOffset = end + 4;
        }
        else
        {
            // A bare token slice, such as one cut out by ReadAttribute, has no trailing array
            // area, so arrayOffset sits at the buffer's end.
            end = data.Length;
            arrayOffset = data.Length;
        }
        // Working stack of operand and partial-expression nodes. Operators and functions pop their
        // arguments from its top and push their result.
        stack = new System.Collections.ArrayList();
        while (offset < end)
        {
            // Each case must advance offset by the full size of its token, or every following byte
            // would be read as the wrong token.
            byte token = data[offset];
            switch (token)
            {
                // Cell reference: a 4-byte row at offset+1 and a 14-bit column at offset+5. The
                // rest of this stream is not read; the referenced cell's data is parsed instead.
                case 1:
                    {
                        int row = System.BitConverter.ToInt32(data, offset + 1);
                        int column = ReferenceCodec.ReadUInt14(data, offset + 5);
                        // When the coordinates match the current cell, its own handle is used
                        // without a lookup.
                        Cell source = cell;
                        if (cell.Row() != row || cell.Column() != column)
                        {
                            source = cell.Context().GetCell(row, column, false);
                        }
                        if (source.Handle() == null)
                        {
                            return null;
                        }
                        // The original cell is passed on, not source, and -1 selects the
                        // length-prefixed layout of the handle's data.
                        return ReadRecord(cell, source.Handle().Data, -1);
                    }
                // Binary tokens: CombineAsOperator pops the top two nodes as children. If nothing
                // is left on the stack and the buffer is exhausted, this node is the finished
                // expression.
                case 3:
                case 4:
                case 5:
                    node = new DocumentNode(context);
                    // Operator nodes share this name, and case 25 compares attribute results
                    // against the same value.
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    node.Payload(new byte[1]);
                    // The payload is the single token byte, which is all that tells operators 3 to
                    // 17 apart in the node.
                    node.Payload()[0] = token;
                    CombineAsOperator(node, stack);
                    offset++;
                    if (stack.Count == 0 && offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Also binary, but the end-of-buffer return here does not require the stack to be
                // empty.
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    node = new DocumentNode(context);
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    node.Payload(new byte[1]);
                    node.Payload()[0] = token;
                    CombineAsOperator(node, stack);
                    offset++;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Single-byte token that creates no node. At the end of the buffer the previously
                // built node is returned.
                case 18:
                    offset++;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    break;
                // Unary tokens: the top of the stack is replaced in place by a new operator node
                // that owns it as its only child, so the stack depth does not change.
                case 19:
                case 20:
                case 21:
                    if (stack.Count < 1)
                    {
                        return null;
                    }
                    node = new DocumentNode(context);
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    node.Payload(new byte[1]);
                    node.Payload()[0] = token;
                    node.Kind(OperandKind2.Operator);
                    operand = (DocumentNode)stack[stack.Count - 1];
                    operand.Parent(node);
                    node.Children(new System.Collections.ArrayList());
                    node.Children().Add(operand);
                    stack[stack.Count - 1] = node;
                    offset++;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    break;
                // Operand with no extra bytes; its payload is just the token byte.
                case 22:
                    node = new DocumentNode(context);
                    node.Payload(new byte[1]);
                    node.Payload()[0] = 22;
                    node.Kind(OperandKind2.Operand);
                    offset++;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Variable-length operand: a 2-byte count at offset+1, then two bytes per unit. A
                // count of 5 gives 2*5+3 = 13 bytes, all of which are copied into the payload.
                case 23:
                    {
                        node = new DocumentNode(context);
                        int size = System.BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                        node.Payload(new byte[size]);
                        System.Array.Copy(data, offset, node.Payload(), 0, size);
                        offset += size;
                        if (offset >= data.Length)
                        {
                            return node;
                        }
                        stack.Add(node);
                        break;
                    }
                // The byte after the token selects the size. 25 gives a 14-byte operand and 29 a
                // 6-byte operand. Any other value skips only the token byte, so the next byte is
                // read as a token.
                case 24:
                    if (data[offset + 1] == 25)
                    {
                        node = new DocumentNode(context);
                        node.Payload(new byte[14]);
                        System.Array.Copy(data, offset, node.Payload(), 0, 14);
                        if (offset >= data.Length)
                        {
                            return node;
                        }
                        stack.Add(node);
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        node = new DocumentNode(context);
                        node.Payload(new byte[6]);
                        System.Array.Copy(data, offset, node.Payload(), 0, 6);
                        if (offset >= data.Length)
                        {
                            return node;
                        }
                        stack.Add(node);
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;
                // A sub-type byte above 2 goes through ReadAttribute, which advances offset
                // itself. Smaller values are skipped as 4-byte tokens.
                case 25:
                    if (data[offset + 1] > 2)
                    {
                        node = ReadAttribute(data, ref offset, stack, cell);
                        // Null means the attribute built nothing, and reading continues unless the
                        // buffer is exhausted.
                        if (node == null)
                        {
                            if (offset >= data.Length)
                            {
                                return node;
                            }
                        }
                        else if (offset < data.Length)
                        {
                            // Nodes carrying the operator name are not pushed. Nodes that
                            // ReadAttribute built around the stack top were popped there and are
                            // pushed here as the new top.
                            if (node.Name() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                            {
                                stack.Add(node);
                            }
                        }
                        else
                        {
                            if (node.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                            {
                                // At the end of the buffer, a node with the operator name yields
                                // the stack top instead of itself.
                                return (DocumentNode)stack[stack.Count - 1];
                            }
                            return node;
                        }
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                // Fixed-size operand copied whole into the payload. The operand groups below
                // follow the same pattern with 3, 9, 5, 7, 13 and 15 bytes.
                case 28:
                case 29:
                    node = new DocumentNode(context);
                    node.Payload(new byte[2]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 2);
                    offset += 2;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                case 30:
                    node = new DocumentNode(context);
                    node.Payload(new byte[3]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 3);
                    offset += 3;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    node = new DocumentNode(context);
                    node.Payload(new byte[9]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 9);
                    offset += 9;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Array constant: the payload is 96 for all three variants. Its values come from
                // the trailing area at arrayOffset, not from the token bytes.
                case 32:
                case 64:
                case 96:
                    node = new DocumentNode(context);
                    node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    node.Payload(new byte[1]);
                    node.Payload()[0] = 96;
                    ReadArrayConstant(node, data, offset, ref arrayOffset);
                    // The token itself occupies 15 bytes of the stream.
                    offset += 15;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Fixed-arity function. ReadFixedFunction has already popped the arguments and
                // pushed the new node, so it is not pushed again here. The payload is then
                // overwritten with the 3 token bytes, with the first byte normalised to 33.
                case 33:
                case 65:
                case 97:
                    node = ReadFixedFunction(data, offset, stack, cell);
                    node.Payload(new byte[3]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 3);
                    node.Payload()[0] = 33;
                    offset += 3;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    break;
                // Variable-arity function. ReadVariableFunction pops the arguments and pushes the
                // node, then the 4 token bytes become the payload with the first byte normalised
                // to 34. Null means too few operands or an external name that cannot be resolved.
                case 34:
                case 66:
                case 98:
                    node = ReadVariableFunction(data, offset, stack, cell);
                    if (node == null)
                    {
                        return null;
                    }
                    node.Payload(new byte[4]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 4);
                    node.Payload()[0] = 34;
                    offset += 4;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    break;
                // 5-byte operand. When its first byte is 35 or 67, ReadVariableFunction reads
                // bytes 1-2 of it as a defined-name index for code 255.
                case 35:
                case 67:
                case 99:
                    node = new DocumentNode(context);
                    node.Payload(new byte[5]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 5);
                    offset += 5;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                case 36:
                case 44:
                case 57:
                case 68:
                case 76:
                case 89:
                case 100:
                case 108:
                case 121:
                    node = new DocumentNode(context);
                    node.Payload(new byte[7]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 7);
                    offset += 7;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                case 37:
                case 45:
                case 69:
                case 77:
                case 101:
                case 109:
                    node = new DocumentNode(context);
                    node.Payload(new byte[13]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 13);
                    offset += 13;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // Skipped by size without producing a node: 7 bytes here, 3 bytes for the next
                // group.
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    offset += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                // Unlike the other operand groups, these two push their node without checking for
                // the end of the buffer, so reading goes on to the loop bound.
                case 42:
                case 74:
                case 106:
                    node = new DocumentNode(context);
                    node.Payload(new byte[7]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 7);
                    offset += 7;
                    stack.Add(node);
                    break;
                case 43:
                case 75:
                case 107:
                    node = new DocumentNode(context);
                    node.Payload(new byte[13]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 13);
                    offset += 13;
                    stack.Add(node);
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    node = new DocumentNode(context);
                    node.Payload(new byte[15]);
                    System.Array.Copy(data, offset, node.Payload(), 0, 15);
                    offset += 15;
                    if (offset >= data.Length)
                    {
                        return node;
                    }
                    stack.Add(node);
                    break;
                // An unknown token ends the parse with null, since its size cannot be known.
                default:
                    return null;
            }
        }
        // Reached when offset passes end; returns the node built for the last token read.
        return node;
    }

    /// <summary>
    /// Handles a token whose sub-type byte is at offset+1. It advances offset by the size it
    /// consumes and returns a node for the caller to push, or null when nothing should be pushed.
    /// </summary>
    private DocumentNode ReadAttribute(byte[] data, ref int offset, System.Collections.ArrayList stack, Cell cell)
    {
        DocumentNode node = new DocumentNode(context);
        byte attribute = data[offset + 1];
        if (attribute <= 8)
        {
            switch (attribute)
            {
                // Sub-types up to 8, apart from 4, consume 4 bytes and build nothing. Sub-type 2
                // returns without advancing when the stack is empty.
                case 1:
                    offset += 4;
                    return null;
                case 2:
                    if (stack == null || stack.Count == 0)
                    {
                        return null;
                    }
                    offset += 4;
                    return null;
                // The top of the stack becomes the first child and is popped. A 2-byte count at
                // offset+2 is followed by count 2-byte offsets measured from offset+4. Each
                // consecutive pair bounds one sub-stream 4 bytes shorter than their gap, and each
                // sub-stream is parsed on its own by ReadRecord.
                case 4:
                    {
                        DocumentNode operand = (DocumentNode)stack[stack.Count - 1];
                        operand.Parent(node);
                        System.Collections.ArrayList children = new System.Collections.ArrayList();
                        children.Add(operand);
                        node.Children(children);
                        stack.RemoveAt(stack.Count - 1);
                        node.Kind(OperandKind2.Function);
                        node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        int count = System.BitConverter.ToUInt16(data, offset + 2);
                        int[] jumps = new int[count + 1];
                        for (int i = 0; i < count; i++)
                        {
                            jumps[i] = System.BitConverter.ToUInt16(data, offset + 4 + 2 * i);
                        }
                        // count offsets give count-1 sub-streams. For count 3 and offsets 8, 20,
                        // 30 the slices are 8 bytes at offset+12 and 6 bytes at offset+24.
                        for (int i = 0; i < count - 1; i++)
                        {
                            int start = jumps[i];
                            int size = jumps[i + 1] - start - 4;
                            byte[] part = new byte[size];
                            System.Array.Copy(data, offset + 4 + start, part, 0, size);
                            // Offset 0 treats the slice as a bare token stream with no array area.
                            // Each nested call also clears hasSharedFormula.
                            DocumentNode child = ReadRecord(cell, part, 0);
                            node.Children().Add(child);
                            child.Parent(node);
                        }
                        // The 2-byte value just after the offset table, plus 8, is how far the
                        // outer stream moves on.
                        int skip = System.BitConverter.ToUInt16(data, offset + 4 + 2 * count);
                        offset += skip + 8;
                        return node;
                    }
                default:
                    offset += 4;
                    return null;
            }
        }

        // Sub-type 16 pops the top of the stack and wraps it as the only child of a function node.
        // The caller pushes the result, so the depth is unchanged.
        if (attribute == 16)
        {
            if (stack == null || stack.Count == 0)
            {
                return null;
            }
            DocumentNode operand = (DocumentNode)stack[stack.Count - 1];
            operand.Parent(node);
            System.Collections.ArrayList children = new System.Collections.ArrayList();
            children.Add(operand);
            node.Children(children);
            stack.RemoveAt(stack.Count - 1);
            node.Kind(OperandKind2.Function);
            node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            offset += 4;
            return node;
        }

        // Sub-type 64 yields a childless node with the same name as above, which the caller pushes
        // like an operand.
        if (attribute == 64)
        {
            node.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            offset += 4;
            return node;
        }
        // Any other sub-type is a 4-byte token with no node.
        offset += 4;
        return null;
    }

    /// <summary>
    /// Builds a function node for a call through an external book. The deepest of the argCount
    /// stack entries is the name reference, so only the argCount-1 entries above it become
    /// children, but all argCount are popped. For argCount 3 and stack [a, n, x, y] the children
    /// are x and y, and the stack ends as [a, node].
    /// </summary>
    private DocumentNode CreateExternalFunctionNode(string name, int argCount, System.Collections.ArrayList stack, Cell cell)
    {
        DocumentNode node = new DocumentNode(context);
        node.Kind(OperandKind2.Function);
        node.Name(name);
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        for (int index = argCount - 1; index > 0; index--)
        {
            DocumentNode child = (DocumentNode)stack[stack.Count - index];
            child.Parent(node);
            children.Add(child);
        }
        node.Children(children);
        for (int i = 0; i < argCount; i++)
        {
            stack.RemoveAt(stack.Count - 1);
        }
        stack.Add(node);
        return node;
    }

    /// <summary>
    /// Pops the top argCount nodes as children in stack order, so the first argument is the first
    /// child, then pushes the function node. argCount must not exceed the stack depth. For argCount
    /// 3 and stack [a, b, c, d] the children are b, c, d and the stack ends as [a, node]; argCount
    /// 0 pushes a childless node.
    /// </summary>
    private DocumentNode CreateFunctionNode(string name, int argCount, System.Collections.ArrayList stack, Cell cell)
    {
        DocumentNode node = new DocumentNode(context);
        node.Kind(OperandKind2.Function);
        node.Name(name);
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        for (int index = argCount; index > 0; index--)
        {
            DocumentNode child = (DocumentNode)stack[stack.Count - index];
            child.Parent(node);
            children.Add(child);
        }
        node.Children(children);
        for (int i = 0; i < argCount; i++)
        {
            stack.RemoveAt(stack.Count - 1);
        }
        stack.Add(node);
        return node;
    }

    /// <summary>
    /// Resolves a fixed-arity function from the 2-byte code at offset+1. The listed codes take 0 to
    /// 4 arguments and share one name; any other code takes its name and MaxArgs from
    /// RecordDefinition. It never returns null, because an unknown code throws.
    /// </summary>
    private DocumentNode ReadFixedFunction(byte[] data, int offset, System.Collections.ArrayList stack, Cell cell)
    {
        ushort code = System.BitConverter.ToUInt16(data, offset + 1);
        switch (code)
        {
            // These codes take no arguments, so the node is pushed with no children.
            case 10:
            case 19:
            case 63:
            case 74:
            case 221:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0, stack, cell);
            case 2:
            case 3:
            case 15:
            case 16:
            case 17:
            case 18:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 32:
            case 33:
            case 38:
            case 67:
            case 68:
            case 69:
            case 71:
            case 72:
            case 73:
            case 76:
            case 77:
            case 83:
            case 86:
            case 98:
            case 99:
            case 105:
            case 111:
            case 113:
            case 118:
            case 126:
            case 127:
            case 128:
            case 129:
            case 140:
            case 141:
            case 229:
            case 230:
            case 231:
            case 232:
            case 233:
            case 234:
            case 279:
            case 294:
            case 296:
            case 342:
            case 343:
            case 347:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1, stack, cell);
            case 27:
            case 30:
            case 39:
            case 48:
            case 97:
            case 117:
            case 212:
            case 213:
            case 252:
            case 274:
            case 275:
            case 285:
            case 288:
            case 307:
            case 312:
            case 313:
            case 325:
            case 326:
            case 328:
            case 332:
            case 337:
            case 346:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2, stack, cell);
            case 31:
            case 65:
            case 66:
            case 142:
            case 280:
            case 281:
            case 282:
            case 287:
            case 295:
            case 300:
            case 301:
            case 309:
            case 351:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3, stack, cell);
            case 119:
            case 143:
            case 273:
            case 286:
            case 293:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4, stack, cell);
        }
        // For unlisted codes the argument count is the definition's MaxArgs, and that many nodes
        // are popped.
        RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
        if (definition == null)
        {
            // An unknown code aborts the whole read with an exception instead of a null result.
            throw new CriteriaException(StatusCode.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + code.ToString());
        }
        return CreateFunctionNode(definition.Name, definition.MaxArgs, stack, cell);
    }

    /// <summary>
    /// Resolves a variable-arity function with the argument count at offset+1 and the code at
    /// offset+2. Returns null if the stack holds fewer than argCount nodes.
    /// </summary>
    private DocumentNode ReadVariableFunction(byte[] data, int offset, System.Collections.ArrayList stack, Cell cell)
    {
        byte argCount = data[offset + 1];
        if (argCount != 0 && (stack == null || stack.Count < argCount))
        {
            return null;
        }
        ushort code = System.BitConverter.ToUInt16(data, offset + 2);
        switch (code)
        {
            // The listed codes share one name and take exactly argCount children.
            case 0:
            case 1:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 28:
            case 29:
            case 36:
            case 37:
            case 49:
            case 50:
            case 51:
            case 52:
            case 56:
            case 57:
            case 58:
            case 59:
            case 60:
            case 62:
            case 64:
            case 70:
            case 78:
            case 82:
            case 100:
            case 101:
            case 102:
            case 115:
            case 116:
            case 120:
            case 124:
            case 125:
            case 144:
            case 148:
            case 167:
            case 168:
            case 169:
            case 183:
            case 193:
            case 197:
            case 204:
            case 216:
            case 219:
            case 220:
            case 227:
            case 228:
            case 270:
            case 272:
            case 319:
            case 336:
            case 344:
            case 345:
            case 359:
            case 361:
            case 362:
            case 363:
            case 364:
                return CreateFunctionNode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (int)argCount, stack, cell);
            // Call through a name: the deepest of the argCount entries is the reference to the
            // called name, not an argument.
            case 255:
                {
                    DocumentNode nameNode = (DocumentNode)stack[stack.Count - argCount];
                    byte[] payload = nameNode.Payload();
                    // Payload bytes 1-2 hold a 1-based defined-name index, so index 1 selects item
                    // 0. The reference is removed from the stack and the function gets argCount-1
                    // arguments.
                    if (payload[0] == 35 || payload[0] == 67)
                    {
                        stack.RemoveAt(stack.Count - argCount);
                        int nameIndex = System.BitConverter.ToUInt16(payload, 1) - 1;
                        CellRecord nameRecord = context.DefinedNames().GetItem(nameIndex);
                        // Only a false flag is updated, so a later name that does not match cannot
                        // clear it.
                        if (!hasSharedFormula)
                        {
                            hasSharedFormula = RecordDefinition.IsFlagName(nameRecord.Text());
                        }
                        return CreateFunctionNode(nameRecord.Text(), argCount - 1, stack, cell);
                    }
                    // Otherwise bytes 1-2 pick an external sheet, mapped to a book index, and
                    // bytes 3-4 give a 1-based entry in that book. The reference stays on the
                    // stack for CreateExternalFunctionNode to pop.
                    int sheetIndex = System.BitConverter.ToUInt16(payload, 1);
                    int entryIndex = System.BitConverter.ToUInt16(payload, 3);
                    int bookIndex = context.GetExternSheets().GetBookIndex(sheetIndex);
                    NameCollection books = context.GetExternalBooks();
                    // With no external books the call cannot be resolved, and the read yields
                    // null.
                    if (books == null || books.Count == 0)
                    {
                        return null;
                    }
                    Hyperlink3 book = books.GetEntry(bookIndex);
                    CellRecord3 entry = (CellRecord3)book.Entries()[entryIndex - 1];
                    // The entry text is upper-cased to form the function name.
                    return CreateExternalFunctionNode(entry.Text().ToUpper(), argCount, stack, cell);
                }
        }
        // Other codes need a RecordDefinition, but here the argument count still comes from the
        // token, not from MaxArgs.
        RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
        if (definition == null)
        {
            throw new CriteriaException(StatusCode.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + code.ToString());
        }
        return CreateFunctionNode(definition.Name, argCount, stack, cell);
    }

    private void CombineAsFunction(DocumentNode node, System.Collections.ArrayList stack)
    {
        node.Kind(OperandKind2.Function);
        DocumentNode operand = (DocumentNode)stack[stack.Count - 2];
        operand.Parent(node);
        operand = (DocumentNode)stack[stack.Count - 1];
        operand.Parent(node);
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        children.Add(stack[stack.Count - 2]);
        children.Add(stack[stack.Count - 1]);
        stack.RemoveAt(stack.Count - 1);
        stack.RemoveAt(stack.Count - 1);
        node.Children(children);
    }

    /// <summary>
    /// Pops the top two nodes as the left and right children of an operator node, in that order,
    /// without pushing it; the caller decides whether to push. For stack [a, b, c] the children are
    /// b and c and the stack is left as [a]. At least two nodes must be on the stack.
    /// </summary>
    private void CombineAsOperator(DocumentNode node, System.Collections.ArrayList stack)
    {
        node.Kind(OperandKind2.Operator);
        DocumentNode operand = null;
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        operand = (DocumentNode)stack[stack.Count - 2];
        operand.Parent(node);
        children.Add(operand);
        operand = (DocumentNode)stack[stack.Count - 1];
        operand.Parent(node);
        children.Add(operand);
        stack.RemoveAt(stack.Count - 1);
        stack.RemoveAt(stack.Count - 1);
        node.Children(children);
    }

    /// <summary>
    /// Reads one array constant from the trailing area at position and stores its values, row by
    /// row, as a single object[][] child. position is advanced past the block, so the next array
    /// constant in the stream reads the next block.
    /// </summary>
    private void ReadArrayConstant(DocumentNode node, byte[] data, int offset, ref int position)
    {
        // Header: a 4-byte column count, then a 4-byte row count.
        int columns = System.BitConverter.ToInt32(data, position);
        int rows = System.BitConverter.ToInt32(data, position + 4);
        position += 8;
        // Each element takes at least 2 bytes, so the product must fit in what remains. The long
        // cast keeps rows*columns*2 from overflowing. For 3 columns and 2 rows, at least 12 bytes
        // must remain.
        if (columns < 0 || rows < 0 || (long)rows * columns * 2 > data.Length - position)
        {
            throw new System.ArgumentOutOfRangeException("position");
        }
        node.Children(new System.Collections.ArrayList());
        object[][] values = new object[rows][];
        node.Children().Add(values);
        for (int row = 0; row < rows; row++)
        {
            values[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                // Each element starts with a type byte. 0 is an 8-byte double (9 bytes in all), 1
                // a string, 2 a boolean (2 bytes), and 4 a byte converted by CodeConverter (5
                // bytes). Any other type skips 9 bytes and leaves the slot null.
                switch (data[position])
                {
                    case 0:
                        position++;
                        values[row][column] = System.BitConverter.ToDouble(data, position);
                        position += 8;
                        break;
                    case 1:
                        {
                            position++;
                            // The length counts 2-byte units and the text is decoded as UTF-16
                            // little-endian, so a length of 3 consumes 2+6 bytes after the type
                            // byte.
                            int length = System.BitConverter.ToUInt16(data, position);
                            if (length == 0)
                            {
                                values[row][column] = "";
                                position += 2;
                            }
                            else
                            {
                                string text = System.Text.Encoding.Unicode.GetString(data, position + 2, length * 2);
                                position += 2 + length * 2;
                                values[row][column] = text;
                            }
                            break;
                        }
                    case 2:
                        // Only a value byte of exactly 1 gives true.
                        values[row][column] = data[position + 1] == 1;
                        position += 2;
                        break;
                    case 4:
                        values[row][column] = CodeConverter.ByteToToken(data[position + 1]);
                        position += 5;
                        break;
                    default:
                        position += 9;
                        break;
                }
            }
        }
    }
}
