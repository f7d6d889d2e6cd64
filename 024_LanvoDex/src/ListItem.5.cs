/*
 * Decodes a dictionary of entries from the stream kku. ReadHeader reads the flags, position pairs
 * and two counts. plb then puts the entries of referenced type-0 handles ahead of pko newly
 * decoded ones and keeps the pkn exported entries in pkp, which GetEntries returns. A flag chosen
 * once decides whether each value comes from kks with its contexts or from kkr with tables from
 * pkt. ReadHeader runs first, since the array sizes depend on pko and pkn.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal partial class ListItem : FontHandle
{
	internal int EntryCount
	{
		get
		{
			return pkn;
		}
		set
		{
			pkn = value;
		}
	}

	/// <summary>
	/// ReadHeader fills only as many position pairs as the flags call for: four or one for direct
	/// decoding, two for refinement.
	/// </summary>
	public ListItem(ActionContext A_0)
		: base(A_0)
	{
		pkq = new spr4554();
		pkt = new TableProvider();
		pku = new ArrayEncoder();
		pkv = new TableGenerator();
		pkw = new short[4];
		pkx = new short[4];
		pky = new short[2];
		pkz = new short[2];
	}

	public override void plb()
	{
		int stringKey = 18;
		ReadHeader();
		IList aggregateHandles = new ArrayList();
		int importedCount = 0;
		// Adds up the exported counts of every referenced type-0 handle; their entries take the
		// lowest indices in the combined array.
		int handleCount = kkq.mux();
		int[] handleIds = kkq.muy();
		for (int index = 0; index < handleCount; index++)
		{
			FontHandle handle = kku.anjp(handleIds[index]);
			int handleType = handle.kkq.muv();
			if (handleType == 0)
			{
				importedCount += ((ListItem)handle).pkn;
			}
			else if (handleType == 53)
			{
				aggregateHandles.Add(handle);
			}
		}

		int codeLength = 0;
		// codeLength is the bit count needed to index every entry, for example 3 for 8 entries and
		// 4 for 9.
		for (int limit = 1; limit < importedCount + pko; limit <<= 1)
		{
			codeLength++;
		}

		RenderedEntry[] entries = new RenderedEntry[importedCount + pko];
		int entryIndex = 0;
		ListItem lastImported = null;
		for (int index = 0; index < handleCount; index++)
		{
			FontHandle handle = kku.anjp(handleIds[index]);
			if (handle.kkq.muv() == 0)
			{
				lastImported = (ListItem)handle;
				for (int item = 0; item < lastImported.pkn; item++)
				{
					entries[entryIndex++] = lastImported.pkp[item];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] bitmapSizeTable = null;
		int[][] aggregateTable = null;
		// The flags come from pkq after ReadHeader set them. A selection value with no branch here
		// leaves its table null.
		bool useTables = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
		int heightSelection = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int widthSelection = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int bitmapSizeSelection = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int aggregateSelection = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (useTables)
		{
			if (heightSelection == 0)
			{
				heightTable = pkt.agij;
			}
			else if (heightSelection == 1)
			{
				heightTable = pkt.agik;
			}
			if (widthSelection == 0)
			{
				widthTable = pkt.agih;
			}
			else if (widthSelection == 1)
			{
				widthTable = pkt.agii;
			}
			if (bitmapSizeSelection == 0)
			{
				bitmapSizeTable = pkt.agig;
			}
			if (aggregateSelection == 0)
			{
				aggregateTable = pkt.agig;
			}
		}

		int contextUsed = pkq.GetFlagValue("flags");
		int template = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (!useTables)
		{
			// Contexts from the last imported dictionary are reused only when the context flag is
			// set; otherwise null is passed.
			if (contextUsed == 0 || lastImported == null)
			{
				kks.aaoi(template, (ClipState)null);
			}
			else
			{
				kks.aaoi(template, lastImported.pkr);
			}
			kks.aaoi(codeLength);
			kks.aaoj();
		}

		int refinement = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int refinementTemplate = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		if (refinement != 0)
		{
			if (contextUsed == 0 || lastImported == null)
			{
				kks.aanv(refinementTemplate, (ClipState)null);
			}
			else
			{
				kks.aanv(refinementTemplate, lastImported.pks);
			}
		}

		int[] symbolWidths = new int[pko];
		int heightTotal = 0;
		int symbol = 0;
		// Each pass decodes one height class: a height delta added to the running height, then
		// symbols of that height.
		while (symbol < pko)
		{
			int heightDelta;
			if (!useTables)
			{
				heightDelta = kks.aanv(kks.aanu()).aaor();
			}
			else
			{
				heightDelta = kkr.agiv(heightTable).aaor();
			}
			heightTotal += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int classStart = symbol;
			// Width deltas add up within the class; a code for which aaos() is false ends the
			// class.
			while (true)
			{
				spr2972 widthCode;
				if (!useTables)
				{
					widthCode = kks.aanv(kks.aanv());
				}
				else
				{
					widthCode = kkr.agiv(widthTable);
				}
				if (!widthCode.aaos())
				{
					break;
				}
				int widthDelta = widthCode.aaor();
				width += widthDelta;
				// With tables and no refinement, only widths are stored here; the bitmaps come
				// later from one shared bitmap.
				if (useTables && refinement == 0)
				{
					symbolWidths[symbol] = width;
					totalWidth += width;
				}
				else if (refinement != 1)
				{
					RenderedEntry direct = new RenderedEntry(width, heightTotal, kks, kkr, kkt);
					direct.alua(false, template, false, false, (RenderedEntry)null, pkw, pkx, 0);
					entries[importedCount + symbol] = direct;
				}
				else
				{
					int aggregateCount;
					if (!useTables)
					{
						aggregateCount = kks.aanv(kks.aanx()).aaor();
					}
					else
					{
						aggregateCount = kkr.agiv(aggregateTable).aaor();
					}
					// A count other than 1 builds an aggregate from earlier entries. A count of 1
					// refines one existing entry, picked by a codeLength-bit index and moved by
					// two offsets.
					if (aggregateCount != 1)
					{
						RenderedEntry aggregate = new RenderedEntry(width, heightTotal, kks, kkr, kkt);
						aggregate.alua(useTables, true, aggregateCount, 0, importedCount + symbol, (int[][])null, codeLength, entries, 0, 0, false, 1, 0, pkt.agil, pkt.agin, pkt.agiq, pkt.agiu, pkt.agiu, pkt.agiu, pkt.agiu, pkt.agig, refinementTemplate, pky, pkz, kku);
						entries[importedCount + symbol] = aggregate;
					}
					else
					{
						int referenceIndex;
						int offsetX;
						int offsetY;
						if (!useTables)
						{
							referenceIndex = (int)kks.aaoi((long)codeLength, kks.aaoh());
							offsetX = kks.aanv(kks.aaoc()).aaor();
							offsetY = kks.aanv(kks.aaod()).aaor();
						}
						else
						{
							referenceIndex = kku.anjo(codeLength);
							offsetX = kkr.agiv(pkt.agiu).aaor();
							offsetY = kkr.agiv(pkt.agiu).aaor();
							kku.anjn();
							kks.aaoj();
						}
						// The reference may be any imported entry or any new entry decoded
						// earlier.
						RenderedEntry reference = entries[referenceIndex];
						RenderedEntry refined = new RenderedEntry(width, heightTotal, kks, kkr, kkt);
						refined.alua(refinementTemplate, false, reference, offsetX, offsetY, pky, pkz);
						entries[importedCount + symbol] = refined;
					}
				}
				symbol++;
			}

			// The whole class shares one bitmap whose width is the sum of its symbols' widths. A
			// nonzero size means it is decoded through alua; zero means raw bytes follow.
			if (useTables && refinement == 0)
			{
				int bitmapSize = kkr.agiv(bitmapSizeTable).aaor();
				kku.anjn();
				RenderedEntry collective = new RenderedEntry(totalWidth, heightTotal, kks, kkr, kkt);
				if (bitmapSize != 0)
				{
					collective.alua(true, 0, false, false, (RenderedEntry)null, (short[])null, (short[])null, bitmapSize);
				}
				else
				{
					int remainderBits = totalWidth % 8;
					// Rows are padded to whole bytes: a width of 13 gives 2 bytes per row, so
					// height times 2 bytes are read.
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					int byteCount = heightTotal * (totalWidth + 7 >> 3);
					short[] raw = new short[byteCount];
					kku.anjl(raw);
					short[][] rows = pkv.pkl(heightTotal, rowBytes);
					int rawIndex = 0;
					for (int row = 0; row < heightTotal; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = raw[rawIndex];
							rawIndex++;
						}
					}
					// Bits are taken from the most significant bit first. pixelRow moves on only
					// after the last byte of a row.
					int pixelRow = 0;
					int pixelColumn = 0;
					for (int row = 0; row < heightTotal; row++)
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
									collective.alua(pixelColumn, pixelRow, pixel);
									pixelColumn++;
								}
							}
							else
							{
								for (int bit = 7; bit >= remainderBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.alua(pixelColumn, pixelRow, pixel);
									pixelColumn++;
								}
								pixelRow++;
								pixelColumn = 0;
							}
						}
					}
				}
				int offset = 0;
				// Slices the shared bitmap left to right. Widths 4 and 6 give slices at x 0 and x
				// 4.
				for (; classStart < symbol; classStart++)
				{
					entries[importedCount + classStart] = collective.alua(offset, 0, symbolWidths[classStart], heightTotal);
					offset += symbolWidths[classStart];
				}
			}
		}

		pkp = new RenderedEntry[pkn];
		int exportIndex = 0;
		int position = 0;
		bool exporting = false;
		// Run lengths alternate between skipping and exporting, starting with a skip. Runs 2 and 3
		// over five entries export entries 2 to 4 into pkp.
		while (position < importedCount + pko)
		{
			int runLength;
			if (!useTables)
			{
				runLength = kks.aanv(kks.aanw()).aaor();
			}
			else
			{
				runLength = kkr.agiv(pkt.agig).aaor();
			}
			if (!exporting)
			{
				position += runLength;
			}
			else
			{
				for (int count = 0; count < runLength; count++)
				{
					pkp[exportIndex++] = entries[position++];
				}
			}
			exporting = !exporting;
		}

		int retainContext = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		// Only when contexts were used and the retain flag is 1 are pkr and pks replaced through
		// aaoo(). A later dictionary that imports this one reads them.
		if (!useTables && retainContext == 1)
		{
			pkr = pkr.aaoo();
			if (refinement == 1)
			{
				pks = pks.aaoo();
			}
		}
		kku.anjn();
	}

	/// <summary>
	/// The reads must follow this exact order, since each call consumes the next bytes from kku.
	/// </summary>
	private void ReadHeader()
	{
		int stringKey = 1;
		short[] flagBytes = new short[2];
		kku.anjl(flagBytes);
		int flags = pku.pmf(flagBytes);
		pkq.setFlags(flags);
		int codingFlag = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int templateFlag = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		// Position pairs are read only when codingFlag is 0. A nonzero templateFlag needs one
		// pair, otherwise four are read.
		if (codingFlag == 0)
		{
			if (templateFlag != 0)
			{
				pkw[0] = kkx();
				pkx[0] = kkx();
			}
			else
			{
				pkw[0] = kkx();
				pkx[0] = kkx();
				pkw[1] = kkx();
				pkx[1] = kkx();
				pkw[2] = kkx();
				pkx[2] = kkx();
				pkw[3] = kkx();
				pkx[3] = kkx();
			}
		}
		int refineFlag = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		int refineTemplateFlag = pkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		// Two refinement pairs follow only when refinement is on and its template flag is 0.
		if (refineFlag != 0 && refineTemplateFlag == 0)
		{
			pky[0] = kkx();
			pkz[0] = kkx();
			pky[1] = kkx();
			pkz[1] = kkx();
		}
		// Each count is read from four bytes. pkn sizes the export array and pko is the number of
		// new entries.
		short[] exportedBytes = new short[4];
		kku.anjl(exportedBytes);
		pkn = pku.pme(exportedBytes);
		short[] newBytes = new short[4];
		kku.anjl(newBytes);
		pko = pku.pme(newBytes);
	}

	/// <summary>
	/// Returns the internal array itself, so callers share its contents; it is null until plb has
	/// run.
	/// </summary>
	public RenderedEntry[] GetEntries()
	{
		return pkp;
	}
}
