/// <summary>
/// Builds formula records, each a named RecordBase3 tagged with a fixed RecordType code. Most
/// factories also attach an archive entry and store a string in Text. The label and note forms pass
/// the name and type through the base constructor and take no entry. The ranged form stores a start
/// and end position instead of text.
/// </summary>
internal class FormulaRecord5 : RecordBase3
{
	private int index;

	private string text;

	internal static FormulaRecord5 CreateTextual(string name, ArchiveEntry entry, string value)
	{
		FormulaRecord5 record = new FormulaRecord5();
		record.avzf(name);
		record.avza((RecordType)17);
		record.avza(entry);
		record.text = value;
		return record;
	}

	internal static FormulaRecord5 CreateLinked(string name, ArchiveEntry entry, string value)
	{
		FormulaRecord5 record = new FormulaRecord5();
		record.avzf(name);
		record.avza((RecordType)19);
		record.avza(entry);
		record.text = value;
		return record;
	}

	internal static FormulaRecord5 CreateComputed(string name, ArchiveEntry entry, string value)
	{
		FormulaRecord5 record = new FormulaRecord5();
		record.avzf(name);
		record.avza((RecordType)18);
		record.avza(entry);
		record.text = value;
		return record;
	}

	internal static FormulaRecord5 CreateLabel(string name, string value)
	{
		return new FormulaRecord5(name, (RecordType)21)
		{
			text = value
		};
	}

	internal static FormulaRecord5 CreateNote(string name, string value)
	{
		return new FormulaRecord5(name, (RecordType)22)
		{
			text = value
		};
	}

	internal static FormulaRecord5 CreateRanged(string name, ArchiveEntry entry, long start, long end)
	{
		// The name goes to the base constructor and is then applied again through avzf.
		FormulaRecord5 record = new FormulaRecord5(name, (RecordType)20);
		record.avzf(name);
		record.avza(entry);
		record.avza(start);
		record.avzh(end);
		return record;
	}

	internal FormulaRecord5(string name, RecordType type)
		: base(name, type)
	{
	}

	internal FormulaRecord5()
	{
	}

	public int Index
	{
		get
		{
			return index;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}
}
