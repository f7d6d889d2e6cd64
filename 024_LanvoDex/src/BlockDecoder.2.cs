internal partial class BlockDecoder
{
	/// <summary>
	/// Decodes tiles of 4 columns by 4 rows, each stored in 18 bytes: 16 samples in row order, then
	/// two bytes at +16 and +17 that are passed to ConvertSample with every sample of that tile.
	/// The pixel stride is width + skip, so offset, row1, row2 and row3 point at the four rows of
	/// the current band.
	/// </summary>
	private static void UnpackBlockRowsA(BlockDecoder decoder, int[] pixels, int offset, int skip, int count, int reserved, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int row1 = offset + width + skip;
		int row2 = row1 + width + skip;
		int row3 = row2 + width + skip;
		// After a band the four pointers have moved width columns, so adding 3 * width + 4 * skip
		// reaches the next band. With width 8 and skip 2 that is 8 + 32 = 40, which is four
		// strides of 10.
		int rowStep = 3 * width + 4 * skip;
		// dataSkip arrives in pixel columns, and 4 columns cost 18 bytes. A dataSkip of 8 becomes
		// 36 bytes, which is two tiles.
		dataSkip = dataSkip * 18 / 4;
		// The unrolled path runs only when both sizes are multiples of 4, so every tile is full
		// and needs no bounds tests.
		if ((height & 3) == 0 && (width & 3) == 0)
		{
			while (height >= 4)
			{
				count = width >> 2;
				do
				{
					int first = data[dataOffset + 16];
					int second = data[dataOffset + 17];
					decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
					decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
					decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
					decoder.ConvertSample(out pixels[offset + 3], data[dataOffset + 3], first, second);
					decoder.ConvertSample(out pixels[row1], data[dataOffset + 4], first, second);
					decoder.ConvertSample(out pixels[row1 + 1], data[dataOffset + 5], first, second);
					decoder.ConvertSample(out pixels[row1 + 2], data[dataOffset + 6], first, second);
					decoder.ConvertSample(out pixels[row1 + 3], data[dataOffset + 7], first, second);
					decoder.ConvertSample(out pixels[row2], data[dataOffset + 8], first, second);
					decoder.ConvertSample(out pixels[row2 + 1], data[dataOffset + 9], first, second);
					decoder.ConvertSample(out pixels[row2 + 2], data[dataOffset + 10], first, second);
					decoder.ConvertSample(out pixels[row2 + 3], data[dataOffset + 11], first, second);
					decoder.ConvertSample(out pixels[row3], data[dataOffset + 12], first, second);
					decoder.ConvertSample(out pixels[row3 + 1], data[dataOffset + 13], first, second);
					decoder.ConvertSample(out pixels[row3 + 2], data[dataOffset + 14], first, second);
					decoder.ConvertSample(out pixels[row3 + 3], data[dataOffset + 15], first, second);
					offset += 4;
					row1 += 4;
					row2 += 4;
					row3 += 4;
					dataOffset += 18;
				}
				while (--count != 0);
				offset += rowStep;
				row1 += rowStep;
				row2 += rowStep;
				row3 += rowStep;
				dataOffset += dataSkip;
				height -= 4;
			}
			return;
		}
		// General path: each tile may be cut off at the right edge (count < 4) or the bottom
		// (height < 4). It writes only the pixels inside the image, but it still consumes a whole
		// 18-byte tile.
		while (height > 0)
		{
			count = width;
			while (count > 0)
			{
				int first = data[dataOffset + 16];
				int second = data[dataOffset + 17];
				// The count and height tests keep writes inside the remaining width and rows. With
				// width 6, the second tile sees count 2, so only columns 0 and 1 are written.
				if (count > 3)
				{
					if (height > 3)
					{
						decoder.ConvertSample(out pixels[row3 + 3], data[dataOffset + 15], first, second);
					}
					if (height > 2)
					{
						decoder.ConvertSample(out pixels[row2 + 3], data[dataOffset + 11], first, second);
					}
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[row1 + 3], data[dataOffset + 7], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 3], data[dataOffset + 3], first, second);
				}
				if (count > 2)
				{
					if (height > 3)
					{
						decoder.ConvertSample(out pixels[row3 + 2], data[dataOffset + 14], first, second);
					}
					if (height > 2)
					{
						decoder.ConvertSample(out pixels[row2 + 2], data[dataOffset + 10], first, second);
					}
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[row1 + 2], data[dataOffset + 6], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
				}
				if (count > 1)
				{
					if (height > 3)
					{
						decoder.ConvertSample(out pixels[row3 + 1], data[dataOffset + 13], first, second);
					}
					if (height > 2)
					{
						decoder.ConvertSample(out pixels[row2 + 1], data[dataOffset + 9], first, second);
					}
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[row1 + 1], data[dataOffset + 5], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
				}
				if (height > 3)
				{
					decoder.ConvertSample(out pixels[row3], data[dataOffset + 12], first, second);
				}
				if (height > 2)
				{
					decoder.ConvertSample(out pixels[row2], data[dataOffset + 8], first, second);
				}
				if (height > 1)
				{
					decoder.ConvertSample(out pixels[row1], data[dataOffset + 4], first, second);
				}
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				if (count >= 4)
				{
					offset += 4;
					row1 += 4;
					row2 += 4;
					row3 += 4;
					count -= 4;
				}
				else
				{
					// A partial tile advances the pointers by just the columns it covered, so they
					// end at the row's last column, as in the full-tile case.
					offset += count;
					row1 += count;
					row2 += count;
					row3 += count;
					count = 0;
				}
				dataOffset += 18;
			}
			// The last band returns before stepping, so the pointers never move past the final
			// rows.
			if (height <= 4)
			{
				return;
			}
			height -= 4;
			offset += rowStep;
			row1 += rowStep;
			row2 += rowStep;
			row3 += rowStep;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// Same scheme as UnpackBlockRowsA with tiles of 4 columns by 2 rows, each stored in 10 bytes:
	/// 8 samples, then the two shared bytes at +8 and +9. lower is the second row of the current
	/// pair.
	/// </summary>
	private static void UnpackBlockRowsB(BlockDecoder decoder, int[] pixels, int offset, int skip, int count, int reserved, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int lower = offset + width + skip;
		// Both pointers have advanced width, so 2 * skip + width moves them down two strides. With
		// width 8 and skip 2: 8 + 12 = 20 = 2 * 10.
		int rowStep = 2 * skip + width;
		// 4 columns take 10 bytes, so a dataSkip of 8 becomes 20 bytes.
		dataSkip = dataSkip * 10 / 4;
		// This path needs width and height to be multiples of 4, although each band is only 2 rows
		// tall.
		if ((height & 3) == 0 && (width & 3) == 0)
		{
			while (height >= 2)
			{
				count = width >> 2;
				do
				{
					int first = data[dataOffset + 8];
					int second = data[dataOffset + 9];
					decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
					decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
					decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
					decoder.ConvertSample(out pixels[offset + 3], data[dataOffset + 3], first, second);
					decoder.ConvertSample(out pixels[lower], data[dataOffset + 4], first, second);
					decoder.ConvertSample(out pixels[lower + 1], data[dataOffset + 5], first, second);
					decoder.ConvertSample(out pixels[lower + 2], data[dataOffset + 6], first, second);
					decoder.ConvertSample(out pixels[lower + 3], data[dataOffset + 7], first, second);
					offset += 4;
					lower += 4;
					dataOffset += 10;
				}
				while (--count != 0);
				offset += rowStep;
				lower += rowStep;
				dataOffset += dataSkip;
				height -= 2;
			}
			return;
		}
		// The general path handles a ragged right edge and an odd final row. A partial tile still
		// costs 10 bytes.
		while (height > 0)
		{
			count = width;
			while (count > 0)
			{
				int first = data[dataOffset + 8];
				int second = data[dataOffset + 9];
				if (count > 3)
				{
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[lower + 3], data[dataOffset + 7], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 3], data[dataOffset + 3], first, second);
				}
				if (count > 2)
				{
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[lower + 2], data[dataOffset + 6], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
				}
				if (count > 1)
				{
					if (height > 1)
					{
						decoder.ConvertSample(out pixels[lower + 1], data[dataOffset + 5], first, second);
					}
					decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
				}
				if (height > 1)
				{
					decoder.ConvertSample(out pixels[lower], data[dataOffset + 4], first, second);
				}
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				if (count >= 4)
				{
					offset += 4;
					lower += 4;
					count -= 4;
				}
				else
				{
					offset += count;
					lower += count;
					count = 0;
				}
				dataOffset += 10;
			}
			// With 1 or 2 rows left this is the last band, so the method returns without stepping
			// the pointers.
			if (height <= 2)
			{
				return;
			}
			height -= 2;
			offset += rowStep;
			lower += rowStep;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// Decodes one row per pass, 4 pixels per 6 bytes: 4 samples, then two shared bytes at +4 and
	/// +5. A trailing group of 1 to 3 pixels still uses a full 6 bytes.
	/// </summary>
	private static void UnpackColumnPairs(BlockDecoder decoder, int[] pixels, int offset, int skip, int count, int reserved, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		do
		{
			count = width >> 2;
			do
			{
				int first = data[dataOffset + 4];
				int second = data[dataOffset + 5];
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
				decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
				decoder.ConvertSample(out pixels[offset + 3], data[dataOffset + 3], first, second);
				offset += 4;
				dataOffset += 6;
			}
			while (--count != 0);
			// With width 10, two full groups cover 8 pixels, and the remainder 2 writes offset and
			// offset + 1 from a third group.
			int remainder = width & 3;
			if (remainder != 0)
			{
				int first = data[dataOffset + 4];
				int second = data[dataOffset + 5];
				if (remainder == 3)
				{
					decoder.ConvertSample(out pixels[offset + 2], data[dataOffset + 2], first, second);
				}
				if (remainder >= 2)
				{
					decoder.ConvertSample(out pixels[offset + 1], data[dataOffset + 1], first, second);
				}
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				offset += remainder;
				dataOffset += 6;
			}
			offset += skip;
			// dataSkip columns are scaled at 6 bytes per 4 columns, so 8 becomes 12.
			dataOffset += dataSkip * 6 / 4;
		}
		while (--height != 0);
	}

	/// <summary>
	/// Each pixel has its own 3 bytes: the sample, then the two values passed with it. A row's data
	/// is therefore width * 3 bytes, followed by dataSkip columns at 3 bytes each.
	/// </summary>
	private static void UnpackSingleRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int count, int reserved, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		dataSkip *= 3;
		// The do-while runs the body before testing, so height and width are each used at least
		// once.
		do
		{
			count = width;
			do
			{
				int first = data[dataOffset + 1];
				int second = data[dataOffset + 2];
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				offset++;
				dataOffset += 3;
			}
			while (--count != 0);
			// Only the skip is added, because offset has already advanced width pixels within the
			// row.
			offset += skip;
			dataOffset += dataSkip;
		}
		while (--height != 0);
	}

	/// <summary>
	/// Decodes two rows at a time, one column per 4 bytes: the top sample, the bottom sample, then
	/// two bytes shared by both. An odd last row is decoded on its own afterward.
	/// </summary>
	private static void UnpackPairedRows(BlockDecoder decoder, int[] pixels, int offset, int skip, int count, int reserved, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		// Each column takes 4 bytes, so a skip of 5 becomes 20 bytes.
		dataSkip = dataSkip * 4;
		// lower starts one stride (width + skip) below offset.
		int lower = offset + width + skip;
		while (height >= 2)
		{
			count = width;
			do
			{
				int first = data[dataOffset + 2];
				int second = data[dataOffset + 3];
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				decoder.ConvertSample(out pixels[lower], data[dataOffset + 1], first, second);
				offset++;
				lower++;
				dataOffset += 4;
			}
			while (--count != 0);
			// Both pointers have already moved width, so this adds the rest of two strides. With
			// width 8 and skip 2: 8 + 4 + 8 = 20.
			offset += skip * 2 + width;
			lower += skip * 2 + width;
			dataOffset += dataSkip;
			height -= 2;
		}
		// A single leftover row reads the same 4-byte records but uses only the top sample,
		// ignoring the byte at +1.
		if (height == 1)
		{
			count = width;
			do
			{
				int first = data[dataOffset + 2];
				int second = data[dataOffset + 3];
				decoder.ConvertSample(out pixels[offset], data[dataOffset], first, second);
				offset++;
				dataOffset += 4;
			}
			while (--count != 0);
		}
	}
}
