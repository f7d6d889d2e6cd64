/// <summary>
/// Rewrites a font when abjd is a FontDataSource and writes the result to abje. It copies the
/// original font bytes up to the first data match, then filters the private data from source: only
/// entries whose name bytes contain a token from source.aldw() are kept, while the header and the
/// final remainder pass through unchanged. The filtered bytes are stored back with adfj, encrypted
/// byte by byte with a Type1Encryptor in Eexec mode, and written as one length-prefixed segment.
/// The original font's tail from the data14 match onward is copied after it.
/// </summary>
internal class Type1FontWriter : FontWriterBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Any other kind of abjd returns here, so nothing is written to abje.
		if (!((object)abjd is FontDataSource))
		{
			return;
		}
		FontDataSource source = (FontDataSource)(object)abjd;
		if (!source.__n6b51d431df5d7f141cbececc().adie(PostScriptToken.sdu))
		{
			source.__n6b51d431df5d7f141cbececc().Add(PostScriptToken.sdu);
		}
		// The whole stream is read into memory, and its length is cast to int.
		System.IO.Stream stream = abjd.__n5f9c4ab08cac7457e9111a30().twr()[0].abiw().__nd4735e3a265e16eee03f5971();
		byte[] fontData;
		using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
		{
			fontData = binaryReader.ReadBytes((int)stream.Length);
		}
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		// This writer wraps abje, so abje is disposed when the block ends.
		using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(abje))
		{
			byte[] data = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data2 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data3 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data4 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data5 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data6 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data7 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data8 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data9 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data10 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data11 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data12 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data13 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] data14 = System.Text.Encoding.ASCII.GetBytes("");
			byte[] segmentHeader = new byte[2] { 128, 1 };
			// The staging buffer is reused for every entry: glyphLength starts at zero for each
			// one, and AppendByte grows the buffer when it is full.
			byte[] glyphBuffer = new byte[65535];
			int position = 0;
			byte[] privateData = ((FontProgram)(object)source.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adfi();

			// Font bytes are copied one at a time until data matches at the current byte, which is
			// already written, so the next write adds the rest of the match. If there is no match,
			// the method returns with the font copied as is and no encrypted segment.
			while (true)
			{
				if (position >= fontData.Length)
				{
					return;
				}
				binaryWriter.Write(fontData[position]);
				if (position != fontData.Length - 1 && ByteMatcher.ainh(fontData, position, data))
				{
					break;
				}
				position++;
			}

			binaryWriter.Write(fontData, position + 1, data.Length - 1);
			position += data.Length;
			int newlineCount = 0;
			// This consumes at most two bytes, and only ones that match data3 or data4.
			while (newlineCount < 2)
			{
				if (ByteMatcher.ainh(fontData, position, data3) || ByteMatcher.ainh(fontData, position, data4))
				{
					binaryWriter.Write(fontData[position]);
					position++;
				}
				newlineCount++;
			}

			using (System.IO.BinaryWriter privateWriter = new System.IO.BinaryWriter(memoryStream))
			{
				int offset = 0;
				while (offset < privateData.Length)
				{
					// Bytes before a data2 match are copied unchanged.
					if (!ByteMatcher.ainh(privateData, offset, data2))
					{
						privateWriter.Write(privateData[offset]);
						offset++;
						continue;
					}

					// The data2 match and what follows it are kept up to the next data3 or data4
					// match.
					while (offset < privateData.Length && !ByteMatcher.ainh(privateData, offset, data3) && !ByteMatcher.ainh(privateData, offset, data4))
					{
						privateWriter.Write(privateData[offset]);
						offset++;
					}
					int headerBreakCount = 0;
					while (headerBreakCount < 2)
					{
						if (offset < privateData.Length && (ByteMatcher.ainh(privateData, offset, data3) || ByteMatcher.ainh(privateData, offset, data4)))
						{
							privateWriter.Write(privateData[offset]);
							offset++;
						}
						headerBreakCount++;
					}

					while (offset < privateData.Length)
					{
						System.Text.StringBuilder glyphName = new System.Text.StringBuilder();
						// A data5 or data6 match copies everything that is left and ends the entry
						// scan. Bytes that are not at a data7 match are dropped.
						if (ByteMatcher.ainh(privateData, offset, data5) || ByteMatcher.ainh(privateData, offset, data6))
						{
							privateWriter.Write(privateData, offset, privateData.Length - offset);
							offset += privateData.Length - offset;
							break;
						}
						if (!ByteMatcher.ainh(privateData, offset, data7))
						{
							offset++;
							continue;
						}

						int glyphLength = 0;
						// The name bytes go into the buffer and into glyphName, which is used for
						// the token test.
						while (offset < privateData.Length && !ByteMatcher.ainh(privateData, offset, data8) && !ByteMatcher.ainh(privateData, offset, data9))
						{
							AppendByte(ref glyphBuffer, ref glyphLength, privateData[offset]);
							glyphName.Append((char)privateData[offset]);
							offset++;
						}
						bool keepGlyph = ContainsAnyToken(glyphName.ToString(), source.aldw());

						// The body is always skipped up to a data10 to data13 match, but it is
						// buffered only for kept entries.
						while (offset < privateData.Length && !ByteMatcher.ainh(privateData, offset, data10) && !ByteMatcher.ainh(privateData, offset, data11) && !ByteMatcher.ainh(privateData, offset, data12) && !ByteMatcher.ainh(privateData, offset, data13))
						{
							if (keepGlyph)
							{
								AppendByte(ref glyphBuffer, ref glyphLength, privateData[offset]);
							}
							offset++;
						}
						if (keepGlyph)
						{
							// The three bytes at the end match are kept, bounded by the array end,
							// but offset passes them even for dropped entries.
							for (int k = 0; k < 3 && offset + k < privateData.Length; k++)
							{
								AppendByte(ref glyphBuffer, ref glyphLength, privateData[offset + k]);
							}
						}
						offset += 3;

						int trailerBreakCount = 0;
						while (trailerBreakCount < 2)
						{
							if (offset < privateData.Length && (ByteMatcher.ainh(privateData, offset, data3) || ByteMatcher.ainh(privateData, offset, data4)))
							{
								if (keepGlyph)
								{
									AppendByte(ref glyphBuffer, ref glyphLength, privateData[offset]);
								}
								offset++;
							}
							trailerBreakCount++;
						}
						if (keepGlyph)
						{
							// Only kept entries reach memoryStream; dropped ones leave no bytes.
							privateWriter.Write(glyphBuffer, 0, glyphLength);
						}
					}
					// This steps past the end of the entry scan, and then the outer loop looks for
					// data2 again.
					offset++;
				}
			}

			// The filtered bytes replace the source data, and the encryption reads them back
			// through adfi.
			source.__n98a3ab7c340e8a033e7b37b6().adfj(memoryStream.ToArray());
			Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
			byte[] encrypted = new byte[source.__n98a3ab7c340e8a033e7b37b6().adfi().Length];
			for (int i = 0; i < source.__n98a3ab7c340e8a033e7b37b6().adfi().Length; i++)
			{
				encrypted[i] = encryptor.aiit(source.__n98a3ab7c340e8a033e7b37b6().adfi()[i]);
			}
			// The marker bytes 128 and 2 are followed by the length, low byte first. For example,
			// a length of 300 gives the bytes 44, 1, 0, 0.
			binaryWriter.Write((byte)128);
			binaryWriter.Write((byte)2);
			binaryWriter.Write((byte)encrypted.Length);
			binaryWriter.Write((byte)(encrypted.Length >> 8));
			binaryWriter.Write((byte)(encrypted.Length >> 16));
			binaryWriter.Write((byte)(encrypted.Length >> 24));
			binaryWriter.Write(encrypted);

			// Original bytes are skipped up to the data14 match, or up to the last byte if there
			// is none.
			while (position != fontData.Length - 1 && !ByteMatcher.ainh(fontData, position, data14))
			{
				position++;
			}
			// If segmentHeader sits six bytes back, the tail starts there, so it includes that
			// header and the four bytes after it.
			if (position >= 6 && ByteMatcher.ainh(fontData, position - 6, segmentHeader))
			{
				position -= 6;
			}
			binaryWriter.Write(fontData, position, fontData.Length - position);
		}
	}

	/// <summary>
	/// The method returns true at the first token found anywhere in text. For example, the text
	/// "abc" with the token "b" is kept. An empty token list returns false, so every entry is
	/// dropped.
	/// </summary>
	private bool ContainsAnyToken(string text, TokenList tokens)
	{
		foreach (string token in tokens)
		{
			if (text.IndexOf(token) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Capacity doubles when the buffer is full: starting at 65535 bytes, the 65536th byte grows it
	/// to 131070.
	/// </summary>
	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		if (length >= buffer.Length)
		{
			System.Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}
}
