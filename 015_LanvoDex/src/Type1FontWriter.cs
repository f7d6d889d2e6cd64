/*
 * Rewrites a Type 1 font as a subset. Bytes of the font's first stream are copied to svr up to the
 * sectionStart match, and the font program's charstring entries are filtered to glyphs whose names
 * contain a name from font.abci(). The filtered program is stored back through ujx, encrypted byte
 * by byte with an eexec-mode EexecCipher, and written as a segment with a 128, 2 header and a
 * four-byte little-endian length. The original bytes from the trailer marker onward are then
 * copied unchanged. A font that is not a Type1Font2 produces no output, and without a sectionStart
 * match the input is copied whole.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontWriter : EmbeddedFontWriterBase
{
	/// <summary>
	/// The BinaryWriter below closes svr when disposed, so each output stream can receive only one
	/// run of this method.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		int stringKey = 7;
		if (!(svq is Type1Font2))
		{
			return;
		}
		Type1Font2 font = (Type1Font2)svq;
		if (!font.__nb7a56873cd771f2c446d369b().umt(CharCode.lkr))
		{
			font.__nb7a56873cd771f2c446d369b().Add(CharCode.lkr);
		}
		Stream fontStream = svq.__nc2356069e9d1e79ca9243781().mtx()[0].svj().__nd4735e3a265e16eee03f5971();
		byte[] fontData;
		// Reads the whole stream into memory; disposing the reader also closes fontStream, and the
		// int cast limits the read to streams under 2 GB.
		using (BinaryReader reader = new BinaryReader(fontStream))
		{
			fontData = reader.ReadBytes((int)fontStream.Length);
		}
		MemoryStream privateStream = new MemoryStream();
		using (BinaryWriter writer = new BinaryWriter(svr))
		{
			byte[] sectionStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] charStringsStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] lineBreak1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] lineBreak2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] programEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] programEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphNameEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphNameEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphEnd1 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphEnd2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphEnd3 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] glyphEnd4 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] trailerMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			byte[] segmentHeader = new byte[2] { 128, 1 };
			byte[] glyphBuffer = new byte[65535];
			int position = 0;
			byte[] fontProgram = ((FontProgramHolder)font.__n5f9c4ab08cac7457e9111a30()).__n98a3ab7c340e8a033e7b37b6().ujw();
			while (position < fontData.Length)
			{
				// Each byte is echoed before the marker test, so on a match only the remaining
				// Length - 1 marker bytes are written next; the last byte is never tested as a
				// match start.
				writer.Write(fontData[position]);
				if (position != fontData.Length - 1 && ByteMatcher.zak(fontData, position, sectionStart))
				{
					writer.Write(fontData, position + 1, sectionStart.Length - 1);
					position += sectionStart.Length;
					// Copies at most two bytes matching either line-break pattern so the new
					// binary segment follows the original line ending.
					for (int headerPass = 0; headerPass < 2; headerPass++)
					{
						if (position < fontData.Length && (ByteMatcher.zak(fontData, position, lineBreak1) || ByteMatcher.zak(fontData, position, lineBreak2)))
						{
							writer.Write(fontData[position]);
							position++;
						}
					}
					using (BinaryWriter privateWriter = new BinaryWriter(privateStream))
					{
						int index = 0;
						while (index < fontProgram.Length)
						{
							// Bytes before the charStringsStart match pass through as-is; once it
							// matches, this branch consumes the rest of the program.
							if (ByteMatcher.zak(fontProgram, index, charStringsStart))
							{
								while (index < fontProgram.Length && !ByteMatcher.zak(fontProgram, index, lineBreak1) && !ByteMatcher.zak(fontProgram, index, lineBreak2))
								{
									privateWriter.Write(fontProgram[index]);
									index++;
								}
								for (int breakPass = 0; breakPass < 2; breakPass++)
								{
									if (index < fontProgram.Length && (ByteMatcher.zak(fontProgram, index, lineBreak1) || ByteMatcher.zak(fontProgram, index, lineBreak2)))
									{
										privateWriter.Write(fontProgram[index]);
										index++;
									}
								}
								while (index < fontProgram.Length)
								{
									StringBuilder glyphName = new StringBuilder();
									// At an end marker everything left is copied unfiltered, and
									// the outer index++ then moves index past the end, ending both
									// loops.
									if (ByteMatcher.zak(fontProgram, index, programEnd1) || ByteMatcher.zak(fontProgram, index, programEnd2))
									{
										privateWriter.Write(fontProgram, index, fontProgram.Length - index);
										index += fontProgram.Length - index;
										break;
									}
									if (ByteMatcher.zak(fontProgram, index, glyphStart))
									{
										// glyphLength restarts at zero for each glyph while
										// glyphBuffer is reused, so a buffer grown by AppendByte
										// stays large for later glyphs.
										int glyphLength = 0;
										while (index < fontProgram.Length && !ByteMatcher.zak(fontProgram, index, glyphNameEnd1) && !ByteMatcher.zak(fontProgram, index, glyphNameEnd2))
										{
											AppendByte(ref glyphBuffer, ref glyphLength, fontProgram[index]);
											glyphName.Append((char)fontProgram[index]);
											index++;
										}
										// Substring test with culture-sensitive IndexOf: a glyph
										// is kept if any listed name occurs anywhere in its
										// collected name bytes, and an empty list drops every
										// glyph.
										bool keepGlyph = ContainsAny(glyphName.ToString(), font.abci());
										while (index < fontProgram.Length && !ByteMatcher.zak(fontProgram, index, glyphEnd1) && !ByteMatcher.zak(fontProgram, index, glyphEnd2) && !ByteMatcher.zak(fontProgram, index, glyphEnd3) && !ByteMatcher.zak(fontProgram, index, glyphEnd4))
										{
											if (keepGlyph)
											{
												AppendByte(ref glyphBuffer, ref glyphLength, fontProgram[index]);
											}
											index++;
										}
										if (keepGlyph)
										{
											// The three bytes at the end match are buffered only
											// for kept glyphs, but index skips three either way,
											// even past the end; the later loops guard with index
											// < Length.
											for (int tail = 0; tail < 3 && index + tail < fontProgram.Length; tail++)
											{
												AppendByte(ref glyphBuffer, ref glyphLength, fontProgram[index + tail]);
											}
										}
										index += 3;
										for (int glyphPass = 0; glyphPass < 2; glyphPass++)
										{
											if (index < fontProgram.Length && (ByteMatcher.zak(fontProgram, index, lineBreak1) || ByteMatcher.zak(fontProgram, index, lineBreak2)))
											{
												if (keepGlyph)
												{
													AppendByte(ref glyphBuffer, ref glyphLength, fontProgram[index]);
												}
												index++;
											}
										}
										if (keepGlyph)
										{
											privateWriter.Write(glyphBuffer, 0, glyphLength);
										}
									}
									else
									{
										index++;
									}
								}
							}
							else
							{
								privateWriter.Write(fontProgram[index]);
							}
							index++;
						}
					}
					// The filtered bytes replace the stored program first, and encryption then
					// reads them back through ujw.
					font.__n98a3ab7c340e8a033e7b37b6().ujx(privateStream.ToArray());
					EexecCipher cipher = new EexecCipher(EexecCipher.Mode.Eexec);
					byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().ujw().Length];
					for (int byteIndex = 0; byteIndex < font.__n98a3ab7c340e8a033e7b37b6().ujw().Length; byteIndex++)
					{
						encrypted[byteIndex] = cipher.yvw(font.__n98a3ab7c340e8a033e7b37b6().ujw()[byteIndex]);
					}
					writer.Write((byte)128);
					writer.Write((byte)2);
					// The length is written little-endian: 300 bytes gives 44, 1, 0, 0.
					writer.Write((byte)encrypted.Length);
					writer.Write((byte)(encrypted.Length >> 8));
					writer.Write((byte)(encrypted.Length >> 16));
					writer.Write((byte)(encrypted.Length >> 24));
					writer.Write(encrypted);
					// Skips the original encrypted section up to trailerMarker; with no match,
					// position stops on the last byte, so only that byte is copied.
					while (position < fontData.Length - 1 && !ByteMatcher.zak(fontData, position, trailerMarker))
					{
						position++;
					}
					// If a 128, 1 pair sits six bytes before the marker, copying starts there so
					// the whole six-byte segment header, two marker bytes plus a four-byte length,
					// is kept.
					if (position >= 6 && ByteMatcher.zak(fontData, position - 6, segmentHeader))
					{
						position -= 6;
					}
					writer.Write(fontData, position, fontData.Length - position);
					return;
				}
				position++;
			}
		}
	}

	/// <summary>
	/// Doubles the buffer when full, e.g. 65535 to 131070, so any glyph size fits; ref lets the
	/// caller keep the grown array.
	/// </summary>
	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		if (length == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}

	private bool ContainsAny(string text, StringList names)
	{
		foreach (string name in names)
		{
			if (text.IndexOf(name) != -1)
			{
				return true;
			}
		}
		return false;
	}
}
