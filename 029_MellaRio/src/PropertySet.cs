/*
 * Reads and writes one section of a property-set stream: a size, an entry count, a table of
 * id/offset pairs, then each entry's value. Load seeks to Offset, checks the count and offsets
 * against the stream length, and then reads each value. Entries with ids 0 and 1 are consumed
 * rather than kept, and id 0 supplies the names given to later entries. Save reverses this: it
 * writes the values first and then seeks back to fill in the size and the id/offset table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spire.CompoundFile.XLS;
 
 
internal class PropertySet
{
	private const int Mark = -2147483648;
 
	#region Fields
 
	/// <summary>
	/// Holds only entries whose ids are 2 or more after Load, because Load removes ids 0 and 1;
	/// Save may insert an id 0 dictionary entry at index 0.
	/// </summary>
	private List<PropertyEntry> m_properties = new List<PropertyEntry>();
	/// <summary>
	/// Absolute stream position of the section start; the table offsets are relative to it.
	/// </summary>
	private int m_offset;
	private Guid m_formatID;
	private int m_size;
 
	#endregion
 
	#region Properties
 
	public int Offset
	{
		get { return m_offset; }
		set { m_offset = value; }
	}
 
	public Guid Identifier
	{
		get { return m_formatID; }
		set { m_formatID = value; }
	}
 
	public int Length
	{
		get { return m_size; }
		set { m_size = value; }
	}
 
	public int EntryCount
	{
		get { return m_properties.Count; }
	}
 
	public List<PropertyEntry> Entries
	{
		get { return m_properties; }
	}
 
	#endregion
 
	#region Constructor
 
	public PropertySet(Guid id, int offset)
	{
		m_formatID = id;
		m_offset = offset;
	}
 
	#endregion
 
	#region Public method
 
	public void Load(Stream doc)
	{			
		byte[] uint32 = new byte[4];
 
		doc.Position = m_offset;
		// The section size read here replaces any previous Length; the same four-byte buffer is
		// reused for every read.
		m_size = StreamBinaryHelper.ReadInt32(doc, uint32);
		int count = StreamBinaryHelper.ReadInt32(doc, uint32);
		// Each table row takes 8 bytes (id plus offset), so a count larger than the remaining
		// bytes divided by 8 cannot fit in the stream.
		if (count < 0 || count > (doc.Length - doc.Position) / 8)
		{
			throw new InvalidDataException("Invalid property count.");
		}
 
		List<int> indexes = new List<int>();			
		long maxOffset = doc.Length - m_offset;
 
		for (int i = 0; i < count; i++)
		{
			int id = StreamBinaryHelper.ReadInt32(doc, uint32);
			int ind = StreamBinaryHelper.ReadInt32(doc, uint32);
			if (ind < 0 || ind > maxOffset)
			{
				throw new InvalidDataException("Invalid property offset.");
			}
 
			m_properties.Add(new PropertyEntry(id));
			indexes.Add(ind);
		}
		// Sentinel so that indexes[j + 1] exists for the last entry, whose data size then runs to
		// the end of the stream.
		indexes.Add((int)doc.Length);
 
		Dictionary<int, string> data = null;
		int j = 0;
		while (j < count)
		{
			PropertyEntry prop = m_properties[j];
			int offset = indexes[j];
			int size = indexes[j + 1];
			
			doc.Position = m_offset + indexes[j];
			// This is the byte span between this entry's offset and the next one, passed on as the
			// value's data size.
			int type = size - offset;
 
			if (prop.GetId() >= 2)
			{
				prop.ReadValue(doc, type);
				string name;
				// Names apply only to entries read after the id 0 entry, because data stays null
				// until ParseDictionary has run.
				if (data != null && data.TryGetValue(prop.GetId(), out name))
				{
					prop.SetName(name);
				}
			}
			else
			{
				ParseProperty(prop, doc, type, ref data);
				// Removing the entry and its offset, then stepping j and count back, keeps both
				// lists aligned; for example, ids [0, 1, 5] leave only [5].
				m_properties.RemoveAt(j);
				indexes.RemoveAt(j);
				count--;
				j--;
			}
			j++;
		}
 
	}
 
	public void Save(Stream workbookStream)
	{
		m_offset = (int)workbookStream.Position;
		// Placeholder for the section size, which is overwritten once the end is known.
		StreamBinaryHelper.WriteInt32(workbookStream, 0);
 
		// Must run before count is read, because it may insert the dictionary entry at index 0.
		Dictionary<int, string> dictionary = CollectNames();
 
		PropertyEntry newCodePage = new PropertyEntry(1);
		newCodePage.valueType = PropertyType.Int16;
 
		short codePageValue;
		if (dictionary.Count == 0) 
		{
			codePageValue = 1251;
		}
		else
		{
			codePageValue = -535;
		}
		newCodePage.SetRawValue(codePageValue);
 
		int count = m_properties.Count;
		StreamBinaryHelper.WriteInt32(workbookStream, count);
		// Reserves count × 8 bytes for the id/offset table, so the values can be written first.
		workbookStream.Position += count * 4 * 2;
 
		//Offsets of the properties in the stream
		List<int> propertyOffsets = new List<int>();
		for (int i = 0; i < count; i++)
		{
			PropertyEntry property = m_properties[i];
 
			propertyOffsets.Add((int)workbookStream.Position);
 
			property.Write(workbookStream);
		}
 
		long end = workbookStream.Position;
 
		//Property identifiers and offsets
		workbookStream.Position = m_offset + 8;
		for (int i = 0; i < propertyOffsets.Count; i++)
		{
			// Offsets are stored relative to the section start.
			int relativeOffset = propertyOffsets[i] - m_offset;
			StreamBinaryHelper.WriteInt32(workbookStream, m_properties[i].GetId());
			StreamBinaryHelper.WriteInt32(workbookStream, relativeOffset);
		}
 
		//Section size
		m_size = (int)(end - m_offset);
 
		workbookStream.Position = m_offset;
		StreamBinaryHelper.WriteInt32(workbookStream, m_size);
		
		// Leaves the stream just past the section so the caller can continue writing after it.
		workbookStream.Position = end;
	}
	#endregion
 
 
	#region Private methods
 
	private void ParseProperty(PropertyEntry prop, Stream doc
		, int dataSize
		, ref Dictionary<int, string> data)
	{			
		int propId = prop.GetId();
		if (propId == 0)
		{
			data = ParseDictionary(doc);
			return;
		}
 
		prop.ReadValue(doc, dataSize);
	}
 
	private Dictionary<int, string> ParseDictionary(Stream doc)
	{			
		byte[] uint32 = new byte[4];
		int count = StreamBinaryHelper.ReadInt32(doc, uint32);
		// Each dictionary entry needs at least its 4-byte id, which bounds the count by the
		// remaining bytes divided by 4.
		if (count < 0 || count > (doc.Length - doc.Position) / 4)
		{
			throw new InvalidDataException("Invalid dictionary entry count.");
		}
		Dictionary<int, string> kvList = new Dictionary<int, string>();            
		for (int i = 0; i < count; i++)
		{
			int id = StreamBinaryHelper.ReadInt32(doc, uint32);
			string val = StreamBinaryHelper.ReadAnsiString(doc, -1);
			// Dictionary.Add throws on a repeated id.
			kvList.Add(id, val);
		}
		return kvList;
	}
 
	/// <summary>
	/// Collects the names of the named properties and, if there are any,
	/// inserts them as the dictionary property at the first position.
	/// </summary>
	private Dictionary<int, string> CollectNames()
	{
		Dictionary<int, string> result = new Dictionary<int, string>();
		int index = 0;
		int propCount = m_properties.Count;
		while (index < propCount)
		{
			PropertyEntry p = m_properties[index];
			if (p.GetName() != null)
			{
				// Two entries with the same id and a name make Add throw.
				result.Add(p.GetId(), p.GetName());
			}
			index++;
		}
		if (result.Count > 0)
		{
			PropertyEntry d = new PropertyEntry(0);
			d.SetRawValue(result);
			m_properties.Insert(0, d);
		}
		return result;            
	}
	#endregion
}
