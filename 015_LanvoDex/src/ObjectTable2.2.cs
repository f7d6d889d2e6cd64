/*
 * Writes tagged byte blocks as one table: a header, then one record per entry, then each entry's
 * data. The write seeks back and forth, so the target stream must be seekable.
 */
using System;
using System.Collections;
using System.IO;

internal class ObjectTable2
{
	private readonly int objectNumber;
	private readonly DescriptorMap entries;
	public ObjectTable2(int stmObjectNumber)
	{
		objectNumber= stmObjectNumber;
		entries=new DescriptorMap(true);
	}
	/// <summary>
	/// 添加一个流及其标签到流集合中
	/// </summary>
	/// <param name="tag">标签</param>
	/// <param name="value">流的字节数组</param>
	public void AddEntry(string tag,byte[] value)
	{
		entries.Add(tag,value);
	}
	public byte[] ToBytes()
	{
		using(MemoryStream stream=new MemoryStream())
		{
			WriteTo(stream);
			return stream.ToArray();
		}
	}
	/// <summary>
	/// 将对象流中的流序列化到指定的流
	/// </summary>
	public void WriteTo(Stream stream)
	{
		OutputWriter stWrtier=new OutputWriter(stream);
		TableHeader stmHead=new TableHeader();
		stmHead.StmObjectId= objectNumber;
		stmHead.StmCount=(ushort)entries.Count;
		stmHead.Save(stWrtier);
		// The first data block starts past room for 16 bytes per record. For example, a header
		// ending at 8 with 3 entries puts the first data at 56.
		uint offset=(uint)(stream.Position + 16 * entries.Count);
		long stmNextHeadPos=stream.Position;
		foreach(DictionaryEntry objectStreamEntry in entries)
		{
			// Jumps back to the next free record slot, because the previous loop pass left the
			// position after its data block.
			stream.Position= stmNextHeadPos;
			byte[] itemData=(byte[])objectStreamEntry.Value;
			EntryRecord oItem= new EntryRecord();
			oItem.ObjStreamTag=(string)objectStreamEntry.Key;
			oItem.ObjStreamLength= (uint)itemData.Length;
			oItem.ObjStreamOffset=offset;
			oItem.ObjStreamIdentifier=EntryRecord.GenerateIdentifier(itemData);
			oItem.Save(stWrtier);
			stmNextHeadPos= stream.Position;
			stream.Position =offset;
			stWrtier.Write(itemData,0,itemData.Length);
			// Calls SeekOrExtendStream with 4 after each data block, so the next offset is taken
			// from the position after that call.
			FinishAStmObject(stWrtier);
			offset= (uint)stream.Position;
		}
	}
	private void FinishAStmObject(OutputWriter wrtier)
	{
		CommonHelpers.SeekOrExtendStream(wrtier.BaseStream, 4);
	}
}
