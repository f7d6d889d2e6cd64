/*
 * Decodes a symbol dictionary segment into an array of DecodedBlock symbols. kcb first reads the
 * header flags, template offsets and two counts (kbm exported, kbn new). DecodeLayers then
 * collects exported symbols from referred dictionary segments, decodes the new symbols one height
 * class at a time (generic, refined, aggregate or sliced from a collective bitmap) and picks the
 * exported ones into kbo by alternating run lengths. Other dictionaries import kbo through kbm,
 * which GetCount and SetCount also expose.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal partial class ImageDecoder : DecoderBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCount()
	{
		return kbm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCount(int count)
	{
		kbm = count;
	}

	/// <summary>
	/// kbv and kbw get four slots and kbx and kby two, which kcb fills with template offsets.
	/// </summary>
	public ImageDecoder(DocumentContext context)
		: base(context)
	{
		kbp = new FlagStore();
		kbs = new ValueTableSet();
		kbt = new CodeReader();
		kbu = new RowBuilder();
		kbv = new short[4];
		kbw = new short[4];
		kbx = new short[2];
		kby = new short[2];
	}

	public override void DecodeLayers()
	{
		int key = 12;
		int i;
		// kcb must run first because it sets kbm and kbn, which every check and loop below uses.
		kcb();
		int importedCount = 0;
		int referredCount = gsu.hwr();
		int[] referredSegments = gsu.hws();
		// This first pass only sums the export counts of referred segments whose hwp() is 0; the
		// long cast catches overflow before the add.
		for (int e = 0; e < referredCount; e++)
		{
			DecoderBase segment = gsy.abfg(referredSegments[e]);
			if (segment.gsu.hwp() == 0)
			{
				int segmentCount = ((ImageDecoder)segment).kbm;
				if (segmentCount < 0 || (long)importedCount + segmentCount > int.MaxValue)
				{
					throw new InvalidDataException("Invalid symbol dictionary.");
				}
				importedCount += segmentCount;
			}
		}
		// The export count cannot exceed the symbols available, so with 3 imported and 5 new
		// symbols kbm may be at most 8.
		if (kbn < 0 || kbm < 0 || (long)importedCount + kbn > int.MaxValue || kbm > importedCount + kbn)
		{
			throw new InvalidDataException("Invalid symbol dictionary.");
		}

		int codeLength = 0;
		// codeLength is the number of bits needed to index every symbol: a total of 5 runs i
		// through 1, 2 and 4 and stops at 8, giving 3. A total of 0 or 1 gives 0.
		for (i = 1; i < importedCount + kbn; i <<= 1)
		{
			codeLength++;
		}

		DecodedBlock[] symbols = new DecodedBlock[importedCount + kbn];
		int symbolIndex = 0;
		ImageDecoder lastDictionary = null;
		// Copying in referral order puts imported symbols at indices 0 to importedCount-1; new
		// symbols follow them at importedCount+i.
		for (i = 0; i < referredCount; i++)
		{
			DecoderBase segment = gsy.abfg(referredSegments[i]);
			if (segment.gsu.hwp() == 0)
			{
				lastDictionary = (ImageDecoder)segment;
				for (int p = 0; p < lastDictionary.kbm; p++)
				{
					symbols[symbolIndex++] = lastDictionary.kbo[p];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = kbp.GetFlagValue(PdfNamedAction.b("", key)) != 0;
		int heightSelector = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int widthSelector = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int sizeSelector = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int aggregateSelector = kbp.GetFlagValue(PdfNamedAction.b("", key));
		// Selector values other than those tested leave their table null.
		if (useHuffman)
		{
			if (heightSelector == 0)
			{
				heightTable = kbs.vry;
			}
			else if (heightSelector == 1)
			{
				heightTable = kbs.vrz;
			}
			if (widthSelector == 0)
			{
				widthTable = kbs.vrw;
			}
			else if (widthSelector == 1)
			{
				widthTable = kbs.vrx;
			}
			if (sizeSelector == 0)
			{
				sizeTable = kbs.vrv;
			}
			if (aggregateSelector == 0)
			{
				aggregateTable = kbs.vrv;
			}
		}

		int contextUsed = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int template = kbp.GetFlagValue(PdfNamedAction.b("", key));
		if (!useHuffman)
		{
			// Saved coding state (kbq) from the last imported dictionary is reused only when
			// contextUsed is set and at least one dictionary was imported; otherwise decoding
			// starts from null.
			if (contextUsed != 0 && lastDictionary != null)
			{
				gsw.rdd(template, lastDictionary.kbq);
			}
			else
			{
				gsw.rdd(template, (PdfDestination)null);
			}
			gsw.rdd(codeLength);
			gsw.rde();
		}

		int refinementAggregate = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int refinementTemplate = kbp.GetFlagValue(PdfNamedAction.b("", key));
		if (refinementAggregate != 0)
		{
			// The refinement state kbr is chosen by the same rule as kbq above.
			if (contextUsed != 0 && lastDictionary != null)
			{
				gsw.rcq(refinementTemplate, lastDictionary.kbr);
			}
			else
			{
				gsw.rcq(refinementTemplate, (PdfDestination)null);
			}
		}

		int[] collectiveWidths = new int[kbn];
		int classHeight = 0;
		i = 0;
		// Each pass of the outer loop is one height class. Height deltas accumulate, so deltas 4
		// then 2 give classes of height 4 and 6. Width deltas likewise accumulate within a class
		// until rdn() reports the end.
		while (i < kbn)
		{
			int heightDelta = useHuffman ? gsv.vsk(heightTable).rdm() : gsw.rcq(gsw.rcp()).rdm();
			classHeight += heightDelta;
			int symbolWidth = 0;
			int totalWidth = 0;
			int classStart = i;
			while (true)
			{
				ValueReader widthReader = useHuffman ? gsv.vsk(widthTable) : gsw.rcq(gsw.rcq());
				if (!widthReader.rdn())
				{
					break;
				}
				// Reading more symbols than kbn declares is rejected before anything is written
				// into symbols.
				if (i >= kbn)
				{
					throw new InvalidDataException("Invalid symbol dictionary.");
				}
				int widthDelta = widthReader.rdm();
				symbolWidth += widthDelta;
				// There are three cases: Huffman without refinement only records widths for a
				// later collective bitmap; no refinement decodes a generic bitmap; refinement
				// reads an instance count.
				if (useHuffman && refinementAggregate == 0)
				{
					collectiveWidths[i] = symbolWidth;
					totalWidth += symbolWidth;
				}
				else if (refinementAggregate != 1)
				{
					DecodedBlock genericSymbol = new DecodedBlock(symbolWidth, classHeight, gsw, gsv, gsx);
					genericSymbol.aaaq(false, template, false, false, (DecodedBlock)null, kbv, kbw, 0);
					symbols[importedCount + i] = genericSymbol;
				}
				else
				{
					int instanceCount = useHuffman ? gsv.vsk(aggregateTable).rdm() : gsw.rcq(gsw.rcs()).rdm();
					// A count of 1 refines a single earlier symbol; any other count builds an
					// aggregate from the symbols decoded so far.
					if (instanceCount != 1)
					{
						DecodedBlock aggregateSymbol = new DecodedBlock(symbolWidth, classHeight, gsw, gsv, gsx);
						aggregateSymbol.aaaq(useHuffman, true, instanceCount, 0, importedCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, kbs.vsa, kbs.vsc, kbs.vsf, kbs.vsj, kbs.vsj, kbs.vsj, kbs.vsj, kbs.vrv, refinementTemplate, kbx, kby, gsy);
						symbols[importedCount + i] = aggregateSymbol;
					}
					else
					{
						int referenceIndex;
						int referenceDx;
						int referenceDy;
						if (useHuffman)
						{
							referenceIndex = gsy.abff(codeLength);
							referenceDx = gsv.vsk(kbs.vsj).rdm();
							referenceDy = gsv.vsk(kbs.vsj).rdm();
							gsy.abfe();
							gsw.rde();
						}
						else
						{
							referenceIndex = (int)gsw.rdd((long)codeLength, gsw.rdc());
							referenceDx = gsw.rcq(gsw.rcx()).rdm();
							referenceDy = gsw.rcq(gsw.rcy()).rdm();
						}
						// The reference may only be an imported symbol or a new symbol already
						// decoded, that is, an index below importedCount + i.
						if (referenceIndex < 0 || referenceIndex >= importedCount + i)
						{
							throw new InvalidDataException("Invalid symbol dictionary.");
						}
						DecodedBlock referenceSymbol = symbols[referenceIndex];
						DecodedBlock refinedSymbol = new DecodedBlock(symbolWidth, classHeight, gsw, gsv, gsx);
						refinedSymbol.aaaq(refinementTemplate, false, referenceSymbol, referenceDx, referenceDy, kbx, kby);
						symbols[importedCount + i] = refinedSymbol;
					}
				}
				i++;
			}

			// The whole class is stored as one bitmap. A nonzero size means it is decoded by aaaq;
			// zero means raw packed bytes follow.
			if (useHuffman && refinementAggregate == 0)
			{
				int collectiveSize = gsv.vsk(sizeTable).rdm();
				gsy.abfe();
				DecodedBlock collectiveBitmap = new DecodedBlock(totalWidth, classHeight, gsw, gsv, gsx);
				if (collectiveSize != 0)
				{
					collectiveBitmap.aaaq(true, 0, false, false, (DecodedBlock)null, (short[])null, (short[])null, collectiveSize);
				}
				else
				{
					int padding = totalWidth % 8;
					int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
					// Rows are packed to whole bytes, so height 3 and total width 16 give 3 * 2 =
					// 6 bytes.
					int dataLength = classHeight * ((totalWidth + 7) >> 3);
					short[] data = new short[dataLength];
					gsy.abfc(data);
					short[][] rows = kbu.kbk(classHeight, bytesPerRow);
					int dataIndex = 0;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							rows[row][column] = data[dataIndex];
							dataIndex++;
						}
					}
					int y = 0;
					int x = 0;
					// Bits are read most significant first. Finishing a row's last byte advances y
					// and resets x to 0.
					for (int rowIndex = 0; rowIndex < classHeight; rowIndex++)
					{
						for (int byteIndex = 0; byteIndex < bytesPerRow; byteIndex++)
						{
							if (byteIndex == bytesPerRow - 1)
							{
								short lastByte = rows[rowIndex][byteIndex];
								for (int bit = 7; bit >= padding; bit--)
								{
									short mask = (short)(1 << bit);
									int value = (lastByte & mask) >> bit;
									collectiveBitmap.aaaq(x, y, value);
									x++;
								}
								y++;
								x = 0;
							}
							else
							{
								short currentByte = rows[rowIndex][byteIndex];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int value = (currentByte & mask) >> bit;
									collectiveBitmap.aaaq(x, y, value);
									x++;
								}
							}
						}
					}
				}
				int offset = 0;
				// The class bitmap is cut left to right by the recorded widths, so widths 3 and 5
				// become slices at offsets 0 and 3.
				for (int index = classStart; index < i; index++)
				{
					symbols[importedCount + index] = collectiveBitmap.aaaq(offset, 0, collectiveWidths[index], classHeight);
					offset += collectiveWidths[index];
				}
			}
		}

		// Run lengths alternate between skipped and exported, starting with skipped. Runs 2, 3
		// skip symbols 0 and 1 and export 2 to 4. A run may be 0.
		kbo = new DecodedBlock[kbm];
		int exportIndex = i = 0;
		bool exportFlag = false;
		while (i < importedCount + kbn)
		{
			int runLength = useHuffman ? gsv.vsk(kbs.vrv).rdm() : gsw.rcq(gsw.rcr()).rdm();
			if (runLength < 0 || runLength > importedCount + kbn - i)
			{
				throw new InvalidDataException("Invalid symbol dictionary.");
			}
			if (exportFlag)
			{
				// This guard stops more exports than kbm from writing past the end of kbo.
				if (runLength > kbm - exportIndex)
				{
					throw new InvalidDataException("Invalid symbol dictionary.");
				}
				for (int k = 0; k < runLength; k++)
				{
					kbo[exportIndex++] = symbols[i++];
				}
			}
			else
			{
				i += runLength;
			}
			exportFlag = !exportFlag;
		}

		int contextRetained = kbp.GetFlagValue(PdfNamedAction.b("", key));
		// Retained state replaces kbq and kbr with their rdj() results, so a later dictionary that
		// sets contextUsed can continue from it.
		if (!useHuffman && contextRetained == 1)
		{
			kbq = kbq.rdj();
			if (refinementAggregate == 1)
			{
				kbr = kbr.rdj();
			}
		}
		gsy.abfe();
	}

	/// <summary>
	/// Fields are consumed in stream order: a flags word, template offsets via gtb, then the two
	/// 4-value counts for kbm and kbn. Four offset pairs are read when both flags are zero and one
	/// pair when only the second is set. Two refinement pairs are read only when refinement is on
	/// with template 0.
	/// </summary>
	private void kcb()
	{
		int key = 17;
		short[] array = new short[2];
		gsy.abfc(array);
		int num = kbt.kdd(array);
		kbp.setFlags(num);
		int num2 = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int num3 = kbp.GetFlagValue(PdfNamedAction.b("", key));
		if (num2 == 0)
		{
			if (num3 != 0)
			{
				kbv[0] = gtb();
				kbw[0] = gtb();
			}
			else
			{
				kbv[0] = gtb();
				kbw[0] = gtb();
				kbv[1] = gtb();
				kbw[1] = gtb();
				kbv[2] = gtb();
				kbw[2] = gtb();
				kbv[3] = gtb();
				kbw[3] = gtb();
			}
		}
		int refinement = kbp.GetFlagValue(PdfNamedAction.b("", key));
		int refinementTemplate = kbp.GetFlagValue(PdfNamedAction.b("", key));
		if (refinement != 0 && refinementTemplate == 0)
		{
			kbx[0] = gtb();
			kby[0] = gtb();
			kbx[1] = gtb();
			kby[1] = gtb();
		}
		short[] obj = new short[4];
		gsy.abfc(obj);
		int num4 = kbt.kdc(obj);
		kbm = num4;
		short[] obj2 = new short[4];
		gsy.abfc(obj2);
		int num5 = kbt.kdc(obj2);
		kbn = num5;
	}

	/// <summary>
	/// Returns the exported symbols that DecodeLayers stores.
	/// </summary>
	public DecodedBlock[] GetLayerArray()
	{
		return kbo;
	}
}
