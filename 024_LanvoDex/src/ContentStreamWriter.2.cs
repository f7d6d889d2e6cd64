/*
 * When aeul is a ResourceHolder, rewrites its font into aeum: font bytes are copied unchanged up
 * to the first sectionStart marker. Then the private data taken from the holder's font object is
 * filtered, keeping only entries whose name contains one of the strings from holder.aqcq(), as
 * decided by ContainsAny. The filtered bytes are passed to ahar, encrypted byte by byte in Eexec
 * mode and written as one length-prefixed segment. Copying of the original font then resumes at
 * trailerStart. If no marker is found, the font is copied as it is.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class ContentStreamWriter : ContentWriter
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Any other kind of aeul leaves aeum untouched.
		if (!(aeul is ResourceHolder))
		{
			return;
		}
		ResourceHolder holder = (ResourceHolder)aeul;
		// CharCode.uir is added only when ahdk reports false, so repeated calls do not add it
		// twice.
		if (!holder.__n6b51d431df5d7f141cbececc().ahdk((FontFace2)CharCode.uir))
		{
			holder.__n6b51d431df5d7f141cbececc().Add(CharCode.uir);
		}
		// Only the first entry of wlp() is read, and the whole stream is loaded into memory, so
		// its Length must fit in an int.
		Stream fontStream = aeul.__n5f9c4ab08cac7457e9111a30().wlp()[0].aeue().__n4e07408562bedb8b60ce05c1();
		byte[] fontData;
		using (BinaryReader reader = new BinaryReader(fontStream))
		{
			fontData = reader.ReadBytes((int)fontStream.Length);
		}
		MemoryStream privateStream = new MemoryStream();
		using (BinaryWriter writer = new BinaryWriter(aeum))
		{
			int key = 14;
			// All markers come from the same call with the same key and are compared against raw
			// bytes with ByteMatcher.amxm.
			byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] dataStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] lineBreak1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] lineBreak2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] dataEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] dataEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] nameEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] nameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] entryData1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] entryData2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] entryData3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] entryData4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] trailerStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", key));
			byte[] segmentHeader = new byte[2] { 128, 1 };
			// Holds one kept entry until it is written, so an entry must fit in 65535 bytes.
			byte[] entryBuffer = new byte[65535];
			byte[] privateData = ((FontBase3)holder.__n3fdba35f04dc8c462986c992()).__n349c41201b62db851192665c().ahaq();
			int position = 0;
			while (position < fontData.Length)
			{
				writer.Write(fontData[position]);
				// The last byte is never tested as a marker start, so a marker there is copied as
				// plain data.
				if (position == fontData.Length - 1 || !ByteMatcher.amxm(fontData, position, sectionStart))
				{
					position++;
					continue;
				}
				// The first marker byte was already written above, so only the remaining bytes
				// follow.
				writer.Write(fontData, position + 1, sectionStart.Length - 1);
				position += sectionStart.Length;
				// Up to two line-break bytes are passed through, which covers a two-byte pair as
				// well as a single byte.
				for (int count = 0; count < 2; count++)
				{
					if (ByteMatcher.amxm(fontData, position, lineBreak1) || ByteMatcher.amxm(fontData, position, lineBreak2))
					{
						writer.Write(fontData[position]);
						position++;
					}
				}
				using (BinaryWriter privateWriter = new BinaryWriter(privateStream))
				{
					int privatePos = 0;
					while (privatePos < privateData.Length)
					{
						if (!ByteMatcher.amxm(privateData, privatePos, dataStart))
						{
							privateWriter.Write(privateData[privatePos]);
							privatePos++;
							continue;
						}
						// Everything from dataStart through the end of its line is copied as it is
						// before entry filtering begins.
						while (!ByteMatcher.amxm(privateData, privatePos, lineBreak1) && !ByteMatcher.amxm(privateData, privatePos, lineBreak2))
						{
							privateWriter.Write(privateData[privatePos]);
							privatePos++;
						}
						for (int count = 0; count < 2; count++)
						{
							if (ByteMatcher.amxm(privateData, privatePos, lineBreak1) || ByteMatcher.amxm(privateData, privatePos, lineBreak2))
							{
								privateWriter.Write(privateData[privatePos]);
								privatePos++;
							}
						}
						while (privatePos < privateData.Length)
						{
							StringBuilder entryName = new StringBuilder();
							// Once dataEnd1 or dataEnd2 is reached, the rest of the private data
							// is copied unfiltered and both loops end.
							if (ByteMatcher.amxm(privateData, privatePos, dataEnd1) || ByteMatcher.amxm(privateData, privatePos, dataEnd2))
							{
								privateWriter.Write(privateData, privatePos, privateData.Length - privatePos);
								privatePos = privateData.Length;
								break;
							}
							// Bytes outside an entry are dropped.
							if (!ByteMatcher.amxm(privateData, privatePos, entryStart))
							{
								privatePos++;
								continue;
							}
							int entryLength = 0;
							while (!ByteMatcher.amxm(privateData, privatePos, nameEnd1) && !ByteMatcher.amxm(privateData, privatePos, nameEnd2))
							{
								entryBuffer[entryLength++] = privateData[privatePos];
								entryName.Append((char)privateData[privatePos]);
								privatePos++;
							}
							// The match is by substring, so a list holding "ab" keeps an entry
							// whose name contains "abc".
							bool keepEntry = ContainsAny(entryName.ToString(), holder.aqcq());
							while (!ByteMatcher.amxm(privateData, privatePos, entryData1) && !ByteMatcher.amxm(privateData, privatePos, entryData2) && !ByteMatcher.amxm(privateData, privatePos, entryData3) && !ByteMatcher.amxm(privateData, privatePos, entryData4))
							{
								if (keepEntry)
								{
									entryBuffer[entryLength++] = privateData[privatePos];
								}
								privatePos++;
							}
							// The three bytes at the end marker stay with a kept entry and are
							// skipped either way.
							if (keepEntry)
							{
								entryBuffer[entryLength++] = privateData[privatePos];
								entryBuffer[entryLength++] = privateData[privatePos + 1];
								entryBuffer[entryLength++] = privateData[privatePos + 2];
							}
							privatePos += 3;
							for (int count = 0; count < 2; count++)
							{
								if (ByteMatcher.amxm(privateData, privatePos, lineBreak1) || ByteMatcher.amxm(privateData, privatePos, lineBreak2))
								{
									if (keepEntry)
									{
										entryBuffer[entryLength++] = privateData[privatePos];
									}
									privatePos++;
								}
							}
							if (keepEntry)
							{
								privateWriter.Write(entryBuffer, 0, entryLength);
							}
						}
					}
				}
				holder.__n349c41201b62db851192665c().ahar(privateStream.ToArray());
				FontEncryptor encryptor = new FontEncryptor(FontEncryptor.Mode.Eexec);
				// Length and bytes are read through ahaq() after the ahar call, not from
				// privateStream.
				byte[] encrypted = new byte[holder.__n349c41201b62db851192665c().ahaq().Length];
				for (int index = 0; index < holder.__n349c41201b62db851192665c().ahaq().Length; index++)
				{
					encrypted[index] = encryptor.amsy(holder.__n349c41201b62db851192665c().ahaq()[index]);
				}
				// Segment header is byte 128, byte 2, then the length as four bytes low byte
				// first; 1000 bytes gives 232, 3, 0, 0.
				writer.Write((byte)128);
				writer.Write((byte)2);
				writer.Write((byte)encrypted.Length);
				writer.Write((byte)(encrypted.Length >> 8));
				writer.Write((byte)(encrypted.Length >> 16));
				writer.Write((byte)(encrypted.Length >> 24));
				writer.Write(encrypted);
				// The old section is skipped by scanning for trailerStart, stopping at the last
				// byte if none is found.
				while (position != fontData.Length - 1 && !ByteMatcher.amxm(fontData, position, trailerStart))
				{
					position++;
				}
				// If segmentHeader sits six bytes before the trailer, copying starts there, so
				// that header and the four bytes after it stay with the trailer.
				if (ByteMatcher.amxm(fontData, position - 6, segmentHeader))
				{
					position -= 6;
				}
				writer.Write(fontData, position, fontData.Length - position);
				// Only the first sectionStart is handled.
				return;
			}
		}
	}

	/// <summary>
	/// Returns true at the first item found anywhere in string_0; an empty list gives false.
	/// </summary>
	private bool ContainsAny(string string_0, StringSet list)
	{
		bool result = false;
		foreach (string item in list)
		{
			if (string_0.IndexOf(item) != -1)
			{
				result = true;
				break;
			}
		}
		return result;
	}
}
