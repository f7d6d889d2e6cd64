/*
 * Builds a record of type 535 with a 66-byte payload from an ItemWriter. Bytes 0 and 1 hold the
 * writer's id. Sixteen option slots follow at every fourth byte from 2 to 62, and each slot holds
 * 1 when its option applies. All other bytes stay zero.
 */
using System;

internal class StatusPacket : RecordBase2
{
    internal StatusPacket(ItemWriter writer)
    {
        RecordType = 535;
        Data = new byte[66];
        // Only the first two bytes of the id's BitConverter form are copied.
        Array.Copy(BitConverter.GetBytes(writer.GetId()), 0, Data, 0, 2);
        // This first slot is inverted: it is set when Option1 is false.
        if (!writer.IsOption1())
        {
            Data[2] = 1;
        }
        if (writer.IsOption2())
        {
            Data[6] = 1;
        }
        if (writer.IsOption3())
        {
            Data[10] = 1;
        }
        if (writer.IsOption4())
        {
            Data[14] = 1;
        }
        if (writer.IsOption5())
        {
            Data[18] = 1;
        }
        if (writer.IsOption6())
        {
            Data[22] = 1;
        }
        if (writer.IsOption7())
        {
            Data[26] = 1;
        }
        if (writer.IsOption8())
        {
            Data[30] = 1;
        }
        if (writer.IsOption9())
        {
            Data[34] = 1;
        }
        if (writer.IsOption10())
        {
            Data[38] = 1;
        }
        if (writer.IsOption11())
        {
            Data[42] = 1;
        }
        if (writer.IsOption12())
        {
            Data[46] = 1;
        }
        if (writer.IsOption13())
        {
            Data[50] = 1;
        }
        if (writer.IsOption14())
        {
            Data[54] = 1;
        }
        if (writer.IsOption15())
        {
            Data[58] = 1;
        }
        if (writer.IsOption16())
        {
            Data[62] = 1;
        }
    }
}
