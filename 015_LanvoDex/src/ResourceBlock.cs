/*
 * Parses one block of a big-endian resource structure: a header of two offsets, a list of
 * four-character strings, and a list of named entries, each parsed into a ResourceEntry. Header
 * offsets count from the block start, offset + blockOffset, and entry offsets count from the
 * entries area. Strings and Children stay null until Load runs.
 */
using System;
using System.Collections.Generic;

class ResourceBlock
{
    private ushort stringsOffset;
    private ushort entriesOffset;
    private List<string> strings;
    private List<ResourceEntry> children;
    private ushort stringCount;
    private ushort entryCount;

    public List<string> Strings
    {
        get { return strings; }
    }
    public List<ResourceEntry> Children
    {
        get { return children; }
    }
    /// <summary>
    /// Example: offset 100, blockOffset 10 and stringsOffset 4 put the string count at position
    /// 114.
    /// </summary>
    public void Load(int offset, ushort blockOffset, BigEndianReader2 reader)
    {
        reader.Seek(offset + blockOffset);
        stringsOffset = reader.ReadUInt16();
        entriesOffset = reader.ReadUInt16();
        reader.Seek(offset + blockOffset + stringsOffset);
        stringCount = reader.ReadUInt16();
        strings = new List<string>();
        for (int i = 0; i < stringCount; i++)
        {
            // Each tag is four bytes, and each byte is widened to one char.
            string item = new string(new char[]
			{
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte()
			});
            strings.Add(item);
        }
        reader.Seek(offset + blockOffset + entriesOffset);
        entryCount = reader.ReadUInt16();
        // All entry records are read before any ResourceEntry.Read runs, because those reads seek
        // elsewhere and would lose the reader's place in this list.
        List<NameReference> list = new List<NameReference>();
        int j = 0;
        while (j < (int)entryCount)
        {
            String text = new String(new char[]
			{
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte()
			});
            ushort index = reader.ReadUInt16();
            list.Add(new NameReference(text, index));
            j++;
        }
        children = new List<ResourceEntry>();
        for (int k = 0; k < list.Count; k++)
        {
            ResourceEntry entry = new ResourceEntry(list[k].Name, list[k].Index);
            // Entry offsets count from the start of the entries area, where the entry count was
            // read.
            entry.Read(offset + blockOffset + entriesOffset, reader);
            children.Add(entry);
        }
    }
}
