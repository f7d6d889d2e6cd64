/*
 * Rebuilds the font program of a FontFile into the output stream tej. It copies the source bytes
 * up to and past the FONTNAME marker. It then filters the section held in the font's
 * BinaryFontSection, keeping a CURRENT_DICT entry only if it names a used glyph, and stores the
 * result back. It encrypts that section and writes it as a PFB binary segment, then copies the
 * source from TRAILER_MARK onward. The source bytes and the position within them are shared by
 * these stages, so they must run in this order.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.Actions;

internal class Type1FontWriter : FontProcessorBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Inputs that are not FontFile return before any writer is created, so nothing is written
		// to tej.
		if (!(tei is FontFile))
			return;
		FontFile font = (FontFile)tei;
		if (!font.__n4a44dc15364204a80fe80e90().usq((ResourceRule)StandardFilters.lwb))
			font.__n4a44dc15364204a80fe80e90().usm(StandardFilters.lwb);

		Stream fontStream = tei.__n8527a891e224136950ff32ca().ney()[0].teb().__n5feceb66ffc86f38d952786c();
		BinaryReader reader = new BinaryReader(fontStream);
		byte[] fontData;
		try
		{
			// The whole source is read into memory, and the stream's Length is cast to int for the
			// read.
			fontData = reader.ReadBytes((int)fontStream.Length);
		}
		finally
		{
			if (reader != null)
				reader.Dispose();
		}
		MemoryStream headerData = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(tej);
		try
		{
			byte[] FONTNAME = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] ENDISO = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] BLACK_TRIANGLE = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] WHITE_TRIANGLE = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] ENDISO2 = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] FONT = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] CURRENT_DICT = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] END_DICT = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] TIMES = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] PROCSET = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] FLOATMETHODS = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] HEXA_BINARY = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] END_TOKEN = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] TRAILER_MARK = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
			byte[] BINARY = new byte[] { 0x80, 0x01 };
			MemoryStream dest = new MemoryStream();
			int position = 0;
			byte[] text = ((BinaryFontSection)font.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().ups();
			position = 0;

			// Bytes are echoed one at a time until zft reports FONTNAME at position. If it never
			// does, the whole source is copied and the method returns without touching the
			// section.
			while (true)
			{
				if (position >= fontData.Length)
					return;
				writer.Write(fontData[position]);
				if (position != fontData.Length - 1 && SequenceMatcher.zft(fontData, position, FONTNAME))
					break;
				position++;
			}
			// The byte at position is already written, so only the remaining FONTNAME.Length - 1
			// bytes follow, and position moves past the marker.
			writer.Write(fontData, position + 1, FONTNAME.Length - 1);
			position += FONTNAME.Length;
			// Up to two BLACK_TRIANGLE or WHITE_TRIANGLE matches directly after the marker are
			// copied, one byte per match.
			for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
			{
				if (SequenceMatcher.zft(fontData, position, BLACK_TRIANGLE) || SequenceMatcher.zft(fontData, position, WHITE_TRIANGLE))
				{
					writer.Write(fontData[position]);
					position++;
				}
			}

			BinaryWriter sectionWriter = new BinaryWriter(headerData);
			try
			{
				int index = 0;
				while (index < text.Length)
				{
					// Bytes before ENDISO are copied as they are. Once ENDISO matches, this branch
					// consumes the rest of the section.
					if (SequenceMatcher.zft(text, index, ENDISO))
					{
						while (index < text.Length && !SequenceMatcher.zft(text, index, BLACK_TRIANGLE) && !SequenceMatcher.zft(text, index, WHITE_TRIANGLE))
						{
							sectionWriter.Write(text[index]);
							index++;
						}
						for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
						{
							if (index < text.Length && (SequenceMatcher.zft(text, index, BLACK_TRIANGLE) || SequenceMatcher.zft(text, index, WHITE_TRIANGLE)))
							{
								sectionWriter.Write(text[index]);
								index++;
							}
						}
						while (index < text.Length)
						{
							StringBuilder glyphName = new StringBuilder();
							// Reaching ENDISO2 or FONT copies everything that remains, unfiltered,
							// and ends the scan.
							if (SequenceMatcher.zft(text, index, ENDISO2) || SequenceMatcher.zft(text, index, FONT))
							{
								sectionWriter.Write(text, index, text.Length - index);
								index += text.Length - index;
								break;
							}
							if (SequenceMatcher.zft(text, index, CURRENT_DICT))
							{
								// dest buffers one entry at a time, so an entry that is dropped
								// leaves no bytes in headerData.
								dest.SetLength(0);
								while (index < text.Length && !SequenceMatcher.zft(text, index, END_DICT) && !SequenceMatcher.zft(text, index, TIMES))
								{
									dest.WriteByte(text[index]);
									glyphName.Append((char)text[index]);
									index++;
								}
								// The text gathered before END_DICT or TIMES is tested against the
								// names from font.abhk().
								bool keepGlyph = ContainsUsedGlyph(glyphName.ToString(), font.abhk());
								while (index < text.Length
									&& !SequenceMatcher.zft(text, index, PROCSET)
									&& !SequenceMatcher.zft(text, index, FLOATMETHODS)
									&& !SequenceMatcher.zft(text, index, HEXA_BINARY)
									&& !SequenceMatcher.zft(text, index, END_TOKEN))
								{
									if (keepGlyph)
										dest.WriteByte(text[index]);
									index++;
								}
								if (keepGlyph)
								{
									for (int k = 0; k < 3 && index + k < text.Length; k++)
										dest.WriteByte(text[index + k]);
								}
								// Three bytes are skipped whether or not the entry is kept. When
								// it is kept, they are copied first, without reading past the
								// section's end.
								index += 3;
								for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
								{
									if (index < text.Length && (SequenceMatcher.zft(text, index, BLACK_TRIANGLE) || SequenceMatcher.zft(text, index, WHITE_TRIANGLE)))
									{
										if (keepGlyph)
											dest.WriteByte(text[index]);
										index++;
									}
								}
								// GetBuffer can be longer than the data it holds, so only
								// dest.Length bytes are written.
								if (keepGlyph)
									sectionWriter.Write(dest.GetBuffer(), 0, (int)dest.Length);
							}
							else
							{
								// Bytes between entries that do not start with CURRENT_DICT are
								// dropped, not copied.
								index++;
							}
						}
					}
					else
					{
						sectionWriter.Write(text[index]);
					}
					index++;
				}
			}
			finally
			{
				if (sectionWriter != null)
					sectionWriter.Dispose();
			}

			// The filtered bytes replace the section, and the encryption below reads them back
			// from there.
			font.__n19581e27de7ced00ff1ce50b().upt(headerData.ToArray());
			Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
			// zbf is applied to each byte of the stored section in order, from first to last, on a
			// single encryptor instance.
			byte[] encryptedBytes = new byte[font.__n19581e27de7ced00ff1ce50b().ups().Length];
			for (int i = 0; i < font.__n19581e27de7ced00ff1ce50b().ups().Length; i++)
				encryptedBytes[i] = encryptor.zbf(font.__n19581e27de7ced00ff1ce50b().ups()[i]);
			// This is a PFB segment header: 0x80, type 0x02, then the length as four little-endian
			// bytes. For 300 bytes that is 2C 01 00 00.
			writer.Write((byte)0x80);
			writer.Write((byte)0x02);
			writer.Write((byte)encryptedBytes.Length);
			writer.Write((byte)(encryptedBytes.Length >> 8));
			writer.Write((byte)(encryptedBytes.Length >> 16));
			writer.Write((byte)(encryptedBytes.Length >> 24));
			writer.Write(encryptedBytes);

			// The source scan resumes where the header copy stopped and looks for TRAILER_MARK,
			// stopping at the last byte if the mark never appears.
			while (position != fontData.Length - 1 && !SequenceMatcher.zft(fontData, position, TRAILER_MARK))
				position++;
			// If a 0x80 0x01 segment header starts six bytes before the mark, position backs up so
			// that header is copied as well.
			if (SequenceMatcher.zft(fontData, position - 6, BINARY))
				position -= 6;
			writer.Write(fontData, position, fontData.Length - position);
		}
		finally
		{
			if (writer != null)
				writer.Dispose();
		}
	}

	/// <summary>
	/// Returns true when any used glyph name occurs anywhere in glyphName, so a name contained in a
	/// longer one also counts. An empty collection gives false.
	/// </summary>
	private bool ContainsUsedGlyph(string glyphName, TokenCollection usedGlyphs)
	{
		foreach (string glyph in usedGlyphs)
		{
			if (glyphName.IndexOf(glyph) != -1)
				return true;
		}
		return false;
	}
}
