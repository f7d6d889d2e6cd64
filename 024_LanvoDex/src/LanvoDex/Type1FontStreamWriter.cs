/*
 * Rewrites a Type 1 font read from the first stream reached through abiw into abix, keeping only
 * glyph entries whose names match the context's name list. The cleartext head is copied up to
 * cleartextEndMarker. The program from FontProgramHolder is filtered entry by entry into
 * subsetStream and handed to adeu. The bytes adet then returns are encrypted in Eexec mode and
 * written as a segment marked 128, 2. The trailing part of the source follows it.
 */
using System;
using System.IO;
using System.Text;

namespace LanvoDex
{
	internal class Type1FontStreamWriter : FontStreamWriterBase
	{
		public override void __n5feceb66ffc86f38d952786c()
		{
			if (!(abiw is PdfDocumentContext))
			{
				return;
			}
			PdfDocumentContext context = (PdfDocumentContext)abiw;
			// Sets ObjectFlags.sdo only when adhq reports it unset, so adhm runs at most once per
			// call.
			if (!context.__n4a44dc15364204a80fe80e90().adhq(ObjectFlags.sdo))
			{
				context.__n4a44dc15364204a80fe80e90().adhm(ObjectFlags.sdo);
			}

			int decodeKey = 3;
			Stream source = abiw.__n8527a891e224136950ff32ca().twk()[0].abip().__n5feceb66ffc86f38d952786c();
			byte[] fontData;
			using (BinaryReader reader = new BinaryReader(source))
			{
				fontData = reader.ReadBytes((int)source.Length);
			}

			MemoryStream subsetStream = new MemoryStream();
			using (BinaryWriter output = new BinaryWriter(abix))
			{
				byte[] cleartextEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] glyphSectionMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] lineEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] altLineEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] sectionEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] altSectionEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] entryStartMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] nameEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] altNameEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] entryEndMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] entryEndMarker2 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] entryEndMarker3 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] entryEndMarker4 = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] trailerMarker = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", decodeKey));
				byte[] segmentHeader = new byte[] { 128, 1 };
				byte[] entryBuffer = new byte[65535];
				int position = 0;
				byte[] program = ((FontProgramHolder)context.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().adet();
				position = 0;

				while (true)
				{
					// If cleartextEndMarker is never matched, the method returns with only the
					// copied source bytes in abix and never writes an encrypted segment.
					if (position >= fontData.Length)
					{
						return;
					}
					output.Write(fontData[position]);
					// The last byte is never tested as a marker start. The byte at position is
					// written before the test, so on a match the marker's first byte is already in
					// the output.
					if (position != fontData.Length - 1 && ByteSequenceMatcher.aimn(fontData, position, cleartextEndMarker))
					{
						break;
					}
					position++;
				}

				// Copies the rest of the matched marker and steps position past all of it.
				output.Write(fontData, position + 1, cleartextEndMarker.Length - 1);
				position += cleartextEndMarker.Length;
				// Copies up to two bytes matching either line-end marker, so one or two separator
				// bytes are kept after the marker.
				for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
				{
					if (ByteSequenceMatcher.aimn(fontData, position, lineEndMarker) || ByteSequenceMatcher.aimn(fontData, position, altLineEndMarker))
					{
						output.Write(fontData[position]);
						position++;
					}
				}

				using (BinaryWriter subsetWriter = new BinaryWriter(subsetStream))
				{
					int index = 0;
					// Everything before glyphSectionMarker is kept verbatim. If the marker is
					// absent, the whole program is copied and no entry is filtered.
					while (index < program.Length && !ByteSequenceMatcher.aimn(program, index, glyphSectionMarker))
					{
						subsetWriter.Write(program[index]);
						index++;
					}

					if (index < program.Length)
					{
						while (index < program.Length && !ByteSequenceMatcher.aimn(program, index, lineEndMarker) && !ByteSequenceMatcher.aimn(program, index, altLineEndMarker))
						{
							subsetWriter.Write(program[index]);
							index++;
						}
						for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
						{
							if (ByteSequenceMatcher.aimn(program, index, lineEndMarker) || ByteSequenceMatcher.aimn(program, index, altLineEndMarker))
							{
								subsetWriter.Write(program[index]);
								index++;
							}
						}

						// Each pass handles one glyph entry. Name and body bytes go into
						// entryBuffer from offset zero, and the buffer is written only when the
						// name is used.
						while (index < program.Length)
						{
							StringBuilder glyphName = new StringBuilder();
							// A section end marker ends filtering, and all remaining program bytes
							// are copied unchanged.
							if (ByteSequenceMatcher.aimn(program, index, sectionEndMarker) || ByteSequenceMatcher.aimn(program, index, altSectionEndMarker))
							{
								subsetWriter.Write(program, index, program.Length - index);
								index += program.Length - index;
								break;
							}
							// Bytes between entries that do not start an entry are skipped and
							// never written.
							if (!ByteSequenceMatcher.aimn(program, index, entryStartMarker))
							{
								index++;
								continue;
							}

							int entryLength = 0;
							// Name bytes are buffered before IsNameUsed is known, so they are
							// discarded if the entry is dropped.
							while (index < program.Length && !ByteSequenceMatcher.aimn(program, index, nameEndMarker) && !ByteSequenceMatcher.aimn(program, index, altNameEndMarker))
							{
								AppendByte(ref entryBuffer, ref entryLength, program[index]);
								glyphName.Append((char)program[index]);
								index++;
							}
							if (index >= program.Length)
							{
								break;
							}
							bool used = IsNameUsed(glyphName.ToString(), context.aldf());

							while (index < program.Length
								&& !ByteSequenceMatcher.aimn(program, index, entryEndMarker)
								&& !ByteSequenceMatcher.aimn(program, index, entryEndMarker2)
								&& !ByteSequenceMatcher.aimn(program, index, entryEndMarker3)
								&& !ByteSequenceMatcher.aimn(program, index, entryEndMarker4))
							{
								if (used)
								{
									AppendByte(ref entryBuffer, ref entryLength, program[index]);
								}
								index++;
							}
							// The three bytes at the matched end marker must exist. Otherwise
							// filtering stops, and the remaining bytes are not written.
							if (index + 2 >= program.Length)
							{
								break;
							}
							if (used)
							{
								AppendByte(ref entryBuffer, ref entryLength, program[index]);
								AppendByte(ref entryBuffer, ref entryLength, program[index + 1]);
								AppendByte(ref entryBuffer, ref entryLength, program[index + 2]);
							}
							index += 3;

							for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
							{
								if (ByteSequenceMatcher.aimn(program, index, lineEndMarker) || ByteSequenceMatcher.aimn(program, index, altLineEndMarker))
								{
									if (used)
									{
										AppendByte(ref entryBuffer, ref entryLength, program[index]);
									}
									index++;
								}
							}
							if (used)
							{
								subsetWriter.Write(entryBuffer, 0, entryLength);
							}
						}
					}
				}

				context.__n19581e27de7ced00ff1ce50b().adeu(subsetStream.ToArray());
				Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
				byte[] encrypted = new byte[context.__n19581e27de7ced00ff1ce50b().adet().Length];
				for (int k = 0; k < context.__n19581e27de7ced00ff1ce50b().adet().Length; k++)
				{
					encrypted[k] = encryptor.aihz(context.__n19581e27de7ced00ff1ce50b().adet()[k]);
				}

				// The header is 128, 2 followed by the length as four little-endian bytes. For
				// example, a length of 300 is written as 44, 1, 0, 0.
				output.Write((byte)128);
				output.Write((byte)2);
				output.Write((byte)encrypted.Length);
				output.Write((byte)(encrypted.Length >> 8));
				output.Write((byte)(encrypted.Length >> 16));
				output.Write((byte)(encrypted.Length >> 24));
				output.Write(encrypted);

				while (position != fontData.Length - 1 && !ByteSequenceMatcher.aimn(fontData, position, trailerMarker))
				{
					position++;
				}
				// If a 128, 1 segment header sits six bytes before trailerMarker, position backs
				// up over it and its four length bytes. That header is then copied with the
				// trailer.
				if (ByteSequenceMatcher.aimn(fontData, position - 6, segmentHeader))
				{
					position -= 6;
				}
				output.Write(fontData, position, fontData.Length - position);
			}
		}

		/// <summary>
		/// Doubles the buffer whenever it is full, for example from 65535 to 131070 bytes. The
		/// caller's reference then points to the larger array.
		/// </summary>
		private static void AppendByte(ref byte[] buffer, ref int length, byte value)
		{
			if (length >= buffer.Length)
			{
				Array.Resize(ref buffer, buffer.Length * 2);
			}
			buffer[length++] = value;
		}

		/// <summary>
		/// The test is a substring test: the name text read from the program counts as used if any
		/// listed name occurs anywhere inside it. An empty list yields false.
		/// </summary>
		private bool IsNameUsed(string name, StringList usedNames)
		{
			foreach (string usedName in usedNames)
			{
				if (name.IndexOf(usedName) != -1)
				{
					return true;
				}
			}
			return false;
		}
	}
}
