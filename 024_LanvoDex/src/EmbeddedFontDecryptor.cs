/*
 * Copies a font file from the object's first stream into abzz unchanged up to the sectionStart
 * marker, then replaces what follows with a filtered, re-encrypted private part. The private bytes
 * are scanned entry by entry, and an entry is kept only when its name contains one of the tokens
 * from font.amed(). The filtered bytes are stored back on the font, encrypted, and written as one
 * length-prefixed segment, after which copying resumes near trailerToken so the file's tail is
 * kept.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 埋め込みフォントのプライベート部を必要な項目だけに絞り込み、再暗号化して書き出します。
/// </summary>
internal class EmbeddedFontDecryptor : FontProcessorBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Every marker below is decoded with this same key.
		int key = 2;

		FontFileObject font = abzy as FontFileObject;
		if (font == null)
			return;

		// The check keeps FontNameTokens.sou from being added twice.
		if (!font.__n6b51d431df5d7f141cbececc().aech(FontNameTokens.sou))
			font.__n6b51d431df5d7f141cbececc().Add(FontNameTokens.sou);

		Stream source = abzy.__n5f9c4ab08cac7457e9111a30().uib()[0].abzr().__nd4735e3a265e16eee03f5971();
		byte[] Filebuffer;
		using (BinaryReader br = new BinaryReader(source))
		{
			// The whole stream is read at once, so its Length must be available and fit in an int.
			Filebuffer = br.ReadBytes((int)source.Length);
		}

		// Holds the filtered private bytes; it outlives privateWriter because ms.ToArray() still
		// works after the stream is closed.
		MemoryStream ms = new MemoryStream();
		using (BinaryWriter bw = new BinaryWriter(abzz))
		{
			byte[] sectionStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] privateStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] breakTokenA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] breakTokenB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] tailTokenA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] tailTokenB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] entryStart = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] nameEndTokenA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] nameEndTokenB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] dataEndTokenA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] dataEndTokenB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] dataEndTokenC = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] dataEndTokenD = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] trailerToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key));
			byte[] segmentHeader = new byte[] { 128, 1 };
			byte[] segment6 = new byte[65535];

			int z = 0;

			byte[] privateData = ((FontStreamObject)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adzl();

			for (int i = 0; i < Filebuffer.Length; i++)
			{
				bw.Write(Filebuffer[i]);
				// Bytes that do not start sectionStart, and the final byte, are copied as they are
				// and scanning moves on.
				if (i == Filebuffer.Length - 1 || !ByteSequenceMatcher.ajjq(Filebuffer, i, sectionStart))
					continue;

				// With a 5-byte marker found at i = 100, byte 100 is already written, bytes 101 to
				// 104 are written here, and i becomes 105.
				bw.Write(Filebuffer, i + 1, sectionStart.Length - 1);
				i += sectionStart.Length;

				// Copies at most two bytes, each one only when breakTokenA or breakTokenB starts
				// at that byte.
				for (int n = 0; n < 2; n++)
				{
					if (i < Filebuffer.Length
						&& (ByteSequenceMatcher.ajjq(Filebuffer, i, breakTokenA)
						|| ByteSequenceMatcher.ajjq(Filebuffer, i, breakTokenB)))
					{
						bw.Write(Filebuffer[i]);
						i++;
					}
				}

				// プライベート部から必要な項目だけを書き出す
				using (BinaryWriter privateWriter = new BinaryWriter(ms))
				{
					int j = 0;
					while (j < privateData.Length)
					{
						// Everything before privateStart passes through unchanged.
						if (!ByteSequenceMatcher.ajjq(privateData, j, privateStart))
						{
							privateWriter.Write(privateData[j]);
							j++;
							continue;
						}

						while (j < privateData.Length
							&& !ByteSequenceMatcher.ajjq(privateData, j, breakTokenA)
							&& !ByteSequenceMatcher.ajjq(privateData, j, breakTokenB))
						{
							privateWriter.Write(privateData[j]);
							j++;
						}

						for (int n = 0; n < 2; n++)
						{
							if (j < privateData.Length
								&& (ByteSequenceMatcher.ajjq(privateData, j, breakTokenA)
								|| ByteSequenceMatcher.ajjq(privateData, j, breakTokenB)))
							{
								privateWriter.Write(privateData[j]);
								j++;
							}
						}

						// Each pass handles one entry, or ends the loop once a tail token is
						// reached.
						while (j < privateData.Length)
						{
							StringBuilder buffer = new StringBuilder();

							if (ByteSequenceMatcher.ajjq(privateData, j, tailTokenA)
								|| ByteSequenceMatcher.ajjq(privateData, j, tailTokenB))
							{
								// From a tail token onward, the remaining bytes are kept
								// unchanged.
								privateWriter.Write(privateData, j, privateData.Length - j);
								j += privateData.Length - j;
								break;
							}

							// Bytes outside an entry are dropped.
							if (!ByteSequenceMatcher.ajjq(privateData, j, entryStart))
							{
								j++;
								continue;
							}

							// segment6 is reused for every entry; resetting z discards the
							// previous entry's bytes.
							z = 0;
							while (j < privateData.Length
								&& !ByteSequenceMatcher.ajjq(privateData, j, nameEndTokenA)
								&& !ByteSequenceMatcher.ajjq(privateData, j, nameEndTokenB))
							{
								// Name bytes are always buffered, because the keep decision is
								// only possible once the whole name has been read.
								AppendByte(ref segment6, ref z, privateData[j]);
								buffer.Append((char)privateData[j]);
								j++;
							}

							bool keep = ContainsAnyToken(buffer.ToString(), font.amed());

							while (j < privateData.Length
								&& !ByteSequenceMatcher.ajjq(privateData, j, dataEndTokenA)
								&& !ByteSequenceMatcher.ajjq(privateData, j, dataEndTokenB)
								&& !ByteSequenceMatcher.ajjq(privateData, j, dataEndTokenC)
								&& !ByteSequenceMatcher.ajjq(privateData, j, dataEndTokenD))
							{
								if (keep)
									AppendByte(ref segment6, ref z, privateData[j]);
								j++;
							}

							if (keep)
							{
								// Three more bytes at the end position are kept, stopping at the
								// end of the data.
								for (int t = 0; t < 3 && j + t < privateData.Length; t++)
									AppendByte(ref segment6, ref z, privateData[j + t]);
							}
							j += 3;

							for (int n = 0; n < 2; n++)
							{
								if (j < privateData.Length
									&& (ByteSequenceMatcher.ajjq(privateData, j, breakTokenA)
									|| ByteSequenceMatcher.ajjq(privateData, j, breakTokenB)))
								{
									if (keep)
										AppendByte(ref segment6, ref z, privateData[j]);
									j++;
								}
							}

							// Only kept entries reach the output; a dropped entry leaves nothing
							// behind.
							if (keep)
								privateWriter.Write(segment6, 0, z);
						}

						j++;
					}
				}

				// eexec で再暗号化
				font.__n98a3ab7c340e8a033e7b37b6().adzm(ms.ToArray());
				// Bytes are fed to ajfc one at a time, in order.
				Type1Encrypter encrypter = new Type1Encrypter(Type1Encrypter.Mode.Eexec);
				byte[] plain = font.__n98a3ab7c340e8a033e7b37b6().adzl();
				byte[] encrypted = new byte[plain.Length];
				for (int k = 0; k < plain.Length; k++)
				{
					encrypted[k] = encrypter.ajfc(plain[k]);
				}

				// \x80 \x02 len1 len2 len3 len4 data
				bw.Write((byte)128);
				bw.Write((byte)2);
				// Length is little-endian: 300 bytes, which is 0x12C, gives 0x2C, 0x01, 0x00,
				// 0x00.
				bw.Write((byte)encrypted.Length);
				bw.Write((byte)(encrypted.Length >> 8));
				bw.Write((byte)(encrypted.Length >> 16));
				bw.Write((byte)(encrypted.Length >> 24));
				bw.Write(encrypted);

				// If trailerToken is absent, i stops at the last byte.
				while (i < Filebuffer.Length - 1 && !ByteSequenceMatcher.ajjq(Filebuffer, i, trailerToken))
					i++;

				if (i > Filebuffer.Length)
					i = Filebuffer.Length;

				// When the two header bytes sit six bytes back, i steps back so those six bytes
				// are copied as well.
				if (i >= 6 && ByteSequenceMatcher.ajjq(Filebuffer, i - 6, segmentHeader))
					i -= 6;

				bw.Write(Filebuffer, i, Filebuffer.Length - i);
				// Only the first sectionStart is rewritten; the rest of the file was copied by the
				// previous line.
				return;
			}
		}
	}

	private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		// Capacity doubles when full, so 65535 grows to 131070.
		if (length == buffer.Length)
			Array.Resize(ref buffer, buffer.Length * 2);
		buffer[length++] = value;
	}

	/// <summary>
	/// Returns true when any token is a substring of name; an empty token source gives false, so
	/// the entry is dropped.
	/// </summary>
	private bool ContainsAnyToken(string name, ITokenSource tokens)
	{
		foreach (string s in tokens)
		{
			if (name.IndexOf(s) != -1)
				return true;
		}
		return false;
	}
}
