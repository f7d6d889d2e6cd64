internal partial class PageDecoder : DecoderBase2
{
	/// <summary>
	/// Backed by qrd, which ReadHeader fills from the first 32-bit count and which sets the length
	/// of the qrf array returned by GetPages.
	/// </summary>
	internal int PageCount
	{
		get
		{
			return qrd;
		}
		set
		{
			qrd = value;
		}
	}

	/// <summary>
	/// qrm and qrn hold the four value pairs ReadHeader may read, and qro and qrp hold its two
	/// refinement pairs.
	/// </summary>
	public PageDecoder(DecoderContext context) : base(context)
	{
		qrg = new FlagReader();
		qrj = new DataReader2();
		qrk = new BitReader();
		qrl = new ArrayFactory();
		qrm = new short[4];
		qrn = new short[4];
		qro = new short[2];
		qrp = new short[2];
	}

	/// <summary>
	/// Referred decoders of type 0 must already be decoded, because their qrd and qrf are read here
	/// to build the imported part of the symbol list.
	/// </summary>
	public override void Decode7()
	{
		ReadHeader();
		System.Collections.IList tables = new System.Collections.ArrayList();
		int importedCount = 0;
		// This first pass only counts imported symbols, so the combined array can be sized before
		// anything is copied into it.
		int referredCount = CurrentFrame.nws();
		int[] referredSegments = CurrentFrame.nww();
		for (int index = 0; index < referredCount; index++)
		{
			DecoderBase2 referred = Context.apuv(referredSegments[index]);
			int referredType = referred.CurrentFrame.nwq();
			if (referredType == 0)
			{
				// checked makes the sum throw OverflowException rather than wrap when the referred
				// counts add past int.MaxValue.
				importedCount = checked(importedCount + ((PageDecoder)referred).qrd);
			}
			else if (referredType == 53)
			{
				tables.Add(referred);
			}
		}

		// Keeps importedCount + qre within int range, since that sum sizes the symbol array and
		// bounds every loop below.
		if (qre < 0 || qrd < 0 || qre > int.MaxValue - importedCount)
		{
			throw new System.IO.InvalidDataException();
		}

		// codeLength is the number of doublings of 1 needed to reach the symbol total: a total of
		// 5 goes 1, 2, 4, 8, giving 3; a total of 1 or 0 gives 0.
		int codeLength = 0;
		int i = 1;
		while (i < importedCount + qre)
		{
			codeLength++;
			i <<= 1;
		}

		// Imported symbols occupy the first importedCount slots in referral order, and each new
		// symbol i goes at importedCount + i.
		BitmapRegion[] symbols = new BitmapRegion[importedCount + qre];
		int symbolIndex = 0;
		PageDecoder lastDictionary = null;
		for (i = 0; i < referredCount; i++)
		{
			DecoderBase2 referred = Context.apuv(referredSegments[i]);
			if (referred.CurrentFrame.nwq() == 0)
			{
				// After the loop this holds the last type-0 referred decoder, whose qrh and qri
				// supply starting state when contextUsed is set.
				lastDictionary = (PageDecoder)referred;
				for (int p = 0; p < lastDictionary.qrd; p++)
				{
					symbols[symbolIndex++] = lastDictionary.qrf[p];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		// These flag values come from the word qrg received in ReadHeader, so ReadHeader must run
		// first.
		bool useHuffman = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13)) != 0;
		int heightSelection = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int widthSelection = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int sizeSelection = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int aggregateSelection = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		i = 0;
		if (useHuffman)
		{
			// Only selections 0 and 1 pick a table from qrj; any other value leaves that table
			// null.
			if (heightSelection == 0)
			{
				heightTable = qrj.aijn;
			}
			else if (heightSelection == 1)
			{
				heightTable = qrj.aijo;
			}

			if (widthSelection == 0)
			{
				widthTable = qrj.aijl;
			}
			else if (widthSelection == 1)
			{
				widthTable = qrj.aijm;
			}

			if (sizeSelection == 0)
			{
				sizeTable = qrj.aijk;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = qrj.aijk;
			}
		}

		int contextUsed = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int template = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		// The arithmetic path sets up ColorTable with the template and either the last
		// dictionary's qrh or null, then applies codeLength.
		if (!useHuffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				ColorTable.achw(template, lastDictionary.qrh);
			}
			else
			{
				ColorTable.achw(template, (PageInfo)null);
			}
			ColorTable.acih(codeLength);
			ColorTable.acii();
		}

		int refineAggregate = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int refinementTemplate = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		if (refineAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				ColorTable.acih(refinementTemplate, lastDictionary.qri);
			}
			else
			{
				ColorTable.acih(refinementTemplate, (PageInfo)null);
			}
		}

		// widths is only filled in the Huffman path without refinement, where it is used to cut
		// the shared class bitmap into symbols.
		int[] widths = new int[qre];
		int classHeight = 0;
		i = 0;
		// Each pass of the outer loop is one height class, and classHeight accumulates across
		// classes: height deltas 8 then 2 give classes of height 8 and 10.
		while (i < qre)
		{
			int deltaHeight;
			if (useHuffman)
			{
				deltaHeight = DataSource.aijz(heightTable).aciq();
			}
			else
			{
				deltaHeight = ColorTable.achw(ColorTable.acht()).aciq();
			}
			classHeight += deltaHeight;
			int symbolWidth = 0;
			int totalWidth = 0;
			int firstInClass = i;
			while (true)
			{
				ValueReader deltaWidth;
				if (useHuffman)
				{
					deltaWidth = DataSource.aijz(widthTable);
				}
				else
				{
					deltaWidth = ColorTable.achw(ColorTable.achu());
				}
				// A width value for which acir() is false ends the current height class.
				if (!deltaWidth.acir())
				{
					break;
				}
				// Throws when a class would decode more than qre new symbols.
				if (i >= qre)
				{
					throw new System.IO.InvalidDataException();
				}
				// Widths are cumulative within a class and restart at 0 for the next: deltas 5
				// then 1 give widths 5 and 6.
				symbolWidth += deltaWidth.aciq();

				if (useHuffman && refineAggregate == 0)
				{
					widths[i] = symbolWidth;
					totalWidth += symbolWidth;
				}
				else if (refineAggregate != 1)
				{
					BitmapRegion symbol = new BitmapRegion(symbolWidth, classHeight, ColorTable, DataSource, Options);
					symbol.aobo(false, template, false, false, (BitmapRegion)null, qrm, qrn, 0);
					symbols[importedCount + i] = symbol;
				}
				else
				{
					int aggregateCount = 0;
					if (useHuffman)
					{
						aggregateCount = DataSource.aijz(aggregateTable).aciq();
					}
					else
					{
						aggregateCount = ColorTable.achw(ColorTable.achw()).aciq();
					}

					// A count other than 1 composes the symbol from earlier entries; passing
					// importedCount + i limits it to symbols that already exist.
					if (aggregateCount != 1)
					{
						BitmapRegion aggregate = new BitmapRegion(symbolWidth, classHeight, ColorTable, DataSource, Options);
						aggregate.aobo(useHuffman, true, aggregateCount, 0, importedCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, qrj.aijp, qrj.aijr, qrj.aiju, qrj.aijy, qrj.aijy, qrj.aijy, qrj.aijy, qrj.aijk, refinementTemplate, qro, qrp, Context);
						symbols[importedCount + i] = aggregate;
					}
					else
					{
						int referenceId;
						int deltaX;
						int deltaY;
						if (useHuffman)
						{
							referenceId = Context.apux(codeLength);
							deltaX = DataSource.aijz(qrj.aijy).aciq();
							deltaY = DataSource.aijz(qrj.aijy).aciq();
							Context.apuu();
							ColorTable.acii();
						}
						else
						{
							referenceId = (int)ColorTable.acih((long)codeLength, ColorTable.acig());
							deltaX = ColorTable.achw(ColorTable.acib()).aciq();
							deltaY = ColorTable.achw(ColorTable.acic()).aciq();
						}
						// The reference must name a symbol decoded before this one, so a symbol
						// can never refine itself or a later symbol.
						if (referenceId < 0 || referenceId >= importedCount + i)
						{
							throw new System.IO.InvalidDataException();
						}
						BitmapRegion reference = symbols[referenceId];
						BitmapRegion refined = new BitmapRegion(symbolWidth, classHeight, ColorTable, DataSource, Options);
						refined.aobo(refinementTemplate, false, reference, deltaX, deltaY, qro, qrp);
						symbols[importedCount + i] = refined;
					}
				}
				i++;
			}

			// In the Huffman path without refinement, the whole class is read as one bitmap
			// totalWidth wide and then split.
			if (useHuffman && refineAggregate == 0)
			{
				int bitmapSize = DataSource.aijz(sizeTable).aciq();
				Context.apuu();
				BitmapRegion collective = new BitmapRegion(totalWidth, classHeight, ColorTable, DataSource, Options);
				// A nonzero size means the bitmap is decoded, and a zero size means the next bytes
				// are copied in as raw rows.
				if (bitmapSize != 0)
				{
					collective.aobo(true, 0, false, false, (BitmapRegion)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int lastBits = totalWidth % 8;
					int bytesPerRow = (int)System.Math.Ceiling(totalWidth / 8d);
					// Equals classHeight × bytesPerRow, so the copy loop below uses every byte
					// read.
					int byteCount = classHeight * ((totalWidth + 7) >> 3);
					short[] data = new short[byteCount];
					Context.apus(data);
					short[][] rows = qrl.qrb(classHeight, bytesPerRow);
					int dataIndex = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int col = 0; col < bytesPerRow; col++)
						{
							rows[row][col] = data[dataIndex];
							dataIndex++;
						}
					}

					int pixelY = 0;
					int pixelX = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int col = 0; col < bytesPerRow; col++)
						{
							short byteValue = rows[row][col];
							if (col != bytesPerRow - 1)
							{
								// Bits are taken from most significant to least; with totalWidth
								// 16, lastBits is 0 and each row yields 16 pixels.
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (byteValue & mask) >> bit;
									collective.aobo(pixelX, pixelY, pixel);
									pixelX++;
								}
							}
							else
							{
								for (int bit = 7; bit >= lastBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (byteValue & mask) >> bit;
									collective.aobo(pixelX, pixelY, pixel);
									pixelX++;
								}
								// The last byte of each row advances to the next pixel row and
								// resets the column.
								pixelY++;
								pixelX = 0;
							}
						}
					}
				}

				// Each symbol is cut at a running x offset: widths 3 and 5 give slices starting at
				// 0 and 3.
				int offset = 0;
				for (int k = firstInClass; k < i; k++)
				{
					symbols[importedCount + k] = collective.aobo(offset, 0, widths[k], classHeight);
					offset += widths[k];
				}
			}
		}

		// Export flags come as alternating runs over all symbols, starting with a skipped run:
		// runs 2 and 3 over 5 symbols skip 0–1 and export 2–4.
		qrf = new BitmapRegion[qrd];
		int exportIndex = 0;
		i = 0;
		bool exporting = false;
		while (i < importedCount + qre)
		{
			int runLength;
			if (useHuffman)
			{
				runLength = DataSource.aijz(qrj.aijk).aciq();
			}
			else
			{
				runLength = ColorTable.achw(ColorTable.achv()).aciq();
			}

			// Rejects a negative run or one that goes past the last symbol.
			if (runLength < 0 || runLength > importedCount + qre - i)
			{
				throw new System.IO.InvalidDataException();
			}

			if (exporting)
			{
				// Rejects an exported run that would go beyond the qrd slots of qrf; any slots
				// never filled stay null.
				if (runLength > qrd - exportIndex)
				{
					throw new System.IO.InvalidDataException();
				}
				for (int k = 0; k < runLength; k++)
				{
					qrf[exportIndex++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exporting = !exporting;
		}

		int contextRetained = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		// Retained state is kept only for the arithmetic path, so a later dictionary that sets
		// contextUsed can start from it.
		if (!useHuffman && contextRetained == 1)
		{
			qrh = qrh.acin();
			if (refineAggregate == 1)
			{
				qri = qri.acin();
			}
		}
		Context.apuu();
	}

	/// <summary>
	/// Reads a big-endian 16-bit flag word, then the signed value pairs the flags call for, then
	/// the exported and new symbol counts as big-endian 32-bit values, in that order.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		Context.apus(flagBytes);
		int flags = qrk.ReadInt16BigEndian(flagBytes);
		qrg.setFlags(flags);
		int useHuffman = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
		int template = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
		if (useHuffman == 0)
		{
			// A nonzero template needs one value pair, and template 0 needs four.
			if (template != 0)
			{
				qrm[0] = ReadSignedShort();
				qrn[0] = ReadSignedShort();
			}
			else
			{
				qrm[0] = ReadSignedShort();
				qrn[0] = ReadSignedShort();
				qrm[1] = ReadSignedShort();
				qrn[1] = ReadSignedShort();
				qrm[2] = ReadSignedShort();
				qrn[2] = ReadSignedShort();
				qrm[3] = ReadSignedShort();
				qrn[3] = ReadSignedShort();
			}
		}

		int refineAggregate = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
		int refinementTemplate = qrg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
		// The refinement pairs are only present when refinement is on and its template is 0.
		if (refineAggregate != 0 && refinementTemplate == 0)
		{
			qro[0] = ReadSignedShort();
			qrp[0] = ReadSignedShort();
			qro[1] = ReadSignedShort();
			qrp[1] = ReadSignedShort();
		}

		short[] exportedBytes = new short[4];
		Context.apus(exportedBytes);
		int exportedCount = qrk.ReadInt32BigEndian(exportedBytes);
		if (exportedCount < 0)
		{
			throw new System.IO.InvalidDataException();
		}
		qrd = exportedCount;
		short[] newBytes = new short[4];
		Context.apus(newBytes);
		int newCount = qrk.ReadInt32BigEndian(newBytes);
		if (newCount < 0)
		{
			throw new System.IO.InvalidDataException();
		}
		qre = newCount;
	}

	/// <summary>
	/// Returns the qrf array itself, which is null until Decode7 has run.
	/// </summary>
	public BitmapRegion[] GetPages()
	{
		return qrf;
	}
}
