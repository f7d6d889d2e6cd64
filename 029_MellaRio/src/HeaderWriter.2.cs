/*
 * A record with Sid 169 whose 8-byte payload holds a converted target code, then the cursor index.
 */
using System;

class HeaderWriter : RecordBase2
{
	internal HeaderWriter()
	{
		Sid = 169;
	}
	internal void SerializeHeader(PieceCursor cursor)
	{
		m_data = new byte[8];
		Array.Copy(BitConverter.GetBytes(ValueConverter2.ToCode(cursor.Target)), 0, m_data, 0, 4);
		Array.Copy(BitConverter.GetBytes(cursor.Index), 0, m_data, 4, 4);
	}
}
