/*
 * Writes a payload as one record, splitting anything longer than 8224 bytes into a first chunk
 * plus follow-on chunks, each with a 4-byte header and tag 60.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class ContinueRecord : PacketBase
	{
		internal ContinueRecord()
		{
			Tag(77);
		}

		internal void SetPayload(byte[] payload)
		{
			Data = payload;
		}

		internal override void WriteTo(BinaryStreamWriter writer)
		{
			byte[] header = new byte[6];
			header[0] = 77;
			// The declared length counts the two zero bytes after the 6-byte header, so the first
			// chunk holds 8222 payload bytes; 20000 bytes go out as chunks of 8222, 8224 and 3554.
			if (Data.Length + 2 > 8224)
			{
				Array.Copy(BitConverter.GetBytes((short)8224), 0, header, 2, 2);
				writer.Write(header);
				writer.Write(Data, 8222);
				int offset = 8222;
				header = new byte[4];
				header[0] = 60;
				while (offset < Data.Length)
				{
					int remaining = Data.Length - offset;
					if (remaining <= 8224)
					{
						Array.Copy(BitConverter.GetBytes(remaining), 0, header, 2, 2);
						writer.Write(header);
						writer.Write(Data, offset, remaining);
						offset += remaining;
						return;
					}
					Array.Copy(BitConverter.GetBytes((short)8224), 0, header, 2, 2);
					writer.Write(header);
					writer.Write(Data, offset, 8224);
					offset += 8224;
				}
				return;
			}
			Array.Copy(BitConverter.GetBytes(Data.Length + 2), 0, header, 2, 2);
			writer.Write(header);
			writer.Write(Data);
		}
	}
}
