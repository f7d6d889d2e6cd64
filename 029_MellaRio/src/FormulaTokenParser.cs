/*
 * Turns formula token bytes into a tree of DocumentNode objects by postfix evaluation over a
 * stack: most operand tokens push a node, while operator and function tokens pop their operands
 * and push one node that holds them as children. ParseTokens walks the bytes and hands off to
 * helpers that build operators, functions, attribute nodes and inline arrays; ParseAttribute calls
 * ParseTokens again for each part of a jump table. Inline array values are read from a second
 * position that starts after the token bytes and moves forward across successive array tokens. Two
 * fields carry state between calls: resolvingReferencedTokens limits how far a reference to
 * another cell's tokens is followed, and IsCompoundRef is cleared on each ParseTokens call and set
 * while a named function call is resolved.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Parses formula tokens into a tree of nodes.
/// </summary>
internal class FormulaTokenParser
{
    /// <summary>
    /// Passed to every DocumentNode created here, and used to look up defined names, extern sheets
    /// and external books when resolving named function calls.
    /// </summary>
    private WorkbookContext context;
    /// <summary>
    /// Cleared at the start of every ParseTokens call, including the nested calls made for
    /// jump-table parts. It is set only in ParseFunctionVar, from RecordDefinition.IsFlagName on a
    /// defined name, and once true it is not recomputed for later names in the same call.
    /// </summary>
    internal bool IsCompoundRef;
    /// <summary>
    /// True only while token 1 is parsing another cell's token bytes. A second token 1 met during
    /// that nested parse makes it return null, so only one level of redirection is followed and two
    /// cells pointing at each other cannot recurse without end.
    /// </summary>
    private bool resolvingReferencedTokens;

    internal FormulaTokenParser(WorkbookContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Three input modes: with data null, the cell's own RawData is parsed as a length-prefixed
    /// stream; with offset -1, the given buffer is length-prefixed; any other offset parses from
    /// that offset to the end of the buffer. The result is the last node created, which is the root
    /// of the tree for a well-formed postfix stream, or null for an unknown token code or an unmet
    /// precondition.
    /// </summary>
    internal DocumentNode ParseTokens(Cell cell, byte[] data, int offset)
    {
        IsCompoundRef = false;
        int end, arrayOffset;

        if (data == null)
        {
            data = cell.RawData();
            offset = -1;
        }

        // Length-prefixed layout: a little-endian ushort count of token bytes, the tokens, then
        // the array constant data. For a prefix of 7, tokens occupy bytes 2 to 8, end is 9, and
        // array values are read from byte 9 onward.
        if (offset == -1)
        {
            ushort length = BitConverter.ToUInt16(data, 0);
            offset = 2;
            arrayOffset = end = offset + length;
        }
        else
        {
            // Without a prefix, the whole buffer is token bytes, so both the end and the array
            // position are its length.
            ushort length = (ushort)data.Length;
            end = length;
            arrayOffset = length;
        }

        // Postfix evaluation stack: operands are pushed, and an operator or function replaces its
        // operands with the single node built from them.
        ArrayList stack = new ArrayList();
        DocumentNode node = null;

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Token 1 carries a ushort row and a byte column. When they name this same cell,
                // the cell itself supplies the handle; otherwise GetCell looks the source up. The
                // nested parse of the source's length-prefixed bytes becomes the result of this
                // whole call, and it still receives the original cell.
                case 1:
                    {
                        ushort row = BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        Cell source = cell;
                        if (cell.Row() != row || cell.Column() != column)
                            source = cell.Context().GetCell(row, column, false);
                        if (source.Handle() == null)
                            return null;
                        if (resolvingReferencedTokens)
                            return null;
                        resolvingReferencedTokens = true;
                        try
                        {
                            return ParseTokens(cell, source.Handle().Data, -1);
                        }
                        finally
                        {
                            resolvingReferencedTokens = false;
                        }
                    }
                case 3:
                case 4:
                case 5:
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
                    // Binary operators need at least two stack entries. For a stack [A, B], the
                    // node gets children [A, B] and they are removed. When this token is the last
                    // byte of the buffer, the node is returned as the root without being pushed.
                    node = CreateOperator(token);
                    BuildBinaryOperator(node, stack);
                    offset++;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                // One-byte token that builds nothing; node keeps whatever was built last.
                case 18:
                    offset++;
                    if (offset >= data.Length)
                        return node;
                    break;
                case 19:
                case 20:
                case 21:
                    {
                        // Unary operators wrap the top entry and overwrite its slot, so the stack
                        // depth stays the same. An empty stack makes the whole parse return null.
                        if (stack.Count < 1)
                            return null;
                        node = CreateOperator(token);
                        node.Kind(OperandKind2.Operator);
                        DocumentNode operand = (DocumentNode)stack[stack.Count - 1];
                        operand.Parent(node);
                        node.Children(new ArrayList());
                        node.Children().Add(operand);
                        stack[stack.Count - 1] = node;
                        offset++;
                        if (offset >= data.Length)
                            return node;
                        break;
                    }
                case 22:
                    // Missing-argument placeholder with a one-byte payload. It is pushed like an
                    // operand so that a following function still takes its argument count from the
                    // stack.
                    node = new DocumentNode(context);
                    node.Payload(new byte[1]);
                    node.Payload()[0] = 22;
                    node.Kind(OperandKind2.Missing);
                    offset++;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 23:
                    {
                        // Size is 3 header bytes plus the character bytes. When bit 0 of the flag
                        // byte at offset+2 is set, each character takes two bytes: a length of 5
                        // gives 13 with the bit set and 8 without. The payload keeps the whole
                        // token, header included.
                        int size;
                        if ((data[offset + 2] & 1) != 0)
                            size = data[offset + 1] * 2 + 3;
                        else
                            size = data[offset + 1] + 3;
                        node = CreateOperand(data, offset, size);
                        offset += size;
                        if (offset >= data.Length)
                            return node;
                        stack.Add(node);
                        break;
                    }
                case 24:
                    // The token's length depends on the byte after it: 25 gives 14 bytes, 29 or 7
                    // gives 6 bytes, and any other value skips only this byte, so the next byte is
                    // read as a token.
                    if (data[offset + 1] == 25)
                    {
                        node = CreateOperand(data, offset, 14);
                        if (offset >= data.Length)
                            return node;
                        stack.Add(node);
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29 || data[offset + 1] == 7)
                    {
                        node = CreateOperand(data, offset, 6);
                        if (offset >= data.Length)
                            return node;
                        stack.Add(node);
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;
                case 25:
                    // Subtypes above 2 go through ParseAttribute, which moves offset itself and
                    // may pop the stack; subtypes 0 to 2 are skipped as 4-byte tokens.
                    if (data[offset + 1] > 2)
                    {
                        node = ParseAttribute(data, ref offset, stack, cell);
                        if (node == null)
                        {
                            if (offset >= data.Length)
                                return node;
                        }
                        else if (offset < data.Length)
                        {
                            if (node.Name() != "")
                                stack.Add(node);
                        }
                        else
                        {
                            if (node.Name() != "")
                                return node;
                            // When the attribute ends the buffer and its node is not returned, the
                            // top stack entry is taken as the result.
                            return (DocumentNode)stack[stack.Count - 1];
                        }
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28:
                case 29:
                    // Two-byte operand tokens; token 30 below is the same with three bytes.
                    node = CreateOperand(data, offset, 2);
                    offset += 2;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 30:
                    node = CreateOperand(data, offset, 3);
                    offset += 3;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 32:
                case 64:
                case 96:
                    // All three array codes are stored as an operator node with code 96. The
                    // 8-byte token carries no values itself; ParseArray reads them at arrayOffset
                    // and advances it by ref, so the next array token reads the following block.
                    node = CreateOperator(96);
                    ParseArray(node, data, ref arrayOffset);
                    offset += 8;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 33:
                case 65:
                case 97:
                    // ParseFunction has already pushed the function node in place of its
                    // arguments, so it is not pushed again here. The payload keeps the 3 token
                    // bytes with the first byte set to 33, so all three codes are stored the same
                    // way.
                    node = ParseFunction(data, offset, stack);
                    node.Payload(new byte[3]);
                    Array.Copy(data, offset, node.Payload(), 0, 3);
                    node.Payload()[0] = 33;
                    offset += 3;
                    if (offset >= data.Length)
                        return node;
                    break;
                case 34:
                case 66:
                case 98:
                    // Same as the fixed-argument case, with a 4-byte payload whose first byte is
                    // set to 34.
                    node = ParseFunctionVar(data, offset, stack);
                    node.Payload(new byte[4]);
                    Array.Copy(data, offset, node.Payload(), 0, 4);
                    node.Payload()[0] = 34;
                    offset += 4;
                    if (offset >= data.Length)
                        return node;
                    break;
                case 35:
                case 36:
                case 44:
                case 67:
                case 68:
                case 76:
                case 99:
                case 100:
                case 108:
                    // Five-byte operand tokens; their first byte is what ParseFunctionVar checks
                    // when a name operand heads a function call.
                    node = CreateOperand(data, offset, 5);
                    offset += 5;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 31:
                case 37:
                case 45:
                case 69:
                case 77:
                case 101:
                case 109:
                    // Nine-byte operand tokens.
                    node = CreateOperand(data, offset, 9);
                    offset += 9;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    // Seven-byte tokens that build no node; because nothing is pushed, a later
                    // operator works on the entries before them.
                    offset += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    // Three-byte tokens skipped without a node.
                    offset += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    // These are pushed even when they end the buffer, so the loop exits on the end
                    // test and returns them as node.
                    node = CreateOperand(data, offset, 5);
                    offset += 5;
                    stack.Add(node);
                    break;
                case 43:
                case 75:
                case 107:
                    node = CreateOperand(data, offset, 9);
                    offset += 9;
                    stack.Add(node);
                    break;
                case 57:
                case 58:
                case 60:
                case 89:
                case 90:
                case 92:
                case 121:
                case 122:
                case 124:
                    // Seven-byte operand tokens.
                    node = CreateOperand(data, offset, 7);
                    offset += 7;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    // Eleven-byte operand tokens.
                    node = CreateOperand(data, offset, 11);
                    offset += 11;
                    if (offset >= data.Length)
                        return node;
                    stack.Add(node);
                    break;
                default:
                    // An unknown token code ends the whole parse with null.
                    return null;
            }
        }

        // Reached when offset passes end rather than the buffer length, as in a length-prefixed
        // stream followed by array data. The last node created is returned, not the stack top.
        return node;
    }

    /// <summary>
    /// Creates a childless node whose payload is only the token byte; callers attach children and
    /// set the kind.
    /// </summary>
    private DocumentNode CreateOperator(byte token)
    {
        DocumentNode node = new DocumentNode(context);
        node.Name("");
        node.Payload(new byte[1]);
        node.Payload()[0] = token;
        return node;
    }

    /// <summary>
    /// Copies size bytes starting at the token byte itself, so payload[0] is always the token code.
    /// ParseFunctionVar relies on this when it reads payload[0] of a name operand.
    /// </summary>
    private DocumentNode CreateOperand(byte[] data, int offset, int size)
    {
        DocumentNode node = new DocumentNode(context);
        node.Payload(new byte[size]);
        Array.Copy(data, offset, node.Payload(), 0, size);
        return node;
    }

    /// <summary>
    /// Moves offset by ref past what it consumes and returns either an attribute node or null. The
    /// caller decides whether to push the node.
    /// </summary>
    private DocumentNode ParseAttribute(byte[] data, ref int offset, ArrayList stack, Cell cell)
    {
        DocumentNode node = new DocumentNode(context);
        byte type = data[offset + 1];

        // Subtype 16 wraps the top operand in a one-child function node; an empty stack gives null
        // without moving offset.
        if (type == 16)
        {
            if (stack == null || stack.Count == 0)
                return null;
            TakeLastOperand(node, stack);
            offset += 4;
            return node;
        }

        // Subtype 64 yields a childless node and consumes 4 bytes.
        if (type == 64)
        {
            node.Name("");
            offset += 4;
            return node;
        }

        // Subtype 4: the top operand becomes the first child, followed by a ushort count at
        // offset+2 and count+1 ushort jumps at offset+4. Part n starts at offset+4+jumps[n] and is
        // jumps[n+1]-jumps[n]-4 bytes long, so jumps [6, 14, 20] give a 4-byte part at offset+10
        // and a 2-byte part at offset+18.
        if (type == 4)
        {
            TakeLastOperand(node, stack);
            int count = BitConverter.ToUInt16(data, offset + 2);
            int[] jumps = new int[count + 1];
            for (int i = 0; i < count + 1; i++)
                jumps[i] = BitConverter.ToUInt16(data, offset + 4 + 2 * i);

            for (int n = 0; n < count; n++)
            {
                int size = jumps[n + 1] - jumps[n] - 4;
                byte[] part = new byte[size];
                Array.Copy(data, offset + 4 + jumps[n], part, 0, size);
                // Each part is parsed as its own buffer from offset 0, so it runs to the part's
                // end and its inline arrays start at the part's length. The nested call also
                // clears IsCompoundRef.
                DocumentNode child = ParseTokens(cell, part, 0);
                node.Children().Add(child);
                child.Parent(node);
            }

            int last = BitConverter.ToUInt16(data, offset + 4 + 2 * count);
            // Offset moves past the last jump plus 8; with jumps [6, 14, 20] it advances by 28.
            offset = offset + (last + 8);
            return node;
        }

        if (type == 2 && (stack == null || stack.Count == 0))
            return null;

        // Other subtypes consume 4 bytes and yield no node.
        offset += 4;
        return null;
    }

    /// <summary>
    /// Requires a non-empty stack. The top entry is popped and made the only child, and the node is
    /// marked as a function; the caller pushes or returns it.
    /// </summary>
    private void TakeLastOperand(DocumentNode node, ArrayList stack)
    {
        DocumentNode operand = (DocumentNode)stack[stack.Count - 1];
        operand.Parent(node);
        ArrayList children = new ArrayList();
        children.Add(operand);
        node.Children(children);
        stack.RemoveAt(stack.Count - 1);
        node.Kind(OperandKind2.Function);
        node.Name("");
    }

    /// <summary>
    /// The deepest of the argCount entries is the name operand: it is removed but not made a child.
    /// With argCount 3 and stack [X, name, a, b], the loop takes stack[Count-2] and stack[Count-1],
    /// giving children [a, b], and the stack ends as [X, node].
    /// </summary>
    private DocumentNode BuildExternalFunctionNode(string name, int argCount, ArrayList stack)
    {
        DocumentNode node = new DocumentNode(context);
        node.Kind(OperandKind2.Function);
        node.Name(name);
        ArrayList children = new ArrayList();
        for (int count = argCount - 1; count > 0; count--)
        {
            DocumentNode argument = (DocumentNode)stack[stack.Count - count];
            argument.Parent(node);
            children.Add(argument);
        }
        node.Children(children);
        for (int i = 0; i < argCount; i++)
            stack.RemoveAt(stack.Count - 1);
        stack.Add(node);
        return node;
    }

    /// <summary>
    /// Children keep push order: with argCount 3 and stack [X, a, b, c], the children are [a, b, c]
    /// and the stack becomes [X, node]. An argCount of 0 gives a childless node that is still
    /// pushed. There must be at least argCount entries.
    /// </summary>
    private DocumentNode BuildFunctionNode(string name, int argCount, ArrayList stack)
    {
        DocumentNode node = new DocumentNode(context);
        node.Kind(OperandKind2.Function);
        node.Name(name);
        ArrayList children = new ArrayList();
        for (int count = argCount; count > 0; count--)
        {
            DocumentNode argument = (DocumentNode)stack[stack.Count - count];
            argument.Parent(node);
            children.Add(argument);
        }
        node.Children(children);
        for (int i = 0; i < argCount; i++)
            stack.RemoveAt(stack.Count - 1);
        stack.Add(node);
        return node;
    }

    private DocumentNode ParseFunction(byte[] data, int offset, ArrayList stack)
    {
        // The function index is the ushort after the token byte; the switch fixes the argument
        // count for the indexes it lists.
        ushort index = BitConverter.ToUInt16(data, offset + 1);

        switch (index)
        {
            case 2: return BuildFunctionNode("", 1, stack);
            case 3: return BuildFunctionNode("", 1, stack);
            case 10: return BuildFunctionNode("", 0, stack);
            case 15: return BuildFunctionNode("", 1, stack);
            case 16: return BuildFunctionNode("", 1, stack);
            case 17: return BuildFunctionNode("", 1, stack);
            case 18: return BuildFunctionNode("", 1, stack);
            case 19: return BuildFunctionNode("", 0, stack);
            case 20: return BuildFunctionNode("", 1, stack);
            case 21: return BuildFunctionNode("", 1, stack);
            case 22: return BuildFunctionNode("", 1, stack);
            case 23: return BuildFunctionNode("", 1, stack);
            case 24: return BuildFunctionNode("", 1, stack);
            case 25: return BuildFunctionNode("", 1, stack);
            case 26: return BuildFunctionNode("", 1, stack);
            case 27: return BuildFunctionNode("", 2, stack);
            case 30: return BuildFunctionNode("", 2, stack);
            case 31: return BuildFunctionNode("", 3, stack);
            case 32: return BuildFunctionNode("", 1, stack);
            case 33: return BuildFunctionNode("", 1, stack);
            case 38: return BuildFunctionNode("", 1, stack);
            case 39: return BuildFunctionNode("", 2, stack);
            case 48: return BuildFunctionNode("", 2, stack);
            case 63: return BuildFunctionNode("", 0, stack);
            case 65: return BuildFunctionNode("", 3, stack);
            case 66: return BuildFunctionNode("", 3, stack);
            case 67: return BuildFunctionNode("", 1, stack);
            case 68: return BuildFunctionNode("", 1, stack);
            case 69: return BuildFunctionNode("", 1, stack);
            case 71: return BuildFunctionNode("", 1, stack);
            case 72: return BuildFunctionNode("", 1, stack);
            case 73: return BuildFunctionNode("", 1, stack);
            case 74: return BuildFunctionNode("", 0, stack);
            case 76: return BuildFunctionNode("", 1, stack);
            case 77: return BuildFunctionNode("", 1, stack);
            case 83: return BuildFunctionNode("", 1, stack);
            case 86: return BuildFunctionNode("", 1, stack);
            case 97: return BuildFunctionNode("", 2, stack);
            case 98: return BuildFunctionNode("", 1, stack);
            case 99: return BuildFunctionNode("", 1, stack);
            case 105: return BuildFunctionNode("", 1, stack);
            case 111: return BuildFunctionNode("", 1, stack);
            case 113: return BuildFunctionNode("", 1, stack);
            case 117: return BuildFunctionNode("", 2, stack);
            case 118: return BuildFunctionNode("", 1, stack);
            case 119: return BuildFunctionNode("", 4, stack);
            case 126: return BuildFunctionNode("", 1, stack);
            case 127: return BuildFunctionNode("", 1, stack);
            case 128: return BuildFunctionNode("", 1, stack);
            case 129: return BuildFunctionNode("", 1, stack);
            case 140: return BuildFunctionNode("", 1, stack);
            case 141: return BuildFunctionNode("", 1, stack);
            case 142: return BuildFunctionNode("", 3, stack);
            case 143: return BuildFunctionNode("", 4, stack);
            case 190: return BuildFunctionNode("", 1, stack);
            case 212: return BuildFunctionNode("", 2, stack);
            case 213: return BuildFunctionNode("", 2, stack);
            case 221: return BuildFunctionNode("", 0, stack);
            case 229: return BuildFunctionNode("", 1, stack);
            case 230: return BuildFunctionNode("", 1, stack);
            case 231: return BuildFunctionNode("", 1, stack);
            case 232: return BuildFunctionNode("", 1, stack);
            case 233: return BuildFunctionNode("", 1, stack);
            case 234: return BuildFunctionNode("", 1, stack);
            case 252: return BuildFunctionNode("", 2, stack);
            case 273: return BuildFunctionNode("", 4, stack);
            case 274: return BuildFunctionNode("", 2, stack);
            case 275: return BuildFunctionNode("", 2, stack);
            case 279: return BuildFunctionNode("", 1, stack);
            case 280: return BuildFunctionNode("", 3, stack);
            case 281: return BuildFunctionNode("", 3, stack);
            case 282: return BuildFunctionNode("", 3, stack);
            case 285: return BuildFunctionNode("", 2, stack);
            case 286: return BuildFunctionNode("", 4, stack);
            case 287: return BuildFunctionNode("", 3, stack);
            case 288: return BuildFunctionNode("", 2, stack);
            case 293: return BuildFunctionNode("", 4, stack);
            case 294: return BuildFunctionNode("", 1, stack);
            case 295: return BuildFunctionNode("", 3, stack);
            case 296: return BuildFunctionNode("", 1, stack);
            case 300: return BuildFunctionNode("", 3, stack);
            case 301: return BuildFunctionNode("", 3, stack);
            case 307: return BuildFunctionNode("", 2, stack);
            case 309: return BuildFunctionNode("", 3, stack);
            case 312: return BuildFunctionNode("", 2, stack);
            case 313: return BuildFunctionNode("", 2, stack);
            case 325: return BuildFunctionNode("", 2, stack);
            case 326: return BuildFunctionNode("", 2, stack);
            case 328: return BuildFunctionNode("", 2, stack);
            case 332: return BuildFunctionNode("", 2, stack);
            case 337: return BuildFunctionNode("", 2, stack);
            case 342: return BuildFunctionNode("", 1, stack);
            case 343: return BuildFunctionNode("", 1, stack);
            case 346: return BuildFunctionNode("", 2, stack);
            case 347: return BuildFunctionNode("", 1, stack);
            case 351: return BuildFunctionNode("", 3, stack);
        }

        // Indexes not listed fall back to the record table, using its MaxArgs as the fixed count.
        // An unknown index throws CriteriaException carrying the index as text.
        RecordDefinition definition = RecordDefinition.FindRecordByCode(index);
        if (definition == null)
            throw new CriteriaException(StatusCode.UnknownFunction, "" + index.ToString());

        return BuildFunctionNode(definition.Name, definition.MaxArgs, stack);
    }

    /// <summary>
    /// The argument count is the byte after the token and the index is the ushort after that. A
    /// stack with fewer entries than the count gives null before any lookup.
    /// </summary>
    private DocumentNode ParseFunctionVar(byte[] data, int offset, ArrayList stack)
    {
        byte argCount = data[offset + 1];
        if (argCount != 0)
        {
            if (stack == null || stack.Count < argCount)
                return null;
        }

        ushort index = BitConverter.ToUInt16(data, offset + 2);

        switch (index)
        {
            case 0: return BuildFunctionNode("", argCount, stack);
            case 1: return BuildFunctionNode("", argCount, stack);
            case 4: return BuildFunctionNode("", argCount, stack);
            case 5: return BuildFunctionNode("", argCount, stack);
            case 6: return BuildFunctionNode("", argCount, stack);
            case 7: return BuildFunctionNode("", argCount, stack);
            case 8: return BuildFunctionNode("", argCount, stack);
            case 9: return BuildFunctionNode("", argCount, stack);
            case 11: return BuildFunctionNode("", argCount, stack);
            case 12: return BuildFunctionNode("", argCount, stack);
            case 13:
            case 184:
            case 204:
                return BuildFunctionNode("", argCount, stack);
            case 14: return BuildFunctionNode("", argCount, stack);
            case 28: return BuildFunctionNode("", argCount, stack);
            case 29: return BuildFunctionNode("", argCount, stack);
            case 36: return BuildFunctionNode("", argCount, stack);
            case 37: return BuildFunctionNode("", argCount, stack);
            case 49: return BuildFunctionNode("", argCount, stack);
            case 50: return BuildFunctionNode("", argCount, stack);
            case 51: return BuildFunctionNode("", argCount, stack);
            case 52: return BuildFunctionNode("", argCount, stack);
            case 56: return BuildFunctionNode("", argCount, stack);
            case 57: return BuildFunctionNode("", argCount, stack);
            case 58: return BuildFunctionNode("", argCount, stack);
            case 59: return BuildFunctionNode("", argCount, stack);
            case 60: return BuildFunctionNode("", argCount, stack);
            case 62: return BuildFunctionNode("", argCount, stack);
            case 64: return BuildFunctionNode("", argCount, stack);
            case 70: return BuildFunctionNode("", argCount, stack);
            case 78: return BuildFunctionNode("", argCount, stack);
            case 82: return BuildFunctionNode("", argCount, stack);
            case 100: return BuildFunctionNode("", argCount, stack);
            case 101: return BuildFunctionNode("", argCount, stack);
            case 102: return BuildFunctionNode("", argCount, stack);
            case 115: return BuildFunctionNode("", argCount, stack);
            case 116: return BuildFunctionNode("", argCount, stack);
            case 120: return BuildFunctionNode("", argCount, stack);
            case 124: return BuildFunctionNode("", argCount, stack);
            case 125: return BuildFunctionNode("", argCount, stack);
            case 144: return BuildFunctionNode("", argCount, stack);
            case 148: return BuildFunctionNode("", argCount, stack);
            case 167: return BuildFunctionNode("", argCount, stack);
            case 168: return BuildFunctionNode("", argCount, stack);
            case 169: return BuildFunctionNode("", argCount, stack);
            case 183: return BuildFunctionNode("", argCount, stack);
            case 193: return BuildFunctionNode("", argCount, stack);
            case 197: return BuildFunctionNode("", argCount, stack);
            case 216: return BuildFunctionNode("", argCount, stack);
            case 219: return BuildFunctionNode("", argCount, stack);
            case 220: return BuildFunctionNode("", argCount, stack);
            case 227: return BuildFunctionNode("", argCount, stack);
            case 228: return BuildFunctionNode("", argCount, stack);
            case 255:
                {
                    // Index 255 means the deepest argument operand names the function itself.
                    DocumentNode nameNode = (DocumentNode)stack[stack.Count - argCount];
                    byte[] payload = nameNode.Payload();
                    // Payloads starting with 35 or 67, which the main loop stores as 5-byte
                    // operands, refer to a defined name. The stored index is 1-based, so a stored
                    // 3 reads item 2. The name operand is removed first, so only argCount-1 real
                    // arguments become children.
                    if (payload[0] == 35 || payload[0] == 67)
                    {
                        stack.RemoveAt(stack.Count - argCount);
                        int nameIndex = BitConverter.ToUInt16(payload, 1) - 1;
                        CellRecord name = context.DefinedNames().GetItem(nameIndex);
                        if (!IsCompoundRef)
                            IsCompoundRef = RecordDefinition.IsFlagName(name.Text());
                        return BuildFunctionNode(name.Text(), argCount - 1, stack);
                    }

                    // Otherwise the operand carries an extern sheet index at bytes 1-2, mapped to
                    // a book, and a 1-based entry index at bytes 3-4 into that book's entries.
                    // Null is returned when there are no external books.
                    ushort sheetIndex = BitConverter.ToUInt16(payload, 1);
                    int externIndex = BitConverter.ToUInt16(payload, 3);
                    int bookIndex = context.ExternSheets().GetBookIndex(sheetIndex);
                    NameCollection books = context.ExternalBooks();
                    if (books == null || books.Count == 0)
                        return null;

                    Hyperlink3 book = books.GetEntry(bookIndex);
                    CellRecord3 externName = (CellRecord3)book.Entries()[externIndex - 1];
                    // The external name is uppercased, and BuildExternalFunctionNode drops the
                    // name operand along with the arguments.
                    return BuildExternalFunctionNode(externName.Text().ToUpper(), argCount, stack);
                }
            case 270: return BuildFunctionNode("", argCount, stack);
            case 272: return BuildFunctionNode("", argCount, stack);
            case 319: return BuildFunctionNode("", argCount, stack);
            case 336: return BuildFunctionNode("", argCount, stack);
            case 344: return BuildFunctionNode("", argCount, stack);
            case 345: return BuildFunctionNode("", argCount, stack);
            case 359: return BuildFunctionNode("", argCount, stack);
            case 361: return BuildFunctionNode("", argCount, stack);
            case 362: return BuildFunctionNode("", argCount, stack);
            case 363: return BuildFunctionNode("", argCount, stack);
            case 364: return BuildFunctionNode("", argCount, stack);
        }

        // Unlisted indexes fall back to the record table, but they keep the argument count from
        // the token rather than MaxArgs.
        RecordDefinition definition = RecordDefinition.FindRecordByCode(index);
        if (definition == null)
            throw new CriteriaException(StatusCode.UnknownFunction, "" + index.ToString());

        return BuildFunctionNode(definition.Name, argCount, stack);
    }

    /// <summary>
    /// Requires two stack entries: the deeper one becomes the left child. Both are removed, and the
    /// caller decides whether to push the node.
    /// </summary>
    private void BuildBinaryOperator(DocumentNode node, ArrayList stack)
    {
        node.Kind(OperandKind2.Operator);
        ArrayList children = new ArrayList();
        DocumentNode operand = (DocumentNode)stack[stack.Count - 2];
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
    /// Layout at position: a byte holding columns-1, a ushort holding rows-1, then the values row
    /// by row. A byte of 1 and a ushort of 0 give one row of two columns. The node's only child is
    /// the object[][] itself, not a DocumentNode.
    /// </summary>
    private void ParseArray(DocumentNode node, byte[] data, ref int position)
    {
        int columns = data[position] + 1;
        int rows = BitConverter.ToUInt16(data, position + 1) + 1;
        node.Children(new ArrayList());
        object[][] values = new object[rows][];
        node.Children().Add(values);
        position = position + 3;

        for (int row = 0; row < rows; row++)
        {
            values[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                // Each value starts with a type byte. Fixed-size types take 9 bytes in total, and
                // the string type takes a variable number of bytes.
                byte type = data[position];
                switch (type)
                {
                    case 0:
                        // Type 0 consumes its 9 bytes and leaves the element null.
                        position = position + 9;
                        break;
                    case 1:
                        position = position + 1;
                        values[row][column] = BitConverter.ToDouble(data, position);
                        position = position + 8;
                        break;
                    case 2:
                        {
                            // After the type byte come a ushort character count and a flag byte. A
                            // count of 0 consumes 4 bytes in total and leaves the element null.
                            position = position + 1;
                            int length = BitConverter.ToUInt16(data, position);
                            if (length == 0)
                            {
                                position = position + 3;
                                break;
                            }

                            string text;
                            // A non-zero flag means two bytes per character, decoded as UTF-16;
                            // otherwise one byte per character with code page 28591. The string
                            // "ab" with flag 0 takes 1+2+1+2 = 6 bytes.
                            if (data[position + 2] != 0)
                            {
                                text = Encoding.Unicode.GetString(data, position + 3, length * 2);
                                position = position + (3 + length * 2);
                            }
                            else
                            {
                                text = Encoding.GetEncoding(28591).GetString(data, position + 3, length);
                                position = position + (3 + length);
                            }
                            values[row][column] = text;
                            break;
                        }
                    case 4:
                        // True only when the byte after the type byte is exactly 1.
                        values[row][column] = data[position + 1] == 1;
                        position = position + 9;
                        break;
                    case 16:
                        // The byte after the type byte is converted through
                        // CodeConverter.ByteToToken.
                        values[row][column] = CodeConverter.ByteToToken(data[position + 1]);
                        position = position + 9;
                        break;
                }
            }
        }
    }
}
