/*
 * Turns the text of one formula operand token into the byte payload stored on its node, covering
 * quoted strings, numbers, names and cell or area references. WriteCellValue tests the token's
 * forms in a fixed order, and the first match picks the encoder. References pass through
 * EncodeAreaReference, EncodeExternalReference and EncodeSheetReference, which call one another,
 * and EncodeSheetReference ends in EncodeCellReference when nothing else fits. ExtraFlagsA,
 * ExtraFlagsB and IsFlagged() feed the offset writers and the choice of tag byte, and the
 * bracketed-name path can set IsExtended. The separate-ends path of EncodeExternalReference
 * overwrites the node's name and payload, so callers read the name before calling it.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class RecordEncoder
{
        /// <summary>
        /// Encodes a constant, a name or a reference token into its binary form.
        /// </summary>
        private void WriteCellValue(DocumentNode node, OperandKind kind)
        {
                // The name is read once here and tested against each form in turn: quoted string,
                // number, simple sheet name, bracketed name, sheet-qualified name, and then a
                // colon-separated area. Because the first and last characters are indexed
                // directly, the name must not be empty.
                string text = node.Name();
                if (text[0] == '\"' && text[text.Length - 1] == '\"')
                {
                        //string
                        try
                        {
                                // The length excludes the two enclosing double quotes, so the
                                // token "ab" with its quotes (4 characters) gives strLen 2.
                                int strLen = text.Length - 2;//consider 0 start 1 end.
                                // The limit is checked on the raw text, before any unescaping.
                                // This exception is thrown inside the try, so the catch below
                                // catches it and throws a new one with the generic message
                                // instead.
                                if (strLen > 255)
                                {
                                        throw new CriteriaException(StatusCode.FormulaParseError, ErrorMessage);
                                }
                                if (strLen == 0)
                                {
                                        // An empty quoted string gives a 3-byte payload: the tag
                                        // byte, then a two-byte length of zero from the
                                        // zero-filled array.
                                        node.Payload(new byte[3]);
                                        node.Payload()[0] = 0x17;
                                        return;
                                }
                                // Unescaping can shorten the text, so strLen is recomputed. The
                                // subtraction of 2 assumes the enclosing quotes are still present
                                // after unescaping.
                                if (context.Workbook().GetSettings().UnescapeStrings)
                                {
                                        text = CellTokenMapper.UnescapeName(text);
                                        strLen = text.Length - 2;
                                }
                                // UTF-16 little-endian takes two bytes per character, so the
                                // opening quote fills bytes 0 and 1 and the closing quote fills
                                // the last two bytes.
                                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
                                node.Payload(new byte[3 + strLen * 2]);
                                node.Payload()[0] = 0x17;
                                // Only the first two bytes of the four-byte int length are copied,
                                // which on a little-endian machine are its low-order bytes. strLen
                                // is at most 255 here, so nothing is lost.
                                Array.Copy(BitConverter.GetBytes(strLen), 0, node.Payload(), 1, 2);
                                // The copy starts at byte 2 to skip the opening quote and takes
                                // strLen * 2 bytes, which leaves out the closing quote. For the
                                // quoted "ab" the payload is the tag, 02 00, 61 00, 62 00, seven
                                // bytes in all.
                                Array.Copy(bytes, 2, node.Payload(), 3, strLen + strLen);
                                return;
                        }
                        catch
                        {
                                throw new CriteriaException(StatusCode.FormulaParseError, "Error while parsing formula.");
                        }
                }

                if (SpreadsheetUtilities.IsValidNumericText(text))
                {
                        // The invariant culture makes "1.5" parse the same whatever the machine's
                        // locale.
                        double dStore = Double.Parse(text, CultureInfo.InvariantCulture);
                        // Values above 65535, or with a fraction part, get the 9-byte form: a tag
                        // then the 8-byte double. For example, "70000" exceeds the limit and "1.5"
                        // leaves 0.5 after subtracting its truncation, so both take this branch.
                        if (dStore > ushort.MaxValue || dStore - (ushort)dStore > Double.Epsilon)
                        {
                                byte[] double3D = new byte[9];
                                double3D[0] = 0x1F;
                                Array.Copy(BitConverter.GetBytes(dStore), 0, double3D, 1, 8);
                                node.Payload(double3D);
                                return;
                        }

                        // Negative values also get the 9-byte double form, so the 3-byte form
                        // below only holds whole numbers from 0 to 65535.
                        if (dStore < 0)
                        {
                                byte[] double3D = new byte[9];
                                double3D[0] = 0x1F;
                                Array.Copy(BitConverter.GetBytes(dStore), 0, double3D, 1, 8);
                                node.Payload(double3D);
                                return;
                        }

                        //small number
                        ushort us = (ushort)dStore;
                        // The 3-byte form is a tag and a two-byte unsigned value, so "42" encodes
                        // as 1E 2A 00.
                        byte[] num3D = new byte[3];
                        num3D[0] = 0x1E;
                        Array.Copy(BitConverter.GetBytes(us), 0, num3D, 1, 2);
                        node.Payload(num3D);
                        return;
                }

                // A simple sheet name resolves to two numbers, which are stored as two 16-bit
                // fields in a 7-byte payload. The last two bytes stay zero.
                if (IsSimpleSheetName(node.Name()))
                {
                        int[] elementNumber = NameCollection.ResolveReference(context, node.Name());
                        node.Payload(new byte[7]);
                        // The tag byte depends on the operand kind. A kind outside these three
                        // cases leaves byte 0 at zero.
                        switch (kind)
                        {
                                case OperandKind.Reference:
                                        node.Payload()[0] = 0x39;
                                        break;
                                case OperandKind.Value:
                                        node.Payload()[0] = 0x59;
                                        break;
                                case OperandKind.Array:
                                        node.Payload()[0] = 0x79;
                                        break;
                        }
                        // Each resolved number is cast to ushort, so only its low 16 bits are
                        // kept.
                        Array.Copy(BitConverter.GetBytes((ushort)elementNumber[0]), 0, node.Payload(), 1, 2);
                        Array.Copy(BitConverter.GetBytes((ushort)elementNumber[1]), 0, node.Payload(), 3, 2);
                        return;
                }

                // This branch runs only when the context has no defined-names collection, and it
                // hands the whole bracketed name to FormulaCodec.
                if (context.DefinedNames() == null && IsBracketedName(node.Name()))
                {
                        int nLookup;
                        // The worksheet index of the outer Context is passed as the lookup value,
                        // or -1 when there is no outer Context.
                        if (Context != null)
                        {
                                nLookup = Context.Context().Worksheet().Index();
                        }
                        else
                        {
                                nLookup = -1;
                        }
                        bool b;
                        node.Payload(FormulaCodec.EncodeFormula(context, nLookup, ExtraFlagsA, ExtraFlagsB, node.Name(), kind, out b));
                        // The codec's out flag can only set IsExtended to true. Nothing here
                        // clears it, so once set it stays set for later tokens.
                        if (b)
                        {
                                IsExtended = true;
                        }
                        return;
                }

                // A sheet-qualified name is a single reference, so it goes straight to
                // EncodeSheetReference without the colon handling below.
                if (IsSheetQualifiedName(node.Name()))
                {
                        node.Payload(EncodeSheetReference(node, node.Name(), kind));
                        return;
                }

                // Everything left is treated as an area or a list of references separated by
                // colons.
                node.Payload(EncodeAreaReference(node, kind));
        }

        /// <summary>
        /// Convert A1 style reference, optionally sheet qualified, to bytes.
        /// </summary>
        internal byte[] EncodeSheetReference(DocumentNode node, string reference, OperandKind kind)
        {
                byte[] arrayReturn;
                int row = 0;
                int column = 0;
                bool rowAbsolute = false;
                bool columnAbsolute = false;
                bool wholeRow = false;
                bool wholeColumn = false;
                try
                {
                        // The last '!' outside quotes is used, so a quoted sheet name that
                        // contains '!' does not split the reference.
                        int excIndex = FormulaHelper.LastIndexOfOutsideQuotes(reference, '!');
                        // A reference that ends in '!' has no cell part and encodes as a fixed
                        // 2-byte payload.
                        if (excIndex == reference.Length - 1)
                        {
                                // Nothing follows the sheet name: #REF!
                                arrayReturn = new byte[2];
                                arrayReturn[0] = 0x1C;
                                arrayReturn[1] = 0x17;
                                return arrayReturn;
                        }

                        // With a '!', the result is 9 bytes: a tag, the sheet index in bytes 1-2,
                        // a four-byte row at byte 3 and a two-byte column at byte 7.
                        if (excIndex != -1)
                        {
                                // Formula like 'Sheet3!D3'
                                // Formula like Sheet3!D3
                                string sheetName = "";
                                // A leading '!' leaves the sheet name empty, and this empty name
                                // is still passed to ParseReference.
                                if (excIndex != 0)
                                {
                                        sheetName = reference.Substring(0, excIndex);
                                }
                                // ParseReference returns three numbers, read here as the sheet
                                // index, the first sheet and the last sheet. A sheet index of -1
                                // sends the whole reference to EncodeCellReference.
                                int[] formula = FormulaHelper.ParseReference(context, sheetName);
                                int sheetIndex = formula[0];
                                int firstSheet = formula[1];
                                int lastSheet = formula[2];
                                string cellString = reference.Substring(excIndex + 1);

                                if (sheetIndex == -1)
                                {
                                        return EncodeCellReference(node, reference, kind);
                                }

                                // false is passed as the fourth argument here.
                                // EncodeExternalReference passes true and reads the whole-row and
                                // whole-column outputs, which this method ignores.
                                if (TryParseCellAddress(cellString, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
                                {
                                        arrayReturn = new byte[9];
                                        // The row and column writers go first, and the relative
                                        // bits are ORed into byte 8, the high byte of the column
                                        // field, afterwards. Reversing this order would let the
                                        // writer overwrite the bits.
                                        ReferenceCodec.WriteInt32Offset(arrayReturn, 3, row, ExtraFlagsA, rowAbsolute, IsFlagged());
                                        ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 7, column, ExtraFlagsB, columnAbsolute, IsFlagged());
                                        // A cleared absolute flag sets a bit in byte 8: 0x40 when
                                        // the column is relative and 0x80 when the row is
                                        // relative. So $D3 sets only 0x80.
                                        if (!columnAbsolute)
                                        {
                                                arrayReturn[8] |= 0x40;
                                        }
                                        if (!rowAbsolute)
                                        {
                                                arrayReturn[8] |= 0x80;
                                        }
                                        switch (kind)
                                        {
                                                case OperandKind.Reference:
                                                        arrayReturn[0] = 0x3A;
                                                        break;
                                                case OperandKind.Value:
                                                        arrayReturn[0] = 0x5A;
                                                        break;
                                                case OperandKind.Array:
                                                        arrayReturn[0] = 0x7A;
                                                        break;
                                        }
                                }
                                else if (cellString == "#REF")
                                {
                                        // The cell text "#REF" (without the trailing '!') keeps
                                        // only the tag and the sheet index written below. The row
                                        // and column bytes stay zero.
                                        arrayReturn = new byte[9];
                                        switch (kind)
                                        {
                                                case OperandKind.Reference:
                                                        arrayReturn[0] = 0x3C;
                                                        break;
                                                case OperandKind.Value:
                                                        arrayReturn[0] = 0x5C;
                                                        break;
                                                case OperandKind.Array:
                                                        arrayReturn[0] = 0x7C;
                                                        break;
                                        }
                                }
                                else
                                {
                                        // Any other cell text, such as one the address parser
                                        // rejects, goes to the seven-argument overload together
                                        // with the sheet range from ParseReference.
                                        return EncodeExternalReference(context, firstSheet, sheetIndex, lastSheet, cellString, node.Kind(), kind);
                                }
                                // The sheet index is truncated to its low 16 bits and written into
                                // bytes 1-2 for both the parsed-address and "#REF" cases.
                                Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, arrayReturn, 1, 2);
                                return arrayReturn;
                        }

                        // Formula like B3
                        if (TryParseCellAddress(reference, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
                        {
                                // Without a sheet qualifier the layout is 7 bytes: a tag, a
                                // four-byte row at byte 1, a two-byte column at byte 5, and the
                                // relative bits in byte 6.
                                arrayReturn = new byte[7];
                                ReferenceCodec.WriteInt32Offset(arrayReturn, 1, row, ExtraFlagsA, rowAbsolute, IsFlagged());
                                ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 5, column, ExtraFlagsB, columnAbsolute, IsFlagged());
                                if (!columnAbsolute)
                                {
                                        arrayReturn[6] |= 0x40;
                                }
                                if (!rowAbsolute)
                                {
                                        arrayReturn[6] |= 0x80;
                                }
                                // IsFlagged() picks between two families of tag bytes, and the
                                // operand kind then picks one member of that family.
                                if (IsFlagged())
                                {
                                        switch (kind)
                                        {
                                                case OperandKind.Reference:
                                                        arrayReturn[0] = 0x2C;
                                                        break;
                                                case OperandKind.Value:
                                                        arrayReturn[0] = 0x4C;
                                                        break;
                                                case OperandKind.Array:
                                                        arrayReturn[0] = 0x6C;
                                                        break;
                                        }
                                }
                                else
                                {
                                        switch (kind)
                                        {
                                                case OperandKind.Reference:
                                                        arrayReturn[0] = 0x24;
                                                        break;
                                                case OperandKind.Value:
                                                        arrayReturn[0] = 0x44;
                                                        break;
                                                case OperandKind.Array:
                                                        arrayReturn[0] = 0x64;
                                                        break;
                                        }
                                }
                                return arrayReturn;
                        }
                        // An address that fails to parse, and any exception thrown in the try
                        // block, falls back to EncodeCellReference with the original text.
                        return EncodeCellReference(node, reference, kind);
                }
                catch (Exception)
                {
                        return EncodeCellReference(node, reference, kind);
                }
        }

        /// <summary>
        /// Encodes a token holding one or more ':' separated parts.
        /// </summary>
        private byte[] EncodeAreaReference(DocumentNode node, OperandKind kind)
        {
                // A token with no colon is a single reference and is encoded on its own.
                int pos = node.Name().IndexOf(':');
                if (pos == -1)
                {
                        return EncodeSheetReference(node, node.Name(), kind);
                }

                int lastPos = node.Name().LastIndexOf(':');
                // If the character after the first colon is a backslash, the last colon becomes
                // the split point, so the token is handled as one pair.
                if (pos != node.Name().Length - 1 && node.Name()[pos + 1] == '\\')
                {
                        pos = lastPos;
                }

                int excIndex = node.Name().LastIndexOf('!');
                // When only one split colon is used, the left part is checked for '!'. If it has
                // one, the pair goes to EncodeRecordSequence; otherwise both parts go to the
                // two-ends area encoder.
                if (pos == lastPos)
                {
                        //Sheet1!D1:D2 or D1:D2
                        string sheetString = node.Name().Substring(0, pos);
                        // Trailing whitespace is trimmed from the right part only.
                        string lowString = node.Name().Substring(pos + 1).TrimEnd();
                        excIndex = sheetString.LastIndexOf('!');
                        if (excIndex != -1)
                        {
                                return EncodeRecordSequence(node, sheetString, lowString, excIndex, kind);
                        }
                        return EncodeExternalReference(node, sheetString, lowString, kind);
                }

                if (excIndex != -1)
                {
                        //Sheet1:Sheet3!D1:D3
                        string workbookString = node.Name().Substring(0, excIndex);
                        // For "Sheet1:Sheet3!D1:D3", workbookString is "Sheet1:Sheet3",
                        // sheetString is "D1" (the text between '!' and the last colon) and
                        // lowString is "D3".
                        string sheetString = node.Name().Substring(excIndex + 1, lastPos - excIndex - 1);
                        string lowString = node.Name().Substring(lastPos + 1);
                        return EncodeExtendedRecord(node, workbookString, sheetString, lowString, kind);
                }

                // With several colons and no '!', the parts are paired in order. Each pair becomes
                // an area, and a leftover odd part becomes a single reference.
                string[] formula = node.Name().Split(new char[] { ':' });
                ArrayList tokens = new ArrayList();
                int length = 0;
                // For "A1:B2:C3" the pair A1,B2 gives a 13-byte area from the rectangle path, and
                // C3 gives a 7-byte reference. Adding one joining byte gives 21 bytes in all.
                for (int n = 0; n < formula.Length; n += 2)
                {
                        byte[] token;
                        if (n + 1 < formula.Length)
                        {
                                token = EncodeExternalReference(node, formula[n], formula[n + 1], kind);
                        }
                        else
                        {
                                token = EncodeSheetReference(node, formula[n], kind);
                        }
                        tokens.Add(token);
                        length += token.Length;
                        // Every token after the first adds one byte for the 0x11 that follows it.
                        // The buffer size here must match the joining rule in the copy loop.
                        if (n != 0)
                        {
                                length++;
                        }
                }

                byte[] arrayReturn = new byte[length];
                int offset = 0;
                for (int t = 0; t < tokens.Count; t++)
                {
                        byte[] token = (byte[])tokens[t];
                        Array.Copy(token, 0, arrayReturn, offset, token.Length);
                        offset += token.Length;
                        // The 0x11 byte goes after each token from the second one on. So two
                        // tokens give first, second, 0x11, which puts the operator after its
                        // operands.
                        if (t != 0)
                        {
                                arrayReturn[offset++] = 0x11;
                        }
                }
                return arrayReturn;
        }

        /// <summary>
        /// Converts a reference area like S1:S2 into the correct syntax for the saved binary format.
        /// </summary>
        internal byte[] EncodeExternalReference(DocumentNode node, string sheetString, string lowString, OperandKind kind)
        {
                // The rectangle layout is a tag, a four-byte begin row at byte 1, a four-byte end
                // row at byte 5, and two-byte begin and end columns at bytes 9 and 11. The
                // relative bits go in bytes 10 and 12.
                byte[] arrayReturn = new byte[13];
                bool rowBegin = false, colBegin = false, wholeRowBegin = false, wholeColBegin = false;
                bool rowEnd = false, colEnd = false, wholeRowEnd = false, wholeColEnd = false;
                int rowBeginIndex, columnBeginIndex;
                int rowEndIndex, columnEndIndex;

                try
                {
                        // true is passed so the parser accepts whole rows such as "3" and whole
                        // columns such as "C". Its flags then show which one it found.
                        bool beginSuccess = TryParseCellAddress(sheetString, out rowBeginIndex, out columnBeginIndex, true, ref rowBegin, ref colBegin, ref wholeRowBegin, ref wholeColBegin);
                        bool endSuccess = TryParseCellAddress(lowString, out rowEndIndex, out columnEndIndex, true, ref rowEnd, ref colEnd, ref wholeRowEnd, ref wholeColEnd);

                        // Both ends must parse and be the same kind, both whole rows or both whole
                        // columns or both plain cells, to use the single rectangle form. A mix
                        // such as "3:C5" is encoded end by end.
                        if (beginSuccess && endSuccess && wholeRowBegin == wholeRowEnd && wholeColBegin == wholeColEnd)
                        {
                                if (wholeRowBegin)
                                {
                                        // Whole rows, e.g. 3:5
                                        ReferenceCodec.WriteInt32Offset(arrayReturn, 1, rowBeginIndex, ExtraFlagsA, rowBegin, IsFlagged());
                                        ReferenceCodec.WriteInt32Offset(arrayReturn, 5, rowEndIndex, ExtraFlagsA, rowEnd, IsFlagged());
                                        // For whole rows the begin column stays zero, and the
                                        // fixed value 16383 is written into the end column. Only
                                        // the row relative bits (0x80) are set.
                                        Array.Copy(BitConverter.GetBytes(16383), 0, arrayReturn, 11, 2);
                                        if (!rowBegin)
                                        {
                                                arrayReturn[10] |= 0x80;
                                        }
                                        if (!rowEnd)
                                        {
                                                arrayReturn[12] |= 0x80;
                                        }
                                }
                                else if (wholeColBegin)
                                {
                                        // Whole columns, e.g. A:C
                                        Array.Copy(BitConverter.GetBytes(1048575), 0, arrayReturn, 5, 4);
                                        // The line above filled the end row with the fixed value
                                        // 1048575, and the begin row stays zero. For whole columns
                                        // only the two column fields and their 0x40 relative bits
                                        // are written.
                                        ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 9, columnBeginIndex, ExtraFlagsB, colBegin, IsFlagged());
                                        ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 11, columnEndIndex, ExtraFlagsB, colEnd, IsFlagged());
                                        if (!colBegin)
                                        {
                                                arrayReturn[10] |= 0x40;
                                        }
                                        if (!colEnd)
                                        {
                                                arrayReturn[12] |= 0x40;
                                        }
                                }
                                else
                                {
                                        // For a plain rectangle such as $A1:B$2, all four fields
                                        // are written first. Then each end's relative bits are
                                        // ORed into the high byte of its column field, 0x80 for a
                                        // row and 0x40 for a column.
                                        ReferenceCodec.WriteInt32Offset(arrayReturn, 1, rowBeginIndex, ExtraFlagsA, rowBegin, IsFlagged());
                                        ReferenceCodec.WriteInt32Offset(arrayReturn, 5, rowEndIndex, ExtraFlagsA, rowEnd, IsFlagged());
                                        ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 9, columnBeginIndex, ExtraFlagsB, colBegin, IsFlagged());
                                        ReferenceCodec.WriteShortOffsetAlt(arrayReturn, 11, columnEndIndex, ExtraFlagsB, colEnd, IsFlagged());
                                        if (!rowBegin)
                                        {
                                                arrayReturn[10] |= 0x80;
                                        }
                                        if (!colBegin)
                                        {
                                                arrayReturn[10] |= 0x40;
                                        }
                                        if (!rowEnd)
                                        {
                                                arrayReturn[12] |= 0x80;
                                        }
                                        if (!colEnd)
                                        {
                                                arrayReturn[12] |= 0x40;
                                        }
                                }
                        }
                        else
                        {
                                // Encode both ends separately and join them with a range operator
                                if (kind != OperandKind.Array)
                                {
                                        // In the separate-ends path, any kind other than Array is
                                        // forced to Reference before encoding each end.
                                        kind = OperandKind.Reference;
                                }
                                // The node's name and payload are overwritten here. After this
                                // call the node's name holds the right-hand part, not the original
                                // token.
                                node.Name(sheetString);
                                node.Payload(null);
                                byte[] beginBytes = EncodeSheetReference(node, node.Name(), kind);
                                node.Name(lowString);
                                node.Payload(null);
                                byte[] endBytes = EncodeSheetReference(node, node.Name(), kind);
                                // The result is the begin bytes, then the end bytes, then 0x11 as
                                // the last byte.
                                arrayReturn = new byte[beginBytes.Length + endBytes.Length + 1];
                                Array.Copy(beginBytes, 0, arrayReturn, 0, beginBytes.Length);
                                Array.Copy(endBytes, 0, arrayReturn, beginBytes.Length, endBytes.Length);
                                arrayReturn[arrayReturn.Length - 1] = 0x11;
                                return arrayReturn;
                        }
                }
                catch (Exception)
                {
                        // Any exception raised in the try block, including one from encoding the
                        // separate ends, comes out as a CriteriaException with the shared message.
                        throw new CriteriaException(StatusCode.FormulaParseError, ErrorMessage);
                }

                // The tag is written last, after the fields, and uses the same IsFlagged() family
                // choice as single references. A kind outside the three cases leaves byte 0 at
                // zero.
                if (IsFlagged())
                {
                        switch (kind)
                        {
                                case OperandKind.Reference:
                                        arrayReturn[0] = 0x2D;
                                        break;
                                case OperandKind.Value:
                                        arrayReturn[0] = 0x4D;
                                        break;
                                case OperandKind.Array:
                                        arrayReturn[0] = 0x6D;
                                        break;
                        }
                }
                else
                {
                        switch (kind)
                        {
                                case OperandKind.Reference:
                                        arrayReturn[0] = 0x25;
                                        break;
                                case OperandKind.Value:
                                        arrayReturn[0] = 0x45;
                                        break;
                                case OperandKind.Array:
                                        arrayReturn[0] = 0x65;
                                        break;
                        }
                }
                return arrayReturn;
        }

        /// <summary>
        /// Removes the quotes around a sheet name.
        /// </summary>
        private static string UnquoteSheetName(string name)
        {
                // Expects a non-empty name, since the first and last characters are read directly.
                // A name that is not wrapped in single quotes on both ends is returned unchanged.
                if ((name[0] != '\'') || (name[name.Length - 1] != '\''))
                {
                        return name;
                }
                name = name.Substring(1, name.Length - 2);

                // Inside the quotes, a doubled quote stands for one quote, so 'My''Sheet' becomes
                // My'Sheet.
                name = name.Replace("''", "'");

                return name;
        }
}
