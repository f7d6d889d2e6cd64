/*
 * Rewrites a Type 1 font so that its private section keeps only the glyph entries the document
 * uses, and writes the result to the output stream `aehp`. The font bytes are copied unchanged up
 * to and including the first "eexec" match and its line breaks. The private data, taken from the
 * font source rather than from the file, is then filtered glyph by glyph into a memory buffer.
 * That buffer is stored back on the source, eexec-encrypted and written as a binary segment. The
 * rest of the original file is copied from the trailer token on.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontConverter : FontConverterBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Key passed with every token lookup below.
		int stringKey = 15;
		if (this.aeho is FontSource fontSource)
		{
			// Adds `SegmentMarkers.tty` to the source's collection only when `agqq` reports it
			// absent, so it is never added twice.
			if (!fontSource.__n6b51d431df5d7f141cbececc().agqq(SegmentMarkers.tty))
			{
				fontSource.__n6b51d431df5d7f141cbececc().Add(SegmentMarkers.tty);
			}
			// Only the first element's stream is read.
			Stream input = this.aeho.__n5f9c4ab08cac7457e9111a30().vxa()[0].aehh().__nd4735e3a265e16eee03f5971();
			byte[] fontData;
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				fontData = binaryReader.ReadBytes((int)input.Length);
			}
			MemoryStream memoryStream = new MemoryStream();
			// Disposing this writer also closes `aehp` when the block ends.
			using (BinaryWriter binaryWriter = new BinaryWriter(this.aehp))
			{
				byte[] eexecToken = Encoding.ASCII.GetBytes("eexec");
				byte[] privateStartToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] firstLineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] secondLineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] firstTailToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] secondTailToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] glyphStartToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] firstDataStartToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] secondDataStartToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] firstGlyphEndToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] secondGlyphEndToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] thirdGlyphEndToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] fourthGlyphEndToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] trailerToken = Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey));
				byte[] segmentHeader = new byte[] { 128, 1 };
				byte[] glyphBuffer = new byte[65535];
				byte[] privateData = ((FontProgram)fontSource.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().agnu();
				int position = 0;
				// Each byte is written before it is tested, so the first byte of "eexec" is
				// already out when a match is found. If there is no match, the whole file is
				// copied unchanged and nothing else is written.
				while (position < fontData.Length)
				{
					binaryWriter.Write(fontData[position]);
					if (position == fontData.Length - 1 || !ByteMatcher.amku(fontData, position, eexecToken))
					{
						position++;
						continue;
					}
					binaryWriter.Write(fontData, position + 1, eexecToken.Length - 1);
					position += eexecToken.Length;
					// Copies at most two line-end bytes after "eexec", one byte per match.
					for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
					{
						if (position < fontData.Length && (ByteMatcher.amku(fontData, position, firstLineEnd) || ByteMatcher.amku(fontData, position, secondLineEnd)))
						{
							binaryWriter.Write(fontData[position]);
							position++;
						}
					}
					// Disposing this writer closes `memoryStream`, but `ToArray` at the `agnv`
					// call still works on a closed `MemoryStream`.
					using (BinaryWriter privateWriter = new BinaryWriter(memoryStream))
					{
						int index = 0;
						int glyphLength = 0;
						while (index < privateData.Length)
						{
							// Bytes before the private start token pass through unchanged.
							if (!ByteMatcher.amku(privateData, index, privateStartToken))
							{
								privateWriter.Write(privateData[index]);
								index++;
								continue;
							}
							// Copies the rest of the line holding the start token, then up to two
							// line-end bytes.
							while (index < privateData.Length && !ByteMatcher.amku(privateData, index, firstLineEnd) && !ByteMatcher.amku(privateData, index, secondLineEnd))
							{
								privateWriter.Write(privateData[index]);
								index++;
							}
							for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
							{
								if (index < privateData.Length && (ByteMatcher.amku(privateData, index, firstLineEnd) || ByteMatcher.amku(privateData, index, secondLineEnd)))
								{
									privateWriter.Write(privateData[index]);
									index++;
								}
							}
							// From here each glyph is assembled in `glyphBuffer` and written only
							// if kept. Bytes outside a glyph entry are dropped.
							while (index < privateData.Length)
							{
								StringBuilder nameBuilder = new StringBuilder();
								// A tail token ends filtering, and everything from it onward is
								// copied verbatim.
								if (ByteMatcher.amku(privateData, index, firstTailToken) || ByteMatcher.amku(privateData, index, secondTailToken))
								{
									privateWriter.Write(privateData, index, privateData.Length - index);
									index += privateData.Length - index;
									break;
								}
								if (!ByteMatcher.amku(privateData, index, glyphStartToken))
								{
									index++;
									continue;
								}
								// The entry text up to the data-start token is buffered for every
								// glyph. It also forms the name used for the keep test.
								glyphLength = 0;
								while (index < privateData.Length && !ByteMatcher.amku(privateData, index, firstDataStartToken) && !ByteMatcher.amku(privateData, index, secondDataStartToken))
								{
									AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index]);
									nameBuilder.Append((char)privateData[index]);
									index++;
								}
								bool keepGlyph = IsGlyphUsed(nameBuilder.ToString(), fontSource.appr());
								while (index < privateData.Length && !ByteMatcher.amku(privateData, index, firstGlyphEndToken) && !ByteMatcher.amku(privateData, index, secondGlyphEndToken) && !ByteMatcher.amku(privateData, index, thirdGlyphEndToken) && !ByteMatcher.amku(privateData, index, fourthGlyphEndToken))
								{
									if (keepGlyph)
									{
										AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index]);
									}
									index++;
								}
								// When fewer than three bytes remain after the scan, the last
								// glyph is dropped and filtering ends.
								if (index + 3 > privateData.Length)
								{
									index = privateData.Length;
									break;
								}
								// Three bytes starting at the end-token match are kept with the
								// glyph.
								if (keepGlyph)
								{
									AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index]);
									AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index + 1]);
									AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index + 2]);
								}
								index += 3;
								for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
								{
									if (index < privateData.Length && (ByteMatcher.amku(privateData, index, firstLineEnd) || ByteMatcher.amku(privateData, index, secondLineEnd)))
									{
										if (keepGlyph)
										{
											AppendGlyphByte(ref glyphBuffer, ref glyphLength, privateData[index]);
										}
										index++;
									}
								}
								if (keepGlyph)
								{
									privateWriter.Write(glyphBuffer, 0, glyphLength);
								}
							}
						}
					}
					fontSource.__n98a3ab7c340e8a033e7b37b6().agnv(memoryStream.ToArray());
					Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
					// Each byte goes through `amgg` in order, so the output length equals the
					// filtered private data length.
					byte[] encrypted = new byte[fontSource.__n98a3ab7c340e8a033e7b37b6().agnu().Length];
					for (int i = 0; i < fontSource.__n98a3ab7c340e8a033e7b37b6().agnu().Length; i++)
					{
						encrypted[i] = encryptor.amgg(fontSource.__n98a3ab7c340e8a033e7b37b6().agnu()[i]);
					}
					// Binary segment header: 128, 2, then the length as four bytes, low byte
					// first. For example, 1000 bytes gives E8 03 00 00.
					binaryWriter.Write((byte)128);
					binaryWriter.Write((byte)2);
					binaryWriter.Write((byte)encrypted.Length);
					binaryWriter.Write((byte)(encrypted.Length >> 8));
					binaryWriter.Write((byte)(encrypted.Length >> 16));
					binaryWriter.Write((byte)(encrypted.Length >> 24));
					binaryWriter.Write(encrypted);
					// Skips to the trailer token, stopping at the last byte if it is not found.
					while (position < fontData.Length - 1 && !ByteMatcher.amku(fontData, position, trailerToken))
					{
						position++;
					}
					// If the 128, 1 header sits six bytes back, the position moves back so that
					// header and its four length bytes are copied too.
					if (position >= 6 && ByteMatcher.amku(fontData, position - 6, segmentHeader))
					{
						position -= 6;
					}
					binaryWriter.Write(fontData, position, fontData.Length - position);
					// Only the first "eexec" match is processed.
					return;
				}
			}
		}
	}

	private static void AppendGlyphByte(ref byte[] buffer, ref int length, byte value)
	{
		// Doubles capacity when full, so 65535 grows to 131070, and no glyph is truncated.
		if (length == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}

	private bool IsGlyphUsed(string glyphEntry, CharacterSet usedGlyphs)
	{
		// True if any used name appears anywhere in the entry text. A name found inside a longer
		// name also counts, and an empty set keeps nothing.
		foreach (string item in usedGlyphs)
		{
			if (glyphEntry.IndexOf(item) != -1)
			{
				return true;
			}
		}
		return false;
	}
}
