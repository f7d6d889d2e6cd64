/*
 * Turns a section index and header or footer type, or a story id, into a range between two
 * adjacent entries of the base record, after working out how many entries are usable.
 */
using System.IO;
using WelriTec.Documents;

internal class HeaderFooterList : RecordBase2
{
	internal const int StoryBaseIndex = 6;

	internal const int StoryEntrySize = 6;

	private readonly int sectionCount;

	internal static bool enableLegacy;

	internal HeaderFooterList()
		: base(0)
	{
	}

	internal HeaderFooterList(DocumentContext4 context, BinaryReader reader, int sections)
		: this()
	{
		sectionCount = sections;
		dmh(reader, context.rbp.ocm);
	}

	internal override int __n6b86b273ff34fce19d6b804e(BinaryWriter writer)
	{
		// Writes nothing and returns 0 while dlu() is 6 or less.
		if (dlu() <= 6)
		{
			return 0;
		}
		return base.dmg(writer);
	}

	internal IndexRange GetHeaderFooterRange(int sectionIndex, HeaderFooterType type)
	{
		// Section 2 with type value 1 gives 6 + 12 + 1 = 19.
		int a = 6 + sectionIndex * 6 + (int)type;
		return GetRangeAt(a);
	}

	internal IndexRange GetStoryRange(FootnoteId id)
	{
		return GetRangeAt((int)id);
	}

	private IndexRange GetRangeAt(int index)
	{
		bool exactSize = EndsAfterLastSection();
		// With 20 entries, index 18 is the last usable one, or 17 when the exact size matches; any
		// higher index gives null.
		int num = dlt() - 1;
		if (exactSize)
		{
			num--;
		}
		num--;
		if (index > num)
		{
			return null;
		}
		IndexRange result = new IndexRange(dmb(index), dmb(index + 1));
		if (index == num && !exactSize)
		{
			result.End = result.End - 1;
		}
		return result;
	}

	private bool EndsAfterLastSection()
	{
		// Two sections expect 6 + 12 + 2 = 20 entries.
		int num = 6 + sectionCount * 6 + 1 + 1;
		return num == dlt();
	}
}
