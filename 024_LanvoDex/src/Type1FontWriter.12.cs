/*
 * Rebuilds a Type 1 font program into the output stream abgq, keeping only the subroutines whose
 * names appear in the font's alav collection. The source bytes come from the font's stream and are
 * copied through up to and just past the gsubrString marker. The charstring data from adcj is then
 * filtered entry by entry and stored back with adck. The result is encrypted with Type1Encryptor
 * in Eexec mode and written as a segment with a 0x80, 2 header. Finally the tail of the source
 * from the trailerString marker is copied unchanged.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

internal class Type1FontWriter : FontWriterBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Any font that is not a Type1Font is left alone, and nothing is written to abgq.
		Type1Font font = abgp as Type1Font;
		if (font == null)
		{
			return;
		}
		if (!font.__n6b51d431df5d7f141cbececc().adff(PdfNameTokens.sbc))
		{
			font.__n6b51d431df5d7f141cbececc().Add(PdfNameTokens.sbc);
		}

		// The whole stream is read into memory at once, and the cast to int caps the size that
		// ReadBytes can take.
		Stream fontStream = abgp.__n5f9c4ab08cac7457e9111a30().tua()[0].abgi().__nd4735e3a265e16eee03f5971();
		byte[] fontBytes;
		using (BinaryReader reader = new BinaryReader(fontStream))
		{
			fontBytes = reader.ReadBytes((int)fontStream.Length);
		}

		MemoryStream charStringMemoryStream = new MemoryStream();
		using (BinaryWriter outputWriter = new BinaryWriter(abgq))
		{
			byte[] gsubrString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] gsubrFormString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] lenIVString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] curlyBracketString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] rdString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] leftSquareBracketString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] coString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] callString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] subString1 = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] dupString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] putString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] returnString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] seacString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] trailerString = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 9));
			byte[] coDestByte = new byte[2] { 0x80, 1 };
			byte[] tempArray = new byte[0x0000FFFF];

			int startIndex = 0;

			byte[] originalCharstringBegin = ((FontFileStream)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adcj();

			startIndex = 0;
			// Each byte is written before it is tested, so when the loop breaks, the first byte of
			// gsubrString is already in the output. The last byte is never tested as a match
			// start.
			while (startIndex < fontBytes.Length)
			{
				outputWriter.Write(fontBytes[startIndex]);
				if (startIndex != fontBytes.Length - 1 && ByteMatcher.aikg(fontBytes, startIndex, gsubrString))
				{
					break;
				}
				startIndex++;
			}
			// With no match, the whole font has already been copied unchanged. Returning here also
			// disposes outputWriter.
			if (startIndex >= fontBytes.Length)
			{
				return;
			}

			// The rest of the marker is written here, because its first byte was written inside
			// the loop.
			outputWriter.Write(fontBytes, startIndex + 1, gsubrString.Length - 1);
			startIndex += gsubrString.Length;
			// Each pass copies one byte only if a lenIV or curly marker starts at that position,
			// so at most two bytes are copied.
			for (int skipped = 0; skipped < 2; skipped++)
			{
				if (startIndex < fontBytes.Length && (ByteMatcher.aikg(fontBytes, startIndex, lenIVString) || ByteMatcher.aikg(fontBytes, startIndex, curlyBracketString)))
				{
					outputWriter.Write(fontBytes[startIndex]);
					startIndex++;
				}
			}

			using (BinaryWriter binaryBeginBytes = new BinaryWriter(charStringMemoryStream))
			{
				int index = 0;
				while (index < originalCharstringBegin.Length)
				{
					// Bytes outside the gsubrFormString region go through unchanged in the else
					// branch. Inside it, the header up to the lenIV or curly marker is kept, and
					// then each entry is judged on its own.
					if (ByteMatcher.aikg(originalCharstringBegin, index, gsubrFormString))
					{
						while (index < originalCharstringBegin.Length && !ByteMatcher.aikg(originalCharstringBegin, index, lenIVString) && !ByteMatcher.aikg(originalCharstringBegin, index, curlyBracketString))
						{
							binaryBeginBytes.Write(originalCharstringBegin[index]);
							index++;
						}
						for (int skipped = 0; skipped < 2; skipped++)
						{
							if (index < originalCharstringBegin.Length && (ByteMatcher.aikg(originalCharstringBegin, index, lenIVString) || ByteMatcher.aikg(originalCharstringBegin, index, curlyBracketString)))
							{
								binaryBeginBytes.Write(originalCharstringBegin[index]);
								index++;
							}
						}

						while (index < originalCharstringBegin.Length)
						{
							StringBuilder charstringnameBuilder = new StringBuilder();
							// An rd or leftSquareBracket marker ends the filtered part, so
							// everything after it is copied as is.
							if (ByteMatcher.aikg(originalCharstringBegin, index, rdString) || ByteMatcher.aikg(originalCharstringBegin, index, leftSquareBracketString))
							{
								binaryBeginBytes.Write(originalCharstringBegin, index, originalCharstringBegin.Length - index);
								index += originalCharstringBegin.Length - index;
								break;
							}
							if (!ByteMatcher.aikg(originalCharstringBegin, index, coString))
							{
								index++;
								continue;
							}

							// chars restarts at zero for each entry, so tempArray holds only the
							// current entry even though the buffer is reused.
							int chars = 0;
							while (index < originalCharstringBegin.Length && !ByteMatcher.aikg(originalCharstringBegin, index, callString) && !ByteMatcher.aikg(originalCharstringBegin, index, subString1))
							{
								AppendByte(ref tempArray, ref chars, originalCharstringBegin[index]);
								charstringnameBuilder.Append((char)originalCharstringBegin[index]);
								index++;
							}
							// The entry's name is made of the bytes from the coString match up to
							// the callString or subString1 marker.
							bool isSubr = this.IsContainSubrByName(charstringnameBuilder.ToString(), font.alav());

							// The body is scanned up to a dup, put, return or seac marker. Its
							// bytes are kept only for wanted entries.
							while (index < originalCharstringBegin.Length
								&& !ByteMatcher.aikg(originalCharstringBegin, index, dupString)
								&& !ByteMatcher.aikg(originalCharstringBegin, index, putString)
								&& !ByteMatcher.aikg(originalCharstringBegin, index, returnString)
								&& !ByteMatcher.aikg(originalCharstringBegin, index, seacString))
							{
								if (isSubr)
								{
									AppendByte(ref tempArray, ref chars, originalCharstringBegin[index]);
								}
								index++;
							}
							// The three bytes from the end marker on are needed. If fewer remain,
							// filtering stops and the outer index++ moves past the data.
							if (index + 3 > originalCharstringBegin.Length)
							{
								index = originalCharstringBegin.Length;
								break;
							}
							if (isSubr)
							{
								AppendByte(ref tempArray, ref chars, originalCharstringBegin[index]);
								AppendByte(ref tempArray, ref chars, originalCharstringBegin[index + 1]);
								AppendByte(ref tempArray, ref chars, originalCharstringBegin[index + 2]);
							}
							// For example, if index is 40 and the data is 50 bytes long, bytes 40
							// to 42 close the entry and scanning goes on at 43.
							index += 3;

							for (int skipped = 0; skipped < 2; skipped++)
							{
								if (index < originalCharstringBegin.Length && (ByteMatcher.aikg(originalCharstringBegin, index, lenIVString) || ByteMatcher.aikg(originalCharstringBegin, index, curlyBracketString)))
								{
									if (isSubr)
									{
										AppendByte(ref tempArray, ref chars, originalCharstringBegin[index]);
									}
									index++;
								}
							}
							// Only entries that pass the name check reach the filtered output, and
							// dropped entries leave no bytes behind.
							if (isSubr)
							{
								binaryBeginBytes.Write(tempArray, 0, chars);
							}
						}
					}
					else
					{
						binaryBeginBytes.Write(originalCharstringBegin[index]);
					}
					index++;
				}
			}

			font.__n98a3ab7c340e8a033e7b37b6().adck(charStringMemoryStream.ToArray());

			Type1Encryptor eexec = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
			byte[] resultbytes = new byte[font.__n98a3ab7c340e8a033e7b37b6().adcj().Length];

			// Bytes are encrypted in order, one byte per aifs call, on one Type1Encryptor
			// instance.
			for (int i = 0; i < font.__n98a3ab7c340e8a033e7b37b6().adcj().Length; i++)
			{
				resultbytes[i] = eexec.aifs(font.__n98a3ab7c340e8a033e7b37b6().adcj()[i]);
			}

			outputWriter.Write((byte)0x80);
			outputWriter.Write((byte)2);
			// The length is written as four bytes with the low byte first. For example, 300 bytes
			// gives 0x2C, 0x01, 0x00, 0x00.
			outputWriter.Write((byte)resultbytes.Length);
			outputWriter.Write((byte)(resultbytes.Length >> 8));
			outputWriter.Write((byte)(resultbytes.Length >> 16));
			outputWriter.Write((byte)(resultbytes.Length >> 24));
			outputWriter.Write(resultbytes);

			// The search starts where the copied head ended. With no match, it stops at the last
			// byte.
			while (startIndex < fontBytes.Length - 1 && !ByteMatcher.aikg(fontBytes, startIndex, trailerString))
			{
				startIndex++;
			}
			if (startIndex > fontBytes.Length)
			{
				startIndex = fontBytes.Length;
			}
			// If the two bytes 0x80, 0x01 sit six bytes before the trailer match, copying starts
			// there so that those six bytes are kept with the tail.
			if (startIndex >= 6 && ByteMatcher.aikg(fontBytes, startIndex - 6, coDestByte))
			{
				startIndex -= 6;
			}
			outputWriter.Write(fontBytes, startIndex, fontBytes.Length - startIndex);
		}
	}

	/// <summary>
	/// The buffer doubles when full, so appends stay amortised constant time. The count is updated
	/// through ref, so the caller sees the new length.
	/// </summary>
	private static void AppendByte(ref byte[] buffer, ref int count, byte value)
	{
		if (count == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[count++] = value;
	}

	/// <summary>
	/// Returns true as soon as any collection entry occurs as a substring of name, not only as an
	/// exact match. An empty collection gives false.
	/// </summary>
	private bool IsContainSubrByName(string name, StringCollection subrNameColection)
	{
		string subrName = null;
		bool isContain = false;
		foreach (string tempSubrName in subrNameColection)
		{
			subrName = name;
			if (subrName.IndexOf(tempSubrName) != -1)
			{
				isContain = true;
				break;
			}
		}

		return isContain;
	}
}
