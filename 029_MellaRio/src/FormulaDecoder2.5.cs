/*
 * Turns a byte range of formula tokens into an expression tree using a postfix stack. Each token's
 * first byte picks a case that pops its operands, builds a node and pushes it back, and the entry
 * on top at the end is the result. The constructor picks one of two reader implementations from
 * the context. ParseTokens reads each token's start from that reader and moves it past the token,
 * either itself or through a reader call. When ifExternSheet is set, combinePtg joins each new
 * node to the first earlier stack entry that accepts it, so the two share one OwnershipLink.
 * ToFormulaString parses without that joining and renders the tree as text after an '='.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// 调用XLS Parser
/// </summary>
internal partial class FormulaDecoder2
{
    /// <summary>
    /// Context used to choose the reader, to read references and name options, and to render names
    /// and the final formula text.
    /// </summary>
    private ParseContext m_iVersion = null;
    /// <summary>
    /// Reader chosen once in the constructor and reused by every call; ParseTokens re-initializes
    /// it on each call, so its position belongs to the call in progress.
    /// </summary>
    private RecordReader2 m_iCONTXLSParser = null;

    public FormulaDecoder2(ParseContext priVersion)
    {
        m_iVersion = priVersion;
        // The context decides the reader once; the choice cannot change for this decoder
        // afterwards.
        if (m_iVersion.UseSequentialReader())
        {
            m_iCONTXLSParser = new SequentialTokenReader();
        }
        else
        {
            m_iCONTXLSParser = new BiffFormulaReader();
        }
    }

    /// <summary>
    /// Hands out the same reader instance, so callers see and move the same position that
    /// ParseTokens uses.
    /// </summary>
    internal RecordReader2 Parser()
    {
        return m_iCONTXLSParser;
    }

    /// <summary>
    /// 解析公式
    /// </summary>
    /// <param name="offset"> 起始偏移量</param>
    /// <param name="tokenLength">字节数组长度</param>
    public Expression ParseTokens(
       byte[] srcBuffer,
       int offset,
       int tokenLength,
       bool ifExternSheet)
    {
        // A null buffer gives null instead of an exception; other bad input either returns null or
        // throws RecordException.
        if (srcBuffer == null)
        {
            return null;
        }

        // Must run before the loop so that HasRemaining and GetPosition refer to this buffer and
        // range.
        m_iCONTXLSParser.Initialize(srcBuffer, offset, tokenLength);

        // Holds parsed operands in postfix order; some cases push null as a placeholder, which
        // combinePtg skips.
        Stack objStack = new Stack();

        while (m_iCONTXLSParser.HasRemaining())
        {
            // The offset parameter is overwritten here with each token's start, so later reads are
            // relative to the reader's position, not the caller's offset.
            offset = m_iCONTXLSParser.GetPosition();
            byte ptgType = srcBuffer[offset];
            switch (ptgType)
            {
                // These two codes end the whole parse with null, discarding anything already on
                // the stack.
                case 0x01:
                case 0x02:
                    return null;

                // Two-operand operators pop the right operand first because it was pushed last;
                // for tokens A B op, B becomes the right child and A the left. Popping from an
                // empty stack throws InvalidOperationException.
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0a:
                case 0x0b:
                case 0x0c:
                case 0x0d:
                case 0x0e:
                case 0x0f:
                case 0x10:
                case 0x11:
                    {
                        OperatorNode priPtgBinary = OperatorNode.Create(ptgType);
                        priPtgBinary.SetRightChild(
                                (Expression)objStack.Pop(),
                                true);
                        priPtgBinary.SetLeftChild(
                                (Expression)objStack.Pop(),
                                true);

                        // Joining is attempted only when entries remain below the new node.
                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priPtgBinary);
                        }

                        objStack.Push(priPtgBinary);
                        // Operator tokens take one byte.
                        m_iCONTXLSParser.SetPosition(offset + 1);
                    }
                    break;

                // The single operand goes in the right child slot.
                case 0x12:
                case 0x13:
                case 0x15:
                    {
                        OperatorNode priPtgUnary = OperatorNode.Create(ptgType);
                        priPtgUnary.SetRightChild(
                                (Expression)objStack.Pop(),
                                true);

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priPtgUnary);
                        }

                        objStack.Push(priPtgUnary);
                        m_iCONTXLSParser.SetPosition(offset + 1);
                    }
                    break;

                // Unlike the other one-operand cases, the operand goes in the left child slot.
                case 0x14:
                    {
                        PercentOperator priPtgPercent = new PercentOperator();
                        priPtgPercent.SetLeftChild(
                                (Expression)objStack.Pop(),
                                true);

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priPtgPercent);
                        }

                        objStack.Push(priPtgPercent);
                        m_iCONTXLSParser.SetPosition(offset + 1);
                    }
                    break;

                case 0x16:
                    {
                        // A null placeholder is pushed; if it ends on top, ParseTokens returns
                        // null.
                        objStack.Push(null);

                        m_iCONTXLSParser.SetPosition(offset + 1);
                        break;
                    }
                case 0x17:
                    {
                        // No SetPosition here, so the loop advances only because GetFormula moves
                        // the reader.
                        objStack.Push(new StringValue(m_iCONTXLSParser.GetFormula()));
                        break;
                    }
                case 0x18:
                    {
                        // The second byte picks the layout: 7 or 29 give a 6-byte token, 25 a
                        // 14-byte name token, and any other value pushes null and skips 6 bytes.
                        byte extType = srcBuffer[offset + 1];
                        if (extType == 7 || extType == 29)
                        {
                            objStack.Push(new FormulaToken3(srcBuffer, offset, 6));
                            m_iCONTXLSParser.SetPosition(offset + 6);
                        }
                        else if (extType == 25)
                        {
                            objStack.Push(new NameToken2(srcBuffer, offset));
                            m_iCONTXLSParser.SetPosition(offset + 14);
                        }
                        else
                        {
                            objStack.Push(null);
                            m_iCONTXLSParser.SetPosition(offset + 6);
                        }
                        break;
                    }
                case 0x19:
                    {
                        // Only subtype 0x10 builds a node; other subtypes go to TryParseNext, and
                        // its result is ignored here, unlike in the default case.
                        byte attrType = srcBuffer[offset + 1];
                        if (attrType != 0x10)
                        {
                            m_iCONTXLSParser.TryParseNext();
                            break;
                        }

                        // Wraps the one popped operand in the function with id 4 and skips a
                        // 4-byte token.
                        ArrayConstant priFuncSum = new ArrayConstant(FunctionDefinition.GetById(4));
                        priFuncSum.SetElements(new Expression[] { (Expression)objStack.Pop() });

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priFuncSum);
                        }

                        objStack.Push(priFuncSum);
                        m_iCONTXLSParser.SetPosition(offset + 4);
                        break;
                    }
                case 0x1c:
                    {
                        // The error code is the single byte after the token byte, so the token
                        // takes 2 bytes.
                        ErrorPtg priFormulaError = new ErrorPtg(ErrorConverter.FromCode(srcBuffer[offset + 1]));
                        objStack.Push(priFormulaError);

                        m_iCONTXLSParser.SetPosition(
                                offset + 2);
                        break;
                    }
                case 0x1d:
                    {
                        // Any nonzero byte reads as true.
                        objStack.Push(new BoolValue(srcBuffer[offset + 1] != 0));
                        m_iCONTXLSParser.SetPosition(offset + 2);
                    }
                    break;
                case 0x1e:
                    {
                        // An unsigned 16-bit value widened to double; on a little-endian machine
                        // bytes 0A 00 give 10.0, and the token takes 3 bytes.
                        objStack.Push(new DoubleConstant(BitConverter.ToUInt16(srcBuffer, offset + 1)));
                        m_iCONTXLSParser.SetPosition(offset + 3);
                    }
                    break;

                case 0x1f:
                    {
                        // An 8-byte double follows the token byte, 9 bytes in all.
                        objStack.Push(new DoubleConstant(BitConverter.ToDouble(srcBuffer, offset + 1)));

                        m_iCONTXLSParser.SetPosition(offset + 9);
                    }
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    {
                        // As with the string case, the reader must advance itself inside
                        // GetTables.
                        objStack.Push(new CellGrid(m_iCONTXLSParser.GetTables()));
                    }
                    break;

                case 0x21:
                case 0x41:
                case 0x61:
                    {
                        // For this token the argument count comes from the function definition,
                        // not from the token bytes; an unknown id throws.
                        int funcIndex = BitConverter.ToUInt16(srcBuffer, offset + 1);
                        FunctionDefinition priFunction = FunctionDefinition.GetById(funcIndex);
                        if (priFunction == null)
                        {
                            throw new RecordException(ErrorCode.InvalidFormula, "" + funcIndex + "");
                        }

                        ArrayConstant priFunc = new ArrayConstant(priFunction);
                        Expression[] paraArr = new Expression[priFunction.GetExpression().Value3()];
                        // Stack depth is checked before popping so a short stack gives
                        // RecordException rather than InvalidOperationException.
                        if (objStack.Count < paraArr.Length)
                        {
                            throw new RecordException(ErrorCode.InvalidFormula,
                                    new StringBuilder("").Append(priFunction.GetName()).
                                    Append("").Append(paraArr.Length).
                                    Append("").Append(objStack.Count).
                                    Append(']').ToString());
                        }

                        // Filled from last to first so arguments keep source order: with a, b, c
                        // pushed, c goes to index 2 and a to index 0.
                        for (int i = paraArr.Length - 1; i >= 0; i--)
                        {
                            paraArr[i] = (Expression)objStack.Pop();
                        }
                        priFunc.SetElements(paraArr);

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priFunc);
                        }

                        objStack.Push(priFunc);
                        m_iCONTXLSParser.SetPosition(offset + 3);
                    }
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    {
                        // The low 7 bits of the second byte give the argument count; 0x83 gives 3.
                        int intArgs = (srcBuffer[offset + 1] & 0x7F);

                        if (objStack.Count < intArgs)
                        {
                            throw new RecordException(ErrorCode.InvalidFormula,
                                    new StringBuilder("").Append(srcBuffer[offset]).
                                    Append("").Append(intArgs).
                                    Append("").Append(objStack.Count).
                                    Append(']').ToString());
                        }

                        // The function id sits at offset+2; an id with its high bit set is
                        // rejected.
                        int funcIndex = BitConverter.ToUInt16(srcBuffer, offset + 2);
                        if ((funcIndex & 0x8000) != 0)
                        {
                            throw new RecordException(ErrorCode.InvalidFormula, "" + funcIndex + "");
                        }

                        ArrayConstant priFuncVar = null;
                        // Id 0xFF means the function itself is on the stack beneath its arguments
                        // and uses one of the intArgs slots.
                        if (funcIndex != 0xFF)
                        {
                            FunctionDefinition priFunction = FunctionDefinition.GetById(funcIndex & 0x7FFF);
                            if (priFunction == null)
                            {
                                throw new RecordException(ErrorCode.InvalidFormula,
                                        "" + BitConverter.ToUInt16(srcBuffer, offset + 1) + "");
                            }

                            priFuncVar = new ArrayConstant(priFunction);
                            // With zero arguments SetElements is not called, so the node keeps
                            // whatever elements its constructor set.
                            if (intArgs > 0)
                            {
                                Expression[] paraArr = new Expression[intArgs];
                                for (int i = intArgs - 1; i >= 0; i--)
                                {
                                    paraArr[i] = (Expression)objStack.Pop();
                                }
                                priFuncVar.SetElements(paraArr);
                            }
                        }
                        else
                        {
                            Expression[] paraArr = null;
                            // With intArgs of 1 only the function entry is popped and SetElements
                            // receives null.
                            if (intArgs > 1)
                            {
                                paraArr = new Expression[intArgs - 1];
                                for (int i = paraArr.Length - 1; i >= 0; i--)
                                {
                                    paraArr[i] = (Expression)objStack.Pop();
                                }
                            }

                            Expression ipgDefName = (Expression)objStack.Pop();
                            switch (ipgDefName.Kind)
                            {
                                // A function node found on the stack is reused, and its elements
                                // are replaced with the arguments popped here.
                                case SlotKind.Function:
                                    priFuncVar = (ArrayConstant)ipgDefName;
                                    break;
                                // The name text comes from the NameRecord when the reference is
                                // unbound, otherwise from rendering the reference with the
                                // context.
                                case SlotKind.Name:
                                    IndexedReference priNameRef = (IndexedReference)ipgDefName;
                                    string strFuncName;
                                    if (!priNameRef.IsBound())
                                    {
                                        strFuncName = ((NameRecord)priNameRef.Value).Name;
                                    }
                                    else
                                    {
                                        strFuncName = ((ExprNode)priNameRef).ToString(m_iVersion);
                                    }

                                    FunctionDefinition priNamedFunction = FunctionDefinition.GetByName(strFuncName);
                                    // An unknown name still yields a node, using a definition
                                    // built from the name text.
                                    if (priNamedFunction == null)
                                    {
                                        priNamedFunction = FunctionDefinition.CreateFromFormula(strFuncName);
                                    }
                                    priFuncVar = new ArrayConstant(priNamedFunction);
                                    break;
                                default:
                                    // Any other kind of entry is rejected, with the kind in the
                                    // message.
                                    throw new RecordException(ErrorCode.InvalidFormula,
                                            "" + ipgDefName.Kind);
                            }
                            priFuncVar.SetElements(paraArr);
                        }

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priFuncVar);
                        }

                        objStack.Push(priFuncVar);
                        // Every variant of this token takes 4 bytes, whichever branch ran.
                        m_iCONTXLSParser.SetPosition(offset + 4);
                    }
                    break;

                case 0x23:
                case 0x39:
                case 0x43:
                case 0x59:
                case 0x63:
                case 0x79:
                    {
                        // The reader reads the name and moves past it, using name options from the
                        // context.
                        IndexedReference priNamePtg = m_iCONTXLSParser.ReadName(m_iVersion.GetNameOptions());

                        if (ifExternSheet && objStack.Count > 0)
                        {
                            combinePtg(objStack, priNamePtg);
                        }

                        objStack.Push(priNamePtg);
                    }
                    break;

                case 0x24:
                case 0x25:
                case 0x2c:
                case 0x2d:
                case 0x3a:
                case 0x3b:
                case 0x44:
                case 0x45:
                case 0x4c:
                case 0x4d:
                case 0x5a:
                case 0x5b:
                case 0x64:
                case 0x65:
                case 0x6c:
                case 0x6d:
                case 0x7a:
                case 0x7b:
                    {
                        // All eighteen reference codes share one handler that builds an AreaPtg2
                        // from the reader; unlike the cases above, no joining is attempted.
                        objStack.Push(new MellaRio.Core.Spreadsheet.Formula.AreaPtg2(
                            m_iCONTXLSParser.ReadReference(m_iVersion)));
                    }
                    break;

                case 0x2a:
                case 0x2b:
                case 0x3c:
                case 0x3d:
                case 0x4a:
                case 0x4b:
                case 0x5c:
                case 0x5d:
                case 0x6a:
                case 0x6b:
                case 0x7c:
                case 0x7d:
                    {
                        // The reader builds these nodes and advances itself; no joining is
                        // attempted here either.
                        objStack.Push(m_iCONTXLSParser.ReadErrorPtg(m_iVersion));
                    }
                    break;

                default:
                    // Unknown codes go to the reader; a false result ends the parse with null.
                    if (!m_iCONTXLSParser.TryParseNext())
                    {
                        return null;
                    }
                    break;
            }
        }

        // Only the top entry is returned and anything below it is dropped; an empty token range
        // leaves the stack empty, and Pop then throws InvalidOperationException.
        return (Expression)objStack.Pop();
    }

    /// <summary>
    /// Finds the nearest stack entry that accepts priPtg through Merge and makes both share that
    /// entry's OwnershipLink, creating the link when the entry has none; if no entry accepts,
    /// priPtg is left unchanged.
    /// </summary>
    private void combinePtg(
            Stack objStack,
            Expression priPtg)
    {
        // Stack.ToArray lists entries from top to bottom, so the most recently pushed operands are
        // tried first.
        object[] gsvd = objStack.ToArray();
        if (gsvd == null || gsvd.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < gsvd.Length; i++)
        {
            if (gsvd[i] == null)
            {
                continue;
            }

            // A non-null result from Merge is the node whose link priPtg will share.
            Expression priParent = ((ExprNode)gsvd[i]).Merge(priPtg);
            if (priParent == null)
            {
                continue;
            }

            OwnershipLink priLink = ((ExprNode)priParent).Operand;
            if (priLink == null)
            {
                priLink = new OwnershipLink();
                ((ExprNode)priParent).Operand = priLink;
            }

            ((ExprNode)priPtg).Operand = priLink;
            // Stops at the first successful merge, so at most one entry is linked.
            return;
        }
    }

    public string ToFormulaString(
            byte[] srcBuffer,
            int offset,
            int priParseExpreLen
            )
    {
        // Passing false turns off the joining that combinePtg does.
        Expression priPtg = ParseTokens(srcBuffer, offset, priParseExpreLen, false);

        // A failed parse gives null here as well, never an empty formula.
        if (priPtg == null)
        {
            return null;
        }

        StringBuilder tmpstrBuf = new StringBuilder();
        // The text starts with '=' and the tree then writes itself after it using the context.
        tmpstrBuf.Append('=');
        ((ExprNode)priPtg).AppendTo(tmpstrBuf, m_iVersion);
        return tmpstrBuf.ToString();
    }
}
