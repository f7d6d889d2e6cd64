/*
 * Holds SprmEntry records stored behind a 16-bit byte length, which counts the entries only and
 * not the two-byte prefix.
 */
using System;
using System.IO;
using System.Collections;

internal class RecordList : RecordBase
{
    private ArrayList entries;

    internal ArrayList Entries()
    {
        return entries;
    }

    internal RecordList()
    {   
        entries = new ArrayList();
    }


    protected override void Read(BinaryReader binaryData)
    {
        Int16 len = binaryData.ReadInt16();      
        
        long pos = binaryData.BaseStream.Position + len;
        // Reads entries until the position reaches or passes the start plus len; a length of 0
        // gives an empty list.
        while (binaryData.BaseStream.Position < pos)
        {
            SprmEntry entry = new SprmEntry();
            entry.ReadData(binaryData);
            Entries().Add(entry);
        }
    }

    protected override void Write(BinaryWriter binaryData)
    {
        long lenPosBackup = binaryData.BaseStream.Position;
        // Writes a placeholder that is patched after the entries are written; patching it needs a
        // seekable stream.
        binaryData.Write((Int16)0);

        // Every item must be a SprmEntry; any other type makes the foreach cast throw.
        foreach (SprmEntry entry in Entries())
        {
            entry.WriteData(binaryData);
        }

        //写数据包长度
        long lenPosCurrent = binaryData.BaseStream.Position;
        binaryData.BaseStream.Position = lenPosBackup;
        // For example, starting at 100 and ending at 112, the stored length is 112-100-2 = 10.
        binaryData.Write((Int16)(lenPosCurrent - lenPosBackup - 2));
        binaryData.BaseStream.Position = lenPosCurrent;
    }

}
