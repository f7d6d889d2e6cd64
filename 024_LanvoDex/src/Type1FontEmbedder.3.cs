/// <summary>
/// Rewrites a Type 1 font file into the writer on aeax, replacing its encrypted section with a
/// subset of the font program. Source bytes are copied unchanged up to a marker token. The font
/// program from the font file's container is then scanned: bytes outside a marked section are kept,
/// and inside it only entries whose name contains a name from apiz() survive, as decided by
/// ContainsAnyName. The subset is stored back on the font file, encrypted byte by byte in eexec
/// mode, and written as a segment with a type byte and a four-byte length. The source's bytes from
/// the trailer token onward are then appended.
/// </summary>
internal class Type1FontEmbedder:Type1FontBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		// Any other kind of aeaw leaves aeax untouched.
		if(!(aeaw is FontFileObject))
		{
			return;
		}
		FontFileObject fontFile=(FontFileObject)aeaw;
		// Checking with agjy first keeps tpj from being added twice.
		if(!fontFile.__n6b51d431df5d7f141cbececc().agjy(DictionaryKeys.tpj))
		{
			fontFile.__n6b51d431df5d7f141cbececc().Add(DictionaryKeys.tpj);
		}
		System.IO.Stream source=aeaw.__n5f9c4ab08cac7457e9111a30().vso()[0].aeap().__nd4735e3a265e16eee03f5971();
		byte[] data;
		// The whole source stream is read into memory, its length cast to int; disposing the
		// reader also disposes source.
		using(System.IO.BinaryReader reader=new System.IO.BinaryReader(source))
		{
			data=reader.ReadBytes((int)source.Length);
		}
		System.IO.MemoryStream subsetStream=new System.IO.MemoryStream();
		using(System.IO.BinaryWriter writer=new System.IO.BinaryWriter(aeax))
		{
			byte[] encryptedSectionToken=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] sectionToken=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] separatorA=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] separatorB=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] tailTokenA=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] tailTokenB=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] entryStartToken=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] nameEndTokenA=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] nameEndTokenB=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] entryEndTokenA=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] entryEndTokenB=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] entryEndTokenC=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] entryEndTokenD=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] trailerToken=System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 6));
			byte[] segmentHeader=new byte[]{128,1};
			int position=0;
			byte[] fontProgram=((FontStreamContainer)fontFile.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().aghc();
			// Each kept entry is a contiguous slice of fontProgram, so a buffer at least that long
			// holds any entry; 65535 is the floor.
			byte[] entryBuffer=new byte[System.Math.Max(65535,fontProgram.Length)];
			position=0;
			while(position<data.Length)
			{
				// Each byte is written before the match test, so when a token starts here only its
				// remaining bytes are written below.
				writer.Write(data[position]);
				if(position!=data.Length-1&&ByteSequenceMatcher.amdz(data,position,encryptedSectionToken))
				{
					writer.Write(data,position+1,encryptedSectionToken.Length-1);
					position+=encryptedSectionToken.Length;
					// After the token, at most two single bytes starting either separator are
					// copied before the subset is built.
					for(int separatorCount=0;separatorCount<2;separatorCount++)
					{
						if(ByteSequenceMatcher.amdz(data,position,separatorA)||ByteSequenceMatcher.amdz(data,position,separatorB))
						{
							writer.Write(data[position]);
							position++;
						}
					}
					using(System.IO.BinaryWriter subsetWriter=new System.IO.BinaryWriter(subsetStream))
					{
						int index=0;
						while(index<fontProgram.Length)
						{
							// Bytes outside the section token are copied to the subset one per
							// pass.
							if(ByteSequenceMatcher.amdz(fontProgram,index,sectionToken))
							{
								while(index<fontProgram.Length&&!ByteSequenceMatcher.amdz(fontProgram,index,separatorA)&&!ByteSequenceMatcher.amdz(fontProgram,index,separatorB))
								{
									subsetWriter.Write(fontProgram[index]);
									index++;
								}
								for(int separatorCount=0;separatorCount<2;separatorCount++)
								{
									if(index<fontProgram.Length&&(ByteSequenceMatcher.amdz(fontProgram,index,separatorA)||ByteSequenceMatcher.amdz(fontProgram,index,separatorB)))
									{
										subsetWriter.Write(fontProgram[index]);
										index++;
									}
								}
								while(index<fontProgram.Length)
								{
									System.Text.StringBuilder name=new System.Text.StringBuilder();
									// At a tail token all remaining bytes are kept and the scan
									// ends, since index then equals the length.
									if(ByteSequenceMatcher.amdz(fontProgram,index,tailTokenA)||ByteSequenceMatcher.amdz(fontProgram,index,tailTokenB))
									{
										subsetWriter.Write(fontProgram,index,fontProgram.Length-index);
										index+=fontProgram.Length-index;
										break;
									}
									// Bytes between entries that do not start an entry are
									// dropped.
									if(!ByteSequenceMatcher.amdz(fontProgram,index,entryStartToken))
									{
										index++;
										continue;
									}
									int length=0;
									// The name runs from the entry start to a name-end token; it
									// is always buffered but written only if the entry is kept.
									while(index<fontProgram.Length&&!ByteSequenceMatcher.amdz(fontProgram,index,nameEndTokenA)&&!ByteSequenceMatcher.amdz(fontProgram,index,nameEndTokenB))
									{
										entryBuffer[length++]=fontProgram[index];
										name.Append((char)fontProgram[index]);
										index++;
									}
									bool used=ContainsAnyName(name.ToString(),fontFile.apiz());
									// Body bytes up to any of the four end tokens are buffered
									// only for kept entries; dropped entries are skipped.
									while(index<fontProgram.Length&&!ByteSequenceMatcher.amdz(fontProgram,index,entryEndTokenA)&&!ByteSequenceMatcher.amdz(fontProgram,index,entryEndTokenB)&&!ByteSequenceMatcher.amdz(fontProgram,index,entryEndTokenC)&&!ByteSequenceMatcher.amdz(fontProgram,index,entryEndTokenD))
									{
										if(used)
										{
											entryBuffer[length++]=fontProgram[index];
										}
										index++;
									}
									if(used)
									{
										for(int offset=0;offset<3&&index+offset<fontProgram.Length;offset++)
										{
											entryBuffer[length++]=fontProgram[index+offset];
										}
									}
									// The three bytes at the end token are skipped either way; for
									// a kept entry the loop above already copied them, clipped at
									// the array's end.
									index+=3;
									for(int separatorCount=0;separatorCount<2;separatorCount++)
									{
										if(index<fontProgram.Length&&(ByteSequenceMatcher.amdz(fontProgram,index,separatorA)||ByteSequenceMatcher.amdz(fontProgram,index,separatorB)))
										{
											if(used)
											{
												entryBuffer[length++]=fontProgram[index];
											}
											index++;
										}
									}
									if(used)
									{
										subsetWriter.Write(entryBuffer,0,length);
									}
								}
							}
							else
							{
								subsetWriter.Write(fontProgram[index]);
							}
							index++;
						}
					}
					fontFile.__n98a3ab7c340e8a033e7b37b6().aghd(subsetStream.ToArray());
					Type1Cipher cipher=new Type1Cipher(Type1Cipher.Mode.Eexec);
					byte[] encrypted=new byte[fontFile.__n98a3ab7c340e8a033e7b37b6().aghc().Length];
					int byteIndex=0;
					// One cipher instance processes every byte, in order.
					while(byteIndex<fontFile.__n98a3ab7c340e8a033e7b37b6().aghc().Length)
					{
						encrypted[byteIndex]=cipher.alzl(fontFile.__n98a3ab7c340e8a033e7b37b6().aghc()[byteIndex]);
						byteIndex++;
					}
					// The header is byte 128, type 2, then the length as four little-endian bytes;
					// 70000 bytes (0x11170) gives 112, 17, 1, 0.
					writer.Write((byte)128);
					writer.Write((byte)2);
					writer.Write((byte)encrypted.Length);
					writer.Write((byte)(encrypted.Length>>8));
					writer.Write((byte)(encrypted.Length>>16));
					writer.Write((byte)(encrypted.Length>>24));
					writer.Write(encrypted);
					// Source bytes of the original encrypted section are skipped up to the trailer
					// token or the last byte.
					while(position<data.Length-1&&!ByteSequenceMatcher.amdz(data,position,trailerToken))
					{
						position++;
					}
					// If the six bytes before the trailer start with 128,1, the copy starts there
					// so that header and its four length bytes go out with the trailer.
					if(position>=6&&ByteSequenceMatcher.amdz(data,position-6,segmentHeader))
					{
						position-=6;
					}
					writer.Write(data,position,data.Length-position);
					// Only the first encrypted section is replaced; the outer loop does not
					// continue.
					return;
				}
				position++;
			}
		}
	}
	/// <summary>
	/// Substring test: "abcd" with names {"x","bc"} gives true at "bc"; an empty set gives false.
	/// </summary>
	private bool ContainsAnyName(string text,NameSet names)
	{
		foreach(string t in names)
		{
			if(text.IndexOf(t)!=-1)
			{
				return true;
			}
		}
		return false;
	}
}
