/*
 * Decodes a symbol dictionary of bitmaps. ReadHeader runs first and reads the flags, any pixel
 * offsets, the exported count qdh and the new count qdi. Decode then collects the exported blocks
 * of referred dictionaries and decodes qdi new blocks, grouped by height. Finally it picks the
 * exported subset into qdj by alternating run lengths. Each read goes through one of two paths,
 * chosen by the huffman flag: table codes via kuw and the qdn tables, or context coding via kux.
 * Later decoders read qdh, qdj, qdl and qdm directly from their referred decoders.
 */
using System;

internal partial class CodeBlockDecoder : InstructionBase
{
	/// <summary>
	/// Backed by qdh. ReadHeader sets it from the header, and it sizes qdj and limits how many
	/// blocks the run-length loop may export.
	/// </summary>
	internal int PrimaryCount
	{
		get
		{
			return qdh;
		}
		set
		{
			qdh = value;
		}
	}

	public CodeBlockDecoder(ExecutionContext reader)
		:base(reader)
	{
		// qdq and qdr get four slots because template 0 reads four offset pairs; qds and qdt get
		// two, for refinement template 0.
		qdk = new spr4608(); 
		qdn = new Cache();
		qdo = new Hasher();
		qdp = new Grid2();
		qdq = new short[4];
		qdr = new short[4];
		qds = new short[2];
		qdt = new short[2];
	}

	public override void Decode()
	{
		// Must run first: qdh, qdi, the flags and the offset arrays used below all come from it.
		ReadHeader();
		int importedCount = 0;
		int referredCount = ItemCounter.njl();
		int[] referredIndices = ItemCounter.njm();
		// Sums qdh over referred decoders whose njj() is 0; each such segment is cast to
		// CodeBlockDecoder, so any other type would throw.
		for (int index = 0; index < referredCount; index++)
		{
			InstructionBase referred = ItemProcessor.apiz(referredIndices[index]);
			if (referred.ItemCounter.njj() == 0)
			{
				importedCount += ((CodeBlockDecoder)referred).qdh;
			}
		}

		// Rejects negative counts, a total that overflows int, and export counts above the total.
		// For example, imported 3, new 5 and exported 9 throws, because 9 > 8.
		if (qdi < 0 || qdh < 0 || importedCount < 0 || (long)importedCount + qdi > int.MaxValue || qdh > importedCount + qdi)
		{
			throw new InvalidOperationException("Invalid symbol dictionary data.");
		}

		int codeLength = 0;
		// Finds the bits needed to index every block, ceil(log2(total)): for a total of 5, size
		// goes 1, 2, 4, 8, so codeLength is 3; a total of 0 or 1 gives 0.
		for (int size = 1; size < importedCount + qdi; size <<= 1)
		{
			codeLength++;
		}

		// Imported blocks fill the front slots, and new block i is stored at importedCount + i, so
		// a refinement can only point at slots already filled.
		PixelBuffer[] blocks = new PixelBuffer[importedCount + qdi];
		int blockCount = 0;
		// Ends as the last qualifying referred decoder; its saved contexts qdl and qdm may seed
		// this decode.
		CodeBlockDecoder lastReferred = null;
		for (int index = 0; index < referredCount; index++)
		{
			InstructionBase referred = ItemProcessor.apiz(referredIndices[index]);
			if (referred.ItemCounter.njj() == 0)
			{
				lastReferred = (CodeBlockDecoder)referred;
				for (int k = 0; k < lastReferred.qdh; k++)
				{
					blocks[blockCount++] = lastReferred.qdj[k];
				}
			}
		}

		int[][] heightTable = null, widthTable = null, sizeTable = null, aggregateTable = null;
		bool huffman = !(qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14)) == 0);
		int heightSelector = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		int widthSelector = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		int sizeSelector = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		int aggregateSelector = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		// A selector value other than the one tested leaves its table null, as do all four when
		// huffman is false.
		if (huffman)
		{
			if (heightSelector == 0)
			{
				heightTable = qdn.ahxi;
			}
			else if (heightSelector == 1)
			{
				heightTable = qdn.ahxj;
			}

			if (widthSelector == 0)
			{
				widthTable = qdn.ahxg;
			}
			else if (widthSelector == 1)
			{
				widthTable = qdn.ahxh;
			}

			if (sizeSelector == 0)
			{
				sizeTable = qdn.ahxf;
			}

			if (aggregateSelector == 0)
			{
				aggregateTable = qdn.ahxf;
			}
		}

		int contextUsed = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		int template = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		if (!huffman)
		{
			// The context is fresh when contextUsed is 0 or nothing was referred; otherwise the
			// previous dictionary's qdl is reused.
			if (contextUsed == 0 || lastReferred == null)
			{
				kux.abwf(template, (Handle)null);
			}
			else
			{
				kux.abwf(template, lastReferred.qdl);
			}
			kux.abwf(codeLength);
			kux.abwg();
		}

		int refinement = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		int refinementTemplate = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		if (refinement != 0)
		{
			if (contextUsed == 0 || lastReferred == null)
			{
				kux.abvs(refinementTemplate, (Handle)null);
			}
			else
			{
				kux.abvs(refinementTemplate, lastReferred.qdm);
			}
		}

		int[] widths = new int[qdi];
		int height = 0;
		int i = 0;
		// Each pass handles one height group: it adds a height delta, then reads width deltas
		// until widthCode.abwp() reports none.
		while (i < qdi)
		{
			int heightDelta = huffman ? kuw.ahxu(heightTable).abwo() : kux.abvs(kux.abvr()).abwo();
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int first = i;
			while (true)
			{
				spr3016 widthCode = huffman ? kuw.ahxu(widthTable) : kux.abvs(kux.abvs());
				if (!widthCode.abwp())
				{
					break;
				}
				// Stops a stream that declares more blocks than qdi from writing past widths and
				// blocks.
				if (i >= qdi)
				{
					throw new InvalidOperationException("Invalid symbol dictionary data.");
				}
				width += widthCode.abwo();

				// Only the widths are recorded here; the group's bitmaps are cut from one shared
				// bitmap after the inner loop.
				if (huffman && refinement == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refinement == 1)
				{
					int instanceCount = huffman ? kuw.ahxu(aggregateTable).abwo() : kux.abvs(kux.abvu()).abwo();
					// A count of 1 refines one earlier block shifted by deltaX and deltaY; any
					// other count builds the block from that many instances of earlier blocks.
					if (instanceCount == 1)
					{
						int referenceIndex, deltaX, deltaY;
						if (huffman)
						{
							referenceIndex = ItemProcessor.apiy(codeLength);
							deltaX = kuw.ahxu(qdn.ahxt).abwo();
							deltaY = kuw.ahxu(qdn.ahxt).abwo();
							ItemProcessor.apix();
							kux.abwg();
						}
						else
						{
							referenceIndex = (int)kux.abwf((long)codeLength, kux.abwe());
							deltaX = kux.abvs(kux.abvz()).abwo();
							deltaY = kux.abvs(kux.abwa()).abwo();
						}
						// The reference must be an imported block or a new one already decoded,
						// below importedCount + i.
						if (referenceIndex < 0 || referenceIndex >= importedCount + i)
						{
							throw new InvalidOperationException("Invalid symbol dictionary data.");
						}
						PixelBuffer reference = blocks[referenceIndex];
						PixelBuffer refined = new PixelBuffer(width, height, kux, kuw, kuy);
						refined.anpq(refinementTemplate, false, reference, deltaX, deltaY, qds, qdt);
						blocks[importedCount + i] = refined;
					}
					else
					{
						PixelBuffer aggregate = new PixelBuffer(width, height, kux, kuw, kuy);
						aggregate.anpq(huffman, true, instanceCount, 0, importedCount + i, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0,
							qdn.ahxk, qdn.ahxm, qdn.ahxp, qdn.ahxt, qdn.ahxt, qdn.ahxt, qdn.ahxt, qdn.ahxf,
							refinementTemplate, qds, qdt, ItemProcessor);
						blocks[importedCount + i] = aggregate;
					}
				}
				else
				{
					// Without refinement, the block is decoded directly with the template and the
					// qdq and qdr offsets.
					PixelBuffer generic = new PixelBuffer(width, height, kux, kuw, kuy);
					generic.anpq(false, template, false, false, (PixelBuffer)null, qdq, qdr, 0);
					blocks[importedCount + i] = generic;
				}
				i++;
			}

			if (huffman && refinement == 0)
			{
				int collectiveSize = kuw.ahxu(sizeTable).abwo();
				ItemProcessor.apix();
				PixelBuffer collective = new PixelBuffer(totalWidth, height, kux, kuw, kuy);
				// A nonzero size means the shared bitmap is coded with that many bytes; zero means
				// raw bytes packed in rows of rowBytes.
				if (collectiveSize != 0)
				{
					collective.anpq(true, 0, false, false, (PixelBuffer)null, (short[])null, (short[])null, collectiveSize);
				}
				else
				{
					int remainder = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					// (totalWidth + 7) >> 3 equals rowBytes, so data holds exactly height rows.
					short[] data = new short[height * (totalWidth + 7 >> 3)];
					ItemProcessor.apiv(data);
					short[][] rows = qdp.qdf(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = data[position];
							position++;
						}
					}

					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							short value = rows[row][column];
							// Every byte but the last in a row yields eight pixels; the last byte
							// also moves to the next row.
							if (column != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anpq(x, y, pixel);
									x++;
								}
							}
							else
							{
								for (int bit = 7; bit >= remainder; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.anpq(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}

				int offset = 0;
				// Cuts the shared bitmap into consecutive slices: widths 4 and 6 give slices at x
				// 0 width 4 and x 4 width 6.
				for (; first < i; first++)
				{
					blocks[importedCount + first] = collective.anpq(offset, 0, widths[first], height);
					offset += widths[first];
				}
			}
		}

		qdj = new PixelBuffer[qdh];
		int exported = 0;
		bool exporting = false;
		i = 0;
		// Runs alternate, starting with a skipped run. With a total of 5 and runs 2 and 3, blocks
		// 0–1 are skipped and 2–4 exported.
		while (i < importedCount + qdi)
		{
			int runLength = huffman ? kuw.ahxu(qdn.ahxf).abwo() : kux.abvs(kux.abvt()).abwo();
			// A run may not pass the remaining blocks, and an exported run may not pass the free
			// slots left in qdj.
			if (runLength < 0 || runLength > importedCount + qdi - i || (exporting && runLength > qdh - exported))
			{
				throw new InvalidOperationException("Invalid symbol dictionary data.");
			}
			if (exporting)
			{
				for (int k = 0; k < runLength; k++)
				{
					qdj[exported++] = blocks[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		int retained = qdk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 14));
		// Keeps the coding contexts as abwl() results so a later dictionary that refers to this
		// one can reuse them.
		if (!huffman && retained == 1)
		{
			qdl = qdl.abwl();
			if (refinement == 1)
			{
				qdm = qdm.abwl();
			}
		}
		ItemProcessor.apix();
	}

	private void ReadHeader()
	{
		short[] header = new short[2];
		// The two header shorts become the flag word in qdk, which every later GetFlagValue call
		// reads.
		ItemProcessor.apiv(header);

		int flags = qdo.qev(header);
		qdk.setFlags(flags);

		int huffman = qdk.GetFlagValue(
			LanvoDex.Actions.PdfNamedAction.b("", 2));
		int template = qdk.GetFlagValue(
			LanvoDex.Actions.PdfNamedAction.b("", 2));
		// Offsets are read only for context coding: one pair for a nonzero template, four pairs
		// for template 0.
		if (huffman == 0)
		{
			if (template != 0)
			{
				qdq[0] = kvc();
				qdr[0] = kvc();
			}
			else
			{
				qdq[0] = kvc();
				qdr[0] = kvc();
				qdq[1] = kvc();
				qdr[1] = kvc();
				qdq[2] = kvc();
				qdr[2] = kvc();
				qdq[3] = kvc();
				qdr[3] = kvc();
			}
		}

		int refinement = qdk.GetFlagValue(
			LanvoDex.Actions.PdfNamedAction.b("", 2));
		int refinementTemplate = qdk.GetFlagValue(
			LanvoDex.Actions.PdfNamedAction.b("", 2));

		// Refinement offsets are read only when refinement is on with template 0.
		if (refinement != 0 && refinementTemplate == 0)
		{
			qds[0] = kvc();
			qdt[0] = kvc();
			qds[1] = kvc();
			qdt[1] = kvc();
		}

		// Exported count comes before the new count, four shorts each, so this read order must
		// match the stream.
		short[] exportedBytes = new short[4];
		ItemProcessor.apiv(exportedBytes);
		qdh = qdo.qeu(exportedBytes);

		short[] newBytes = new short[4];
		ItemProcessor.apiv(newBytes);
		qdi = qdo.qeu(newBytes);
	}

	/// <summary>
	/// Returns qdj itself, which is null until Decode has run.
	/// </summary>
	public PixelBuffer[] GetBlocks()
	{
		return qdj;
	}
}
