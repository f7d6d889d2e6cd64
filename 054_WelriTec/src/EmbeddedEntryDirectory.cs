/*
 * Reads and writes a directory of GUID-identified embedded entries. Reading always starts at
 * offset 0: a header whose first int32 must be 65534, then an entry count, then one 20-byte record
 * per entry, after which each entry reads its own data in directory order. Save writes the header
 * and records with placeholder offsets, then patches each offset as that entry's data is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
internal class EmbeddedEntryDirectory {
	private int reserved = -1;
	public List<EmbeddedEntry> Entries {
		get {
			return entries;
		}
	}
	private List<EmbeddedEntry> entries = new List<EmbeddedEntry>();
	private const int MasterSectorId = 65534;

	private static readonly Guid streamId;
	public EmbeddedEntryDirectory() { }
	public EmbeddedEntryDirectory(Stream A_0) {
		if (A_0 == null) {
			throw new ArgumentNullException("structuredStorageStream");
		}
		// Rewinds first, so the caller's current position does not matter.
		A_0.Position = 0L;
		ReadDirectory(A_0);
		ReadEntries(A_0);
	}
	private void ReadEntries(Stream A_0) {
		foreach (EmbeddedEntry entry in this.entries) {
			entry.Read(A_0);
		}
	}
	private void ReadDirectory(Stream A_0) {
		byte[] array = new byte[16];
		A_0.Read(array, 0, 4);
		int num = BitConverter.ToInt32(array, 0);
		if (num != 65534) {
			throw new IOException();
		}
		// These reads skip header fields; the shared buffer is overwritten, so only the entry
		// count read next is kept.
		A_0.Read(array, 0, 2);
		A_0.Read(array, 0, 2);
		A_0.Read(array, 0, 16);
		A_0.Read(array, 0, 4);
		int num2 = BitConverter.ToInt32(array, 0);
		// Each record takes 20 bytes (a 16-byte GUID plus an int32), so with 200 bytes left at
		// most 10 entries are accepted; a negative count is also rejected.
		if (num2 < 0 || num2 > (A_0.Length - A_0.Position) / 20) {
			throw new IOException();
		}
		for (int i = 0; i < num2; i++) {
			A_0.Read(array, 0, 16);
			Guid guid = new Guid(array);
			int num3 = StreamHelper.ReadInt32(A_0, array);
			entries.Add(new EmbeddedEntry(guid, num3));
		}
	}
	private void WriteEntries(Stream A_0) {
		foreach (EmbeddedEntry entry in this.entries) {
			entry.Write(A_0);
		}
	}
	private void WriteDirectory(Stream A_0) {
		StreamHelper.WriteInt32(A_0, 65534);
		StreamHelper.WriteInt16(A_0, 261);
		StreamHelper.WriteInt16(A_0, 2);
		for (int i = 0; i < 16; i++) {
			A_0.WriteByte(0);
		}
		int count = entries.Count;
		StreamHelper.WriteInt32(A_0, count);
		List<long> list = new List<long>();
		for (int j = 0; j < count; j++) {
			EmbeddedEntry entry = entries[j];
			Guid guid = entry.Id;
			byte[] array = guid.ToByteArray();
			A_0.Write(array, 0, array.Length);
			// Remembers where this entry's offset placeholder sits so it can be patched later.
			list.Add(A_0.Position);
			StreamHelper.WriteInt32(A_0, 0);
		}
		for (int k = 0; k < count; k++) {
			EmbeddedEntry entry2 = entries[k];
			long position = A_0.Position;
			// Seeks back, writes the entry's data start as an int32 in place of the zero
			// placeholder, and then returns to write the data itself.
			A_0.Position = list[k];
			StreamHelper.WriteInt32(A_0, (int)position);
			A_0.Position = position;
			entry2.Write(A_0);
		}
	}
	public void Save(Stream A_0) {
		WriteDirectory(A_0);
	}

	static EmbeddedEntryDirectory() {
		streamId = new Guid("{00020C01-0000-0000-C000-000000000046}");
	}
}
