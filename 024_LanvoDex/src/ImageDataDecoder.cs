/*
 * Decodes a dictionary of bitmap symbols. ReadHeader reads the flags, the adaptive pixel offsets
 * and the counts of exported and new symbols. Decode then collects symbols from referred segments
 * whose nht() is zero, decodes the new symbols in height classes and keeps the exported ones in
 * qbt. Each symbol is decoded either through tables from qbx read via kte, or arithmetically via
 * ktf, and may be refined from or aggregated out of earlier symbols. Other dictionaries that refer
 * to this one read qbr and qbt as their imported symbols.
 */
using System;

internal partial class ImageDataDecoder : BlockDecoderBase
{
	internal int GetBlockCount()
	{
		return qbr;
	}

	internal void SetBlockCount(int value)
	{
		qbr = value;
	}

	/// <summary>
	/// The offset arrays hold four x/y pairs for generic decoding and two pairs for refinement,
	/// filled by ReadHeader.
	/// </summary>
	public ImageDataDecoder(BuildContext context) : base(context)
	{
		qbu = new FlagReader();
		qbx = new TableProvider();
		qby = new CodeReader();
		qbz = new ArrayBuilder();
		qca = new short[4];
		qcb = new short[4];
		qcc = new short[2];
		qcd = new short[2];
	}

	public override void Decode()
	{
		// Every flag lookup in Decode passes this same key.
		int key = 18;
		ReadHeader();
		int importedCount = 0;
		int referredCount = ktd.nhv();
		int[] referred = ktd.nhw();
		// This first pass only counts imported symbols so that the symbol array can be sized
		// before anything is copied into it.
		for (int e = 0; e < referredCount; e++)
		{
			BlockDecoderBase segment = kth.apid(referred[e]);
			if (segment.ktd.nht() == 0)
			{
				importedCount += ((ImageDataDecoder)segment).qbr;
			}
		}

		int codeLength = 0;
		int index;
		// codeLength is the smallest n with 2^n at least the total symbol count, e.g. 5 symbols:
		// index goes 1, 2, 4, 8, giving 3; a total of 0 or 1 gives 0.
		for (index = 1; index < importedCount + qbs; index <<= 1)
		{
			codeLength++;
		}

		// Imported symbols fill the front of the array and new symbols follow from importedCount;
		// lastDictionary ends as the last referred dictionary, whose stored contexts may be reused
		// below.
		BitmapGrid[] symbols = new BitmapGrid[importedCount + qbs];
		int symbolIndex = 0;
		ImageDataDecoder lastDictionary = null;
		for (index = 0; index < referredCount; index++)
		{
			BlockDecoderBase other = kth.apid(referred[index]);
			if (other.ktd.nht() == 0)
			{
				lastDictionary = (ImageDataDecoder)other;
				for (int j = 0; j < lastDictionary.qbr; j++)
				{
					symbols[symbolIndex++] = lastDictionary.qbt[j];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool huffman = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
		int heightSelection = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int widthSelection = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int sizeSelection = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int aggregateSelection = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// A selection value other than those checked leaves its table null.
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = qbx.ahvz;
			}
			else if (heightSelection == 1)
			{
				heightTable = qbx.ahwa;
			}

			if (widthSelection == 0)
			{
				widthTable = qbx.ahvx;
			}
			else if (widthSelection == 1)
			{
				widthTable = qbx.ahvy;
			}

			if (sizeSelection == 0)
			{
				sizeTable = qbx.ahvw;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = qbx.ahvw;
			}
		}

		int contextUsed = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int template = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// The arithmetic decoder is given the template and either the contexts kept by
		// lastDictionary or none, then codeLength.
		if (!huffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				ktf.abus(template, lastDictionary.qbv);
			}
			else
			{
				ktf.abus(template, (OutputSink)null);
			}
			ktf.abus(codeLength);
			ktf.abut();
		}

		int refineAggregate = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refineTemplate = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (refineAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				ktf.abuf(refineTemplate, lastDictionary.qbw);
			}
			else
			{
				ktf.abuf(refineTemplate, (OutputSink)null);
			}
		}

		int[] widths = new int[qbs];
		int height = 0;
		index = 0;
		// Each pass reads one height class: a height delta is added to the running height, then
		// widths are read until the cursor reports the end of the class.
		while (index < qbs)
		{
			int heightDelta;
			if (huffman)
			{
				heightDelta = kte.ahwl(heightTable).abvb();
			}
			else
			{
				heightDelta = ktf.abuf(ktf.abue()).abvb();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int firstInClass = index;

			while (true)
			{
				ValueCursor widthCursor;
				if (huffman)
				{
					widthCursor = kte.ahwl(widthTable);
				}
				else
				{
					widthCursor = ktf.abuf(ktf.abuf());
				}

				if (widthCursor.abvc())
				{
					break;
				}

				// A class that would exceed the qbs new symbols declared in the header is
				// rejected.
				if (index >= qbs)
				{
					throw new InvalidOperationException("Invalid symbol dictionary.");
				}

				width += widthCursor.abvb();

				// Huffman coding without refinement only records widths here; the bitmaps are cut
				// later from one collective bitmap per class.
				if (huffman && refineAggregate == 0)
				{
					widths[index] = width;
					totalWidth += width;
				}
				else if (refineAggregate != 1)
				{
					BitmapGrid generic = new BitmapGrid(width, height, ktf, kte, ktg);
					generic.anou(false, template, false, false, (BitmapGrid)null, qca, qcb, 0);
					symbols[importedCount + index] = generic;
				}
				else
				{
					int instanceCount;
					if (huffman)
					{
						instanceCount = kte.ahwl(aggregateTable).abvb();
					}
					else
					{
						instanceCount = ktf.abuf(ktf.abuh()).abvb();
					}

					// A count other than 1 builds the symbol from several instances of earlier
					// symbols; exactly 1 refines a single earlier symbol by a dx/dy offset.
					if (instanceCount != 1)
					{
						BitmapGrid aggregate = new BitmapGrid(width, height, ktf, kte, ktg);
						aggregate.anou(huffman, true, instanceCount, 0, importedCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, qbx.ahwb, qbx.ahwd, qbx.ahwg, qbx.ahwk, qbx.ahwk, qbx.ahwk, qbx.ahwk, qbx.ahvw, refineTemplate, qcc, qcd, kth);
						symbols[importedCount + index] = aggregate;
					}
					else
					{
						int symbolId;
						int refineDx;
						int refineDy;
						if (huffman)
						{
							symbolId = kth.apic(codeLength);
							refineDx = kte.ahwl(qbx.ahwk).abvb();
							refineDy = kte.ahwl(qbx.ahwk).abvb();
							kth.apib();
							ktf.abut();
						}
						else
						{
							symbolId = (int)ktf.abus((long)codeLength, ktf.abur());
							refineDx = ktf.abuf(ktf.abum()).abvb();
							refineDy = ktf.abuf(ktf.abun()).abvb();
						}

						// The reference must be imported or already decoded, e.g. with 4 imported
						// symbols the third new symbol (index 2) may use ids 0 to 5.
						if (symbolId < 0 || symbolId >= importedCount + index)
						{
							throw new InvalidOperationException("Invalid symbol dictionary.");
						}

						BitmapGrid reference = symbols[symbolId];
						BitmapGrid refined = new BitmapGrid(width, height, ktf, kte, ktg);
						refined.anou(refineTemplate, false, reference, refineDx, refineDy, qcc, qcd);
						symbols[importedCount + index] = refined;
					}
				}

				index++;
			}

			if (huffman && refineAggregate == 0)
			{
				// A nonzero size means the collective bitmap is decoded from that many bytes; zero
				// means its rows are read as raw bytes and unpacked here.
				int bitmapSize = kte.ahwl(sizeTable).abvb();
				kth.apib();
				BitmapGrid collective = new BitmapGrid(totalWidth, height, ktf, kte, ktg);
				if (bitmapSize != 0)
				{
					collective.anou(true, 0, false, false, (BitmapGrid)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int trailingBits = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					short[] data = new short[height * (totalWidth + 7 >> 3)];
					kth.aphz(data);
					short[][] rows = qbz.qbp(height, rowBytes);
					int offset = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = data[offset];
							offset++;
						}
					}

					// Bits are taken most significant first; y advances and x resets after each
					// row's last byte.
					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							short value = rows[row][column];
							if (column != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anou(x, y, pixel);
									x++;
								}
							}
							else
							{
								for (int bit = 7; bit >= trailingBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anou(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}

				// The collective bitmap is cut left to right into one slice per symbol of the
				// class, using the recorded widths.
				int position = 0;
				for (int k = firstInClass; k < index; k++)
				{
					symbols[importedCount + k] = collective.anou(position, 0, widths[k], height);
					position += widths[k];
				}
			}
		}

		// Export flags are run lengths that alternate, starting with a run that is not exported,
		// e.g. runs 2 then 3 over 5 symbols skip two and export three.
		qbt = new BitmapGrid[qbr];
		int exportIndex = 0;
		index = 0;
		bool exporting = false;
		while (index < importedCount + qbs)
		{
			int runLength;
			if (huffman)
			{
				runLength = kte.ahwl(qbx.ahvw).abvb();
			}
			else
			{
				runLength = ktf.abuf(ktf.abug()).abvb();
			}

			// A negative run, one past the end of the symbols, or one that would overfill qbt is
			// rejected.
			if (runLength < 0 || runLength > importedCount + qbs - index || (exporting && runLength > qbt.Length - exportIndex))
			{
				throw new InvalidOperationException("Invalid symbol dictionary.");
			}

			if (exporting)
			{
				for (int k = 0; k < runLength; k++)
				{
					qbt[exportIndex++] = symbols[index++];
				}
			}
			else
			{
				index += runLength;
			}
			exporting = !exporting;
		}

		int retained = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		// On the arithmetic path with the retained flag set, qbv and qbw (the latter only with
		// refinement) are replaced by what abuy() returns, so a later dictionary can pick them up
		// through lastDictionary.
		if (!huffman && retained == 1)
		{
			qbv = qbv.abuy();
			if (refineAggregate == 1)
			{
				qbw = qbw.abuy();
			}
		}
		kth.apib();
	}

	/// <summary>
	/// Reads in stream order: two flag bytes, the generic offsets (one pair if template is nonzero,
	/// four if zero, only without Huffman), the refinement offsets (two pairs only with refinement
	/// and template 0), then the four-byte exported and new counts.
	/// </summary>
	private void ReadHeader()
	{
		int key = 1;
		short[] flagBytes = new short[2];
		kth.aphz(flagBytes);
		int flags = qby.qdf(flagBytes);
		qbu.setFlags(flags);
		int huffman = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int template = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (huffman == 0)
		{
			if (template != 0)
			{
				qca[0] = ktk();
				qcb[0] = ktk();
			}
			else
			{
				qca[0] = ktk();
				qcb[0] = ktk();
				qca[1] = ktk();
				qcb[1] = ktk();
				qca[2] = ktk();
				qcb[2] = ktk();
				qca[3] = ktk();
				qcb[3] = ktk();
			}
		}

		int refineAggregate = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		int refineTemplate = qbu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (refineAggregate != 0 && refineTemplate == 0)
		{
			qcc[0] = ktk();
			qcd[0] = ktk();
			qcc[1] = ktk();
			qcd[1] = ktk();
		}

		short[] exportedBytes = new short[4];
		kth.aphz(exportedBytes);
		qbr = qby.qde(exportedBytes);
		short[] newBytes = new short[4];
		kth.aphz(newBytes);
		qbs = qby.qde(newBytes);
	}

	/// <summary>
	/// Returns null until Decode has run.
	/// </summary>
	public BitmapGrid[] GetBlocks()
	{
		return qbt;
	}
}
