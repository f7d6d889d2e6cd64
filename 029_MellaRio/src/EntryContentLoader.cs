/*
 * Copies archive entries whose name starts with a fixed prefix into the workbook's name index,
 * keyed by entry name, with the entry's bytes as value; CopyEntries walks the table once and
 * ReadAll loads each entry stream.
 */
using System;
using System.Collections;
using System.IO;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class EntryContentLoader
{
	private RecordTable6 entries;

	private Workbook2 workbook;

	public EntryContentLoader(RecordTable6 entries, Workbook2 workbook)
	{
		this.entries = entries;
		this.workbook = workbook;
	}

	public void CopyEntries()
	{
		string key = RecordTableEnumerator.b("", 5);
		IEnumerator enumerator = this.entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
			if (!entry.fjn().StartsWith(key))
			{
				continue;
			}
			byte[] numArray = this.ReadAll(this.entries.fer(entry));
			// Entries that yield no bytes are skipped, so no empty value is added to the index.
			if (numArray.Length <= 0)
			{
				continue;
			}
			this.workbook.NameIndex().Add(entry.fjn(), numArray);
		}
	}

	private byte[] ReadAll(Stream stream)
	{
		byte[] numArray = new byte[(int)stream.Length];
		stream.Read(numArray, 0, numArray.Length);
		return numArray;
	}
}
