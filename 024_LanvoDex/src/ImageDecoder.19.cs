/*
 * Decodes a symbol dictionary segment into an array of bitmaps. ReadHeader must run first: it
 * loads the flag word into pay, fills the template offsets in pbe, pbf, pbg and pbh, and sets pav
 * (symbols to export) and paw (new symbols). DecodeImage then gathers the exported symbols of
 * referred dictionaries and decodes the new ones height class by height class, through Huffman
 * tables from pbb read by ker or through kes. Finally, alternating run lengths choose which
 * symbols go into pax, where GetEntries and later dictionaries read them.
 */
using System;
using System.IO;

internal partial class ImageDecoder : Block
{
	/// <summary>
	/// Returns pav, which ReadHeader fills from the exported-count bytes and which sets the length
	/// of pax.
	/// </summary>
	internal int GetTileCount()
	{
		return pav;
	}

	internal void SetTileCount(int count)
	{
		pav = count;
	}

	/// <summary>
	/// pbe and pbf hold up to four template offsets and pbg and pbh hold two refinement offsets;
	/// ReadHeader writes them.
	/// </summary>
	public ImageDecoder(ExecutionContext context)
		: base(context)
	{
		pay = new FlagReader();
		pbb = new TableSource();
		pbc = new HuffmanBuilder();
		pbd = new GridFactory();
		pbe = new short[4];
		pbf = new short[4];
		pbg = new short[2];
		pbh = new short[2];
	}

	public override void DecodeImage()
	{
		int key = 8;
		ReadHeader();
		int importedCount = 0;
		// Only referred blocks whose kind is 0 contribute; for example, two such dictionaries
		// exporting 3 and 5 symbols give importedCount 8.
		int referenceCount = ConfigSource.moe();
		int[] references = ConfigSource.mof();
		for (int e = 0; e < referenceCount; e++)
		{
			Block block = CipherUtil.alaa(references[e]);
			int kind = block.ConfigSource.moc();
			if (kind == 0)
			{
				importedCount += ((ImageDecoder)block).pav;
			}
		}

		// Rejects negative counts, an imported-plus-new total that would overflow int, and an
		// export count larger than the symbols available.
		if (pav < 0 || paw < 0 || paw > int.MaxValue - importedCount || pav > importedCount + paw)
		{
			throw new InvalidDataException("Invalid symbol dictionary symbol counts.");
		}

		int codeLength = 0;
		int i;
		// codeLength is the ceiling of log2 of the total; for 13 symbols, i runs 1, 2, 4, 8, 16,
		// giving 4, and a total of 0 or 1 gives 0.
		for (i = 1; i < importedCount + paw; i <<= 1)
		{
			codeLength++;
		}

		// Imported symbols fill the front of the array in reference order, and new symbol i goes
		// to slot importedCount + i.
		PixelBlock[] symbols = new PixelBlock[importedCount + paw];
		int symbolIndex = 0;
		// Ends as the last kind-0 referred block, whose saved contexts paz and pba are reused when
		// useContext is set.
		ImageDecoder lastDecoder = null;
		for (i = 0; i < referenceCount; i++)
		{
			Block candidate = CipherUtil.alaa(references[i]);
			if (candidate.ConfigSource.moc() == 0)
			{
				lastDecoder = (ImageDecoder)candidate;
				for (int p = 0; p < lastDecoder.pav; p++)
				{
					symbols[symbolIndex++] = lastDecoder.pax[p];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int heightSelector = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int widthSelector = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int sizeSelector = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int aggregateSelector = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// Selector values 0 and 1 pick built-in tables from pbb; any other value leaves that table
		// null here.
		if (useHuffman)
		{
			if (heightSelector == 0)
			{
				heightTable = pbb.aemq;
			}
			else if (heightSelector == 1)
			{
				heightTable = pbb.aemr;
			}

			if (widthSelector == 0)
			{
				widthTable = pbb.aemo;
			}
			else if (widthSelector == 1)
			{
				widthTable = pbb.aemp;
			}

			if (sizeSelector == 0)
			{
				sizeTable = pbb.aemn;
			}

			if (aggregateSelector == 0)
			{
				aggregateTable = pbb.aemn;
			}
		}

		int useContext = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int template = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// kes is only set up on the non-Huffman path, starting from lastDecoder's contexts when
		// useContext is set and one exists.
		if (!useHuffman)
		{
			if (useContext != 0 && lastDecoder != null)
			{
				kes.zdz(template, lastDecoder.paz);
			}
			else
			{
				kes.zdz(template, (Marker3)null);
			}
			kes.zdz(codeLength);
			kes.zea();
		}

		int refineAggregate = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refineTemplate = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (refineAggregate != 0)
		{
			if (useContext != 0 && lastDecoder != null)
			{
				kes.zdm(refineTemplate, lastDecoder.pba);
			}
			else
			{
				kes.zdm(refineTemplate, (Marker3)null);
			}
		}

		// widths is only filled on the Huffman path without refinement, where a class's symbols
		// are cut from one collective bitmap.
		int[] widths = new int[paw];
		int height = 0;
		i = 0;
		// Each pass decodes one height class; heights accumulate, so deltas 3 then 2 give classes
		// of height 3 and 5.
		while (i < paw)
		{
			int heightDelta;
			if (useHuffman)
			{
				heightDelta = ker.aenc(heightTable).zei();
			}
			else
			{
				heightDelta = kes.zdm(kes.zdl()).zei();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int firstIndex = i;
			// Widths accumulate within a class until zej() reports the end; width deltas 4 then 1
			// give symbols 4 and 5 wide.
			while (true)
			{
				ValueReader widthReader;
				if (useHuffman)
				{
					widthReader = ker.aenc(widthTable);
				}
				else
				{
					widthReader = kes.zdm(kes.zdm());
				}
				if (!widthReader.zej())
				{
					break;
				}
				if (i >= paw)
				{
					throw new InvalidDataException("Symbol dictionary holds more symbols than declared.");
				}
				width += widthReader.zei();
				// With Huffman and no refinement, only the width is recorded; with refineAggregate
				// not 1, a generic bitmap is decoded using pbe and pbf; otherwise the symbol is
				// refined or aggregated.
				if (useHuffman && refineAggregate == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refineAggregate != 1)
				{
					PixelBlock symbol = new PixelBlock(width, height, kes, ker, ket);
					symbol.ajnz(false, template, false, false, (PixelBlock)null, pbe, pbf, 0);
					symbols[importedCount + i] = symbol;
				}
				else
				{
					int instanceCount;
					if (useHuffman)
					{
						instanceCount = ker.aenc(aggregateTable).zei();
					}
					else
					{
						instanceCount = kes.zdm(kes.zdo()).zei();
					}
					// A count other than 1 builds an aggregate from the symbols decoded so far;
					// exactly 1 refines one earlier symbol by an offset.
					if (instanceCount != 1)
					{
						PixelBlock aggregate = new PixelBlock(width, height, kes, ker, ket);
						aggregate.ajnz(useHuffman, true, instanceCount, 0, importedCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, pbb.aems, pbb.aemu, pbb.aemx, pbb.aenb, pbb.aenb, pbb.aenb, pbb.aenb, pbb.aemn, refineTemplate, pbg, pbh, CipherUtil);
						symbols[importedCount + i] = aggregate;
					}
					else
					{
						int referenceIndex;
						int deltaX;
						int deltaY;
						if (useHuffman)
						{
							referenceIndex = CipherUtil.akzz(codeLength);
							deltaX = ker.aenc(pbb.aenb).zei();
							deltaY = ker.aenc(pbb.aenb).zei();
							CipherUtil.akzy();
							kes.zea();
						}
						else
						{
							referenceIndex = (int)kes.zdz((long)codeLength, kes.zdy());
							deltaX = kes.zdm(kes.zdt()).zei();
							deltaY = kes.zdm(kes.zdu()).zei();
						}
						// The reference must name a symbol that is already decoded, below
						// importedCount + i.
						if (referenceIndex < 0 || referenceIndex >= importedCount + i)
						{
							throw new InvalidDataException("Invalid symbol dictionary reference index.");
						}
						PixelBlock reference = symbols[referenceIndex];
						PixelBlock refined = new PixelBlock(width, height, kes, ker, ket);
						refined.ajnz(refineTemplate, false, reference, deltaX, deltaY, pbg, pbh);
						symbols[importedCount + i] = refined;
					}
				}
				i++;
			}

			// A nonzero collective size decodes a compressed collective bitmap; zero means rows of
			// raw bytes follow.
			if (useHuffman && refineAggregate == 0)
			{
				int collectiveSize = ker.aenc(sizeTable).zei();
				CipherUtil.akzy();
				// Checks that height times the byte width fits in an int before any buffer is
				// allocated.
				if (height < 0 || totalWidth < 0 || (height > 0 && (totalWidth + 7 >> 3) > int.MaxValue / height))
				{
					throw new InvalidDataException("Invalid symbol dictionary collective bitmap size.");
				}
				PixelBlock collective = new PixelBlock(totalWidth, height, kes, ker, ket);
				if (collectiveSize != 0)
				{
					collective.ajnz(true, 0, false, false, (PixelBlock)null, (short[])null, (short[])null, collectiveSize);
				}
				else
				{
					// Raw bytes are copied into rows rowBytes wide and then unpacked most
					// significant bit first; y advances after the last byte of each row.
					int remainder = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					int byteCount = height * (totalWidth + 7 >> 3);
					short[] raw = new short[byteCount];
					CipherUtil.akzw(raw);
					short[][] rows = pbd.pat(height, rowBytes);
					int offset = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							rows[row][col] = raw[offset];
							offset++;
						}
					}

					int x = 0;
					int y = 0;
					for (int row = 0; row < height; row++)
					{
						for (int col = 0; col < rowBytes; col++)
						{
							short value = rows[row][col];
							if (col != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.ajnz(x, y, pixel);
									x++;
								}
							}
							else
							{
								for (int bit = 7; bit >= remainder; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.ajnz(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}

				// Cuts the collective bitmap into per-symbol slices left to right; widths 4 and 5
				// start at x 0 and 4.
				int offsetX = 0;
				for (int k = firstIndex; k < i; k++)
				{
					symbols[importedCount + k] = collective.ajnz(offsetX, 0, widths[k], height);
					offsetX += widths[k];
				}
			}
		}

		// Runs alternate, starting with a skip; over 5 symbols, runs 2 and 3 skip the first two
		// and export the last three.
		pax = new PixelBlock[pav];
		int exportIndex = 0;
		bool exporting = false;
		i = 0;
		while (i < importedCount + paw)
		{
			int runLength;
			if (useHuffman)
			{
				runLength = ker.aenc(pbb.aemn).zei();
			}
			else
			{
				runLength = kes.zdm(kes.zdn()).zei();
			}
			// A run may not pass the end of the symbols, and an export run may not overflow pax.
			if (runLength < 0 || runLength > importedCount + paw - i || (exporting && runLength > pav - exportIndex))
			{
				throw new InvalidDataException("Invalid symbol dictionary export run length.");
			}
			if (exporting)
			{
				for (int run = 0; run < runLength; run++)
				{
					pax[exportIndex++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		// With the retain flag on the non-Huffman path, the contexts are kept in paz and pba for
		// later dictionaries that refer to this one.
		int retain = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (!useHuffman && retain == 1)
		{
			paz = paz.zef();
			if (refineAggregate == 1)
			{
				pba = pba.zef();
			}
		}
		CipherUtil.akzy();
	}

	/// <summary>
	/// Reads the two flag bytes into pay, then four offset pairs when the template is 0 or one pair
	/// otherwise, and two refinement pairs only when refinement is on with template 0; it ends with
	/// the exported and new counts.
	/// </summary>
	private void ReadHeader()
	{
		int key = 18;
		short[] flagBytes = new short[2];
		CipherUtil.akzw(flagBytes);
		int flags = pbc.pco(flagBytes);
		pay.setFlags(flags);
		int useHuffman = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int template = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (useHuffman == 0)
		{
			if (template != 0)
			{
				pbe[0] = kex();
				pbf[0] = kex();
			}
			else
			{
				pbe[0] = kex();
				pbf[0] = kex();
				pbe[1] = kex();
				pbf[1] = kex();
				pbe[2] = kex();
				pbf[2] = kex();
				pbe[3] = kex();
				pbf[3] = kex();
			}
		}

		int refineAggregate = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refineTemplate = pay.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (refineAggregate != 0 && refineTemplate == 0)
		{
			pbg[0] = kex();
			pbh[0] = kex();
			pbg[1] = kex();
			pbh[1] = kex();
		}

		short[] exportedBytes = new short[4];
		CipherUtil.akzw(exportedBytes);
		pav = pbc.pcn(exportedBytes);
		short[] newBytes = new short[4];
		CipherUtil.akzw(newBytes);
		paw = pbc.pcn(newBytes);
	}

	/// <summary>
	/// Returns null until DecodeImage has filled pax.
	/// </summary>
	public PixelBlock[] GetEntries()
	{
		return pax;
	}
}
