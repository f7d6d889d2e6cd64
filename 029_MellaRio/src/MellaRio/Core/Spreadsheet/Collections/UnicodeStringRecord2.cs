/*
 * Encodes up to 255 characters as UTF-16 after a 4-byte header that holds the character count and
 * a flag of 1; null or empty text gives four zero bytes.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class UnicodeStringRecord2 : PacketBase
	{
		internal UnicodeStringRecord2(RecordContext context, string text)
		{
			Tag(4109);
			this.context = context;
			if (text == null || text == "")
			{
				Size(4);
				Data = new byte[4];
			}
			else
			{
				if (text.Length > 255)
				{
					throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 10));
				}
				// "Ab" gives 4 text bytes and an 8-byte payload.
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				Size((short)(4 + bytes.Length));
				Data = new byte[Size()];
				Data[2] = (byte)text.Length;
				Data[3] = 1;
				Array.Copy(bytes, 0, Data, 4, bytes.Length);
			}
		}
	}
}
