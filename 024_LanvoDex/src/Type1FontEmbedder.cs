/*
 * Rebuilds a font program by copying its bytes to the output stream aecp up to a marker, then
 * replacing the following section with a filtered copy. That copy keeps only the glyph entries
 * whose names contain one of the font file's keywords. The filtered bytes are stored back on the
 * font file and then passed byte by byte through a Type1Cipher. They are written as a segment with
 * a 128, 2 header and a little-endian 32-bit length, and the tail of the original font from the
 * trailer marker onward is appended.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEmbedder : FontEmbedderBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Any other object type leaves the output untouched.
		if (!(aeco is FontFile))
		{
			return;
		}
		FontFile fontFile = (FontFile)aeco;
		// The check keeps FontResourceKeys.tqt from being added twice.
		if (!fontFile.__n6b51d431df5d7f141cbececc().agle(FontResourceKeys.tqt))
		{
			fontFile.__n6b51d431df5d7f141cbececc().Add(FontResourceKeys.tqt);
		}
		Stream stream = aeco.__n5f9c4ab08cac7457e9111a30().vty()[0].aech().__nd4735e3a265e16eee03f5971();
		byte[] fontData;
		// Disposing the reader also closes the source stream, so the whole font must be read here;
		// the int cast assumes it fits in one array.
		using (BinaryReader binaryReader = new BinaryReader(stream))
		{
			fontData = binaryReader.ReadBytes((int)stream.Length);
		}
		MemoryStream privateData = new MemoryStream();
		// Disposing this writer closes aecp as well, so every write must happen inside this block.
		using (BinaryWriter binaryWriter = new BinaryWriter(aecp))
		{
			byte[] encryptedSectionMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphTableMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] lineBreak = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] lineBreakAlternative = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] tableEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] tableEndAlternative = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphNameStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphNameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphNameEndAlternative = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphDataEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphDataEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphDataEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] glyphDataEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2));
			byte[] segmentHeader = new byte[2]
			{
				128,
				1
			};
			// The scratch buffer for a single glyph entry; AppendByte grows it when an entry is
			// longer.
			byte[] glyphBuffer = new byte[65535];
			byte[] privateSection = ((FontDataStream)fontFile.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().agii();
			int position = 0;
			// The bytes are copied one at a time until the encrypted-section marker is found; if
			// it never matches, the font is copied unchanged.
			while (position < fontData.Length)
			{
				binaryWriter.Write(fontData[position]);
				if (position != fontData.Length - 1 && SequenceMatcher.amfq(fontData, position, encryptedSectionMarker))
				{
					binaryWriter.Write(fontData, position + 1, encryptedSectionMarker.Length - 1);
					position += encryptedSectionMarker.Length;
					// Up to two line-break bytes after the marker, such as a CR LF pair, are
					// copied so the new section starts where the old one did.
					for (int attempt = 0; attempt < 2; attempt++)
					{
						if (SequenceMatcher.amfq(fontData, position, lineBreak) || SequenceMatcher.amfq(fontData, position, lineBreakAlternative))
						{
							binaryWriter.Write(fontData[position]);
							position++;
						}
					}
					// Disposing privateWriter closes privateData, but MemoryStream.ToArray still
					// works afterwards.
					using (BinaryWriter privateWriter = new BinaryWriter(privateData))
					{
						int index = 0;
						while (index < privateSection.Length)
						{
							// Bytes before the glyph table marker pass through unchanged.
							if (!SequenceMatcher.amfq(privateSection, index, glyphTableMarker))
							{
								privateWriter.Write(privateSection[index]);
								index++;
								continue;
							}
							while (index < privateSection.Length && !SequenceMatcher.amfq(privateSection, index, lineBreak) && !SequenceMatcher.amfq(privateSection, index, lineBreakAlternative))
							{
								privateWriter.Write(privateSection[index]);
								index++;
							}
							for (int skipped = 0; skipped < 2; skipped++)
							{
								if (SequenceMatcher.amfq(privateSection, index, lineBreak) || SequenceMatcher.amfq(privateSection, index, lineBreakAlternative))
								{
									privateWriter.Write(privateSection[index]);
									index++;
								}
							}
							// Each pass handles one glyph entry; bytes between entries that do not
							// start a name are dropped.
							while (index < privateSection.Length)
							{
								StringBuilder glyphName = new StringBuilder();
								// At the table end marker, the rest of the section is copied
								// verbatim and the index jumps to the end, so the outer loop
								// exits.
								if (SequenceMatcher.amfq(privateSection, index, tableEndMarker) || SequenceMatcher.amfq(privateSection, index, tableEndAlternative))
								{
									privateWriter.Write(privateSection, index, privateSection.Length - index);
									index = privateSection.Length;
									break;
								}
								if (!SequenceMatcher.amfq(privateSection, index, glyphNameStart))
								{
									index++;
									continue;
								}
								// length restarts at zero for each entry, so the buffer holds only
								// the current glyph.
								int length = 0;
								while (index < privateSection.Length && !SequenceMatcher.amfq(privateSection, index, glyphNameEnd) && !SequenceMatcher.amfq(privateSection, index, glyphNameEndAlternative))
								{
									AppendByte(ref glyphBuffer, ref length, privateSection[index]);
									glyphName.Append((char)privateSection[index]);
									index++;
								}
								// A glyph is kept when its name contains any keyword; an empty
								// keyword list drops every glyph.
								bool keepGlyph = ContainsAnyKeyword(glyphName.ToString(), fontFile.apkj());
								while (index < privateSection.Length && !SequenceMatcher.amfq(privateSection, index, glyphDataEnd1) && !SequenceMatcher.amfq(privateSection, index, glyphDataEnd2) && !SequenceMatcher.amfq(privateSection, index, glyphDataEnd3) && !SequenceMatcher.amfq(privateSection, index, glyphDataEnd4))
								{
									if (keepGlyph)
									{
										AppendByte(ref glyphBuffer, ref length, privateSection[index]);
									}
									index++;
								}
								if (keepGlyph)
								{
									for (int tail = index; tail < index + 3 && tail < privateSection.Length; tail++)
									{
										AppendByte(ref glyphBuffer, ref length, privateSection[tail]);
									}
								}
								// The index moves past three bytes, the part taken as the end
								// marker, whether or not the glyph is kept.
								index += 3;
								for (int ending = 0; ending < 2; ending++)
								{
									if (SequenceMatcher.amfq(privateSection, index, lineBreak) || SequenceMatcher.amfq(privateSection, index, lineBreakAlternative))
									{
										if (keepGlyph)
										{
											AppendByte(ref glyphBuffer, ref length, privateSection[index]);
										}
										index++;
									}
								}
								if (keepGlyph)
								{
									privateWriter.Write(glyphBuffer, 0, length);
								}
							}
							index++;
						}
					}
					fontFile.__n98a3ab7c340e8a033e7b37b6().agij(privateData.ToArray());
					// A fresh cipher is created so its running state starts at the first byte of
					// the filtered section.
					Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
					byte[] encrypted = new byte[fontFile.__n98a3ab7c340e8a033e7b37b6().agii().Length];
					for (int m = 0; m < fontFile.__n98a3ab7c340e8a033e7b37b6().agii().Length; m++)
					{
						encrypted[m] = cipher.Decrypt(fontFile.__n98a3ab7c340e8a033e7b37b6().agii()[m]);
					}
					binaryWriter.Write((byte)128);
					binaryWriter.Write((byte)2);
					// The length goes out low byte first; for 0x012345 the bytes are 0x45, 0x23,
					// 0x01, 0x00.
					binaryWriter.Write((byte)encrypted.Length);
					binaryWriter.Write((byte)(encrypted.Length >> 8));
					binaryWriter.Write((byte)(encrypted.Length >> 16));
					binaryWriter.Write((byte)(encrypted.Length >> 24));
					binaryWriter.Write(encrypted);
					// The search stops at the last byte if the trailer marker is absent.
					while (position != fontData.Length - 1 && !SequenceMatcher.amfq(fontData, position, trailerMarker))
					{
						position++;
					}
					// Six bytes is a 128, 1 header plus its 4-byte length; backing up keeps that
					// segment header with the trailer.
					if (SequenceMatcher.amfq(fontData, position - 6, segmentHeader))
					{
						position -= 6;
					}
					binaryWriter.Write(fontData, position, fontData.Length - position);
					return;
				}
				position++;
			}
		}
	}

	/// <summary>
	/// The buffer grows to at least double its size; a full 65535-byte buffer becomes 131070 bytes.
	/// </summary>
	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		if (length >= buffer.Length)
		{
			Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + 1));
		}
		buffer[length++] = value;
	}

	private bool ContainsAnyKeyword(string text, KeywordList keywords)
	{
		foreach (string keyword in keywords)
		{
			// IndexOf(string) compares using the current culture, not by ordinal value.
			if (text.IndexOf(keyword) != -1)
			{
				return true;
			}
		}
		return false;
	}
}
