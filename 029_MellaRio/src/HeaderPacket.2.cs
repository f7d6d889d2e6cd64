/*
 * Fills the payload of record 0 in one of two layouts, each copied with BitConverter into a new
 * array. One overload writes a 21-byte sheet layout. The other writes a 25-byte note layout and
 * looks up the note's author in a table the caller supplies. Each call replaces the earlier
 * payload, so the record keeps only the last layout written.
 */
using System;
using System.Collections;
using System.Text;
class HeaderPacket : BiffRecord
{
    internal HeaderPacket()
    {
        recordId = 0;
    }
    internal void WriteHeader(int sheetIndex, int gridlineColor, int reserved, int showGridLine)
    {
        this.payload = new byte[21];
        Array.Copy(BitConverter.GetBytes(sheetIndex), 0, this.payload, 0, 4);
        Array.Copy(BitConverter.GetBytes(15), 0, this.payload, 4, 4);
        // Only the low two bytes of the colour are copied, so bytes 10 to 12 stay zero.
        Array.Copy(BitConverter.GetBytes(gridlineColor), 0, this.payload, 8, 2);
        Array.Copy(BitConverter.GetBytes(reserved), 0, this.payload, 13, 4);
        Array.Copy(BitConverter.GetBytes(showGridLine), 0, this.payload, 4, 4);
    }
    internal void WriteHeader(Track note, int sheetIndex, int noteIndex, Hashtable authorIndexTable)
    {
        this.payload = new byte[25];
        Array.Copy(BitConverter.GetBytes(note.channel), 0, this.payload, 0, 4);
        // The table must hold the note's item index; a missing key returns null, and unboxing null
        // to int throws.
        int authorIndex = (int)authorIndexTable[note.ItemIndex()];
        Array.Copy(BitConverter.GetBytes(authorIndex), 0, this.payload, 4, 4);
        Array.Copy(BitConverter.GetBytes(note.Duration()), 0, this.payload, 8, 2);
        byte flag = 0;
        // Pitch is OR-ed into the low bits, so a value of 8 or more overlaps the lock bit 0x8 and
        // the bits above it.
        if (note.Pitch() > 0)
        {
            flag |= note.Pitch();
        }
        if (note.IsLocked())
        {
            flag |= (byte)(0x8);
        }
        if (note.IsSelected())
        {
            flag |= (byte)(0x10);
        }
        if (!note.IsEnabled())
        {
            flag |= (byte)(0x20);
        }
        if (note.HasIndex())
        {
            flag |= (byte)(0x40);
        }
        payload[11] = flag;
        // Offsets 0x0d, 0x11 and 0x15 take a constant 1, the sheet index and the note index, and
        // the last ends exactly at byte 25.
        Array.Copy(BitConverter.GetBytes(1), 0, this.payload, 0x0d, 4);
        Array.Copy(BitConverter.GetBytes(sheetIndex), 0, this.payload, 0x11, 4);
        Array.Copy(BitConverter.GetBytes(noteIndex), 0, this.payload, 0x15, 4);
    }

}
