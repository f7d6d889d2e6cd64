/*
 * Decodes a set of parts (BlockBuffer objects) and keeps the exported subset in kbl for later
 * items to import. LoadTiles calls ReadHeader first, which sets the flags in kbm, the short arrays
 * and the counts kbj (exported) and kbk (new). It then collects parts exported by referenced items
 * of kind 0. Next it decodes kbk new parts in height classes, reading either Huffman tables
 * through gsn or the other decoder gso. Finally, alternating run lengths pick which of all parts
 * are exported. kbn and kbo carry decoder context from one item to items that import it.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class TileDecoder : ActionInstructionBase
{
	/// <summary>
	/// Holds kbj, which ReadHeader sets to the exported count; importing items sum this field.
	/// </summary>
	internal int PartCount
	{
		get
		{
			return this.kbj;
		}
		set
		{
			this.kbj = value;
		}
	}

	/// <summary>
	/// kbs and kbt hold up to four entries and kbu and kbv two, filled by ReadHeader depending on
	/// flags.
	/// </summary>
	public TileDecoder(BuildContext context) : base(context)
	{
		this.kbm = new FlagStore();
		this.kbp = new CodeTableSource();
		this.kbq = new BitReader();
		this.kbr = new LookupBuilder();
		this.kbs = new short[4];
		this.kbt = new short[4];
		this.kbu = new short[2];
		this.kbv = new short[2];
	}

	public override void LoadTiles()
	{
		int key = 9;
		this.ReadHeader();
		IList refinementItems = new ArrayList();
		int importedCount = 0;
		// Scans referenced items by id; kind 0 items add their exported count to importedCount.
		int itemCount = this.gsm.hwt();
		int[] itemIds = this.gsm.hwu();
		for (int index = 0; index < itemCount; index++)
		{
			ActionInstructionBase item = this.gsq.abhf(itemIds[index]);
			int kind = item.gsm.hwr();
			if (kind == 0)
			{
				importedCount += ((TileDecoder)item).kbj;
			}
			else if (kind == 53)
			{
				refinementItems.Add(item);
			}
		}
		// The sum is checked in long so that importedCount plus kbk cannot overflow int; kbj may
		// not exceed the number of parts available.
		if (importedCount < 0 || this.kbk < 0 || (long)importedCount + this.kbk > int.MaxValue || this.kbj < 0 || this.kbj > importedCount + this.kbk)
		{
			throw new InvalidOperationException("Invalid symbol count.");
		}
		int codeLength = 0;
		// codeLength is the smallest n with 2^n at least the part total, for example 5 parts give
		// limit 1, 2, 4, 8 and codeLength 3; a total of 0 or 1 gives 0.
		for (int limit = 1; limit < importedCount + this.kbk; limit <<= 1)
		{
			codeLength++;
		}
		BlockBuffer[] parts = new BlockBuffer[importedCount + this.kbk];
		int partIndex = 0;
		TileDecoder lastImported = null;
		// Imported parts fill parts from index 0 in item order; lastImported ends as the last kind
		// 0 item, whose context may be reused below.
		for (int index = 0; index < itemCount; index++)
		{
			ActionInstructionBase item = this.gsq.abhf(itemIds[index]);
			if (item.gsm.hwr() == 0)
			{
				lastImported = (TileDecoder)item;
				for (int j = 0; j < lastImported.kbj; j++)
				{
					parts[partIndex++] = lastImported.kbl[j];
				}
			}
		}
		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool huffman = this.kbm.GetFlagValue("F") != 0;
		int heightSelection = this.kbm.GetFlagValue("DF");
		int widthSelection = this.kbm.GetFlagValue("Ff");
		int sizeSelection = this.kbm.GetFlagValue("Q");
		int aggregateSelection = this.kbm.GetFlagValue("FT");
		// Only selections 0 or 1 (0 for size and aggregate) pick a table from kbp; other values
		// leave the table null.
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = this.kbp.vtu;
			}
			else if (heightSelection == 1)
			{
				heightTable = this.kbp.vtv;
			}
			if (widthSelection == 0)
			{
				widthTable = this.kbp.vts;
			}
			else if (widthSelection == 1)
			{
				widthTable = this.kbp.vtt;
			}
			if (sizeSelection == 0)
			{
				sizeTable = this.kbp.vtr;
			}
			if (aggregateSelection == 0)
			{
				aggregateTable = this.kbp.vtr;
			}
		}
		int contextUsed = this.kbm.GetFlagValue(PdfNamedAction.b("", key));
		int template = this.kbm.GetFlagValue(PdfNamedAction.b("", key));
		// Without Huffman coding, gso is configured with the template, the imported context when
		// enabled, and the reference code length.
		if (!huffman)
		{
			if (contextUsed != 0 && lastImported != null)
			{
				this.gso.rev(template, lastImported.kbn);
			}
			else
			{
				this.gso.rev(template, (BlockCallback)null);
			}
			this.gso.rev(codeLength);
			this.gso.rew();
		}
		int refinement = this.kbm.GetFlagValue(PdfNamedAction.b("", key));
		int refinementTemplate = this.kbm.GetFlagValue(PdfNamedAction.b("", key));
		// Refinement setup reuses the imported refinement context kbo under the same condition.
		if (refinement != 0)
		{
			if (contextUsed != 0 && lastImported != null)
			{
				this.gso.rei(refinementTemplate, lastImported.kbo);
			}
			else
			{
				this.gso.rei(refinementTemplate, (BlockCallback)null);
			}
		}
		int[] widths = new int[this.kbk];
		int classHeight = 0;
		int symbolIndex = 0;
		// Each outer pass is one height class: classHeight accumulates a signed delta and must
		// stay non-negative.
		while (symbolIndex < this.kbk)
		{
			int deltaHeight;
			if (huffman)
			{
				deltaHeight = this.gsn.vug(heightTable).rfe();
			}
			else
			{
				deltaHeight = this.gso.rei(this.gso.reh()).rfe();
			}
			classHeight += deltaHeight;
			if (classHeight < 0)
			{
				throw new InvalidOperationException("Invalid symbol height.");
			}
			int symbolWidth = 0;
			int totalWidth = 0;
			int firstInClass = symbolIndex;
			// Widths within a class are read as deltas until the stream's rff() reports false,
			// which ends the class; a further symbol beyond kbk is rejected.
			while (true)
			{
				BitStream deltaWidthStream;
				if (huffman)
				{
					deltaWidthStream = this.gsn.vug(widthTable);
				}
				else
				{
					deltaWidthStream = this.gso.rei(this.gso.rei());
				}
				if (!deltaWidthStream.rff())
				{
					break;
				}
				if (symbolIndex >= this.kbk)
				{
					throw new InvalidOperationException("Invalid symbol count.");
				}
				int deltaWidth = deltaWidthStream.rfe();
				symbolWidth += deltaWidth;
				if (symbolWidth < 0)
				{
					throw new InvalidOperationException("Invalid symbol width.");
				}
				// With Huffman coding and no refinement, only widths are recorded here, and the
				// pixels come later from one collective bitmap per class.
				if (huffman && refinement == 0)
				{
					widths[symbolIndex] = symbolWidth;
					totalWidth += symbolWidth;
					if (totalWidth < 0)
					{
						throw new InvalidOperationException("Invalid symbol width.");
					}
				}
				else if (refinement == 1)
				{
					int instanceCount;
					if (huffman)
					{
						instanceCount = this.gsn.vug(aggregateTable).rfe();
					}
					else
					{
						instanceCount = this.gso.rei(this.gso.rek()).rfe();
					}
					// An instance count of 1 refines a single earlier part shifted by deltaX and
					// deltaY; any other count builds an aggregate from instanceCount earlier
					// parts.
					if (instanceCount == 1)
					{
						int referenceId;
						int deltaX;
						int deltaY;
						if (huffman)
						{
							referenceId = this.gsq.abhe(codeLength);
							deltaX = this.gsn.vug(this.kbp.vuf).rfe();
							deltaY = this.gsn.vug(this.kbp.vuf).rfe();
							this.gsq.abhd();
							this.gso.rew();
						}
						else
						{
							referenceId = (int)this.gso.rev((long)codeLength, this.gso.reu());
							deltaX = this.gso.rei(this.gso.rep()).rfe();
							deltaY = this.gso.rei(this.gso.req()).rfe();
						}
						// A reference may only name a part already filled: the imported ones plus
						// the new ones decoded before this symbol.
						if (referenceId < 0 || referenceId >= importedCount + symbolIndex)
						{
							throw new InvalidOperationException("Invalid symbol reference.");
						}
						BlockBuffer reference = parts[referenceId];
						BlockBuffer refined = new BlockBuffer(symbolWidth, classHeight, this.gso, this.gsn, this.gsp);
						refined.aacl(refinementTemplate, false, reference, deltaX, deltaY, this.kbu, this.kbv);
						parts[importedCount + symbolIndex] = refined;
					}
					else
					{
						BlockBuffer aggregate = new BlockBuffer(symbolWidth, classHeight, this.gso, this.gsn, this.gsp);
						aggregate.aacl(huffman, true, instanceCount, 0, importedCount + symbolIndex, (int[][])null, codeLength, parts, 0, 0, false, 1, 0, this.kbp.vtw, this.kbp.vty, this.kbp.vub, this.kbp.vuf, this.kbp.vuf, this.kbp.vuf, this.kbp.vuf, this.kbp.vtr, refinementTemplate, this.kbu, this.kbv, this.gsq);
						parts[importedCount + symbolIndex] = aggregate;
					}
				}
				else
				{
					// Neither Huffman-only nor refinement: the part is decoded directly with the
					// template and the kbs/kbt values.
					BlockBuffer generic = new BlockBuffer(symbolWidth, classHeight, this.gso, this.gsn, this.gsp);
					generic.aacl(false, template, false, false, (BlockBuffer)null, this.kbs, this.kbt, 0);
					parts[importedCount + symbolIndex] = generic;
				}
				symbolIndex++;
			}
			// The collective bitmap spans the summed width of the class; a nonzero bitmapSize
			// means it is decoded from that many bytes, zero means raw bytes follow.
			if (huffman && refinement == 0)
			{
				int bitmapSize = this.gsn.vug(sizeTable).rfe();
				this.gsq.abhd();
				BlockBuffer collective = new BlockBuffer(totalWidth, classHeight, this.gso, this.gsn, this.gsp);
				if (bitmapSize != 0)
				{
					collective.aacl(true, 0, false, false, (BlockBuffer)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int lastBits = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					// Raw size is one byte per started 8 pixels per row, for example height 3 and
					// width 13 give 3 × 2 = 6 bytes; above int.MaxValue it is rejected.
					long requiredLength = (long)classHeight * (((long)totalWidth + 7L) >> 3);
					if (requiredLength > int.MaxValue)
					{
						throw new InvalidOperationException("Invalid collective bitmap size.");
					}
					int dataLength = (int)requiredLength;
					short[] data = new short[dataLength];
					this.gsq.abhb(data);
					short[][] rows = this.kbr.kbh(classHeight, rowBytes);
					int dataIndex = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = data[dataIndex];
							dataIndex++;
						}
					}
					int pixelY = 0;
					int pixelX = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							// Full bytes yield eight pixels from the high bit down; the last byte
							// of a row stops at bit lastBits and then moves to the next row.
							if (column != rowBytes - 1)
							{
								short value = rows[row][column];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.aacl(pixelX, pixelY, pixel);
									pixelX++;
								}
							}
							else
							{
								short value = rows[row][column];
								for (int bit = 7; bit >= lastBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.aacl(pixelX, pixelY, pixel);
									pixelX++;
								}
								pixelY++;
								pixelX = 0;
							}
						}
					}
				}
				// The collective bitmap is cut into consecutive slices by the recorded widths, for
				// example widths 3 and 5 give slices at x 0 and x 3.
				int offset = 0;
				for (int k = firstInClass; k < symbolIndex; k++)
				{
					parts[importedCount + k] = collective.aacl(offset, 0, widths[k], classHeight);
					offset += widths[k];
				}
			}
		}
		// Export runs alternate, starting with a skipped run, for example runs 2 then 3 over 5
		// parts skip two and export the last three.
		this.kbl = new BlockBuffer[this.kbj];
		int exportIndex = 0;
		symbolIndex = 0;
		bool exporting = false;
		while (symbolIndex < importedCount + this.kbk)
		{
			int runLength;
			if (huffman)
			{
				runLength = this.gsn.vug(this.kbp.vtr).rfe();
			}
			else
			{
				runLength = this.gso.rei(this.gso.rej()).rfe();
			}
			// A run may not pass the end of all parts, and an exported run may not overflow the
			// kbj slots.
			if (runLength < 0 || runLength > importedCount + this.kbk - symbolIndex)
			{
				throw new InvalidOperationException("Invalid export run length.");
			}
			if (exporting)
			{
				if (runLength > this.kbj - exportIndex)
				{
					throw new InvalidOperationException("Invalid export run length.");
				}
				for (int count = 0; count < runLength; count++)
				{
					this.kbl[exportIndex++] = parts[symbolIndex++];
				}
			}
			else
			{
				symbolIndex += runLength;
			}
			exporting = !exporting;
		}
		// When kept, the contexts are replaced with the rfb() results, which importing items read
		// as kbn and kbo in their own LoadTiles.
		int contextRetained = this.kbm.GetFlagValue(PdfNamedAction.b("", key));
		if (!huffman && contextRetained == 1)
		{
			this.kbn = this.kbn.rfb();
			if (refinement == 1)
			{
				this.kbo = this.kbo.rfb();
			}
		}
		this.gsq.abhd();
	}

	private void ReadHeader()
	{
		// Two bytes form the flag word that all later GetFlagValue calls read.
		short[] flagBytes = new short[2];
		this.gsq.abhb(flagBytes);
		int flags = this.kbq.kcz(flagBytes);
		this.kbm.setFlags(flags);
		int flagValue = this.kbm.GetFlagValue("F");
		int flagValue2 = this.kbm.GetFlagValue("V");
		// Without Huffman coding, "V" chooses between one and four kbs/kbt pairs read through gst.
		if (flagValue == 0)
		{
			if (flagValue2 != 0)
			{
				this.kbs[0] = this.gst();
				this.kbt[0] = this.gst();
			}
			else
			{
				this.kbs[0] = this.gst();
				this.kbt[0] = this.gst();
				this.kbs[1] = this.gst();
				this.kbt[1] = this.gst();
				this.kbs[2] = this.gst();
				this.kbt[2] = this.gst();
				this.kbs[3] = this.gst();
				this.kbt[3] = this.gst();
			}
		}
		int flagValue3 = this.kbm.GetFlagValue("D");
		int flagValue4 = this.kbm.GetFlagValue("Q");
		// Two kbu/kbv pairs are read only when "D" is set and "Q" is clear.
		if (flagValue3 != 0 && flagValue4 == 0)
		{
			this.kbu[0] = this.gst();
			this.kbv[0] = this.gst();
			this.kbu[1] = this.gst();
			this.kbv[1] = this.gst();
		}
		short[] exportedBytes = new short[4];
		this.gsq.abhb(exportedBytes);
		// kbj is assigned before the negative-count check, so it keeps the read value if that
		// check throws.
		int exportedCount = this.kbq.kcy(exportedBytes);
		this.kbj = exportedCount;
		short[] newBytes = new short[4];
		this.gsq.abhb(newBytes);
		int newCount = this.kbq.kcy(newBytes);
		if (exportedCount < 0 || newCount < 0)
		{
			throw new InvalidOperationException("Invalid symbol count.");
		}
		this.kbk = newCount;
	}

	/// <summary>
	/// Returns the exported parts, which is null until LoadTiles has run.
	/// </summary>
	public BlockBuffer[] GetParts()
	{
		return this.kbl;
	}
}
