/*
 * Reads and writes a record of five integers where only the second carries data, kept in value.
 * The other four are fixed at 0, 64, 0 and 10, checked on read and written back as the same
 * constants.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal partial class MarkerRecord : RecordBase
{
    internal int GetValue()
    {
        {
            return value;
        }
    }
    internal void SetValue(int newValue)
    {
        while (true)
        {
            value = newValue;
            return;
        }
    }
    protected override void ReadFields(BinaryReader reader)
    {
        int num2 = 8;
        int num3;
        int num4;
        int num5;
        // Each fixed integer is checked as soon as it is read. Because value is assigned after the
        // first check, a mismatch in the third, fourth or fifth integer throws but leaves value
        // already overwritten with the newly read integer.
        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new Exception(PdfNamedAction.GetString("", num2));
        }
        value = BinaryHelper.ReadInt32(reader);
        num3 = BinaryHelper.ReadInt32(reader);
        if (num3 != 64)
        {
            throw new Exception(PdfNamedAction.GetString("", num2));
        }
        num5 = BinaryHelper.ReadInt32(reader);
        if (num5 != 0)
        {
            throw new Exception(PdfNamedAction.GetString("", num2));
        }
        num4 = BinaryHelper.ReadInt32(reader);
        if (num4 != 10)
        {
            throw new Exception(PdfNamedAction.GetString("", num2));
        }
    }
    protected override void WriteFields(BinaryWriter writer)
    {
        while (true)
        {
            // Writes the same constants in the same positions that ReadFields checks, so a written
            // marker always passes those checks when read back.
            BinaryHelper.Write(writer, 0);
            BinaryHelper.Write(writer, value);
            BinaryHelper.Write(writer, 64);
            BinaryHelper.Write(writer, 0);
            BinaryHelper.Write(writer, 10);
            return;
        }
    }
}
