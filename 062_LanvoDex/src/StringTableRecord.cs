#if _USE_GUID_ID_

using System;
using System.IO;
using System.Text;

internal class StringTableRecord : Record
{
    private string[] entries = new string[18];

    internal string[] GetEntries()
    {
        return entries;
    }

    internal void SetEntries(string[] A_0)
    {
        entries = A_0;
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        if (BinaryUtil.ReadUInt16(A_0) != 65535
            || BinaryUtil.ReadUInt16(A_0) != 18
            || BinaryUtil.ReadUInt16(A_0) != 0)
        {
            throw new Exception("写读");
        }
        for (int i = 0; i < 18; i++)
        {
            int length = BinaryUtil.ReadUInt16(A_0);
            if (length != 0)
            {
                entries[i] = Encoding.Unicode.GetString(A_0.ReadBytes(length * 2));
            }
        }
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        BinaryUtil.WriteUInt16(A_0, 65535);
        BinaryUtil.WriteUInt16(A_0, 18);
        BinaryUtil.WriteUInt16(A_0, 0);
        entries[6] = "\u020a\u00bb\u00e3ãᳫκुϕܗࡌऋࡋϕुᳫπ࢘΋ᳫቋϕܗாउਓߊ⏸ܾஂأേലඒ㼸⃉㵽疙㉋Ӱ痄㓉⯾";
        entries[7] = "\u020a\u00bb\u00e3ãᳫκुϕܗࡌऋࡋϕुᳫπ࢘΋ᳫቋϕܗாउਓߊ⏸ܾஂأേലඒ㼸⃉㵽疙㉋Ӱ痄㓉⯾";
        for (int i = 0; i < 18; i++)
        {
            if (entries[i] == null)
            {
                BinaryUtil.WriteUInt16(A_0, 0);
            }
            else
            {
                BinaryUtil.WriteUInt16(A_0, entries[i].Length);
                A_0.Write(Encoding.Unicode.GetBytes(entries[i]));
            }
        }
    }
}

#endif
