/*
 * Serializes font tables taken from the context into one big-endian stream in the layout of a
 * TrueType/OpenType table directory: a 12-byte header, one 16-byte record per table, then the
 * table bytes. Parse fetches thirteen tables and wraps each through CreateEntry. It keeps those
 * whose name also appears in the context's table list and whose table was non-null, and sorts them
 * with NameComparer. It then makes two passes over that one list, first the header and records,
 * then the data, so records and data share the same order.
 */
#pragma warning disable

#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using LanvoDex.Actions;

#endregion

internal class ActionWriter
	: FontWriterBase
{
	/// <summary>
	/// Entry n is the floor of log2 n (0 for n = 0), for n from 0 to 20; Parse indexes it by the
	/// number of kept entries, which is at most 13.
	/// </summary>
	internal static readonly ushort[] ShiftTable;

	static ActionWriter()
	{
		ShiftTable = new ushort[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
	}

	public override void Parse()
	{
		int key = 15;
		FontContext fontContext = (FontContext)(object)context;
		BigEndianWriter2 writer = new BigEndianWriter2(stream, false);
		try
		{
			Hashtable tables = new Hashtable();
			ArrayList entries = new ArrayList();
			// Each table is keyed by its decrypted name, so the keys must all differ because
			// Hashtable.Add throws on a duplicate; a getter that returns null still adds an entry,
			// just an unresolved one.
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable9()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable12()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable10()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable1()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable5()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable8()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable15()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable7()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable13()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable2()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable16()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable14()));
			tables.Add(PdfNamedAction.DecryptString("", key), CreateEntry(PdfNamedAction.DecryptString("", key), (FontTable3)fontContext.GetTableSet().GetTable11()));
			// Only names present both in the context's TableNames and in the hashtable survive;
			// SortedList keeps them in ordinal order, and its Add throws if TableNames repeats a
			// name.
			SortedList names = new SortedList(new NameComparer());
			foreach (string name in fontContext.GetTableSet().TableNames)
			{
				foreach (string tableKey in tables.Keys)
				{
					if (tableKey == name)
					{
						names.Add(tableKey, tableKey);
					}
				}
			}
			foreach (DictionaryEntry item in names)
			{
				ObjectEntry entry = (ObjectEntry)tables[item.Key];
				// Entries whose table was null have no data and are dropped here, so they get no
				// directory record.
				if (entry.IsResolved)
				{
					entries.Add(entry);
				}
			}
			// Data starts after the 12-byte header and one 16-byte record per entry; with 5
			// entries the first table's bytes begin at 16*5 + 12 = 92.
			uint offset = (uint)(16 * entries.Count + 12);
			writer.WriteUInt32(65536u);
			writer.WriteUInt16((ushort)entries.Count);
			// Worked example with 5 entries: shift = 2, the next field is 4*16 = 64, then 2, then
			// (5 - 4)*16 = 16.
			ushort shift = ShiftTable[entries.Count];
			writer.WriteUInt16((ushort)((1 << shift) * 16));
			writer.WriteUInt16(shift);
			writer.WriteUInt16((ushort)((entries.Count - (1 << shift)) * 16));
			foreach (ObjectEntry entry in entries)
			{
				string label = entry.Label;
				label = label == PdfNamedAction.DecryptString("", key) ? PdfNamedAction.DecryptString("", key) : label;
				// A label of any length other than 4 gets a fixed suffix appended before being
				// written as ASCII.
				label = label.Length == 4 ? label : label + PdfNamedAction.DecryptString("", key);
				writer.WriteAscii(label);
				// Each record holds the label, the Offset value from GetTableData, the running
				// data offset and Length, in that order.
				writer.WriteUInt32(entry.Offset);
				writer.WriteUInt32(offset);
				writer.WriteUInt32(entry.Length);
				// The running offset grows by the Data array's size, matching exactly the bytes
				// the second loop writes for that entry.
				offset += (uint)entry.Data.Length;
			}
			foreach (ObjectEntry entry in entries)
			{
				writer.Write(entry.Data);
			}
		}
		finally
		{
			// The writer is disposed even when a cast, a Hashtable.Add or a SortedList.Add throws
			// partway through.
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// Builds an entry labelled with name; only a non-null table marks it resolved and fills Data,
	/// Length and Offset through GetTableData's out parameters.
	/// </summary>
	private ObjectEntry CreateEntry(string name, FontTable3 table)
	{
		ObjectEntry entry = new ObjectEntry();
		entry.Label = name;
		if (table != null)
		{
			entry.IsResolved = true;
			table.GetTableData(out entry.Data, out entry.Length, out entry.Offset);
		}
		return entry;
	}

	/// <summary>
	/// Ordinal comparison orders names by UTF-16 code unit, so uppercase letters sort before
	/// lowercase; both arguments must be strings or the cast throws.
	/// </summary>
	private class NameComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return string.CompareOrdinal((string)x, (string)y);
		}
	}

	/// <summary>
	/// Uses plain fields so CreateEntry can pass them as out arguments; the constructor's defaults
	/// mark an entry as unresolved with no data.
	/// </summary>
	private class ObjectEntry
	{
		public string Label;
		public bool IsResolved;
		public byte[] Data;
		public uint Offset;
		public uint Length;

		public ObjectEntry()
		{
			IsResolved = false;
			Offset = 0u;
			Length = 0u;
			Data = null;
			Label = null;
		}
	}
}
