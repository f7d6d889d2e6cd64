/*
 * Reads and writes a property stream made of two ushorts, a uint, a 16-byte class GUID and a
 * record count. These are followed by an index of GUID and int offset pairs and then the record
 * bodies. Reading collects the whole index first, then seeks to each offset and parses a
 * PropertyItem. Saving writes the same header and computes the offsets so that the bodies follow
 * the index directly.
 */
using System;
using System.Text;
using System.IO;
class PropertyStorage 
{
	private Guid m_guidCls = Guid.Empty;
	private EntryList m_cepRecordInfo = new EntryList();
	/// <summary>
	/// Each index record takes 20 bytes: a 16-byte GUID plus a 4-byte offset.
	/// </summary>
	private const int c_cchCLSIDString = 20;
	public PropertyStorage() {
	}
	public PropertyStorage(Stream stmStream) {
		stmStream.Position = 0;
		BinaryReader brtReader = new BinaryReader(stmStream, Encoding.Unicode);
		brtReader.ReadUInt16();
		ushort uintBOM = brtReader.ReadUInt16();
		// Only a zero second ushort is accepted; any other value throws NotSupportedException.
		if (uintBOM == 0) {
			brtReader.ReadUInt32();
			m_guidCls = new Guid(brtReader.ReadBytes(16));
			int recordCount = brtReader.ReadInt32();
			Guid[] guids = new Guid[recordCount];
			int[] offsets = new int[recordCount];
			for (int i = 0; i < recordCount; i++) {
				guids[i] = new Guid(brtReader.ReadBytes(16));
				offsets[i] = brtReader.ReadInt32();
			}
			for (int i = 0; i < recordCount; i++) {
				// Offsets are absolute positions in the stream, which was rewound to 0 above.
				brtReader.BaseStream.Position = offsets[i];
				m_cepRecordInfo.Add(new PropertyItem(guids[i], brtReader));
			}
		}
		else throw new NotSupportedException("Cannot read property.");
	}
	public void Save(Stream stmWrite) {
		BinaryWriter brtWrite = new BinaryWriter(stmWrite, Encoding.Unicode);
		brtWrite.Write((ushort)0xFFFE);
		brtWrite.Write((ushort)0);
		brtWrite.Write((uint)0x00020105);
		brtWrite.Write(m_guidCls.ToByteArray());
		brtWrite.Write(m_cepRecordInfo.Count);
		// Starting from 0, the header takes 28 bytes, so with two records the bodies begin at 28 +
		// 40 = 68.
		int intOffsetCounter = (int)stmWrite.Position + (c_cchCLSIDString * m_cepRecordInfo.Count);
		MemoryStream m_stmBody = new MemoryStream();
		for (int i = 0; i < m_cepRecordInfo.Count; i++) {
			brtWrite.Write(m_cepRecordInfo[i].PropId.ToByteArray());
			int intOffset = intOffsetCounter + (int)(m_stmBody.Length);
			brtWrite.Write(intOffset);
			byte[] bytVal = m_cepRecordInfo[i].Val;
			m_stmBody.Write(bytVal, 0, bytVal.Length);
		}
		// The bodies are buffered while the index is written, then appended in index order.
		stmWrite.Write(m_stmBody.GetBuffer(), 0, (int)m_stmBody.Length);
	}
	public EntryList Entries {
		get {
			return m_cepRecordInfo;
		}
	}
}
