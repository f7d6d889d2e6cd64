/*
 * Loads two byte tables whose sizes and stream positions come from the FileInformationBlock, and
 * can rewrite the Int32 offsets stored in them before they are read. The constructor calls
 * LoadTables first: when fib.onv() is positive and a ContentTable is given, ReadTables parses both
 * tables into offset lists, AdjustOffsets collapses and shifts a range of them, and WriteTables
 * writes them back at the same positions. Only afterwards are the raw bytes read, so keyBytes and
 * valueBytes hold the adjusted data. Dispose zeroes and drops all buffers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ProofState = WelriTec.ProofState;

[CLSCompliant(false)]
internal class IndexTable : IDisposable
{
	private byte[] keyBytes;

	private byte[] valueBytes;

	/// <summary>
	/// Stays null until ReadTables finds a non-empty table, and AdjustOffsets and WriteTables skip
	/// a null list.
	/// </summary>
	private List<int> valueOffsets;

	private List<int> keyOffsets;

	private ProofState spellState;

	private ProofState grammarState;

	internal byte[] GetKeyBytes()
	{
		return keyBytes;
	}

	internal void SetKeyBytes(byte[] value)
	{
		keyBytes = value;
	}

	internal byte[] GetValueBytes()
	{
		return valueBytes;
	}

	internal void SetValueBytes(byte[] value)
	{
		valueBytes = value;
	}

	internal ProofState GetSpellState()
	{
		return spellState;
	}

	internal void SetSpellState(ProofState value)
	{
		spellState = value;
	}

	internal ProofState GetGrammarState()
	{
		return grammarState;
	}

	internal void SetGrammarState(ProofState value)
	{
		grammarState = value;
	}

	internal IndexTable()
	{
	}

	/// <summary>
	/// The arrays must be allocated before LoadTables, because ReadTables uses their lengths to
	/// decide how many entries to parse.
	/// </summary>
	internal IndexTable(FileInformationBlock fib, Stream stream, ContentTable contentTable)
	{
		int keyLength = fib.ooj();
		int valueLength = fib.osn();
		keyBytes = new byte[keyLength];
		valueBytes = new byte[valueLength];
		LoadTables(contentTable, fib, stream);
		stream.Position = fib.osk();
		stream.Read(keyBytes, 0, keyLength);
		stream.Position = fib.osl();
		stream.Read(valueBytes, 0, valueLength);
	}

	/// <summary>
	/// Each field is checked for null, so a second call does nothing more.
	/// </summary>
	public void Dispose()
	{
		if (keyBytes != null)
		{
			Array.Clear(keyBytes, 0, keyBytes.Length);
			keyBytes = null;
		}
		if (valueOffsets != null)
		{
			valueOffsets.Clear();
			valueOffsets = null;
		}
		if (valueBytes != null)
		{
			Array.Clear(valueBytes, 0, valueBytes.Length);
			valueBytes = null;
		}
		if (keyOffsets != null)
		{
			keyOffsets.Clear();
			keyOffsets = null;
		}
	}

	internal void Initialize(FileInformationBlock fib, Stream stream)
	{
	}

	internal void ReadTables(FileInformationBlock fib, Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		if (keyBytes.Length > 0)
		{
			keyOffsets = new List<int>();
			// Entry count is (length + 2) / 6; for a 22-byte table that gives 24 / 6 = 4 Int32
			// values read from fib.osk().
			int keyCount = (keyBytes.Length + 2) / 6;
			binaryReader.BaseStream.Position = fib.osk();
			for (int i = 0; i < keyCount; i++)
			{
				keyOffsets.Add(binaryReader.ReadInt32());
			}
		}
		if (valueBytes.Length > 0)
		{
			valueOffsets = new List<int>();
			int valueCount = (valueBytes.Length + 2) / 6;
			binaryReader.BaseStream.Position = fib.osl();
			for (int j = 0; j < valueCount; j++)
			{
				valueOffsets.Add(binaryReader.ReadInt32());
			}
		}
	}

	private void LoadTables(ContentTable contentTable, FileInformationBlock fib, Stream stream)
	{
		if (fib.onv() > 0 && contentTable != null)
		{
			ReadTables(fib, stream);
			if (AdjustOffsets(contentTable, fib))
			{
				WriteTables(stream, fib);
			}
		}
	}

	/// <summary>
	/// The window runs from onr() + ont() to that plus entry 6 of SectionOffsets(). The value list
	/// is shifted first; the key list is shifted only if that succeeded, so a null value list
	/// leaves both unchanged and returns false.
	/// </summary>
	private bool AdjustOffsets(ContentTable contentTable, FileInformationBlock fib)
	{
		bool result = false;
		if (fib.onv() > 0 && contentTable != null)
		{
			int start = fib.onr() + fib.ont();
			int delta = contentTable.SectionOffsets()[6];
			int end = start + delta;
			if (valueOffsets != null)
			{
				result = ShiftOffsets(true, start, end, delta);
			}
			if (keyOffsets != null && result)
			{
				result = ShiftOffsets(false, start, end, delta);
			}
		}
		return result;
	}

	/// <summary>
	/// Example with offsets [10, 20, 35, 50], start 15 and delta 20 (end 35): first is 1 and last
	/// is 2, which equals end and so becomes 3. Entries 1 and 2 are set to 15 and entry 3 drops by
	/// 20, giving [10, 15, 15, 30].
	/// </summary>
	private bool ShiftOffsets(bool useValues, int start, int end, int delta)
	{
		int first = FindIndex(useValues, start);
		int last = FindIndex(useValues, end);
		// If no entry reaches start or end, nothing changes and false is returned.
		if (first != int.MaxValue)
		{
			if (last != int.MaxValue)
			{
				// An entry equal to end is folded into the collapsed range rather than shifted.
				if ((useValues ? valueOffsets : keyOffsets)[last] == end)
				{
					last++;
				}
				FillRange(start, first, last, useValues);
				SubtractFrom(last, delta, useValues);
				return true;
			}
		}
		return false;
	}

	private void FillRange(int value, int from, int to, bool useValues)
	{
		List<int> list;
		if (useValues)
		{
			list = valueOffsets;
		}
		else
		{
			list = keyOffsets;
		}
		int i;
		for (i = from; i < to; i++)
		{
			list[i] = value;
		}
	}

	/// <summary>
	/// Returns the index of the first entry, in list order, that is at least offset, or
	/// int.MaxValue as the not-found marker that ShiftOffsets tests for.
	/// </summary>
	private int FindIndex(bool useValues, int offset)
	{
		List<int> list;
		if (useValues)
		{
			list = valueOffsets;
		}
		else
		{
			list = keyOffsets;
		}
		int result = int.MaxValue;
		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
			if (list[i] >= offset)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void SubtractFrom(int from, int amount, bool useValues)
	{
		List<int> list;
		if (useValues)
		{
			list = valueOffsets;
		}
		else
		{
			list = keyOffsets;
		}
		int count = list.Count;
		for (int i = from; i < count; i++)
		{
			list[i] = list[i] - amount;
		}
	}

	/// <summary>
	/// Each list is rewritten whole at the position it was read from, so the table bytes in the
	/// stream are overwritten in place.
	/// </summary>
	private void WriteTables(Stream stream, FileInformationBlock fib)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		if (keyOffsets != null)
		{
			binaryWriter.BaseStream.Position = fib.osk();
			for (int i = 0; i < keyOffsets.Count; i++)
			{
				binaryWriter.Write(keyOffsets[i]);
			}
		}
		if (valueOffsets != null)
		{
			binaryWriter.BaseStream.Position = fib.osl();
			for (int j = 0; j < valueOffsets.Count; j++)
			{
				binaryWriter.Write(valueOffsets[j]);
			}
		}
	}
}
