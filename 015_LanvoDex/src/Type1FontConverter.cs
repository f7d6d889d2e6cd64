/// <summary>
/// Rewrites a font outline into the output stream, filtering the glyph entries of its charstring
/// data. The method copies the outline bytes unchanged until the first "%%BeginBinary:" marker. It
/// then rebuilds the definition's charstring text, keeping only the "|-" entries whose text
/// contains a string from the font's cache. It stores that text back on the font, reads it again,
/// passes each byte through an eexec-mode Type1Cipher and writes it as one length-prefixed block.
/// Last comes the rest of the outline. AppendByte grows the shared scratch buffer, and ContainsAny
/// makes the keep-or-drop choice.
/// </summary>
internal class Type1FontConverter : FontConverterBase
{
	public override void __n5feceb66ffc86f38d952786c(IFontDefinition font, System.IO.Stream output)
	{
		// Any font that is not a WrappedFont returns at once and writes nothing to the output.
		if (!(font is WrappedFont))
		{
			return;
		}
		WrappedFont f = (WrappedFont)font;
		if (!f.Descriptor().adgd(GlyphReference.sad))
		{
			f.Descriptor().Add(GlyphReference.sad);
		}
		// Only the first outline entry is read, and it is read whole into memory, so its length
		// must fit in an int.
		System.IO.Stream stream = font.Outline().tst()[0].abei().__nd4735e3a265e16eee03f5971();
		byte[] buffer;
		using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream))
		{
			buffer = binaryReader.ReadBytes((int)stream.Length);
		}
		// The writer at the using block below disposes this stream, but MemoryStream.ToArray still
		// returns its contents after disposal.
		System.IO.MemoryStream val = new System.IO.MemoryStream();
		// Disposing this BinaryWriter also closes the output stream the caller passed in.
		using (System.IO.BinaryWriter val2 = new System.IO.BinaryWriter(output))
		{
			byte[] array = System.Text.Encoding.ASCII.GetBytes("%%BeginBinary:");
			byte[] array2 = System.Text.Encoding.ASCII.GetBytes("%%BeginData:");
			byte[] array3 = System.Text.Encoding.ASCII.GetBytes("dup");
			byte[] array4 = System.Text.Encoding.ASCII.GetBytes("/");
			byte[] array5 = System.Text.Encoding.ASCII.GetBytes("/Private");
			byte[] array6 = System.Text.Encoding.ASCII.GetBytes("-|");
			byte[] array7 = System.Text.Encoding.ASCII.GetBytes("|-");
			byte[] array8 = System.Text.Encoding.ASCII.GetBytes(".NotDef");
			byte[] array9 = System.Text.Encoding.ASCII.GetBytes("/CharStrings");
			byte[] array10 = System.Text.Encoding.ASCII.GetBytes("exec");
			byte[] array11 = System.Text.Encoding.ASCII.GetBytes("def");
			byte[] array12 = System.Text.Encoding.ASCII.GetBytes("end");
			byte[] array13 = System.Text.Encoding.ASCII.GetBytes("mark");
			byte[] trailer = System.Text.Encoding.ASCII.GetBytes("");
			byte[] array14 = new byte[]
			{
				128,
				1
			};
			// Scratch space for one glyph entry, reused for each entry and doubled by AppendByte
			// when it fills.
			byte[] array15 = new byte[65535];
			int num = 0;
			byte[] charStringData = ((FontFile2)f.Definition()).__n98a3ab7c340e8a033e7b37b6().addh();

			num = 0;
			while (num < buffer.Length)
			{
				// The current byte is written before the marker test, so on a match only the rest
				// of the marker is written next.
				val2.Write(buffer[num]);
				if (num != buffer.Length - 1 && ByteUtilities.MatchesAt(buffer, num, array))
				{
					val2.Write(buffer, num + 1, array.Length - 1);
					num += array.Length;
					// Each pass copies a single byte that begins a "dup" or "/" match, so at most
					// two bytes are carried over here.
					for (int num3 = 0; num3 < 2; num3++)
					{
						if (num < buffer.Length && (ByteUtilities.MatchesAt(buffer, num, array3) || ByteUtilities.MatchesAt(buffer, num, array4)))
						{
							val2.Write(buffer[num]);
							num++;
						}
					}
					using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(val))
					{
						int num2 = 0;
						bool flag = false;
						System.Text.StringBuilder stringBuilder;
						for (int pos = 0; pos < charStringData.Length; pos++)
						{
							// Charstring bytes before any "%%BeginData:" section pass through
							// unchanged.
							if (ByteUtilities.MatchesAt(charStringData, pos, array2))
							{
								while (pos < charStringData.Length && !ByteUtilities.MatchesAt(charStringData, pos, array3) && !ByteUtilities.MatchesAt(charStringData, pos, array4))
								{
									writer.Write(charStringData[pos]);
									pos++;
								}
								for (int num4 = 0; num4 < 2; num4++)
								{
									if (pos < charStringData.Length && (ByteUtilities.MatchesAt(charStringData, pos, array3) || ByteUtilities.MatchesAt(charStringData, pos, array4)))
									{
										writer.Write(charStringData[pos]);
										pos++;
									}
								}
								while (pos < charStringData.Length)
								{
									stringBuilder = new System.Text.StringBuilder();
									// Once "/Private" or "-|" is reached, the whole remainder is
									// copied verbatim and the scan ends.
									if (ByteUtilities.MatchesAt(charStringData, pos, array5) || ByteUtilities.MatchesAt(charStringData, pos, array6))
									{
										writer.Write(charStringData, pos, charStringData.Length - pos);
										pos += charStringData.Length - pos;
										break;
									}
									if (ByteUtilities.MatchesAt(charStringData, pos, array7))
									{
										// Resetting the count means the scratch buffer holds only
										// the current entry.
										num2 = 0;
										while (pos < charStringData.Length && !ByteUtilities.MatchesAt(charStringData, pos, array8) && !ByteUtilities.MatchesAt(charStringData, pos, array9))
										{
											AppendByte(ref array15, ref num2, charStringData[pos]);
											stringBuilder.Append((char)charStringData[pos]);
											pos++;
										}
										// The entry is kept only if its text up to ".NotDef" or
										// "/CharStrings" contains at least one cached string.
										flag = this.ContainsAny(stringBuilder.ToString(), f.Cache());
										while (pos < charStringData.Length && !ByteUtilities.MatchesAt(charStringData, pos, array10) && !ByteUtilities.MatchesAt(charStringData, pos, array11) && !ByteUtilities.MatchesAt(charStringData, pos, array12) && !ByteUtilities.MatchesAt(charStringData, pos, array13))
										{
											if (flag)
											{
												AppendByte(ref array15, ref num2, charStringData[pos]);
											}
											pos++;
										}
										if (flag)
										{
											for (int k = 0; k < 3 && pos + k < charStringData.Length; k++)
											{
												AppendByte(ref array15, ref num2, charStringData[pos + k]);
											}
										}
										// Three bytes are always skipped here, whether or not they
										// were appended for a kept entry.
										pos += 3;
										for (int num5 = 0; num5 < 2; num5++)
										{
											if (pos < charStringData.Length && (ByteUtilities.MatchesAt(charStringData, pos, array3) || ByteUtilities.MatchesAt(charStringData, pos, array4)))
											{
												if (flag)
												{
													AppendByte(ref array15, ref num2, charStringData[pos]);
												}
												pos++;
											}
										}
										// A dropped entry writes nothing, so it disappears from
										// the rebuilt data.
										if (flag)
										{
											writer.Write(array15, 0, num2);
										}
									}
									else
									{
										// Bytes between entries are skipped and not written.
										pos++;
									}
								}
							}
							else
							{
								writer.Write(charStringData[pos]);
							}
						}
					}
					// The filtered text is stored on the font and read back below as the input to
					// the cipher.
					f.__n98a3ab7c340e8a033e7b37b6().addi(val.ToArray());
					Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
					byte[] addh = f.__n98a3ab7c340e8a033e7b37b6().addh();
					byte[] array16 = new byte[addh.Length];
					for (int i = 0; i < addh.Length; i++)
					{
						array16[i] = cipher.Decrypt(addh[i]);
					}
					// The block header is 128, then 2, then the length in four bytes, least
					// significant first; a length of 300 gives 44, 1, 0, 0.
					val2.Write((byte)128);
					val2.Write((byte)2);
					val2.Write((byte)array16.Length);
					val2.Write((byte)(array16.Length >> 8));
					val2.Write((byte)(array16.Length >> 16));
					val2.Write((byte)(array16.Length >> 24));
					val2.Write(array16);
					while (num < buffer.Length - 1 && !ByteUtilities.MatchesAt(buffer, num, trailer))
					{
						num++;
					}
					if (num > buffer.Length)
					{
						num = buffer.Length;
					}
					// When the six bytes before this point begin with 128, 1, the position steps
					// back so the tail copy includes those bytes.
					if (num >= 6 && ByteUtilities.MatchesAt(buffer, num - 6, array14))
					{
						num -= 6;
					}
					// If no "%%BeginBinary:" marker was found, the outer loop has already copied
					// the whole buffer and this line is never reached.
					val2.Write(buffer, num, buffer.Length - num);
					return;
				}
				num++;
			}
		}
	}

	private static void AppendByte(ref byte[] buffer, ref int count, byte value)
	{
		// A full buffer doubles in size, for example from 65535 to 131070 bytes, so appending
		// never overflows.
		if (count >= buffer.Length)
		{
			System.Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[count++] = value;
	}

	private bool ContainsAny(string A_0, DelimiterList A_1)
	{
		// Returns true at the first list item found as a substring; an empty list gives false.
		foreach (string item in A_1)
		{
			if (A_0.IndexOf(item) != -1)
			{
				return true;
			}
		}
		return false;
	}
}
