/*
 * Rewrites a font program into the output stream `aeik`, keeping only the glyph entries a font
 * needs. It reads the whole stream of the first item from `vyb()` and copies it unchanged until a
 * `sectionStart` marker appears. At that point it rebuilds the font's private data in
 * `memoryStream`, keeping only glyph entries whose names contain a keyword from `apqi()`. It
 * stores the result back on the font with `agoj` before reading it again through `agoi`, so that
 * order matters. It then encrypts that data, writes it as a length-prefixed segment, and copies
 * the original from its trailer onward.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
internal class Type1FontWriter : FontWriterBase {

	public override void __n5feceb66ffc86f38d952786c() {
		// Nothing is written when `aeij` is not a `FontResource`.
		if (!((object)this.aeij is FontResource)) {
			return;
		}
		FontResource font = (FontResource)(object)this.aeij;
		// The token is added only when `agre` reports it missing, so repeated runs add no
		// duplicates.
		if (!font.__n6b51d431df5d7f141cbececc().agre(FontToken.tuz)) {
			font.__n6b51d431df5d7f141cbececc().Add(FontToken.tuz);
		}
		Stream fontStream = this.aeij.__n5f9c4ab08cac7457e9111a30().vyb()[0].aeic().__nd4735e3a265e16eee03f5971();
		BinaryReader binaryReader = new BinaryReader(fontStream);
		byte[] fontData;
		using (binaryReader) {
			// The whole stream is read at once, so its length must fit in an `int`.
			fontData = binaryReader.ReadBytes((int)fontStream.Length);
		}
		MemoryStream memoryStream = new MemoryStream();
		// Disposing this writer at the end of the `using` also disposes `aeik`.
		using (BinaryWriter binaryWriter = new BinaryWriter(this.aeik)) {
			byte[] sectionStart = Encoding.ASCII.GetBytes(StringHex.__n732ad5c8d348aef49f96402a);
			byte[] charStringsStart = Encoding.ASCII.GetBytes(StringHex.__nbec607036ef49c60a2921667);
			byte[] lineEnd1 = Encoding.ASCII.GetBytes(StringHex.__n3cf6e7dcb65064f5267e9527);
			byte[] lineEnd2 = Encoding.ASCII.GetBytes(StringHex.__nd49aef4a89defce37c4b8297);
			byte[] sectionEnd1 = Encoding.ASCII.GetBytes(StringHex.__n705ecb26907ba95b5c1c2e70);
			byte[] sectionEnd2 = Encoding.ASCII.GetBytes(StringHex.__n8359ef3e24e3a6f50b1268eb);
			byte[] glyphStart = Encoding.ASCII.GetBytes(StringHex.__n29e99f3a17d978f3f2443746);
			byte[] nameEnd1 = Encoding.ASCII.GetBytes(StringHex.__n1db809e0425cf55cbb9e23c6);
			byte[] nameEnd2 = Encoding.ASCII.GetBytes(StringHex.__n741e9083b7b2a61eedbc2ac9);
			byte[] glyphEnd1 = Encoding.ASCII.GetBytes(StringHex.__nc27651e97889dbc18a150056);
			byte[] glyphEnd2 = Encoding.ASCII.GetBytes(StringHex.__n1f50a0ba396f7fc0b4deaece);
			byte[] glyphEnd3 = Encoding.ASCII.GetBytes(StringHex.__nbb78b73514e580eef19d1618);
			byte[] glyphEnd4 = Encoding.ASCII.GetBytes(StringHex.__n9289a5aa0ece10c48c1a2079);
			byte[] trailerStart = Encoding.ASCII.GetBytes(StringHex.__ne99231beb356b2fff84c5ed4);
			byte[] segmentHeader = new byte[] { 128, 1 };
			// The buffer is reused for each glyph entry, since `length` restarts at 0 for each
			// one, and `AppendByte` grows it as needed.
			byte[] glyphBuffer = new byte[65535];
			byte[] privateData = ((FontDataSource)(object)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().agoi();
			int position = 0;
			// Each byte is copied as it is read. If `sectionStart` is never matched, the output is
			// an exact copy of the input.
			while (position < fontData.Length) {
				binaryWriter.Write(fontData[position]);
				if (position == fontData.Length - 1 || !ByteMatcher.amll(fontData, position, sectionStart)) {
					position++;
					continue;
				}
				binaryWriter.Write(fontData, position + 1, sectionStart.Length - 1);
				position += sectionStart.Length;
				// Copies one byte for each of up to two line-end matches that follow the marker.
				for (int lineEnds = 0; lineEnds < 2; lineEnds++) {
					if (position < fontData.Length && (ByteMatcher.amll(fontData, position, lineEnd1) || ByteMatcher.amll(fontData, position, lineEnd2))) {
						binaryWriter.Write(fontData[position]);
						position++;
					}
				}
				// Disposing `subsetWriter` closes `memoryStream`, but `ToArray` still works on a
				// closed `MemoryStream`.
				using (BinaryWriter subsetWriter = new BinaryWriter(memoryStream)) {
					int index = 0;
					while (index < privateData.Length) {
						if (!ByteMatcher.amll(privateData, index, charStringsStart)) {
							subsetWriter.Write(privateData[index]);
						}
						else {
							// Copies the rest of the `charStringsStart` line, up to its line end.
							while (index < privateData.Length && !ByteMatcher.amll(privateData, index, lineEnd1) && !ByteMatcher.amll(privateData, index, lineEnd2)) {
								subsetWriter.Write(privateData[index]);
								index++;
							}
							for (int count = 0; count < 2; count++) {
								if (index < privateData.Length && (ByteMatcher.amll(privateData, index, lineEnd1) || ByteMatcher.amll(privateData, index, lineEnd2))) {
									subsetWriter.Write(privateData[index]);
									index++;
								}
							}
							// Bytes between entries that do not start `glyphStart` are skipped
							// rather than copied. A section-end match copies all remaining bytes
							// and stops the loop.
							while (index < privateData.Length) {
								StringBuilder glyphName = new StringBuilder();
								if (ByteMatcher.amll(privateData, index, sectionEnd1) || ByteMatcher.amll(privateData, index, sectionEnd2)) {
									subsetWriter.Write(privateData, index, privateData.Length - index);
									index += privateData.Length - index;
									break;
								}
								if (!ByteMatcher.amll(privateData, index, glyphStart)) {
									index++;
									continue;
								}
								int length = 0;
								// Name bytes are buffered whether or not the glyph is kept,
								// because whether it is kept is only known once the name is
								// complete.
								while (index < privateData.Length && !ByteMatcher.amll(privateData, index, nameEnd1) && !ByteMatcher.amll(privateData, index, nameEnd2)) {
									AppendByte(ref glyphBuffer, ref length, privateData[index]);
									glyphName.Append((char)privateData[index]);
									index++;
								}
								// A glyph is kept when any keyword occurs within its name; for
								// example, the name "abc" with the keyword "b" is kept.
								bool used = ContainsAnyKeyword(glyphName.ToString(), font.apqi());
								while (index < privateData.Length && !ByteMatcher.amll(privateData, index, glyphEnd1) && !ByteMatcher.amll(privateData, index, glyphEnd2) && !ByteMatcher.amll(privateData, index, glyphEnd3) && !ByteMatcher.amll(privateData, index, glyphEnd4)) {
									if (used) {
										AppendByte(ref glyphBuffer, ref length, privateData[index]);
									}
									index++;
								}
								// If fewer than three bytes remain from the end match, the
								// unfinished entry is dropped and the loop ends.
								if (index + 2 >= privateData.Length) {
									index = privateData.Length;
									break;
								}
								if (used) {
									AppendByte(ref glyphBuffer, ref length, privateData[index]);
									AppendByte(ref glyphBuffer, ref length, privateData[index + 1]);
									AppendByte(ref glyphBuffer, ref length, privateData[index + 2]);
								}
								index += 3;
								for (int count = 0; count < 2; count++) {
									if (index < privateData.Length && (ByteMatcher.amll(privateData, index, lineEnd1) || ByteMatcher.amll(privateData, index, lineEnd2))) {
										if (used) {
											AppendByte(ref glyphBuffer, ref length, privateData[index]);
										}
										index++;
									}
								}
								// An entry that is not kept is never written, so it vanishes from
								// the output.
								if (used) {
									subsetWriter.Write(glyphBuffer, 0, length);
								}
							}
						}
						index++;
					}
				}
				// The subset must be stored before the following `agoi` reads, which encrypt it.
				font.__n98a3ab7c340e8a033e7b37b6().agoj(memoryStream.ToArray());
				// The encryptor keeps state between calls, so bytes must be fed strictly in order.
				Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
				byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().agoi().Length];
				for (int i = 0; i < font.__n98a3ab7c340e8a033e7b37b6().agoi().Length; i++) {
					encrypted[i] = encryptor.amgx(font.__n98a3ab7c340e8a033e7b37b6().agoi()[i]);
				}
				binaryWriter.Write((byte)128);
				binaryWriter.Write((byte)2);
				// The length is written least significant byte first. For example, 70000 (0x11170)
				// writes 0x70, 0x11, 0x01, 0x00.
				binaryWriter.Write((byte)encrypted.Length);
				binaryWriter.Write((byte)(encrypted.Length >> 8));
				binaryWriter.Write((byte)(encrypted.Length >> 16));
				binaryWriter.Write((byte)(encrypted.Length >> 24));
				binaryWriter.Write(encrypted);
				// Skips the original encrypted part up to `trailerStart`, or to the last byte if
				// it is not found.
				while (position < fontData.Length - 1 && !ByteMatcher.amll(fontData, position, trailerStart)) {
					position++;
				}
				if (position > fontData.Length) {
					position = fontData.Length;
				}
				// Backs up six bytes so that a header and its four-byte length sitting before the
				// trailer are copied too.
				if (position >= 6 && ByteMatcher.amll(fontData, position - 6, segmentHeader)) {
					position -= 6;
				}
				binaryWriter.Write(fontData, position, fontData.Length - position);
				return;
			}
		}
	}

	private static void AppendByte(ref byte[] buffer, ref int length, byte value) {
		// Capacity doubles when the buffer is full; for example, 65535 grows to 131070.
		if (length == buffer.Length) {
			Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[length++] = value;
	}

	/// <summary>
	/// Returns true at the first keyword found in the name, and false for an empty collection.
	/// </summary>
	private bool ContainsAnyKeyword(string glyphName, KeywordCollection keywords) {
		IEnumerator enumerator = keywords.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				string text = (string)enumerator.Current;
				if (glyphName.IndexOf(text) != -1) {
					return true;
				}
			}
		}
		finally {
			// Disposes the enumerator when it supports disposal, just as a `foreach` would.
			if (enumerator is IDisposable disposable) {
				disposable.Dispose();
			}
		}
		return false;
	}

}
