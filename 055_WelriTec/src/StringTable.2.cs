/*
 * Reads and writes a table of UTF-16 strings: a 6-byte header whose last four bytes hold the entry
 * count, then for each entry a 16-bit character count followed by its characters. The stream
 * constructor checks every step against a caller-given byte limit. Save writes the same layout and
 * records its offset and length in a TableLocation. The stored count only catches up with Add when
 * Save runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;

[CLSCompliant(false)]
[DefaultMember("Item")]
internal class StringTable
{
   #region Implementation
   private List<string> m_lstStrings ;

   private int m_iCount ;

   /// <summary>
   /// Returns the stored count, which may differ from Count until Save resyncs it.
   /// </summary>
   internal int EntryCount()
   {
      return this.m_iCount;
   }
   internal void EntryCount(int value)
   {
      this.m_iCount = value;
   }
   internal string Item(int index)
   {
      return this.m_lstStrings[index];
   }
   internal int Count()
   {
      return (this.m_lstStrings == null) ? 0 : this.m_lstStrings.Count;
   }
   #endregion
	#region Construction
   /// <summary>
   /// Each entry needs at least its 2-byte length, so with maxLength 26 the count may be at most
   /// (26 - 6) / 2 = 10. Before reading each string, the bytes consumed plus the string's bytes
   /// must stay within maxLength. The first two header bytes are ignored.
   /// </summary>
   internal StringTable(Stream stream, int maxLength)
	{
   	int l_iPos2 = 6;// 4+2
   	long l_iPos = stream.Position;
   	byte[] l_arrData = new byte[l_iPos2];
   	stream.Read(l_arrData, 0, l_iPos2);
   	m_iCount = BitConverter.ToInt32(l_arrData, 2);
   	if (m_iCount < 0 || m_iCount > (maxLength - l_iPos2) / 2)
   		throw new InvalidTableException("");
   	m_lstStrings =  new List<string>(m_iCount);
   	byte[] l_arrLen = new byte[2];
		
   	for (int l_i = 0; l_i < m_iCount; l_i++)
   	{
   		stream.Read(l_arrLen, 0, 2);
   		short l_sLen = BitConverter.ToInt16(l_arrLen, 0);
   		if (l_sLen < 0 || stream.Position - l_iPos + l_sLen * 2 > maxLength)
   			throw new InvalidTableException("");
   		l_arrData = new byte[l_sLen * 2];
   		stream.Read(l_arrData, 0, l_arrData.Length);
   		string l_sData = Encoding.Unicode.GetString(l_arrData);
   		m_lstStrings.Add(l_sData);
   	}

   	if (stream.Position - l_iPos > maxLength)
   		throw new InvalidTableException("");
	}
	
	internal StringTable()
	{
		m_iCount = 0;
		m_lstStrings = new List<string>(m_iCount);	
	}
	#endregion

   #region Methods
   /// <summary>
   /// Writes nothing, and leaves location untouched, when the list is empty.
   /// </summary>
   internal void Save(Stream stream, TableLocation location)
   {
   	if (m_lstStrings.Count > 0)
   	{
   		int l_iLen = 6;//4+2;
   		
   		location.SetOffset((int)stream.Position);
   		byte[] l_arrLen = new byte[l_iLen];
   		byte[] l_arrCount = BitConverter.GetBytes(m_lstStrings.Count);
   		l_arrCount.CopyTo(l_arrLen, 2);
   		// Fills the first two header bytes with 0xFF, which the reading constructor skips.
   		l_arrLen[0] = l_arrLen[1] = 0xFF;
   		
   		stream.Write(l_arrLen, 0, l_arrLen.Length);
   		
   		m_iCount = m_lstStrings.Count;
   		
   		for(int l_i = 0; l_i < m_iCount; l_i++)
   		{
   			byte[] l_arrData = Encoding.Unicode.GetBytes(m_lstStrings[l_i]);
   			byte[] l_arrLenT = BitConverter.GetBytes((short)(l_arrData.Length / 2));
   			stream.Write(l_arrLenT, 0, l_arrLenT.Length);
   			stream.Write(l_arrData, 0, l_arrData.Length);
   		}
   		
   		location.SetLength((int)(stream.Position - location.GetOffset()));
   	}
   }

   internal void Add(string value)
   {
   	m_lstStrings.Add(value);
   }
   /// <summary>
   /// Compares with ordinal == and returns the first matching index, or -1.
   /// </summary>
   internal int IndexOf(string value)
   {
   	int l_iRet = -1;
   	int l_i = 0; 
   	
   	for(l_i = 0; l_i < m_lstStrings.Count; l_i++)
   		if(Item(l_i) == value)
   		{
   			l_iRet = l_i;
   			break;
   		}
   	return l_iRet;
   }
   #endregion
}
