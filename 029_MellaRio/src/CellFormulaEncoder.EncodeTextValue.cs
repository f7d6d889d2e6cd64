/*
 * Turns the text held in a DocumentNode's Name into a byte payload and stores it on the same node
 * with Payload(byte[]). In each payload the first byte is a tag chosen by the kind of text.
 * EncodeTextValue sorts plain values into quoted text, identifiers, numbers, booleans and other
 * text. EncodeFormulaValue handles formula operands: quoted strings, small integers and doubles,
 * comma lists, external references, bracketed expressions, and references with or without a sheet
 * prefix, which go through EncodeReference. The methods share the instance's Context, MaxColumn,
 * Length, IsVolatile and IsArray, and the list branch reuses the node as scratch, so its Name and
 * Payload change as it works.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class CellFormulaEncoder
{
    private void EncodeTextValue(DocumentNode A_0)
    {
        string str = A_0.Name();
        // A null or empty name gets nine zero bytes, so its tag byte is 0.
        if (str == null || str.Length == 0)
        {
            A_0.Payload(new byte[9]);
            return;
        }
        if (str[0] == '"')
        {
            // Strips the first and last characters. A non-empty quoted string skips the else-if
            // chain and is written by the generic text layout at the end, without its quotes.
            str = str.Substring(1, str.Length - 2);
            if (str.Length == 0)
            {
                // Two quote characters alone give a 4-byte text record with tag 2 and a zero
                // length.
                A_0.Payload(new byte[4]);
                A_0.Payload()[0] = 2;
                return;
            }
        }
        else if (CodeConverter.IsValidIdentifier(str))
        {
            // Any text accepted by IsValidIdentifier takes this tag-16 branch before the numeric
            // and boolean checks are reached.
            A_0.Payload(new byte[9]);
            A_0.Payload()[0] = 16;
            // Only the listed names set byte 1. Any other identifier leaves it at 0, the same
            // value written for FALSE.
            switch (str)
            {
                case "TRUE":
                    A_0.Payload()[1] = 7;
                    break;
                case "FALSE":
                    A_0.Payload()[1] = 0;
                    break;
                case "#N/A":
                    A_0.Payload()[1] = 42;
                    break;
                case "#VALUE!":
                    A_0.Payload()[1] = 29;
                    break;
                case "#DIV/0!":
                    A_0.Payload()[1] = 36;
                    break;
                case "#REF!":
                    A_0.Payload()[1] = 23;
                    break;
                case "#NUM!":
                    A_0.Payload()[1] = 15;
                    break;
            }
            return;
        }
        else if (SpreadsheetUtilities.IsValidNumericText(str))
        {
            // The invariant culture makes "1.5" parse the same under any locale. The eight bytes
            // of the double are copied to offsets 1 to 8 in BitConverter's machine byte order.
            double num = double.Parse(str, CultureInfo.InvariantCulture);
            A_0.Payload(new byte[9]);
            A_0.Payload()[0] = 1;
            Array.Copy(BitConverter.GetBytes(num), 0, A_0.Payload(), 1, 8);
            return;
        }
        else if (str.ToUpper().Equals("TRUE"))
        {
            A_0.Payload(new byte[9]);
            A_0.Payload()[0] = 4;
            A_0.Payload()[1] = 1;
            return;
        }
        else if (str.ToUpper().Equals("FALSE"))
        {
            A_0.Payload(new byte[9]);
            A_0.Payload()[0] = 4;
            return;
        }
        // The layout is the tag, a 2-byte character count, a flag byte of 1, then UTF-16 code
        // units. For example, "ab" gives 4 + 2*2 = 8 bytes, with bytes 1 and 2 holding 2, 0 on a
        // little-endian machine. Only the low two bytes of the int count are copied.
        A_0.Payload(new byte[4 + str.Length * 2]);
        A_0.Payload()[0] = 2;
        Array.Copy(BitConverter.GetBytes(str.Length), 0, A_0.Payload(), 1, 2);
        A_0.Payload()[3] = 1;
        Array.Copy(Encoding.Unicode.GetBytes(str), 0, A_0.Payload(), 4, str.Length * 2);
    }

    /// <summary>
    /// Tries each encoding in a fixed order, and the first match returns. Quoted text comes first,
    /// then numbers, comma lists, external references, bracketed expressions, sheet-qualified
    /// references, and finally ParseReference.
    /// </summary>
    private void EncodeFormulaValue(DocumentNode A_0, OperandKind A_1)
    {
        byte[] numArray1;
        if (A_0.Name()[0] == '"' && A_0.Name()[A_0.Name().Length - 1] == '"')
        {
            if (A_0.Name().Length - 2 > 255)
            {
                throw new CriteriaException(StatusCode.TextTooLong, DefaultText);
            }
            // When the whole name equals the string returned by RecordTableEnumerator.b("", 0), a
            // 3-byte tag-23 payload with zero length is written.
            if (A_0.Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                A_0.Payload(new byte[3]);
                A_0.Payload()[0] = 23;
                return;
            }
            A_0.Name(A_0.Name().Substring(1, A_0.Name().Length - 2));
            A_0.Name(A_0.Name().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)));
            numArray1 = SpreadsheetUtilities.EncodeAsSingleByteChars(A_0.Name());
            // A byte count that differs from the character count means single-byte encoding could
            // not represent the text. The text is then re-encoded as UTF-16 and byte 2 is set to
            // 1. Byte 1 still holds characters, not bytes. For example, "abc" in single bytes
            // gives a 6-byte payload.
            if (numArray1.Length != A_0.Name().Length)
            {
                numArray1 = Encoding.Unicode.GetBytes(A_0.Name());
                A_0.Payload(new byte[numArray1.Length + 3]);
                A_0.Payload()[2] = 1;
            }
            else
            {
                A_0.Payload(new byte[numArray1.Length + 3]);
            }
            A_0.Payload()[1] = (byte)A_0.Name().Length;
            Array.Copy(numArray1, 0, A_0.Payload(), 3, numArray1.Length);
            A_0.Payload()[0] = 23;
            return;
        }
        if (SpreadsheetUtilities.IsValidNumericText(A_0.Name()))
        {
            double num = double.Parse(A_0.Name(), CultureInfo.InvariantCulture);
            // Whole numbers from 0 to 65535 become a 3-byte tag-30 payload holding a ushort.
            // Anything else becomes a 9-byte tag-31 double. For example, 42 gives 30, 42, 0, while
            // 2.5 leaves 0.5 after the cast and -1 fails the range test, so both become doubles.
            // The range test runs before the cast.
            if (num < 0d || num > 65535d || num - (ushort)num > double.Epsilon)
            {
                A_0.Payload(new byte[9]);
                A_0.Payload()[0] = 31;
                Array.Copy(BitConverter.GetBytes(num), 0, A_0.Payload(), 1, 8);
                return;
            }
            ushort value = (ushort)num;
            A_0.Payload(new byte[3]);
            A_0.Payload()[0] = 30;
            Array.Copy(BitConverter.GetBytes(value), 0, A_0.Payload(), 1, 2);
            return;
        }
        if (A_0.Name().IndexOf(',') != -1)
        {
            string[] strArray1 = FormulaHelper.SplitTopLevel(A_0.Name());
            // A null split result or a single piece falls through to the later checks with Name
            // unchanged.
            if (strArray1 != null && strArray1.Length != 1)
            {
                bool flag2;
                ArrayList list1 = new ArrayList();
                int length2 = 2;
                for (int index2 = 0; index2 < strArray1.Length; ++index2)
                {
                    // The node is reused for each piece. Its Name and Payload are overwritten, so
                    // after the loop Name holds the last piece. Pieces whose encoding is null are
                    // left out.
                    A_0.Name(strArray1[index2]);
                    A_0.Payload(null);
                    flag2 = this.IsSheetQualified(A_0.Name());
                    if (flag2)
                    {
                        A_0.Payload(this.EncodeReference(A_0, A_0.Name(), A_1));
                    }
                    else
                    {
                        A_0.Payload(this.ParseReference(A_0, A_1));
                    }
                    if (A_0.Payload() != null)
                    {
                        list1.Add(A_0.Payload());
                        length2 += A_0.Payload().Length + 1;
                    }
                }
                // The header has the tag and a ushort body length of length2 - 3. For two 5-byte
                // pieces, length2 = 2 + 6 + 6 = 14. The layout is 41, then 11, 0, then piece one,
                // piece two and a trailing 16.
                A_0.Payload(new byte[length2]);
                A_0.Payload()[0] = 41;
                Array.Copy(BitConverter.GetBytes((ushort)(length2 - 3)), 0, A_0.Payload(), 1, 2);
                int destinationIndex1 = 3;
                for (int index2 = 0; index2 < list1.Count; ++index2)
                {
                    byte[] SouceArray = (byte[])list1[index2];
                    Array.Copy(SouceArray, 0, A_0.Payload(), destinationIndex1, SouceArray.Length);
                    destinationIndex1 += SouceArray.Length;
                    // The separator byte 16 is written after each element except the first.
                    if (index2 > 0)
                    {
                        A_0.Payload()[destinationIndex1] = 16;
                        ++destinationIndex1;
                    }
                }
                return;
            }
        }
        if (this.IsExternalReference(A_0.Name()))
        {
            // ResolveReference returns two ints, stored as ushorts at offsets 1 and 3. Bytes 5 and
            // 6 stay zero, and an OperandKind outside the three cases leaves the tag at 0.
            int[] intArray = NameCollection.ResolveReference(this.Context, A_0.Name());
            A_0.Payload(new byte[7]);
            switch (A_1)
            {
                case OperandKind.Reference:
                    A_0.Payload()[0] = 57;
                    break;
                case OperandKind.Value:
                    A_0.Payload()[0] = 89;
                    break;
                case OperandKind.Array:
                    A_0.Payload()[0] = 121;
                    break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)intArray[0]), 0, A_0.Payload(), 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)intArray[1]), 0, A_0.Payload(), 3, 2);
            return;
        }
        // Bracketed names are handed to FormulaCodec only while Context.rfn() returns null. A
        // missing Token passes -1. The out flag can set IsArray to true, and this method never
        // clears it.
        if (this.Context.rfn() == null && this.IsBracketed(A_0.Name()))
        {
            int length1 = -1;
            if (this.Token != null)
            {
                length1 = this.Token.Context().aect().jxq();
            }
            bool flag3;
            A_0.Payload(FormulaCodec.EncodeFormula(this.Context, length1, this.MaxColumn, this.Length, A_0.Name(), A_1, out flag3));
            if (flag3)
            {
                this.IsArray = true;
            }
            return;
        }
        if (this.IsSheetQualified(A_0.Name()))
        {
            A_0.Payload(this.EncodeReference(A_0, A_0.Name(), A_1));
            return;
        }
        A_0.Payload(this.ParseReference(A_0, A_1));
    }

    /// <summary>
    /// Returns the bytes instead of storing them on the node. Any exception thrown while parsing is
    /// caught at the end and leads to BuildFormulaRecord.
    /// </summary>
    internal byte[] EncodeReference(DocumentNode A_0, string A_1, OperandKind A_2)
    {
        int num1;
        int num2;
        bool flag1;
        bool flag2;
        if (this.Context != null && this.Context.rgg() != null && this.Context.rgg().Count != 0)
        {
            this.Context.rgu();
        }
        num1 = 0;
        num2 = 0;
        flag1 = false;
        flag2 = false;
        try
        {
            // The last '!' separates the sheet from the cell, unless it is the final character, in
            // which case the first '!' is used. For example, in "Sheet1!A1" the index is 6.
            int index1 = A_1.LastIndexOf('!');
            if (index1 == A_1.Length - 1)
            {
                index1 = A_1.IndexOf('!');
            }
            if (index1 == -1)
            {
                bool flag3 = false;
                bool flag4 = false;
                A_1 = A_1.ToUpper();
                // Without a sheet prefix the text is uppercased and parsed as one cell. If parsing
                // fails, BuildFormulaRecord produces the result.
                if (!TryParseCellReference(A_1, out num1, out num2, false, ref flag2, ref flag1, ref flag3, ref flag4))
                {
                    return this.BuildFormulaRecord(A_0, A_1, A_2);
                }
                byte[] numArray2 = new byte[5];
                // The 5-byte layout is the tag, a 2-byte num1, a 1-byte num2 and a flags byte.
                // When IsVolatile is set and flag2 is false, num1 is stored as num1 - MaxColumn
                // wrapped to 16 bits. For example, MaxColumn 10 with num1 7 gives 65535 - 10 + 7 +
                // 1 = 65533, and num1 12 gives 2.
                if (!this.IsVolatile || flag2)
                {
                    Array.Copy(BitConverter.GetBytes(num1), 0, numArray2, 1, 2);
                }
                else if (num1 < this.MaxColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(ushort.MaxValue - this.MaxColumn + num1 + 1)), 0, numArray2, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(num1 - this.MaxColumn)), 0, numArray2, 1, 2);
                }
                // num2 is wrapped to one byte against Length in the same way. For example, Length
                // 5 with num2 3 gives 255 - 5 + 3 + 1 = 254.
                if (!this.IsVolatile || flag1)
                {
                    numArray2[3] = (byte)num2;
                }
                else if (num2 < this.Length)
                {
                    numArray2[3] = (byte)(byte.MaxValue - this.Length + num2 + 1);
                }
                else
                {
                    numArray2[3] = (byte)(num2 - this.Length);
                }
                // Bit 64 is set when flag1 is false, and bit 128 when flag2 is false.
                if (!flag1)
                {
                    numArray2[4] |= 64;
                }
                if (!flag2)
                {
                    numArray2[4] |= 128;
                }
                // The 44/76/108 tags apply only when IsVolatile is set and at least one flag is
                // false, which are the cases where a value above was offset. Otherwise the
                // 36/68/100 tags are used.
                if (this.IsVolatile && (!flag1 || !flag2))
                {
                    switch (A_2)
                    {
                        case OperandKind.Reference:
                            numArray2[0] = 44;
                            break;
                        case OperandKind.Value:
                            numArray2[0] = 76;
                            break;
                        case OperandKind.Array:
                            numArray2[0] = 108;
                            break;
                    }
                }
                else
                {
                    switch (A_2)
                    {
                        case OperandKind.Reference:
                            numArray2[0] = 36;
                            break;
                        case OperandKind.Value:
                            numArray2[0] = 68;
                            break;
                        case OperandKind.Array:
                            numArray2[0] = 100;
                            break;
                    }
                }
                return numArray2;
            }
            // The sheet part is unquoted and the cell part uppercased. If the first value from
            // FormulaHelper.ParseReference is -1, BuildFormulaRecord handles the text.
            string str1 = A_1.Substring(0, index1);
            str1 = this.UnquoteSheetName(str1);
            string str2 = A_1.Substring(index1 + 1).ToUpper();
            int[] numArray3 = FormulaHelper.ParseReference(this.Context, str1);
            int num3 = numArray3[0];
            int num4 = numArray3[1];
            int num5 = numArray3[2];
            if (num3 == -1)
            {
                return this.BuildFormulaRecord(A_0, A_1, A_2);
            }
            bool flag5 = false;
            bool flag6 = false;
            if (TryParseCellReference(str2, out num1, out num2, false, ref flag2, ref flag1, ref flag5, ref flag6))
            {
                // The 7-byte layout is the tag, the ushort num3 at offsets 1 and 2, and then
                // whatever WriteRelativeOffsets writes from offset 3.
                byte[] numArray4 = new byte[7];
                this.WriteRelativeOffsets(numArray4, 3, num1, num2, flag2, flag1);
                switch (A_2)
                {
                    case OperandKind.Reference:
                        numArray4[0] = 58;
                        break;
                    case OperandKind.Value:
                        numArray4[0] = 90;
                        break;
                    case OperandKind.Array:
                        numArray4[0] = 122;
                        break;
                }
                Array.Copy(BitConverter.GetBytes((ushort)num3), 0, numArray4, 1, 2);
                return numArray4;
            }
            // When the cell part equals the string returned by RecordTableEnumerator.b("", 2),
            // only the tag and num3 are written, and bytes 3 to 6 stay zero.
            if (str2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                byte[] numArray5 = new byte[7];
                switch (A_2)
                {
                    case OperandKind.Reference:
                        numArray5[0] = 60;
                        break;
                    case OperandKind.Value:
                        numArray5[0] = 92;
                        break;
                    case OperandKind.Array:
                        numArray5[0] = 124;
                        break;
                }
                Array.Copy(BitConverter.GetBytes((ushort)num3), 0, numArray5, 1, 2);
                return numArray5;
            }
            // Any other cell text goes to EncodeSheetReference, which takes num4 before num3, so
            // the argument order differs from the order of the parsed array.
            return EncodeSheetReference(this.Context, num4, num3, num5, str2, A_0.Kind(), A_2);
        }
        catch (Exception)
        {
            return this.BuildFormulaRecord(A_0, A_1, A_2);
        }
    }
}
