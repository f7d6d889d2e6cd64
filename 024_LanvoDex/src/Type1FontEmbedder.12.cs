/*
 * Embed rewrites a Type 1 font file into outputStream as a subset with its private section
 * encrypted. It copies the source bytes unchanged up to the first /lenIV key. It then rebuilds the
 * source's clear-text data, keeping only the dup entries whose text contains a used glyph name.
 * That rebuilt data is stored back on the source, eexec-encoded and written as a binary segment,
 * followed by the remaining source bytes. AppendByte grows the shared entry buffer, and IsNameUsed
 * does the glyph-name test.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

internal class Type1FontEmbedder : FontEmbedderBase
{
	public override void Embed() //Create Encrypted Font Stream
	{
		// Fonts of any other type return before anything is written. The Encrypted tag is added
		// only when it is absent, so repeated calls never add it twice.
		if (!(font is Type1FontSource))
			return;

		Type1FontSource source = (Type1FontSource)font;
		if (!source.GetSegmentTags().Contains(FontSegmentTags.Encrypted))
		{
			source.GetSegmentTags().Add(FontSegmentTags.Encrypted);
		}

		Stream fontStream = font.GetFontFile().GetItems()[0].GetContent().GetStream();
		byte[] data;
		using (BinaryReader reader = new BinaryReader(fontStream))
		{
			// The whole first font file item is read into memory, and its length is cast to int.
			data = reader.ReadBytes((int)fontStream.Length);
		}

		MemoryStream memoryStream = new MemoryStream();
		using (BinaryWriter writer = new BinaryWriter(outputStream))
		{
			const String lenIVStr = "/lenIV";
			byte[] lenIV = Encoding.ASCII.GetBytes(lenIVStr);
			const String subrsStr = "/Subrs";
			byte[] subrs = Encoding.ASCII.GetBytes(subrsStr);
			const String closeFile = "closefile";
			byte[] closeFileBytes = Encoding.ASCII.GetBytes(closeFile);
			const String beginStr = "begin";
			byte[] beginBytes = Encoding.ASCII.GetBytes(beginStr);
			const String znStr = "zn";
			byte[] znBytes = Encoding.ASCII.GetBytes(znStr);
			const String dictStr = "dict";
			byte[] dictBytes = Encoding.ASCII.GetBytes(dictStr);
			const String dupStr = "dup";
			byte[] dupBytes = Encoding.ASCII.GetBytes(dupStr);
			const String defStr = "def";
			byte[] defBytes = Encoding.ASCII.GetBytes(defStr);
			const String putStr = "put";
			byte[] putBytes = Encoding.ASCII.GetBytes(putStr);
			const String ndefStr = "ND";
			byte[] ndefBytes = Encoding.ASCII.GetBytes(ndefStr);
			const String noaccessStr = "noaccess";
			byte[] noaccessBytes = Encoding.ASCII.GetBytes(noaccessStr);
			byte[] entryEndBytes = Encoding.ASCII.GetBytes("");
			byte[] entryEndAltBytes = Encoding.ASCII.GetBytes("");
			byte[] trailerBytes = Encoding.ASCII.GetBytes("");

			byte[] headerSegment = { 0x80, 0x01 };

			// This buffer is reused for every dup entry, with bufferLength reset to zero each
			// time. AppendByte doubles it when it fills, so 0xFFFF is not a size limit.
			byte[] headerBuffer = new byte[0xFFFF];
			int i;
			byte[] clearTextBytes = ((FontDataStream)source.GetDataStream()).GetContent().GetBytes();

			i = 0;
			// Bytes are echoed one at a time. The first /lenIV match triggers the rewrite, and the
			// loop then ends with break, so at most one match is handled. Without a match the
			// output is a plain copy.
			while (i < data.Length)
			{
				writer.Write(data[i]);
				if (i == data.Length - 1 || !ByteSequence.Matches(data, i, lenIV))
				{
					i++;
					continue;
				}

				writer.Write(data, i + 1, lenIV.Length - 1);
				i += lenIV.Length;
				for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
				{
					if (i < data.Length && (ByteSequence.Matches(data, i, closeFileBytes) || ByteSequence.Matches(data, i, beginBytes)))
					{
						writer.Write(data[i]);
						i++;
					}
				}

				using (BinaryWriter sw = new BinaryWriter(memoryStream))
				{
					int j = 0;
					while (j < clearTextBytes.Length)
					{
						// Clear-text bytes before the first /Subrs are copied unchanged.
						if (!ByteSequence.Matches(clearTextBytes, j, subrs))
						{
							sw.Write(clearTextBytes[j]);
							j++;
							continue;
						}

						while (j < clearTextBytes.Length && !ByteSequence.Matches(clearTextBytes, j, closeFileBytes) && !ByteSequence.Matches(clearTextBytes, j, beginBytes))
						{
							sw.Write(clearTextBytes[j]);
							j++;
						}

						for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
						{
							if (j < clearTextBytes.Length && (ByteSequence.Matches(clearTextBytes, j, closeFileBytes) || ByteSequence.Matches(clearTextBytes, j, beginBytes)))
							{
								sw.Write(clearTextBytes[j]);
								j++;
							}
						}

						// Each dup entry is gathered in headerBuffer and written only if used.
						// Bytes between entries are skipped without being written.
						while (j < clearTextBytes.Length)
						{
							StringBuilder sb = new StringBuilder();
							// Once zn or dict is reached, the rest of the clear text is copied and
							// the scan stops.
							if (ByteSequence.Matches(clearTextBytes, j, znBytes) || ByteSequence.Matches(clearTextBytes, j, dictBytes))
							{
								sw.Write(clearTextBytes, j, clearTextBytes.Length - j);
								j += clearTextBytes.Length - j;
								break;
							}

							if (!ByteSequence.Matches(clearTextBytes, j, dupBytes))
							{
								j++;
								continue;
							}

							int bufferLength = 0;
							while (j < clearTextBytes.Length && !ByteSequence.Matches(clearTextBytes, j, defBytes) && !ByteSequence.Matches(clearTextBytes, j, putBytes))
							{
								AppendByte(ref headerBuffer, ref bufferLength, clearTextBytes[j]);
								sb.Append((char)clearTextBytes[j]);
								j++;
							}

							// The test is a substring match. With used names {"A"}, an entry text
							// "dup 5 /Aring" counts as used.
							bool isUsed = IsNameUsed(sb.ToString(), source.GetUsedGlyphNames());
							while (j < clearTextBytes.Length
								&& !ByteSequence.Matches(clearTextBytes, j, ndefBytes)
								&& !ByteSequence.Matches(clearTextBytes, j, noaccessBytes)
								&& !ByteSequence.Matches(clearTextBytes, j, entryEndBytes)
								&& !ByteSequence.Matches(clearTextBytes, j, entryEndAltBytes))
							{
								if (isUsed)
								{
									AppendByte(ref headerBuffer, ref bufferLength, clearTextBytes[j]);
								}
								j++;
							}

							if (isUsed)
							{
								// Up to three bytes at the terminator are kept, stopping at the
								// array end, but j still advances by three either way.
								for (int k = 0; k < 3 && j + k < clearTextBytes.Length; k++)
								{
									AppendByte(ref headerBuffer, ref bufferLength, clearTextBytes[j + k]);
								}
							}
							j += 3;

							for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
							{
								if (j < clearTextBytes.Length && (ByteSequence.Matches(clearTextBytes, j, closeFileBytes) || ByteSequence.Matches(clearTextBytes, j, beginBytes)))
								{
									if (isUsed)
									{
										AppendByte(ref headerBuffer, ref bufferLength, clearTextBytes[j]);
									}
									j++;
								}
							}

							if (isUsed)
							{
								sw.Write(headerBuffer, 0, bufferLength);
							}
						}
						j++;
					}
				}

				source.GetContent().SetBytes(memoryStream.ToArray());
				// A single encryptor instance encodes the whole array in order, byte by byte.
				Type1Cipher encryptor = new Type1Cipher(Type1Cipher.Mode.Eexec);
				byte[] eexec = new byte[source.GetContent().GetBytes().Length];
				for (int i2 = 0; i2 < source.GetContent().GetBytes().Length; i2++)
				{
					eexec[i2] = encryptor.Encode(source.GetContent().GetBytes()[i2]);
				}

				// This is a binary segment header: 0x80, type 2, then the length as four
				// little-endian bytes. For example, 1000 bytes gives E8 03 00 00.
				writer.Write((byte)0x80);
				writer.Write((byte)0x02);
				writer.Write((byte)eexec.Length);
				writer.Write((byte)(eexec.Length >> 8));
				writer.Write((byte)(eexec.Length >> 16));
				writer.Write((byte)(eexec.Length >> 24));
				writer.Write(eexec);

				while (i < data.Length - 1 && !ByteSequence.Matches(data, i, trailerBytes))
				{
					i++;
				}

				// If an ASCII segment marker (0x80 0x01) sits six bytes back, i moves back so the
				// marker and its four length bytes are copied with the trailer.
				if (i >= 6 && ByteSequence.Matches(data, i - 6, headerSegment))
				{
					i -= 6;
				}

				writer.Write(data, i, data.Length - i);
				break;
			}
		}
	}

	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		// A full buffer doubles in size, so 0xFFFF becomes 0x1FFFE before the byte is stored.
		if (length == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}

	private bool IsNameUsed(string name, StringCollection usedNames)
	{
		// An empty collection returns false. Each used name is looked for with string.IndexOf,
		// which compares using the current culture.
		foreach (string s in usedNames)
		{
			if (name.IndexOf(s) != -1)
			{
				return true;
			}
		}
		return false;
	}

}
