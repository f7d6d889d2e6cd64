/*
 * Decodes a symbol dictionary segment into an array of exported image tiles. Decode calls
 * ReadHeader for flags, pixel offset pairs and the two counts. It then collects the tiles exported
 * by referred type-0 segments and decodes newCount new symbols in height classes, through either
 * the table path (hjc) or the hjd path. Last, it reads alternating run lengths that choose which
 * symbols are exported. Decode reads count and tiles from referred dictionaries, so each of those
 * must be decoded first.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class ImageStreamDecoder : DecoderBase
{
	/// <summary>
	/// Number of symbols this dictionary exports; newCount is the number of symbols it decodes
	/// itself.
	/// </summary>
	private int count;

	private int newCount;

	private ImageTile[] tiles;

	/// <summary>
	/// Offset pairs used when decoding a new symbol directly; ReadHeader fills one pair or all
	/// four, depending on its flags.
	/// </summary>
	private short[] atX = new short[4];

	private short[] atY = new short[4];

	private short[] refinementAtX = new short[2];

	private short[] refinementAtY = new short[2];

	[SpecialName]
	internal int GetCount()
	{
		return count;
	}

	[SpecialName]
	internal void SetCount(int value)
	{
		count = value;
	}

	public ImageStreamDecoder(DecodingContext context)
		: base(context)
	{
		lsw = new BitReader();
		lsz = new CodeTables();
		lta = new CodeEncoder();
		ltb = new GridAllocator();
	}

	public override void Decode()
	{
		ReadHeader();

		int inputCount = 0;
		// Only referred segments of type 0 supply symbols; their exported counts add up to
		// inputCount.
		int referredCount = hjb.jlf();
		int[] referredSegments = hjb.jlg();
		for (int e = 0; e < referredCount; e++)
		{
			DecoderBase segment = hjf.adun(referredSegments[e]);
			int segmentType = segment.hjb.jld();
			if (segmentType == 0)
			{
				inputCount += ((ImageStreamDecoder)segment).count;
			}
		}

		// The long cast keeps the sum from overflowing, and count may not exceed the symbols on
		// hand; with 3 inherited and 2 new symbols, count can be at most 5.
		if ((long)inputCount + newCount > int.MaxValue || count > inputCount + newCount)
		{
			throw new InvalidDataException("Invalid symbol dictionary data.");
		}

		int codeLength = 0;
		// codeLength is the number of bits needed to index every symbol. With 5 symbols, limit
		// takes the values 1, 2 and 4, so codeLength is 3; with one symbol or none it stays 0.
		for (int limit = 1; limit < inputCount + newCount; limit <<= 1)
		{
			codeLength++;
		}

		// Inherited symbols fill the front in referral order, and new symbol i goes to slot
		// inputCount + i.
		ImageTile[] symbols = new ImageTile[inputCount + newCount];
		int symbolIndex = 0;
		ImageStreamDecoder lastDictionary = null;
		for (int i = 0; i < referredCount; i++)
		{
			DecoderBase referred = hjf.adun(referredSegments[i]);
			if (referred.hjb.jld() == 0)
			{
				// The last type-0 segment referred to is kept, and its lsx and lsy are reused when
				// contextUsed is set.
				lastDictionary = (ImageStreamDecoder)referred;
				for (int k = 0; k < lastDictionary.count; k++)
				{
					symbols[symbolIndex++] = lastDictionary.tiles[k];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool huffman = !(lsw.GetFlagValue(PdfNamedAction.b("", 4)) == 0);
		int heightSelection = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		int widthSelection = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		int sizeSelection = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		int aggregateSelection = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		// Selections 0 and 1 pick fixed tables from lsz; any other value leaves the table null.
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = lsz.ybo;
			}
			else if (heightSelection == 1)
			{
				heightTable = lsz.ybp;
			}
			else
			{
				heightTable = null;
			}

			if (widthSelection == 0)
			{
				widthTable = lsz.ybm;
			}
			else if (widthSelection == 1)
			{
				widthTable = lsz.ybn;
			}
			else
			{
				widthTable = null;
			}

			if (sizeSelection == 0)
			{
				sizeTable = lsz.ybl;
			}
			else
			{
				sizeTable = null;
			}

			if (aggregateSelection == 0)
			{
				aggregateTable = lsz.ybl;
			}
			else
			{
				aggregateTable = null;
			}
		}

		int contextUsed = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		int template = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		// On the hjd path the decoder is set up with the template and with either the previous
		// dictionary's lsx or null, then given codeLength.
		if (!huffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				hjd.thk(template, lastDictionary.lsx);
			}
			else
			{
				hjd.thk(template, (MatrixSink)null);
			}
			hjd.thk(codeLength);
			hjd.thl();
		}

		int refinementAggregate = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		int refinementTemplate = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		if (refinementAggregate != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				hjd.tgx(refinementTemplate, lastDictionary.lsy);
			}
			else
			{
				hjd.tgx(refinementTemplate, (MatrixSink)null);
			}
		}

		int[] widths = new int[newCount];
		int height = 0;
		int index = 0;
		// Each pass of the outer loop is one height class: the height grows by a decoded delta,
		// and the inner loop reads width deltas until thu() reports that the class has ended.
		while (index < newCount)
		{
			int heightDelta;
			if (!huffman)
			{
				heightDelta = hjd.tgx(hjd.tgw()).tht();
			}
			else
			{
				heightDelta = hjc.yca(heightTable).tht();
			}
			height += heightDelta;
			int width = 0;
			int totalWidth = 0;
			int firstIndex = index;

			while (true)
			{
				ValueReader reader;
				if (!huffman)
				{
					reader = hjd.tgx(hjd.tgx());
				}
				else
				{
					reader = hjc.yca(widthTable);
				}
				if (!reader.thu())
				{
					break;
				}
				// A further width after newCount symbols would write past the symbol array, so it
				// is rejected.
				if (index >= newCount)
				{
					throw new InvalidDataException("Invalid symbol dictionary data.");
				}
				int widthDelta = reader.tht();
				width += widthDelta;

				// On the table path without refinement, only widths are recorded here, and the
				// whole class is cut from one collective bitmap later. If refinementAggregate is
				// not 1, each symbol is decoded directly. Otherwise the symbol is composed from
				// other symbols or refined from one.
				if (huffman && refinementAggregate == 0)
				{
					widths[index] = width;
					totalWidth += width;
				}
				else if (refinementAggregate != 1)
				{
					ImageTile generic = new ImageTile(width, height, hjd, hjc, hje);
					generic.acol(false, template, false, false, (ImageTile)null, atX, atY, 0);
					symbols[inputCount + index] = generic;
				}
				else
				{
					int aggregateCount;
					if (!huffman)
					{
						aggregateCount = hjd.tgx(hjd.tgz()).tht();
					}
					else
					{
						aggregateCount = hjc.yca(aggregateTable).tht();
					}

					// A count other than 1 builds the symbol from aggregateCount earlier symbols;
					// exactly 1 refines a single earlier symbol by an x and y offset.
					if (aggregateCount != 1)
					{
						ImageTile aggregate = new ImageTile(width, height, hjd, hjc, hje);
						aggregate.acol(huffman, true, aggregateCount, 0, inputCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, lsz.ybq, lsz.ybs, lsz.ybv, lsz.ybz, lsz.ybz, lsz.ybz, lsz.ybz, lsz.ybl, refinementTemplate, refinementAtX, refinementAtY, hjf);
						symbols[inputCount + index] = aggregate;
					}
					else
					{
						int referenceIndex;
						int offsetX;
						int offsetY;
						if (!huffman)
						{
							referenceIndex = (int)hjd.thk((long)codeLength, hjd.thj());
							offsetX = hjd.tgx(hjd.the()).tht();
							offsetY = hjd.tgx(hjd.thf()).tht();
						}
						else
						{
							referenceIndex = hjf.adum(codeLength);
							offsetX = hjc.yca(lsz.ybz).tht();
							offsetY = hjc.yca(lsz.ybz).tht();
							hjf.adul();
							hjd.thl();
						}
						// A reference may name only a symbol that is already filled: an inherited
						// one or a new one before the current index.
						if (referenceIndex < 0 || referenceIndex >= inputCount + index)
						{
							throw new InvalidDataException("Invalid symbol dictionary data.");
						}
						ImageTile reference = symbols[referenceIndex];
						ImageTile refined = new ImageTile(width, height, hjd, hjc, hje);
						refined.acol(refinementTemplate, false, reference, offsetX, offsetY, refinementAtX, refinementAtY);
						symbols[inputCount + index] = refined;
					}
				}
				index++;
			}

			if (huffman && refinementAggregate == 0)
			{
				// The collective bitmap size decides how it is read: a nonzero size means coded
				// data of that length, and zero means raw bytes.
				int collectiveSize = hjc.yca(sizeTable).tht();
				hjf.adul();
				ImageTile collective = new ImageTile(totalWidth, height, hjd, hjc, hje);
				if (collectiveSize != 0)
				{
					collective.acol(true, 0, false, false, (ImageTile)null, (short[])null, (short[])null, collectiveSize);
				}
				else
				{
					int lastByteBits = totalWidth % 8;
					int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
					// Rows are padded to whole bytes; with totalWidth 10 and height 2, bytesPerRow
					// is 2 and byteCount is 4.
					int byteCount = height * (totalWidth + 7 >> 3);
					short[] bytes = new short[byteCount];
					hjf.aduj(bytes);
					short[][] rows = ltb.lsq(height, bytesPerRow);
					int byteIndex = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							rows[row][column] = bytes[byteIndex];
							byteIndex++;
						}
					}

					int y = 0;
					int x = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < bytesPerRow; column++)
						{
							if (column != bytesPerRow - 1)
							{
								short value = rows[row][column];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.acol(x, y, pixel);
									x++;
								}
							}
							else
							{
								short value = rows[row][column];
								for (int bit = 7; bit >= lastByteBits; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.acol(x, y, pixel);
									x++;
								}
								// The last byte of each row ends that row, so y moves on and x
								// goes back to 0.
								y++;
								x = 0;
							}
						}
					}
				}

				int offset = 0;
				// Consecutive symbols are cut from the collective bitmap side by side; widths 3
				// and 5 give columns 0–2 and 3–7.
				for (; firstIndex < index; firstIndex++)
				{
					symbols[inputCount + firstIndex] = collective.acol(offset, 0, widths[firstIndex], height);
					offset += widths[firstIndex];
				}
			}
		}

		tiles = new ImageTile[count];
		// Run lengths alternate between skip and export, starting with skip. With 5 symbols and
		// runs 1, 2, 2, symbol 0 is skipped, symbols 1 and 2 are exported, and symbols 3 and 4 are
		// skipped.
		int exportIndex = index = 0;
		bool exporting = false;
		while (index < inputCount + newCount)
		{
			int runLength;
			if (!huffman)
			{
				runLength = hjd.tgx(hjd.tgy()).tht();
			}
			else
			{
				runLength = hjc.yca(lsz.ybl).tht();
			}

			// A run may not be negative or go past the remaining symbols, and an export run may
			// not overflow the count slots in tiles.
			if (runLength < 0 || runLength > inputCount + newCount - index || (exporting && runLength > count - exportIndex))
			{
				throw new InvalidDataException("Invalid symbol dictionary data.");
			}

			if (!exporting)
			{
				index += runLength;
			}
			else
			{
				for (int run = 0; run < runLength; run++)
				{
					tiles[exportIndex++] = symbols[index++];
				}
			}
			exporting = !exporting;
		}

		int retained = lsw.GetFlagValue(PdfNamedAction.b("", 4));
		// When the retained flag is 1 on the hjd path, lsx is replaced by the result of thq(), and
		// so is lsy if refinement was used. A later dictionary with contextUsed set then picks
		// them up.
		if (!huffman && retained == 1)
		{
			lsx = lsx.thq();
			if (refinementAggregate == 1)
			{
				lsy = lsy.thq();
			}
		}
		hjf.adul();
	}

	/// <summary>
	/// Must run before any other flag is queried, because setFlags loads lsw from the two flag
	/// bytes that the later GetFlagValue calls read.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		hjf.aduj(flagBytes);
		lsw.setFlags(lta.lul(flagBytes));

		int firstFlag = lsw.GetFlagValue(PdfNamedAction.b("", 2));
		int secondFlag = lsw.GetFlagValue(PdfNamedAction.b("", 2));
		// Offsets are read only when firstFlag is 0, as one pair when secondFlag is nonzero and as
		// four pairs otherwise; if they are not read, the arrays keep their earlier values.
		if (firstFlag == 0)
		{
			if (secondFlag != 0)
			{
				atX[0] = hji();
				atY[0] = hji();
			}
			else
			{
				atX[0] = hji();
				atY[0] = hji();
				atX[1] = hji();
				atY[1] = hji();
				atX[2] = hji();
				atY[2] = hji();
				atX[3] = hji();
				atY[3] = hji();
			}
		}

		int thirdFlag = lsw.GetFlagValue(PdfNamedAction.b("", 2));
		int fourthFlag = lsw.GetFlagValue(PdfNamedAction.b("", 2));
		// The two refinement offset pairs are read only when thirdFlag is nonzero and fourthFlag
		// is zero.
		if (thirdFlag != 0 && fourthFlag == 0)
		{
			refinementAtX[0] = hji();
			refinementAtY[0] = hji();
			refinementAtX[1] = hji();
			refinementAtY[1] = hji();
		}

		short[] countBytes = new short[4];
		hjf.aduj(countBytes);
		count = lta.luk(countBytes);
		short[] newCountBytes = new short[4];
		hjf.aduj(newCountBytes);
		newCount = lta.luk(newCountBytes);
		// Negative counts from the four-byte fields are rejected before Decode sizes any arrays
		// with them.
		if (count < 0 || newCount < 0)
		{
			throw new InvalidDataException("Invalid symbol dictionary data.");
		}
	}

	/// <summary>
	/// Returns null until Decode has run, since tiles is assigned only there.
	/// </summary>
	public ImageTile[] GetTiles()
	{
		return tiles;
	}
}
