/// <summary>
/// Decodes a dictionary of symbol bitmaps from kpg. ReadHeader parses the flag word, the adaptive
/// pixel offsets and the exported and new symbol counts. BuildPages then gathers symbols imported
/// from referenced dictionaries and decodes the new ones height class by height class, using
/// Huffman tables through kpd or kpe otherwise. It then picks the exported symbols by alternating
/// run lengths into pxp, which GetPages returns. Other dictionaries read PageCount and GetPages
/// when they import from this one, so BuildPages must run first.
/// </summary>
internal class ImageTileSet : Element2
{
	/// <summary>
	/// This is the exported symbol count (pxn) from the header, and it sizes pxp.
	/// </summary>
	internal int PageCount
	{
		get { return pxn; }
		set { pxn = value; }
	}

	public ImageTileSet(DocumentReader reader)            : base(reader)
	{
		// pxw/pxx hold up to four generic adaptive offsets and pxy/pxz two refinement offsets;
		// ReadHeader fills them.
		pxq = new FlagStore();
		pxt = new HeaderReader();
		pxu = new ByteLayout();
		pxv = new ChannelLookup();
		pxw = new short[4];
		pxx = new short[4];
		pxy = new short[2];
		pxz = new short[2];
	}

	public override void BuildPages()
	{
		int stringKey = 6;

		// This must come first, because it sets pxo, pxn and the offset arrays used below.
		ReadHeader();

		int importedCount = 0;
		// Only referenced elements whose kpc.ndo() is 0 count as imported dictionaries, and their
		// PageCount values are summed; new symbols are indexed after them.
		int referenceCount = kpc.ndq();
		int[] references = kpc.ndr();
		for (int r = 0; r < referenceCount; r++)
		{
			Element2 referenced = kpg.FindElement(references[r]);
			if (referenced.kpc.ndo() == 0)
			{
				importedCount += ((ImageTileSet) referenced).PageCount;
			}
		}

		int codeLength = 0;
		// codeLength is the smallest n with 2^n >= importedCount + pxo, the bit width of a symbol
		// id; for 5 symbols, bound runs 1, 2, 4, 8, giving 3, and for 0 or 1 symbols it is 0.
		for (int bound = 1; bound < importedCount + pxo; bound <<= 1)
		{
			codeLength++;
		}

		// Layout is imported symbols in reference order, followed by new symbol i at importedCount
		// + i.
		Block[] symbols = new Block[importedCount + pxo];
		int symbolIndex = 0;
		// After the loop this holds the last imported dictionary, whose retained pxr/pxs contexts
		// are reused when contextUsed is set.
		ImageTileSet lastImported = null;
		for (int r = 0; r < referenceCount; r++)
		{
			Element2 referenced = kpg.FindElement(references[r]);
			if (referenced.kpc.ndo() != 0)
			{
				continue;
			}

			lastImported = (ImageTileSet) referenced;
			for (int p = 0; p < lastImported.PageCount; p++)
			{
				symbols[symbolIndex++] = lastImported.GetPages()[p];
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		bool huffman = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		int heightSelection = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int widthSelection = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int bitmapSizeSelection = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int aggregateSelection = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

		if (huffman)
		{
			// Only selection values 0 and 1 pick a table; any other value leaves it null.
			if (heightSelection == 0)
			{
				heightTable = pxt.ahpt;
			}
			else if (heightSelection == 1)
			{
				heightTable = pxt.ahpu;
			}

			if (widthSelection == 0)
			{
				widthTable = pxt.ahpr;
			}
			else if (widthSelection == 1)
			{
				widthTable = pxt.ahps;
			}

			if (bitmapSizeSelection == 0)
			{
				bitmapSizeTable = pxt.ahpq;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = pxt.ahpq;
			}
		}

		int contextUsed = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int template = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		// Without Huffman, kpe is set up with the template and either the inherited context or
		// null, then with codeLength.
		if (!huffman)
		{
			if (contextUsed != 0 && lastImported != null)
			{
				kpe.abos(template, lastImported.pxr);
			}
			else
			{
				kpe.abos(template, (ImageSink) null);
			}

			kpe.abos(codeLength);
			kpe.abot();
		}

		int refinementAggregate = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int refinementTemplate = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (refinementAggregate != 0)
		{
			if (contextUsed != 0 && lastImported != null)
			{
				kpe.abof(refinementTemplate, lastImported.pxs);
			}
			else
			{
				kpe.abof(refinementTemplate, (ImageSink) null);
			}
		}

		// Each outer pass decodes one height class: a height delta is added to the running height,
		// then width deltas follow until abpc() reports none. widths is filled only in the
		// collective-bitmap case.
		int[] widths = new int[pxo];
		int height = 0;
		int i = 0;
		while (i < pxo)
		{
			int heightDelta;
			if (huffman)
			{
				heightDelta = kpd.ahqf(heightTable).abpb();
			}
			else
			{
				heightDelta = kpe.abof(kpe.aboe()).abpb();
			}

			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int classStart = i;

			while (true)
			{
				BitCounter widthDelta;
				if (huffman)
				{
					widthDelta = kpd.ahqf(widthTable);
				}
				else
				{
					widthDelta = kpe.abof(kpe.abof());
				}

				if (!widthDelta.abpc())
				{
					break;
				}

				// This check comes after the end test, so a class may end exactly at pxo but no
				// extra symbol is accepted.
				if (i >= pxo)
				{
					throw new System.IO.InvalidDataException("Symbol dictionary defines more symbols than declared.");
				}

				width += widthDelta.abpb();

				if (huffman && refinementAggregate == 0)
				{
					widths[i] = width;
					totalWidth += width;
				}
				else if (refinementAggregate == 1)
				{
					int instanceCount;
					if (huffman)
					{
						instanceCount = kpd.ahqf(aggregateTable).abpb();
					}
					else
					{
						instanceCount = kpe.abof(kpe.aboh()).abpb();
					}

					// A single instance refines one symbol that already exists; its id must be
					// below importedCount + i, which means imported or decoded earlier.
					if (instanceCount == 1)
					{
						int symbolId;
						int deltaX;
						int deltaY;
						if (huffman)
						{
							symbolId = kpg.ReadBitsValue(codeLength);
							deltaX = kpd.ahqf(pxt.ahqe).abpb();
							deltaY = kpd.ahqf(pxt.ahqe).abpb();
							kpg.AlignToByte();
							kpe.abot();
						}
						else
						{
							symbolId = (int) kpe.abos((long) codeLength, kpe.abor());
							deltaX = kpe.abof(kpe.abom()).abpb();
							deltaY = kpe.abof(kpe.abon()).abpb();
						}

						if (symbolId < 0 || symbolId >= importedCount + i)
						{
							throw new System.IO.InvalidDataException("Refinement references an undefined symbol.");
						}

						Block refined = new Block(width, height, kpe, kpd, kpf);
						refined.anhu(refinementTemplate, false, symbols[symbolId], deltaX, deltaY, pxy, pxz);
						symbols[importedCount + i] = refined;
					}
					else
					{
						// Several instances are decoded as an aggregate drawn from the symbols
						// defined so far.
						Block aggregate = new Block(width, height, kpe, kpd, kpf);
						aggregate.anhu(huffman, true, instanceCount, 0, importedCount + i, (int[][]) null, codeLength, symbols, 0, 0, false, 1, 0, pxt.ahpv, pxt.ahpx, pxt.ahqa, pxt.ahqe, pxt.ahqe, pxt.ahqe, pxt.ahqe, pxt.ahpq, refinementTemplate, pxy, pxz, kpg);
						symbols[importedCount + i] = aggregate;
					}
				}
				else
				{
					Block generic = new Block(width, height, kpe, kpd, kpf);
					generic.anhu(false, template, false, false, (Block) null, pxw, pxx, 0);
					symbols[importedCount + i] = generic;
				}

				i++;
			}

			// With Huffman and no refinement, the whole class is one bitmap of summed widths,
			// later split into symbols. A nonzero bitmapSize means it is decoded with that size;
			// zero means raw rows follow.
			if (huffman && refinementAggregate == 0)
			{
				int bitmapSize = kpd.ahqf(bitmapSizeTable).abpb();
				kpg.AlignToByte();
				Block collective = new Block(totalWidth, height, kpe, kpd, kpf);

				if (bitmapSize != 0)
				{
					collective.anhu(true, 0, false, false, (Block) null, (short[]) null, (short[]) null, bitmapSize);
				}
				else
				{
					int lastBits = totalWidth % 8;
					// rowBytes = ceil(totalWidth / 8); for a width of 16, each row takes 2 bytes
					// and lastBits is 0.
					int rowBytes = (int) System.Math.Ceiling(totalWidth / 8d);
					short[] raw = new short[height * (totalWidth + 7 >> 3)];
					kpg.ReadShorts(raw);
					short[][] rows = pxv.pxl(height, rowBytes);

					int rawIndex = 0;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < rowBytes; x++)
						{
							rows[y][x] = raw[rawIndex];
							rawIndex++;
						}
					}

					int row = 0;
					int column = 0;
					// Bits are read most significant first. The last byte of a row stops at bit
					// lastBits, then the column resets and the row advances.
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < rowBytes; x++)
						{
							short value = rows[y][x];
							if (x != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short) (1 << bit);
									collective.anhu(column, row, (value & mask) >> bit);
									column++;
								}
							}
							else
							{
								for (int bit = 7; bit >= lastBits; bit--)
								{
									short mask = (short) (1 << bit);
									collective.anhu(column, row, (value & mask) >> bit);
									column++;
								}

								row++;
								column = 0;
							}
						}
					}
				}

				// Slices are cut at running offsets, so widths 3 and 5 give slices at columns 0
				// and 3.
				int offset = 0;
				for (int k = classStart; k < i; k++)
				{
					symbols[importedCount + k] = collective.anhu(offset, 0, widths[k], height);
					offset += widths[k];
				}
			}
		}

		// Runs alternate skip and export, starting with skip: for 5 symbols, runs 1, 3, 1 skip
		// symbol 0, export symbols 1–3 and skip symbol 4. A negative run, one past the remaining
		// symbols or one past the remaining export slots is rejected.
		pxp = new Block[pxn];
		int exported = 0;
		bool exporting = false;
		i = 0;
		while (i < importedCount + pxo)
		{
			int runLength;
			if (huffman)
			{
				runLength = kpd.ahqf(pxt.ahpq).abpb();
			}
			else
			{
				runLength = kpe.abof(kpe.abog()).abpb();
			}

			if (runLength < 0 || runLength > importedCount + pxo - i)
			{
				throw new System.IO.InvalidDataException("Symbol export run exceeds the symbol count.");
			}

			if (exporting)
			{
				if (runLength > pxn - exported)
				{
					throw new System.IO.InvalidDataException("Symbol dictionary exports more symbols than declared.");
				}

				for (int k = 0; k < runLength; k++)
				{
					pxp[exported++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}

			exporting = !exporting;
		}

		int retainContexts = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		// Retained contexts replace pxr/pxs with their aboy() results, so a later dictionary can
		// take them through lastImported.
		if (!huffman && retainContexts == 1)
		{
			pxr = pxr.aboy();
			if (refinementAggregate == 1)
			{
				pxs = pxs.aboy();
			}
		}

		// The stream is left byte-aligned for whatever follows the dictionary.
		kpg.AlignToByte();
	}

	/// <summary>
	/// Reads fields in stream order. First the 2-short flag word goes through pxu.pzg into pxq.
	/// Without Huffman, one generic offset pair is read if template is nonzero and four pairs if it
	/// is zero. Two refinement pairs are read only for refinement with template 0. Last, two
	/// 4-short counts become pxn and pxo.
	/// </summary>
	private void ReadHeader()
	{
		int stringKey = 18;

		short[] header = new short[2];
		kpg.ReadShorts(header);
		pxq.setFlags(pxu.pzg(header));
		int huffman = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int template = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

		if (huffman == 0)
		{
			if (template != 0)
			{
				pxw[0] = kpj();
				pxx[0] = kpj();
			}
			else
			{
				pxw[0] = kpj();
				pxx[0] = kpj();
				pxw[1] = kpj();
				pxx[1] = kpj();
				pxw[2] = kpj();
				pxx[2] = kpj();
				pxw[3] = kpj();
				pxx[3] = kpj();
			}
		}

		int refinementAggregate = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int refinementTemplate = pxq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

		if (refinementAggregate != 0 && refinementTemplate == 0)
		{
			pxy[0] = kpj();
			pxz[0] = kpj();
			pxy[1] = kpj();
			pxz[1] = kpj();
		}

		short[] exportedCount = new short[4];
		kpg.ReadShorts(exportedCount);
		pxn = pxu.pzf(exportedCount);
		short[] newCount = new short[4];
		kpg.ReadShorts(newCount);
		pxo = pxu.pzf(newCount);
	}

	public Block[] GetPages()
	{
		// This is null until BuildPages runs, and callers get the stored array itself.
		return pxp;
	}
}
