/*
 * Fills one record from a DocumentReader. It loops while jgo() returns true, takes a name from
 * jgd() and maps it through a shared twelve-entry dictionary to an index. It then reads the value
 * with jgg() for integers or jgf() for text. Fields start at -1, DateTime.MinValue or an empty
 * string, so an entry that was never read can be told apart, and HasId and MatchesTag rely on the
 * -1 default.
 */
using System;
using System.Collections.Generic;
using WelriTec;

#pragma warning disable 1591

internal class FieldEntry2
{
	private readonly int id;

	private readonly DateTime timestamp;

	private string label;

	private readonly string prefix;

	private readonly string suffix;

	private readonly string description;

	private readonly int offset;

	private readonly int length;

	private readonly string tag;

	internal FieldEntry2(DocumentReader reader)
	{
		id = -1;
		timestamp = DateTime.MinValue;
		label = "";
		prefix = "";
		suffix = "";
		description = "";
		offset = -1;
		length = -1;
		tag = "";
		string text;
		int num;
		while (reader.jgo())
		{
			// Names that come back null are skipped, and so are names the dictionary does not
			// contain.
			if (!((text = reader.jgd()) != null))
			{
				continue;
			}
			// The lookup dictionary is built on first use and kept in a static field, so later
			// instances reuse it.
			if (LookupTables.ahst == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(BookmarkStart.b("", 2), 0);
				dictionary.Add(BookmarkStart.b("", 2), 1);
				dictionary.Add(BookmarkStart.b("", 2), 2);
				dictionary.Add(BookmarkStart.b("", 2), 3);
				dictionary.Add(BookmarkStart.b("", 2), 4);
				dictionary.Add(BookmarkStart.b("", 2), 5);
				dictionary.Add(BookmarkStart.b("", 2), 6);
				dictionary.Add(BookmarkStart.b("", 2), 7);
				dictionary.Add(BookmarkStart.b("", 2), 8);
				dictionary.Add(BookmarkStart.b("", 2), 9);
				dictionary.Add(BookmarkStart.b("", 2), 10);
				dictionary.Add(BookmarkStart.b("", 2), 11);
				LookupTables.ahst = dictionary;
			}
			if (LookupTables.ahst.TryGetValue(text, out num))
			{
				// Indices 1 and 2, 7 and 8, and 9 and 10 each fill the same field, so two names
				// are accepted for it. If both appear, the later one wins.
				switch (num)
				{
				case 0:
					id = reader.jgg();
					break;
				case 1:
				case 2:
					timestamp = ValueConverter2.ParseDateUniversal(reader.jgf());
					break;
				case 3:
					label = reader.jgf();
					break;
				case 4:
					prefix = reader.jgf();
					break;
				case 5:
					suffix = reader.jgf();
					break;
				case 6:
					description = reader.jgf();
					break;
				case 7:
				case 8:
					offset = reader.jgg();
					break;
				case 9:
				case 10:
					length = reader.jgg();
					break;
				case 11:
					tag = reader.jgf();
					break;
				}
			}
		}
	}

	internal int Id => id;

	internal DateTime Timestamp => timestamp;

	internal string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	internal string Prefix => prefix;

	internal string Suffix => suffix;

	internal string Description => description;

	internal int Offset => offset;

	internal int Length => length;

	internal string Tag => tag;

	internal bool HasId => id >= 0;

	/// <summary>
	/// True only when the tag equals one fixed string and a non-negative id was read. That tag with
	/// id still at -1 gives false.
	/// </summary>
	internal bool MatchesTag
	{
		get
		{
			if (tag == BookmarkStart.b("", 19))
			{
				return id >= 0;
			}
			return false;
		}
	}
}
