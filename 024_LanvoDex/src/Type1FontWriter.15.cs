/*
 * Rebuilds a Type1 font program so that only the glyphs listed in the holder's used-glyph list
 * keep their charstring data, writing the result to Output as segments with a pfb-style header.
 * The clear-text part is copied from the first document font's file, the private section is
 * filtered from the holder's source content, then eexec-encrypted and framed, and finally the
 * trailer is copied from the font file. Parsing is purely byte-pattern matching with
 * BytePattern.IsMatch against the marker arrays built at the start of Serialize.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes a Type1 font as pfb segments, keeping only the glyphs in use.
/// </summary>
internal class Type1FontWriter : SerializerBase
{
	/// <summary>
	/// Writes the font: clear-text segment, subset and encrypted eexec segment, trailer.
	/// </summary>
	public override void Serialize()
	{
		ResourceHolder holder = Value as ResourceHolder;
		if (holder == null)
		{
			// Anything other than a ResourceHolder produces no output at all.
			return;
		}
		// The check keeps the Binary keyword from being added twice on repeated calls.
		if (!holder.GetKeywords().Contains(StreamKeyword.Binary))
		{
			holder.GetKeywords().Add(StreamKeyword.Binary);
		}

		Stream fontStream = Value.GetDocument().GetFonts()[0].GetFontFile().GetStream();
		byte[] source;
		using (BinaryReader reader = new BinaryReader(fontStream))
		{
			// The whole font file is read into memory; the cast means the stream length must fit
			// in an int.
			source = reader.ReadBytes((int)fontStream.Length);
		}

		MemoryStream eexec = new MemoryStream();
		using (BinaryWriter output = new BinaryWriter(Output))
		{
			int key = 19;
			byte[] eexecStart = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] charStringsMarker = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] newLine1 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] newLine2 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] endMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] endMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] glyphStart = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] nameEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] nameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] glyphEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] glyphEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] glyphEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] glyphEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.Decrypt("", key));
			byte[] segmentHeader = new byte[] { 128, 1 };
			byte[] glyphBuffer = new byte[65535];
			byte[] data = ((ContentData)holder.GetSource()).GetContent().GetBytes();

			// Copy the clear-text part up to and including the eexec marker.
			int i = 0;
			bool found = false;
			while (i < source.Length)
			{
				// Every byte is written before the match test, so when eexecStart matches at i,
				// the rest of the pattern is written next and i moves past it.
				output.Write(source[i]);
				if (i != source.Length - 1 && BytePattern.IsMatch(source, i, eexecStart))
				{
					output.Write(source, i + 1, eexecStart.Length - 1);
					i += eexecStart.Length;
					// Up to two line-break bytes after the marker, such as a pair like CR LF, stay
					// with the clear-text part.
					for (int count = 0; count < 2; count++)
					{
						if (BytePattern.IsMatch(source, i, newLine1) || BytePattern.IsMatch(source, i, newLine2))
						{
							output.Write(source[i]);
							i++;
						}
					}
					found = true;
					break;
				}
				i++;
			}
			if (!found)
			{
				// With no marker, the loop above has already copied the whole source unchanged,
				// and no encrypted segment or trailer follows.
				return;
			}

			// Build the subset of the private section.
			using (BinaryWriter writer = new BinaryWriter(eexec))
			{
				int pos = 0;
				// Everything before charStringsMarker is kept unchanged; if the marker is missing,
				// the whole content is kept.
				while (pos < data.Length && !BytePattern.IsMatch(data, pos, charStringsMarker))
				{
					writer.Write(data[pos]);
					pos++;
				}
				if (pos < data.Length)
				{
					while (pos < data.Length && !BytePattern.IsMatch(data, pos, newLine1) && !BytePattern.IsMatch(data, pos, newLine2))
					{
						writer.Write(data[pos]);
						pos++;
					}
					for (int count = 0; count < 2; count++)
					{
						if (BytePattern.IsMatch(data, pos, newLine1) || BytePattern.IsMatch(data, pos, newLine2))
						{
							writer.Write(data[pos]);
							pos++;
						}
					}

					// Each pass handles one glyph, collecting it in glyphBuffer from length 0 so
					// that an unused glyph can be dropped whole.
					while (pos < data.Length)
					{
						StringBuilder name = new StringBuilder();
						if (BytePattern.IsMatch(data, pos, endMarker1) || BytePattern.IsMatch(data, pos, endMarker2))
						{
							writer.Write(data, pos, data.Length - pos);
							break;
						}
						// Bytes between glyphs that do not start a glyph are skipped and not
						// written.
						if (!BytePattern.IsMatch(data, pos, glyphStart))
						{
							pos++;
							continue;
						}

						int length = 0;
						while (pos < data.Length && !BytePattern.IsMatch(data, pos, nameEnd1) && !BytePattern.IsMatch(data, pos, nameEnd2))
						{
							AppendByte(ref glyphBuffer, ref length, data[pos]);
							name.Append((char)data[pos]);
							pos++;
						}
						// The name is checked before the body is read, so the body bytes are kept
						// or discarded as they are scanned.
						bool used = IsGlyphUsed(name.ToString(), holder.GetUsedGlyphs());

						while (pos < data.Length && !BytePattern.IsMatch(data, pos, glyphEnd1) && !BytePattern.IsMatch(data, pos, glyphEnd2)
							&& !BytePattern.IsMatch(data, pos, glyphEnd3) && !BytePattern.IsMatch(data, pos, glyphEnd4))
						{
							if (used)
							{
								AppendByte(ref glyphBuffer, ref length, data[pos]);
							}
							pos++;
						}
						// A glyph whose terminator is cut off by the end of data is dropped and
						// scanning stops.
						if (pos + 3 > data.Length)
						{
							break;
						}
						if (used)
						{
							AppendByte(ref glyphBuffer, ref length, data[pos]);
							AppendByte(ref glyphBuffer, ref length, data[pos + 1]);
							AppendByte(ref glyphBuffer, ref length, data[pos + 2]);
						}
						pos += 3;
						for (int count = 0; count < 2; count++)
						{
							if (BytePattern.IsMatch(data, pos, newLine1) || BytePattern.IsMatch(data, pos, newLine2))
							{
								if (used)
								{
									AppendByte(ref glyphBuffer, ref length, data[pos]);
								}
								pos++;
							}
						}
						if (used)
						{
							writer.Write(glyphBuffer, 0, length);
						}
					}
				}
			}

			// Encrypt the subset and write it as a binary segment.
			holder.GetContent().SetBytes(eexec.ToArray());
			Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
			byte[] plain = holder.GetContent().GetBytes();
			byte[] encrypted = new byte[plain.Length];
			for (int k = 0; k < plain.Length; k++)
			{
				encrypted[k] = encryptor.Encrypt(plain[k]);
			}
			// The header is 128, the segment type 2, then the length in little-endian order; for a
			// length of 300 the four bytes are 44, 1, 0, 0.
			output.Write((byte)128);
			output.Write((byte)2);
			output.Write((byte)encrypted.Length);
			output.Write((byte)(encrypted.Length >> 8));
			output.Write((byte)(encrypted.Length >> 16));
			output.Write((byte)(encrypted.Length >> 24));
			output.Write(encrypted);

			// Copy the trailer, including its segment header.
			while (i != source.Length - 1 && !BytePattern.IsMatch(source, i, trailerMarker))
			{
				i++;
			}
			// When segmentHeader sits six bytes earlier (two header bytes plus four length bytes),
			// i moves back so the trailer keeps its own segment header.
			if (i >= 6 && BytePattern.IsMatch(source, i - 6, segmentHeader))
			{
				i -= 6;
			}
			output.Write(source, i, source.Length - i);
		}
	}

	/// <summary>
	/// Doubles the buffer when it is full, so the first growth takes 65535 bytes to 131070.
	/// </summary>
	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		if (length == buffer.Length)
		{
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}

	/// <summary>
	/// A glyph counts as used if any entry in the list occurs anywhere in the collected name, so an
	/// entry also matches longer names that contain it.
	/// </summary>
	private bool IsGlyphUsed(string name, TokenList usedGlyphs)
	{
		foreach (string glyph in usedGlyphs)
		{
			if (name.IndexOf(glyph) != -1)
			{
				return true;
			}
		}
		return false;
	}
}
