/*
 * Rewrites a font program so that its encrypted section keeps only the glyph entries whose names
 * contain one of the font's listed names, and stores the result. The override reads the source
 * program from a stream, copies its bytes to acas up to and including sectionMarker and its line
 * ends, and then rebuilds the decrypted data from __n98a3ab7c340e8a033e7b37b6 into a filtered
 * copy. That copy replaces the stored data, is encrypted in Eexec mode and is written as one
 * binary segment, followed by the rest of the source program from trailerMarker on. AppendByte
 * collects each kept glyph's bytes, and ContainsAnyName decides which glyphs are kept.
 */
using System;
using System.Collections.Specialized;

/// <summary>
/// Embeds a subset of an embedded Type 1 font program.
/// </summary>

internal class Type1FontEmbedder : FontProgramBase {
	/// <summary>
	/// Replaces original embedded font with subset of this font.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
		{ // change embedded font
			// If acar is not a NameCollection, the method returns without writing anything.
			if(!(acar is NameCollection)) return;
			NameCollection font = (NameCollection)acar;

			// The token is added only when aedf does not report it, so repeated calls never add it
			// twice.
			if( !font.__n6b51d431df5d7f141cbececc().aedf(NameTokens.spn) )
				font.__n6b51d431df5d7f141cbececc().Add(NameTokens.spn);

			System.IO.Stream fontStream = acar.__n5f9c4ab08cac7457e9111a30().uiu()[0].acak().__nd4735e3a265e16eee03f5971();
			byte[] fontProgram; // font program
			// Disposing the reader also closes fontStream.
			using(System.IO.BinaryReader reader = new System.IO.BinaryReader( fontStream )) {
				fontProgram = reader.ReadBytes( (int)fontStream.Length );
			}

			System.IO.MemoryStream subsetStream = new System.IO.MemoryStream();
			using(System.IO.BinaryWriter writer = new System.IO.BinaryWriter(acas)) {
				const int stringKey = 17;

				byte[] sectionMarker = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphTableMarker = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] lineEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] lineEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] tableEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] tableEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] nameEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] nameEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphEndC = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] glyphEndD = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));
				byte[] trailerMarker = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b(@"",stringKey));

				byte[] segmentHeader = new byte[]{0x80, 0x01};

				byte[] glyphBuffer = new byte[65535];
				int glyphLength = 0;
				int pos = 0;
				byte[] decrypted = ((EncryptedFontData)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().aeaj();

				for(pos=0;pos<fontProgram.Length;pos++) {
					writer.Write( fontProgram[pos] );
					// Each source byte is copied as it is read, and only a sectionMarker found
					// before the last byte starts the rewrite.
					if( pos==fontProgram.Length-1 || !ByteMatcher.ajki(fontProgram,pos,sectionMarker) ) continue;

					// clear text part up to the encrypted section
					writer.Write( fontProgram, pos+1, sectionMarker.Length-1 );
					// pos now points just past the marker. Each of the up to two line-end bytes
					// that follow is copied one byte at a time.
					pos += sectionMarker.Length;
					for(int lineEnds=0;lineEnds<2;lineEnds++) {
						if( pos<fontProgram.Length && (ByteMatcher.ajki(fontProgram,pos,lineEndA) || ByteMatcher.ajki(fontProgram,pos,lineEndB)) ) {
							writer.Write( fontProgram[pos] );
							pos++;
						}
					}

					// decrypted part, keeping only the glyphs in use
					using(System.IO.BinaryWriter subsetWriter = new System.IO.BinaryWriter(subsetStream)) {
						for(int k=0;k<decrypted.Length;k++) {
							// Bytes before glyphTableMarker pass through unchanged.
							if( !ByteMatcher.ajki(decrypted,k,glyphTableMarker) ) {
								subsetWriter.Write( decrypted[k] );
								continue;
							}
							while( k<decrypted.Length && !ByteMatcher.ajki(decrypted,k,lineEndA) && !ByteMatcher.ajki(decrypted,k,lineEndB) ) {
								subsetWriter.Write( decrypted[k] );
								k++;
							}
							for(int lineEnds=0;lineEnds<2;lineEnds++) {
								if( k<decrypted.Length && (ByteMatcher.ajki(decrypted,k,lineEndA) || ByteMatcher.ajki(decrypted,k,lineEndB)) ) {
									subsetWriter.Write( decrypted[k] );
									k++;
								}
							}
							// Inside the glyph table, bytes that are not part of a glyph entry are
							// dropped, because k advances without writing them.
							while(k<decrypted.Length) {
								System.Text.StringBuilder glyphName = new System.Text.StringBuilder();
								if( ByteMatcher.ajki(decrypted,k,tableEndA) || ByteMatcher.ajki(decrypted,k,tableEndB) ) {
									subsetWriter.Write( decrypted, k, decrypted.Length-k );
									// k jumps to the end, so the outer loop also ends once the
									// table tail has been copied.
									k += decrypted.Length - k;
									break;
								}
								if( !ByteMatcher.ajki(decrypted,k,glyphStart) ) {
									k++;
									continue;
								}
								glyphLength = 0;
								while( k<decrypted.Length && !ByteMatcher.ajki(decrypted,k,nameEndA) && !ByteMatcher.ajki(decrypted,k,nameEndB) ) {
									AppendByte(ref glyphBuffer, ref glyphLength, decrypted[k]);
									glyphName.Append((char)decrypted[k]);
									k++;
								}
								// Matching is by substring, so a listed name that occurs anywhere
								// in the text up to nameEnd keeps the glyph. An empty collection
								// keeps none.
								bool keepGlyph = ContainsAnyName(glyphName.ToString(), font.amel());
								while( k<decrypted.Length && !ByteMatcher.ajki(decrypted,k,glyphEndA) && !ByteMatcher.ajki(decrypted,k,glyphEndB)
									&& !ByteMatcher.ajki(decrypted,k,glyphEndC) && !ByteMatcher.ajki(decrypted,k,glyphEndD) ) {
									if(keepGlyph) AppendByte(ref glyphBuffer, ref glyphLength, decrypted[k]);
									k++;
								}
								if(keepGlyph) {
									for(int n=0;n<3 && k+n<decrypted.Length;n++)
										AppendByte(ref glyphBuffer, ref glyphLength, decrypted[k+n]);
								}
								// The three bytes at the glyph end are always skipped, and they
								// were copied only for a kept glyph.
								k += 3;
								for(int lineEnds=0;lineEnds<2;lineEnds++) {
									if( k<decrypted.Length && (ByteMatcher.ajki(decrypted,k,lineEndA) || ByteMatcher.ajki(decrypted,k,lineEndB)) ) {
										if(keepGlyph) AppendByte(ref glyphBuffer, ref glyphLength, decrypted[k]);
										k++;
									}
								}
								if(keepGlyph) subsetWriter.Write( glyphBuffer, 0, glyphLength );
							}
						}
					}

					// The subset replaces the stored data first, so the reads below encrypt the
					// subset and not the original.
					font.__n98a3ab7c340e8a033e7b37b6().aeak( subsetStream.ToArray() );

					// encrypt
					Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
					byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().aeaj().Length];
					for(int j=0;j<font.__n98a3ab7c340e8a033e7b37b6().aeaj().Length;j++)
						encrypted[j] = cipher.ajfu(font.__n98a3ab7c340e8a033e7b37b6().aeaj()[j]);

					writer.Write( (byte)0x80 );
					writer.Write( (byte)0x02 );
					// The length is written low byte first. For example, 70000 (0x00011170) is
					// written as 0x70, 0x11, 0x01, 0x00.
					writer.Write( (byte)encrypted.Length );
					writer.Write( (byte)(encrypted.Length >> 8) );
					writer.Write( (byte)(encrypted.Length >> 16) );
					writer.Write( (byte)(encrypted.Length >> 24) );
					writer.Write( encrypted );

					// skip the original encrypted part and copy the rest
					if( pos>fontProgram.Length-1 )
						pos = fontProgram.Length-1;
					while( pos<fontProgram.Length-1 && !ByteMatcher.ajki(fontProgram,pos,trailerMarker) )
						pos++;
					// If segmentHeader sits six bytes before the trailer, pos moves back so that
					// this two-byte header and its four length bytes are copied too.
					if( pos>=6 && ByteMatcher.ajki(fontProgram,pos-6,segmentHeader) )
						pos -= 6;
					writer.Write( fontProgram, pos, fontProgram.Length-pos );
					// Only the first sectionMarker is processed. If there is none, the loop copies
					// the whole program unchanged and the stored data is left as it was.
					return;
				}
			}
		}
/// <summary>
/// Doubles the buffer when it is full. For example, the 65536th byte grows 65535 to 131070 before
/// it is stored.
/// </summary>
private static void AppendByte(ref byte[] buffer, ref int length, byte value)
	{
		if( length>=buffer.Length )
			Array.Resize(ref buffer, buffer.Length*2);
		buffer[length++] = value;
	}

/// <summary>
/// Returns true on the first name found in text, and false when names is empty or none occurs.
/// </summary>
private bool ContainsAnyName(string text, StringCollection names)
	{
		string name;
		bool found = false;
		foreach(object item in names) {
			name = (string)item;
			if( text.IndexOf(name)==-1 ) continue;
			found = true;
			break;
		}
		return found;
	}

}
