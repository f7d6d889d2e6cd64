/*
 * Turns a cell's number into one of four record layouts. The choice depends on whether
 * NumericCodec returns a compact 4-byte encoding and on emptyCell, which adds a leading column
 * field.
 */
using System;
using System.Text;
using System.Collections;

class RecordPacketWriter : BiffRecord
{
    internal RecordPacketWriter()
    {
    }

    internal void WriteRecord(bool emptyCell, Cell point, Hashtable createConvert2Index)
    {
        double dVal = point.ToDouble();
        byte[] value = NumericCodec.EncodeDouble(dVal); 
        int iOffset = 0;
        // For example, with emptyCell set this gives id 0x2 and 12 bytes: column at 0–3, mapped
        // index at 4–7 and encoded value at 8–11; otherwise it gives id 0xD and 8 bytes, with
        // every field four bytes earlier.
        if (value != null)
        {
            if (emptyCell)
            {
                recordId = 0x2;
                data = new byte[12];

                Array.Copy(BitConverter.GetBytes(point.Column()), 0, data, iOffset, 4);
                iOffset += 4;
            }
            else
            {
                recordId = 0xD;
                data = new byte[8];
            }

            // The table must hold the ComputeIndex key, because a missing key returns null and the
            // unboxing cast throws.
            int index = (int)createConvert2Index[point.ComputeIndex()];
            Array.Copy(BitConverter.GetBytes(index), 0, data, iOffset, 4);
            iOffset += 4;
            Array.Copy(value, 0, data, iOffset, 4);
        }
        else
        {
            //for double
            if (emptyCell)
            {
                // On the full-double path the layout is id 0x5 with the column in 16 bytes, or id
                // 0x10 without it in 12 bytes.
                recordId = 0x5;
                data = new byte[16];

                Array.Copy(BitConverter.GetBytes(point.Column()), 0, data, iOffset, 4);
                iOffset += 4;
            }
            else
            {
                recordId = 0x10;
                data = new byte[12];
            }

            int index = (int)createConvert2Index[point.ComputeIndex()];
            Array.Copy(BitConverter.GetBytes(index), 0, data, iOffset, 4);
            iOffset += 4;
            Array.Copy(BitConverter.GetBytes(dVal), 0, data, iOffset, 8);
        }
    }
}
