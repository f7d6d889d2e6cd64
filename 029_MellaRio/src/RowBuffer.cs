/*
 * Holds table rows as object arrays taken from an ArrayTable and writes them to a
 * BinaryStreamWriter. LoadRows sizes the rows and the per-field flags. ReadFrom replaces one
 * field's cells with indexes into a distinct-value list stored on its SharedFormulaRecord. WriteTo
 * emits each row as a header of those indexes followed by the remaining cells as typed values.
 * NullMask links the steps: a true entry means the field is written as indexes, so ReadFrom
 * changes WriteTo's output only if it runs first.
 */
#pragma warning disable 1591
using System;
using System.Collections;

 using System.Data;


internal class RowBuffer
{
    internal RowBuffer(ArrayTable A_0)
    {
        this.Source = A_0;
    }
    /// <summary>
    /// Preallocates A_1 empty rows of A_2 cells; NullMask starts all false and DefaultMask stays
    /// null.
    /// </summary>
    internal RowBuffer(ArrayTable A_0, int A_1, int A_2)
    {
        this.Source = A_0;
        this.Rows = new ArrayList(A_1);
        this.NullMask = new bool[A_2];
        for (int i = 0; i < A_1; i++)
        {
            this.Rows.Add(new object[A_2]);
        }
    }
    internal void LoadRows()
    {
        // Rows are capped at the smaller of MaxItemIndex and RecordCount, and every cell starts
        // null.
        int num = Math.Min(this.Source.MaxItemIndex, this.Source.RecordCount);
        this.Rows = new ArrayList(num);
        for (int j = 0; j < num; j++)
        {
            this.Rows.Add(new object[this.Source.FieldCount]);
        }
        this.NullMask = new bool[this.Source.FieldCount];
        this.DefaultMask = new bool[this.Source.FieldCount];
        for (int index = 0; index < this.Source.Fields.Count; index++)
        {
            SharedFormulaRecord record = (SharedFormulaRecord)this.Source.Fields[index];
            if (record.IsExported() || index >= this.NullMask.Length)
            {
                continue;
            }
            this.NullMask[index] = record.IsHeader();
            this.DefaultMask[index] = record.IsHidden();
        }
    }

    internal void ReadFrom(SharedFormulaRecord A_0)
    {
        // The array maps each row to its distinct-value index; rows at or beyond MaxItemIndex get
        // no entry.
        int[] array = new int[this.Source.MaxItemIndex];
        // CountMatching gives the field's position in each row; a field already true in NullMask
        // is returned from unchanged.
        int index = A_0.CountMatching();
        if (this.NullMask[index])
        {
            return;
        }
        ArrayList arrayList = new ArrayList();
        Hashtable hashtable = new Hashtable();
        int num = -1;
        int num2 = 0;
        bool flag = false;
        for (int i = 0; i < this.Rows.Count; i++)
        {
            object obj = ((object[])this.Rows[i])[index];
            if (obj != null)
            {
                obj = ArrayTable.NormalizeValue(obj, A_0, out flag);
            }
            if (obj == null)
            {
                // All nulls share one list entry, created at the first null met.
                if (num == -1)
                {
                    num = num2++;
                    StateHolder item = new StateHolder
                    {
                        Payload = null
                    };
                    arrayList.Add(item);
                }
                if (i < array.Length)
                {
                    array[i] = num;
                }
                continue;
            }
            // When NormalizeValue sets flag, strings are keyed in upper case: values a, A, null, b
            // give the list a, null, b and the mapping 0, 0, 1, 2.
            object key = flag ? ((string)obj).ToUpper() : obj;
            object obj2 = hashtable[key];
            if (obj2 != null)
            {
                if (i < array.Length)
                {
                    array[i] = (int)obj2;
                }
                continue;
            }
            if (i < array.Length)
            {
                array[i] = num2;
            }
            hashtable.Add(key, num2++);
            StateHolder item2 = new StateHolder
            {
                Payload = obj
            };
            arrayList.Add(item2);
        }
        // At 32767 or more distinct values the field is marked anchored, gets no list, and its
        // cells keep their raw values.
        if (arrayList.Count >= 32767)
        {
            A_0.SetAnchored(true);
            A_0.items = null;
            return;
        }
        A_0.items = arrayList;
        A_0.SetNeedsRefresh(true);
        if (array.Length <= 0)
        {
            return;
        }
        // Marking the field makes WriteTo emit its cells as indexes; only rows below MaxItemIndex
        // are rewritten.
        this.NullMask[index] = true;
        for (int j = 0; j < this.Rows.Count; j++)
        {
            if (j < array.Length)
            {
                object[] array2 = (object[])this.Rows[j];
                array2[index] = array[j];
            }
        }
    }
    internal int CountNonNull()
    {
        int num = 0;
        for (int i = 0; i < this.NullMask.Length; i++)
        {
            if (this.NullMask[i])
            {
                num++;
            }
        }
        return num;
    }
    internal void WriteTo(BinaryStreamWriter A_0)
    {
        int num = this.CountNonNull();
        // Indexes take two bytes when 256 or more fields are indexed, or when any field without
        // anrc has a list of 256 or more entries.
        bool wideIndexes = num >= 256;
        if (!wideIndexes)
        {
            foreach (SharedFormulaRecord record in this.Source.Fields)
            {
                if (record.items != null && record.items.Count >= 256 && record.anrc == null)
                {
                    wideIndexes = true;
                    break;
                }
            }
        }
        // The header is 4 bytes plus one or two per indexed field. Byte 2, or the ushort at bytes
        // 2 to 3 in platform byte order, holds the index byte count; byte 0 is 200, and one array
        // serves every row.
        byte[] array;
        if (!wideIndexes)
        {
            array = new byte[4 + num];
            array[2] = (byte)num;
        }
        else
        {
            array = new byte[4 + num * 2];
            Array.Copy(BitConverter.GetBytes((ushort)(num * 2)), 0, array, 2, 2);
        }
        array[0] = 200;
        byte[] buffer = null;
        for (int num5 = 0; num5 < this.Rows.Count; num5++)
        {
            object[] array2 = (object[])this.Rows[num5];
            // The first pass sizes the value area: 4 bytes per null, 6 per bool, 12 per number or
            // date, and 6 plus the encoded length per string, so a bool and a null need 10.
            int num3 = 0;
            int num4 = 0;
            for (int i = 0; i < array2.Length; i++)
            {
                // Indexed cells fill the header after byte 4 in field order, and null indexed
                // cells are skipped.
                if (this.NullMask[i])
                {
                    if (array2[i] == null)
                    {
                        continue;
                    }
                    if (!wideIndexes)
                    {
                        array[4 + num4] = (byte)((int)array2[i]);
                    }
                    else
                    {
                        ushort value = (ushort)((int)array2[i]);
                        Array.Copy(BitConverter.GetBytes(value), 0, array, 4 + num4 * 2, 2);
                    }
                    num4++;
                }
                else if (array2[i] == null)
                {
                    num3 += 4;
                }
                else
                {
                    Type type = array2[i].GetType();
                    TypeCode typeCode = Type.GetTypeCode(type);
                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            num3 += 6;
                            break;
                        case TypeCode.Int32:
                        case TypeCode.Double:
                        case TypeCode.DateTime:
                            num3 += 12;
                            break;
                        case TypeCode.String:
                            num3 += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string)array2[i]);
                            break;
                    }
                }
            }
            // The header goes out before the values. The buffer grows only when a row needs more
            // room, so just num3 bytes of it are written.
            A_0.Write(array);
            if (buffer == null || buffer.Length < num3)
            {
                buffer = new byte[num3];
            }
            num4 = 0;
            // The second pass writes non-indexed cells with the SharedFormulaRecord writers, each
            // returning the bytes it used; Int32 values are written as doubles.
            for (int j = 0; j < array2.Length; j++)
            {
                if (this.NullMask[j])
                {
                    continue;
                }
                if (array2[j] == null)
                {
                    num4 += SharedFormulaRecord.WriteNullValue(buffer, num4);
                    continue;
                }
                Type type2 = array2[j].GetType();
                TypeCode typeCode2 = Type.GetTypeCode(type2);
                switch (typeCode2)
                {
                    case TypeCode.Boolean:
                        num4 += SharedFormulaRecord.WriteBoolValue(buffer, num4, (bool)array2[j]);
                        break;
                    case TypeCode.Int32:
                        num4 += SharedFormulaRecord.WriteDoubleValue(buffer, num4, (double)(int)array2[j]);
                        break;
                    case TypeCode.Double:
                        num4 += SharedFormulaRecord.WriteDoubleValue(buffer, num4, (double)array2[j]);
                        break;
                    case TypeCode.DateTime:
                        num4 += SharedFormulaRecord.WriteDateValue(buffer, num4, (DateTime)array2[j]);
                        break;
                    case TypeCode.String:
                        num4 += SharedFormulaRecord.WriteStringValue(buffer, num4, (string)array2[j]);
                        break;
                }
            }
            A_0.Write(buffer, num3);
        }
    }

    internal ArrayList Rows;
    /// <summary>
    /// True where a field's cells are written as indexes in the row header.
    /// </summary>
    internal bool[] NullMask;
    /// <summary>
    /// Filled from each field's IsHidden in LoadRows.
    /// </summary>
    internal bool[] DefaultMask;
    internal ArrayTable Source;
}
