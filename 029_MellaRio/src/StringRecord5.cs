/*
 * Builds a record with tag 2050 whose payload starts with 0x02 0x08. It puts the Int16 text length
 * at offset 16, the prefixed string from offset 18, and an Int16 right after the string.
 */
using System;
internal class ChatPacket : PacketBase
{
	/// <summary>
	/// 构造函数。
	/// </summary>
	internal ChatPacket()
	{
		this.Tag(2050);
	}
	/// <summary>
	/// 设置记录中指定的值。
	/// </summary>
	/// <param name="chartText">记录中要保存的值</param>
	internal void WriteSource(FormatSpec chartText)
	{
		string title = chartText.Name;
		this.Size((short)(20 + SpreadsheetUtilities.GetUnicodeStringSize(title)));
		this.data = new byte[this.Size()];
		this.data[0] = 0x02;
		this.data[1] = 0x08;
		// Header must be at most 14 bytes, or it runs over the length field at offset 16.
		Array.Copy(chartText.Header, 0, data, 2, chartText.Header.Length);
		Array.Copy(BitConverter.GetBytes((short)title.Length), 0, data, 16, 2);
		short index = 18;
		// With an empty name no string bytes are written, so Visibility lands at offset 18.
		if (title.Length > 0)
		{
			index += (short)StringCodec.WritePrefixedString(data, index, title);
		}
		Array.Copy(BitConverter.GetBytes((short)chartText.Visibility), 0, data, index, 2);
	}
	/// <summary>
	/// 设置记录中指定的值。
	/// </summary>
	/// <param name="str">要写入的文本</param>
	/// <param name="isDisplay">是否显示</param>
	internal void WriteText(string str, bool isDisplay)
	{
		this.Size((short)(20 + SpreadsheetUtilities.GetUnicodeStringSize(str)));
		this.data = new byte[this.Size()];
		this.data[0] = 0x02;
		this.data[1] = 0x08;
		this.data[4] = 0x01;
		this.data[6] = 0x01;
		this.data[12] = 0x02;
		this.data[14] = 0x10;
		Array.Copy(BitConverter.GetBytes((short)str.Length), 0, data, 16, 2);
		short index = 18;
		index += (short)StringCodec.WritePrefixedString(data, index, str);
		// The display flag is inverted: true writes 0 and false writes 1.
		int flags = (isDisplay ? 0 : 1);
		Array.Copy(BitConverter.GetBytes((short)flags), 0, data, index, 2);
	}
}
