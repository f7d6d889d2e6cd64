/// <summary>
/// Holds a one-bit image as a row-major bit array (pixel x,y at index y*width+x) and fills it from
/// a compressed stream by one of three paths: MMR run coding, context-based arithmetic decoding of
/// generic or refinement regions, or placing symbol bitmaps for a text region. The decoders are
/// passed in at construction, shared with any bitmap this one creates for refined symbols or
/// slices, and their read positions move forward as each region is decoded. The decoding paths only
/// ever turn pixels on, except where typical prediction, refinement typical prediction or a
/// combination operator writes 0s, so a freshly constructed all-zero bitmap is assumed. GetBytes
/// packs the result into byte rows for output.
/// </summary>
internal class PlaneBitmap {
	private int width;

	private int height;

	/// <summary>
	/// Bytes per packed output row, rounded up to whole bytes.
	/// </summary>
	private int lineBytes;

	private System.Collections.BitArray data;

	private IRangeCoder arithmeticDecoder;

	private HuffmanDecoder huffmanDecoder;

	private MmrDecoder mmrDecoder;

	internal int Depth;

	private Jbig2BitOps shifter = new Jbig2BitOps();

	internal PlaneBitmap(int width, int height, IRangeCoder arithmeticDecoder, HuffmanDecoder huffmanDecoder, MmrDecoder mmrDecoder)
	{
		if (width < 0)
		{
			throw new System.ArgumentOutOfRangeException("width");
		}
		if (height < 0)
		{
			throw new System.ArgumentOutOfRangeException("height");
		}
		this.width = width;
		this.height = height;
		this.arithmeticDecoder = arithmeticDecoder;
		this.huffmanDecoder = huffmanDecoder;
		this.mmrDecoder = mmrDecoder;
		// Because + binds tighter than >>, this is (width + 7) / 8: width 10 gives 2 bytes, width
		// 8 gives 1, width 0 gives 0.
		lineBytes = width + 7 >> 3;
		// checked makes an oversized width*height throw OverflowException instead of allocating a
		// wrapped size; the new array starts with every pixel 0.
		data = new System.Collections.BitArray(checked(width * height));
	}

	internal int Width
	{
		get { return width; }
	}

	internal int Height
	{
		get { return height; }
	}

	internal void ReadGenericRegion(bool useMmr, int template, bool typicalPrediction, bool useSkip, PlaneBitmap skipBitmap, short[] atX, short[] atY, int mmrDataLength)
	{
		// MMR path: each row is kept as a list of changing positions, where codingLine[0] is the
		// first white-to-black change, codingLine[1] the next change back, and so on, ended by
		// entries equal to width.
		if (useMmr)
		{
			mmrDecoder.Reset();
			int[] referenceLine = new int[width + 2];
			int[] codingLine = new int[width + 2];
			// Two width entries describe an all-white row, so the first row is coded against an
			// empty reference.
			codingLine[0] = codingLine[1] = width;
			for (int row = 0; row < height; row++)
			{
				int index = 0;
				// Copy the previous row's changes into the reference line and end it with two
				// width sentinels so lookups at refIndex+1 stay inside the list.
				for (; codingLine[index] < width; index++)
				{
					referenceLine[index] = codingLine[index];
				}
				referenceLine[index] = referenceLine[index + 1] = width;
				int refIndex = 0;
				int codingIndex = 0;
				int a0 = 0;
				int firstRun;
				int secondRun;
				int length;
				do
				{
					int code = mmrDecoder.Get2DCode();
					switch (code)
					{
					// Pass mode: a0 jumps past the next pair of reference changes without adding
					// any change to the coding line.
					case 0:
						if (referenceLine[refIndex] < width)
						{
							a0 = referenceLine[refIndex + 1];
							refIndex += 2;
						}
						break;
					case 1:
						firstRun = 0;
						secondRun = 0;
						// An even codingIndex means the colour at a0 is white, so the white run
						// comes first; runs of 64 or more are followed by further codes that are
						// summed until one below 64 arrives.
						if ((codingIndex & 1) == 0)
						{
							do
							{
								firstRun += length = mmrDecoder.GetWhiteCode();
							}
							while (length >= 64);
							do
							{
								secondRun += length = mmrDecoder.GetBlackCode();
							}
							while (length >= 64);
						}
						else
						{
							do
							{
								firstRun += length = mmrDecoder.GetBlackCode();
							}
							while (length >= 64);
							do
							{
								secondRun += length = mmrDecoder.GetWhiteCode();
							}
							while (length >= 64);
						}
						// Both runs become changes; refIndex then skips reference changes at or
						// before the new a0, in steps of two so the same colour parity is kept.
						if (firstRun > 0 || secondRun > 0)
						{
							codingLine[codingIndex++] = a0 = a0 + firstRun;
							codingLine[codingIndex++] = a0 = a0 + secondRun;
							while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
							{
								refIndex += 2;
							}
						}
						break;
					// Cases 2 to 8 place the next change relative to the reference change at
					// refIndex with offsets 0, +1, -1, +2, -2, +3 and -3 in that order.
					case 2:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex];
						if (referenceLine[refIndex] < width)
						{
							refIndex++;
						}
						break;
					case 3:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex] + 1;
						if (referenceLine[refIndex] < width)
						{
							refIndex++;
							while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
							{
								refIndex += 2;
							}
						}
						break;
					case 4:
						try
						{
							codingLine[codingIndex++] = a0 = referenceLine[refIndex] - 1;
							// For negative offsets the new change may lie before the previous
							// reference change, so refIndex steps back one, or forward at index 0,
							// before skipping forward again.
							if (refIndex > 0)
							{
								refIndex--;
							}
							else
							{
								refIndex++;
							}
							while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
							{
								refIndex += 2;
							}
						}
						catch
						{
						}
						break;
					case 5:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex] + 2;
						if (referenceLine[refIndex] < width)
						{
							refIndex++;
							while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
							{
								refIndex += 2;
							}
						}
						break;
					case 6:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex] - 2;
						if (refIndex > 0)
						{
							refIndex--;
						}
						else
						{
							refIndex++;
						}
						while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
						{
							refIndex += 2;
						}
						break;
					case 7:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex] + 3;
						if (referenceLine[refIndex] < width)
						{
							refIndex++;
							while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
							{
								refIndex += 2;
							}
						}
						break;
					case 8:
						codingLine[codingIndex++] = a0 = referenceLine[refIndex] - 3;
						if (refIndex > 0)
						{
							refIndex--;
						}
						else
						{
							refIndex++;
						}
						while (referenceLine[refIndex] <= a0 && referenceLine[refIndex] < width)
						{
							refIndex += 2;
						}
						break;
					}
				}
				while (a0 < width);
				// Terminating the list with width stops the fill loop below.
				codingLine[codingIndex++] = width;
				// Even entries start black spans and odd entries end them: with width 8 and
				// changes [2, 5, 8], pixels 2, 3 and 4 are set.
				for (int run = 0; codingLine[run] < width; run += 2)
				{
					for (int col = codingLine[run]; col < codingLine[run + 1]; col++)
					{
						SetPixel(col, row, 1);
					}
				}
			}
			// A negative length means the data size is not known up front, so the decoder reads an
			// end-of-block marker; otherwise it moves to the given byte length.
			if (mmrDataLength < 0)
			{
				mmrDecoder.ReadEndOfBlock();
			}
			else
			{
				mmrDecoder.SkipTo(mmrDataLength);
			}
			return;
		}

		BitmapPointer line2Pointer = new BitmapPointer(this);
		BitmapPointer line1Pointer = new BitmapPointer(this);
		BitmapPointer atPointer1 = new BitmapPointer(this);
		BitmapPointer atPointer2 = new BitmapPointer(this);
		BitmapPointer atPointer3 = new BitmapPointer(this);
		BitmapPointer atPointer4 = new BitmapPointer(this);
		// Each template decodes its row-skip flag with its own fixed context value.
		long typicalContext = 0L;
		if (typicalPrediction)
		{
			switch (template)
			{
			case 0:
				typicalContext = 14675L;
				break;
			case 1:
				typicalContext = 1946L;
				break;
			case 2:
				typicalContext = 227L;
				break;
			case 3:
				typicalContext = 394L;
				break;
			}
		}
		bool lineTypical = false;
		long line2;
		long line1;
		long line0;
		long context;
		int bit;
		for (int row = 0; row < height; row++)
		{
			if (typicalPrediction)
			{
				// The decoded bit toggles whether rows are currently typical; a typical row is
				// copied from the row above and nothing is decoded for it. For row 0 the source
				// row -1 reads as 0 through GetPixel, so the row stays blank.
				if (arithmeticDecoder.DecodeBit(typicalContext, arithmeticDecoder.GetGenericRegionStats()) != 0)
				{
					lineTypical = !lineTypical;
				}
				if (lineTypical)
				{
					DuplicateRow(row, row - 1);
					continue;
				}
			}
			switch (template)
			{
			case 0:
				// Template 0 uses two pixels of row-2 read ahead, three of row-1 and four adaptive
				// pixels whose offsets come from atX/atY; the pointers start before the loop so
				// each window is primed for column 0.
				line2Pointer.SetPointer(0, row - 2);
				line2 = line2Pointer.NextPixel();
				line2 = shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel();
				line1Pointer.SetPointer(0, row - 1);
				line1 = line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line0 = 0L;
				atPointer1.SetPointer(atX[0], row + atY[0]);
				atPointer2.SetPointer(atX[1], row + atY[1]);
				atPointer3.SetPointer(atX[2], row + atY[2]);
				atPointer4.SetPointer(atX[3], row + atY[3]);
				for (int col = 0; col < width; col++)
				{
					// The pixel windows are packed into one context number at offsets 13, 8 and 4,
					// with the four adaptive pixels in the low four bits, and that number selects
					// the probability state used for this pixel.
					context = shifter.ShiftUint32(line2, 13, 0) | shifter.ShiftUint32(line1, 8, 0) | shifter.ShiftUint32(line0, 4, 0) | atPointer1.NextPixel() << 3 | atPointer2.NextPixel() << 2 | atPointer3.NextPixel() << 1 | atPointer4.NextPixel();
					// Where the skip bitmap has a pixel set, no bit is decoded and the pixel stays
					// 0, but 0 still enters the current-row window so later contexts stay in step.
					if (useSkip && skipBitmap.GetPixel(col, row) != 0)
					{
						bit = 0;
					}
					else
					{
						bit = arithmeticDecoder.DecodeBit(context, arithmeticDecoder.GetGenericRegionStats());
						if (bit != 0)
						{
							SetPixel(col, row, 1);
						}
					}
					// Each window takes the next pixel and the mask caps its size: 7 keeps three
					// bits of row-2, 31 five of row-1 and 15 four already decoded pixels of this
					// row.
					line2 = (shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel()) & 7L;
					line1 = (shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel()) & 31L;
					line0 = (shifter.ShiftUint32(line0, 1, 0) | bit) & 15L;
				}
				break;
			// Template 1 reads three pixels ahead on both prior rows and uses one adaptive pixel;
			// its windows are capped at four, five and three bits.
			case 1:
				line2Pointer.SetPointer(0, row - 2);
				line2 = line2Pointer.NextPixel();
				line2 = shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel();
				line2 = shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel();
				line1Pointer.SetPointer(0, row - 1);
				line1 = line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line0 = 0L;
				atPointer1.SetPointer(atX[0], row + atY[0]);
				for (int col = 0; col < width; col++)
				{
					context = shifter.ShiftUint32(line2, 9, 0) | shifter.ShiftUint32(line1, 4, 0) | shifter.ShiftUint32(line0, 1, 0) | atPointer1.NextPixel();
					if (useSkip && skipBitmap.GetPixel(col, row) != 0)
					{
						bit = 0;
					}
					else
					{
						bit = arithmeticDecoder.DecodeBit(context, arithmeticDecoder.GetGenericRegionStats());
						if (bit != 0)
						{
							SetPixel(col, row, 1);
						}
					}
					line2 = (shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel()) & 15L;
					line1 = (shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel()) & 31L;
					line0 = (shifter.ShiftUint32(line0, 1, 0) | bit) & 7L;
				}
				break;
			// Template 2 keeps three, four and two bits of row-2, row-1 and the current row plus
			// one adaptive pixel.
			case 2:
				line2Pointer.SetPointer(0, row - 2);
				line2 = line2Pointer.NextPixel();
				line2 = shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel();
				line1Pointer.SetPointer(0, row - 1);
				line1 = line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line0 = 0L;
				atPointer1.SetPointer(atX[0], row + atY[0]);
				for (int col = 0; col < width; col++)
				{
					context = shifter.ShiftUint32(line2, 7, 0) | shifter.ShiftUint32(line1, 3, 0) | shifter.ShiftUint32(line0, 1, 0) | atPointer1.NextPixel();
					if (useSkip && skipBitmap.GetPixel(col, row) != 0)
					{
						bit = 0;
					}
					else
					{
						bit = arithmeticDecoder.DecodeBit(context, arithmeticDecoder.GetGenericRegionStats());
						if (bit != 0)
						{
							SetPixel(col, row, 1);
						}
					}
					line2 = (shifter.ShiftUint32(line2, 1, 0) | line2Pointer.NextPixel()) & 7L;
					line1 = (shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel()) & 15L;
					line0 = (shifter.ShiftUint32(line0, 1, 0) | bit) & 3L;
				}
				break;
			// Template 3 uses only the row above, five bits of it, four decoded bits of the
			// current row and one adaptive pixel.
			case 3:
				line1Pointer.SetPointer(0, row - 1);
				line1 = line1Pointer.NextPixel();
				line1 = shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel();
				line0 = 0L;
				atPointer1.SetPointer(atX[0], row + atY[0]);
				for (int col = 0; col < width; col++)
				{
					context = shifter.ShiftUint32(line1, 5, 0) | shifter.ShiftUint32(line0, 1, 0) | atPointer1.NextPixel();
					if (useSkip && skipBitmap.GetPixel(col, row) != 0)
					{
						bit = 0;
					}
					else
					{
						bit = arithmeticDecoder.DecodeBit(context, arithmeticDecoder.GetGenericRegionStats());
						if (bit != 0)
						{
							SetPixel(col, row, 1);
						}
					}
					line1 = (shifter.ShiftUint32(line1, 1, 0) | line1Pointer.NextPixel()) & 31L;
					line0 = (shifter.ShiftUint32(line0, 1, 0) | bit) & 15L;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Decodes this bitmap as a refinement of reference: each pixel's context mixes already decoded
	/// pixels of this bitmap with the reference pixels around the same spot, moved by referenceDX
	/// and referenceDY.
	/// </summary>
	internal void ReadRefinementRegion(int template, bool typicalPrediction, PlaneBitmap reference, int referenceDX, int referenceDY, short[] atX, short[] atY)
	{
		long typicalContext;
		BitmapPointer linePointer = new BitmapPointer(this);
		BitmapPointer currentPointer = new BitmapPointer(this);
		BitmapPointer refPointer0 = new BitmapPointer(reference);
		BitmapPointer refPointer1 = new BitmapPointer(reference);
		BitmapPointer refPointer2 = new BitmapPointer(reference);
		BitmapPointer atPointer0 = new BitmapPointer(this);
		BitmapPointer atPointer1;
		BitmapPointer typicalPointer0 = new BitmapPointer(reference);
		BitmapPointer typicalPointer1 = new BitmapPointer(reference);
		BitmapPointer typicalPointer2 = new BitmapPointer(reference);
		// The two templates use different fixed contexts for the typical-prediction flag, and in
		// template 0 the second adaptive pixel is read from the reference bitmap rather than from
		// this one.
		if (template == 0)
		{
			typicalContext = 16L;
			atPointer1 = new BitmapPointer(reference);
		}
		else
		{
			typicalContext = 8L;
			atPointer1 = new BitmapPointer(this);
		}
		long line = 0L;
		long refLine0 = 0L;
		long refLine1;
		long refLine2;
		long typical0;
		long typical1;
		long typical2;
		long context;
		bool lineTypical = false;
		for (int row = 0; row < height; row++)
		{
			if (template == 0)
			{
				linePointer.SetPointer(0, row - 1);
				line = linePointer.NextPixel();
				currentPointer.SetPointer(-1, row);
				// Reference pointers start one column left of, or at, the current column on the
				// reference rows above, level with and below, each moved by the offsets so the
				// windows line up with column 0.
				refPointer0.SetPointer(-referenceDX, row - 1 - referenceDY);
				refLine0 = refPointer0.NextPixel();
				refPointer1.SetPointer(-1 - referenceDX, row - referenceDY);
				refLine1 = refPointer1.NextPixel();
				refLine1 = shifter.ShiftUint32(refLine1, 1, 0) | refPointer1.NextPixel();
				refPointer2.SetPointer(-1 - referenceDX, row + 1 - referenceDY);
				refLine2 = refPointer2.NextPixel();
				refLine2 = shifter.ShiftUint32(refLine2, 1, 0) | refPointer2.NextPixel();
				atPointer0.SetPointer(atX[0], row + atY[0]);
				atPointer1.SetPointer(atX[1] - referenceDX, row + atY[1] - referenceDY);
			}
			else
			{
				linePointer.SetPointer(0, row - 1);
				line = linePointer.NextPixel();
				currentPointer.SetPointer(-1, row);
				refPointer0.SetPointer(-referenceDX, row - 1 - referenceDY);
				refPointer1.SetPointer(-1 - referenceDX, row - referenceDY);
				refLine1 = refPointer1.NextPixel();
				refLine1 = shifter.ShiftUint32(refLine1, 1, 0) | refPointer1.NextPixel();
				refPointer2.SetPointer(-referenceDX, row + 1 - referenceDY);
				refLine2 = refPointer2.NextPixel();
			}
			typical0 = 0L;
			typical1 = 0L;
			typical2 = 0L;
			if (typicalPrediction)
			{
				if (arithmeticDecoder.DecodeBit(typicalContext, arithmeticDecoder.GetRefinementRegionStats()) != 0)
				{
					lineTypical = !lineTypical;
				}
				// The three typical windows span a 3x3 block of reference pixels centred on the
				// current position.
				typicalPointer0.SetPointer(-1 - referenceDX, row - 1 - referenceDY);
				typical0 = typicalPointer0.NextPixel();
				typical0 = shifter.ShiftUint32(typical0, 1, 0) | typicalPointer0.NextPixel();
				typical0 = shifter.ShiftUint32(typical0, 1, 0) | typicalPointer0.NextPixel();
				typicalPointer1.SetPointer(-1 - referenceDX, row - referenceDY);
				typical1 = typicalPointer1.NextPixel();
				typical1 = shifter.ShiftUint32(typical1, 1, 0) | typicalPointer1.NextPixel();
				typical1 = shifter.ShiftUint32(typical1, 1, 0) | typicalPointer1.NextPixel();
				typicalPointer2.SetPointer(-1 - referenceDX, row + 1 - referenceDY);
				typical2 = typicalPointer2.NextPixel();
				typical2 = shifter.ShiftUint32(typical2, 1, 0) | typicalPointer2.NextPixel();
				typical2 = shifter.ShiftUint32(typical2, 1, 0) | typicalPointer2.NextPixel();
			}
			for (int col = 0; col < width; col++)
			{
				if (template == 0)
				{
					// Template 0 windows keep two bits of this bitmap's previous row and two,
					// three and three bits of the reference rows above, level and below.
					line = (shifter.ShiftUint32(line, 1, 0) | linePointer.NextPixel()) & 3L;
					refLine0 = (shifter.ShiftUint32(refLine0, 1, 0) | refPointer0.NextPixel()) & 3L;
					refLine1 = (shifter.ShiftUint32(refLine1, 1, 0) | refPointer1.NextPixel()) & 7L;
					refLine2 = (shifter.ShiftUint32(refLine2, 1, 0) | refPointer2.NextPixel()) & 7L;
				}
				else
				{
					line = (shifter.ShiftUint32(line, 1, 0) | linePointer.NextPixel()) & 7L;
					refLine1 = (shifter.ShiftUint32(refLine1, 1, 0) | refPointer1.NextPixel()) & 7L;
					refLine2 = (shifter.ShiftUint32(refLine2, 1, 0) | refPointer2.NextPixel()) & 3L;
				}
				if (typicalPrediction)
				{
					typical0 = (shifter.ShiftUint32(typical0, 1, 0) | typicalPointer0.NextPixel()) & 7L;
					typical1 = (shifter.ShiftUint32(typical1, 1, 0) | typicalPointer1.NextPixel()) & 7L;
					typical2 = (shifter.ShiftUint32(typical2, 1, 0) | typicalPointer2.NextPixel()) & 7L;
					// While rows are typical and the whole 3x3 reference block is uniform, the
					// pixel copies that value and nothing is decoded; a mixed block falls through
					// to normal decoding.
					if (lineTypical && typical0 == 0L && typical1 == 0L && typical2 == 0L)
					{
						SetPixel(col, row, 0);
						continue;
					}
					if (lineTypical && typical0 == 7L && typical1 == 7L && typical2 == 7L)
					{
						SetPixel(col, row, 1);
						continue;
					}
				}
				if (template == 0)
				{
					// Template 0 context: previous row at offset 11, the left neighbour at bit 10,
					// reference rows at 8, 5 and 2, then the two adaptive pixels.
					context = shifter.ShiftUint32(line, 11, 0) | currentPointer.NextPixel() << 10 | shifter.ShiftUint32(refLine0, 8, 0) | shifter.ShiftUint32(refLine1, 5, 0) | shifter.ShiftUint32(refLine2, 2, 0) | atPointer0.NextPixel() << 1 | atPointer1.NextPixel();
				}
				else
				{
					// Template 1 reads the reference pixel above directly each column instead of
					// keeping a window of it.
					context = shifter.ShiftUint32(line, 7, 0) | currentPointer.NextPixel() << 6 | refPointer0.NextPixel() << 5 | shifter.ShiftUint32(refLine1, 2, 0) | refLine2;
				}
				if (arithmeticDecoder.DecodeBit(context, arithmeticDecoder.GetRefinementRegionStats()) == 1)
				{
					SetPixel(col, row, 1);
				}
			}
		}
	}

	/// <summary>
	/// Places symbol bitmaps into this region strip by strip, reading each strip's T position, each
	/// symbol's S position and ID, and optionally refining a symbol, from either the arithmetic or
	/// the Huffman decoder depending on the huffman flag.
	/// </summary>
	internal void ReadTextRegion(bool huffman, bool refine, int numberOfInstances, int logStripSize, int numberOfSymbols, int[][] symbolCodeTable, int symbolCodeLength, PlaneBitmap[] symbols, int defaultPixel, int combinationOperator, bool transposed, int referenceCorner, int sOffset, int[][] tableFirstS, int[][] tableDeltaS, int[][] tableDeltaT, int[][] tableRefinementWidth, int[][] tableRefinementHeight, int[][] tableRefinementX, int[][] tableRefinementY, int[][] tableRefinementSize, int refinementTemplate, short[] refinementAtX, short[] refinementAtY, Jbig2Document document)
	{
		int stripSize = 1 << logStripSize;
		// The region is first filled with the default pixel, because the combination operators
		// below merge symbols into whatever is already there.
		Clear(defaultPixel);
		int stripT;
		if (!huffman)
		{
			stripT = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIadtStats()).Value();
		}
		else
		{
			stripT = huffmanDecoder.Decode(tableDeltaT).Value();
		}
		// The first decoded value is scaled by the strip size and negated: with logStripSize 2
		// (strip size 4) and a value of 1, stripT starts at -4, and a later delta of 3 moves it to
		// 8.
		stripT *= -stripSize;
		int instance = 0;
		int firstS = 0;
		while (instance < numberOfInstances)
		{
			int deltaT;
			if (!huffman)
			{
				deltaT = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIadtStats()).Value();
			}
			else
			{
				deltaT = huffmanDecoder.Decode(tableDeltaT).Value();
			}
			stripT += deltaT * stripSize;
			int deltaFirstS;
			if (!huffman)
			{
				deltaFirstS = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIafsStats()).Value();
			}
			else
			{
				deltaFirstS = huffmanDecoder.Decode(tableFirstS).Value();
			}
			// Each strip's first S is a running sum of decoded deltas across strips, not an
			// absolute value.
			firstS += deltaFirstS;
			int currentS = firstS;
			while (true)
			{
				int currentT;
				// With a strip size of 1 there is no offset inside the strip, so nothing is read
				// for it.
				if (stripSize == 1)
				{
					currentT = 0;
				}
				else if (!huffman)
				{
					currentT = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIaitStats()).Value();
				}
				else
				{
					currentT = document.ReadBits(logStripSize);
				}
				int t = stripT + currentT;
				long symbolId;
				if (!huffman)
				{
					symbolId = arithmeticDecoder.DecodeIaid(symbolCodeLength, arithmeticDecoder.GetIaidStats());
				}
				else if (symbolCodeTable == null)
				{
					symbolId = document.ReadBits(symbolCodeLength);
				}
				else
				{
					symbolId = huffmanDecoder.Decode(symbolCodeTable).Value();
				}
				// IDs at or above numberOfSymbols place nothing, but the instance is still counted
				// below.
				if (symbolId < numberOfSymbols)
				{
					PlaneBitmap symbol = null;
					int refinementFlag;
					if (!refine)
					{
						refinementFlag = 0;
					}
					else if (!huffman)
					{
						refinementFlag = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIariStats()).Value();
					}
					else
					{
						refinementFlag = document.ReadCount();
					}
					if (refinementFlag == 0)
					{
						symbol = symbols[symbolId];
					}
					else
					{
						int deltaWidth;
						int deltaHeight;
						int deltaX;
						int deltaY;
						if (!huffman)
						{
							deltaWidth = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardwStats()).Value();
							deltaHeight = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardhStats()).Value();
							deltaX = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardxStats()).Value();
							deltaY = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardyStats()).Value();
						}
						else
						{
							deltaWidth = huffmanDecoder.Decode(tableRefinementWidth).Value();
							deltaHeight = huffmanDecoder.Decode(tableRefinementHeight).Value();
							deltaX = huffmanDecoder.Decode(tableRefinementX).Value();
							deltaY = huffmanDecoder.Decode(tableRefinementY).Value();
							// The Huffman path decodes the refinement size value without using it,
							// then flushes the document and starts the arithmetic decoder, because
							// refinement pixels are always arithmetic coded.
							huffmanDecoder.Decode(tableRefinementSize);
							document.FlushDecoder();
							arithmeticDecoder.Start();
						}
						// Adds half the width change rounded toward minus infinity: a change of -3
						// gives (-4)/2 = -2 and a change of 3 gives 1.
						deltaX = (deltaWidth >= 0 ? deltaWidth : deltaWidth - 1) / 2 + deltaX;
						deltaY = (deltaHeight >= 0 ? deltaHeight : deltaHeight - 1) / 2 + deltaY;
						PlaneBitmap referenceSymbol = symbols[symbolId];
						// The refined symbol is a new bitmap of the adjusted size, decoded against
						// the stored symbol without typical prediction.
						symbol = new PlaneBitmap(deltaWidth + referenceSymbol.width, deltaHeight + referenceSymbol.height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
						symbol.ReadRefinementRegion(refinementTemplate, false, referenceSymbol, deltaX, deltaY, refinementAtX, refinementAtY);
					}
					int lastColumn = symbol.width - 1;
					int lastRow = symbol.height - 1;
					// Corners 0 and 2 treat t as the symbol's bottom row and corners 1 and 3 as
					// its top row; in transposed mode corners 2 and 3 treat t as the right column,
					// and S and T swap axes.
					if (!transposed)
					{
						switch (referenceCorner)
						{
						case 0:
							Combine(symbol, currentS, t - lastRow, combinationOperator);
							break;
						case 1:
							Combine(symbol, currentS, t, combinationOperator);
							break;
						case 2:
							Combine(symbol, currentS, t - lastRow, combinationOperator);
							break;
						case 3:
							Combine(symbol, currentS, t, combinationOperator);
							break;
						}
						// S moves by the symbol's width minus one here; the decoded delta and
						// sOffset added below supply the remaining gap.
						currentS += lastColumn;
					}
					else
					{
						switch (referenceCorner)
						{
						case 0:
							Combine(symbol, t, currentS, combinationOperator);
							break;
						case 1:
							Combine(symbol, t, currentS, combinationOperator);
							break;
						case 2:
							Combine(symbol, t - lastColumn, currentS, combinationOperator);
							break;
						case 3:
							Combine(symbol, t - lastColumn, currentS, combinationOperator);
							break;
						}
						currentS += lastRow;
					}
				}
				instance++;
				ValueInterval deltaS;
				if (!huffman)
				{
					deltaS = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIadsStats());
				}
				else
				{
					deltaS = huffmanDecoder.Decode(tableDeltaS);
				}
				// An invalid delta S ends the strip; the outer loop then starts a new strip while
				// instances remain.
				if (!deltaS.IsValid())
				{
					break;
				}
				currentS += sOffset + deltaS.Value();
			}
		}
	}

	internal void Clear(int defaultPixel)
	{
		data.SetAll(defaultPixel == 1);
	}

	/// <summary>
	/// Merges bitmap into this one with its top-left at (x, y): operator 0 is OR, 1 AND, 2 XOR, 3
	/// sets 1 where both pixels match, 4 replaces; any other value changes nothing.
	/// </summary>
	internal void Combine(PlaneBitmap bitmap, int x, int y, long combinationOperator)
	{
		int sourceWidth = bitmap.width;
		int sourceHeight = bitmap.height;
		int sourceRow = 0;
		int sourceCol = 0;
		for (int row = y; row < y + sourceHeight; row++)
		{
			for (int col = x; col < x + sourceWidth; col++)
			{
				// Source pixels are walked with their own counters so the source stays read from
				// (0,0) even when x or y is negative.
				int pixel = bitmap.GetPixel(sourceCol, sourceRow);
				switch (combinationOperator)
				{
				case 0:
					SetPixel(col, row, GetPixel(col, row) | pixel);
					break;
				case 1:
					SetPixel(col, row, GetPixel(col, row) & pixel);
					break;
				case 2:
					SetPixel(col, row, GetPixel(col, row) ^ pixel);
					break;
				case 3:
					int current = GetPixel(col, row);
					if (current == 1 && pixel == 1 || current == 0 && pixel == 0)
					{
						SetPixel(col, row, 1);
					}
					else
					{
						SetPixel(col, row, 0);
					}
					break;
				case 4:
					SetPixel(col, row, pixel);
					break;
				}
				sourceCol++;
			}
			sourceCol = 0;
			sourceRow++;
		}
	}

	private void DuplicateRow(int targetRow, int sourceRow)
	{
		for (int col = 0; col < width; col++)
		{
			SetPixel(col, targetRow, GetPixel(col, sourceRow));
		}
	}

	/// <summary>
	/// Packs the pixels one bit per pixel with the leftmost pixel in the high bit, and every row
	/// starting on a new byte.
	/// </summary>
	internal byte[] GetBytes(bool invert)
	{
		byte[] bytes = new byte[checked(height * lineBytes)];
		int bitIndex = 0;
		int padding = 0;
		for (int row = 0; row < height; row++)
		{
			for (int col = 0; col < width; col++)
			{
				if (data.Get(bitIndex))
				{
					int byteIndex = (bitIndex + padding) / 8;
					int bitOffset = (bitIndex + padding) % 8;
					bytes[byteIndex] |= (byte)(1 << 7 - bitOffset);
				}
				bitIndex++;
			}
			// padding counts the unused bits added so far: with width 10 and 2 bytes per row it
			// becomes 6 after row 0, so pixel (0,1) lands at bit 16, the top bit of byte 2.
			padding = lineBytes * 8 * (row + 1) - bitIndex;
		}
		// Inversion flips every byte, padding bits included, so those bits come out as 1.
		if (invert)
		{
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= 255;
			}
		}
		return bytes;
	}

	/// <summary>
	/// Copies a rectangle starting at (x, y) into a new bitmap that shares this bitmap's decoders.
	/// </summary>
	internal PlaneBitmap GetSlice(int x, int y, int sliceWidth, int sliceHeight)
	{
		PlaneBitmap slice = new PlaneBitmap(sliceWidth, sliceHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
		int sliceRow = 0;
		int sliceCol = 0;
		for (int row = y; row < y + sliceHeight; row++)
		{
			for (int col = x; col < x + sliceWidth; col++)
			{
				slice.SetPixel(sliceCol, sliceRow, GetPixel(col, row));
				sliceCol++;
			}
			sliceCol = 0;
			sliceRow++;
		}
		return slice;
	}

	/// <summary>
	/// Writes are dropped for x outside the width, for negative y and for rows past the end; the
	/// index is computed as long so a large y*width cannot wrap. Only a value of 1 sets the pixel;
	/// any other value clears it.
	/// </summary>
	private void SetPixel(int x, int y, System.Collections.BitArray bits, int value)
	{
		if (x < 0 || x >= width || y < 0)
		{
			return;
		}
		long index = (long)y * width + x;
		if (index >= bits.Length)
		{
			return;
		}
		bits.Set((int)index, value == 1);
	}

	internal void SetPixel(int x, int y, int value)
	{
		SetPixel(x, y, data, value);
	}

	internal int GetPixel(int x, int y)
	{
		int pixel;
		try
		{
			// An index that falls outside the array makes BitArray throw, and the catch turns that
			// into a pixel of 0.
			pixel = data.Get(y * width + x) ? 1 : 0;
		}
		catch
		{
			pixel = 0;
		}
		return pixel;
	}

	/// <summary>
	/// Replaces the pixel store with one of newHeight rows filled with defaultPixel and copies the
	/// old rows over it; when the new height is smaller, rows that no longer fit are dropped by
	/// SetPixel's length check.
	/// </summary>
	internal void Expand(int newHeight, int defaultPixel)
	{
		// checked makes an oversized newHeight*width throw OverflowException.
		System.Collections.BitArray newData = new System.Collections.BitArray(checked(newHeight * width));
		newData.SetAll(defaultPixel == 1);
		for (int row = 0; row < height; row++)
		{
			for (int col = 0; col < width; col++)
			{
				SetPixel(col, row, newData, GetPixel(col, row));
			}
		}
		height = newHeight;
		data = newData;
	}
}
