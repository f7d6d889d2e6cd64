/*
 * Reads a two-part index from a big-endian reader: a list of four-character names, then a list of
 * four-character tags, each paired with an offset. Both lists start at offsets relative to a base
 * formed by adding Read's first two arguments. Each tag and offset pair becomes a NameValue, which
 * is handed the start of the entry list as its own base. Names and Entries return null until Read
 * has run, and each call to Read replaces both lists.
 */
using System;
using System.Collections.Generic;

internal class NameIndex
{
    private ushort namesOffset;

    private ushort entriesOffset;

    private List<string> names;

    private List<NameValue> entries;

    private ushort nameCount;

    private ushort entryCount;

    public List<string> Names
    {
        get
        {
            return names;
        }
    }

    public List<NameValue> Entries
    {
        get
        {
            return entries;
        }
    }

    public void Read(int A_0, ushort A_1, BigEndianReader2 A_2)
    {
        A_2.hnj(A_0 + A_1);
        // The two header values are offsets relative to A_0 + A_1, not absolute positions, so both
        // later positions add them to that sum.
        namesOffset = A_2.hnr();
        entriesOffset = A_2.hnr();
        A_2.hnj(A_0 + A_1 + namesOffset);
        nameCount = A_2.hnr();
        names = new List<string>();
        int num2 = 0;
        while (true)
        {
            if (num2 >= nameCount)
            {
                break;
            }
            // Each name is built from four separate hns reads, each cast to char, so every name is
            // exactly four characters long.
            string text = new string(new char[4]
                        {
                        (char)A_2.hns(),
                        (char)A_2.hns(),
                        (char)A_2.hns(),
                        (char)A_2.hns()
                        });
            names.Add(text);
            num2++;
        }
        A_2.hnj(A_0 + A_1 + entriesOffset);
        entryCount = A_2.hnr();
        // Tags and offsets are all collected first, and only then turned into NameValue items in a
        // second pass.
        var list = new List<NamedIndex>();
        int num4 = 0;
        while (true)
        {
            if (num4 >= entryCount)
            {
                break;
            }
            string text2 = new string(new char[4]
                        {
                        (char)A_2.hns(),
                        (char)A_2.hns(),
                        (char)A_2.hns(),
                        (char)A_2.hns()
                        });
            ushort readUShort = A_2.hnr();
            list.Add(new NamedIndex(text2, readUShort));
            num4++;
        }
        entries = new List<NameValue>();
        int num3 = 0;
        while (num3 < list.Count)
        {
            NameValue item = new NameValue(list[num3].Name, list[num3].Offset);
            // The base given to agbt is the start of the entry list, so an entry's Offset counts
            // from there. For example, A_0 = 100, A_1 = 10 and entriesOffset = 20 give a base of
            // 130.
            item.agbt(A_0 + A_1 + entriesOffset, A_2);
            entries.Add(item);
            num3++;
        }
    }
}
