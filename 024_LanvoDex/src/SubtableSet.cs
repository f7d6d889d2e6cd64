/*
 * Reads a subtable at tableOffset + subtableOffset, where two offsets relative to that start lead
 * to a list of four-character strings and to a list of tagged offsets. Each tagged offset becomes
 * a ClassRange, which reads its own data relative to the start of the tagged list. Strings and
 * Classes return the lists, and both are null before Read.
 */
using System.Collections.Generic;

internal class SubtableSet
{
	private ushort stringsOffset;

	private ushort recordsOffset;

	private List<string> strings;

	private List<ClassRange> classes;

	private ushort stringCount;

	private ushort recordCount;

	public List<string> Strings()
	{
		return this.strings;
	}

	public List<ClassRange> Classes()
	{
		return this.classes;
	}

	public void Read(int tableOffset, ushort subtableOffset, DataReader3 reader)
	{
		reader.how((long)(tableOffset + (int)subtableOffset));
		this.stringsOffset = reader.hpe();
		this.recordsOffset = reader.hpe();
		reader.how((long)(tableOffset + (int)subtableOffset + (int)this.stringsOffset));
		this.stringCount = reader.hpe();
		this.strings = new List<string>();
		for (int i = 0; i < (int)this.stringCount; i++)
		{
			// Each string is four chars from four hpf calls, joined in the order they were read.
			string text = string.Concat(new object[] { (char)reader.hpf(), (char)reader.hpf(), (char)reader.hpf(), (char)reader.hpf() });
			this.strings.Add(text);
		}
		reader.how((long)(tableOffset + (int)subtableOffset + (int)this.recordsOffset));
		this.recordCount = reader.hpe();
		List<NamedOffset> records = new List<NamedOffset>();
		for (int i = 0; i < (int)this.recordCount; i++)
		{
			string tag = string.Concat(new object[] { (char)reader.hpf(), (char)reader.hpf(), (char)reader.hpf(), (char)reader.hpf() });
			ushort offset = reader.hpe();
			records.Add(new NamedOffset(tag, offset));
		}
		this.classes = new List<ClassRange>();
		// All tags and offsets are read in one run before any agcr call. Example: tableOffset 200,
		// subtableOffset 10 and recordsOffset 30 put the list at 240, and each ClassRange counts
		// its offset from 240.
		for (int i = 0; i < records.Count; i++)
		{
			ClassRange range = new ClassRange(records[i].agcx, records[i].agcy);
			range.agcr(tableOffset + (int)subtableOffset + (int)this.recordsOffset, reader);
			this.classes.Add(range);
		}
	}
}
