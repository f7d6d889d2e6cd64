/*
 * Applies a separable sliding-window extreme filter to a bitmap. Each output channel is the
 * maximum (when m_bInternal is set) or the minimum of that channel over a rectangle that reaches
 * m_kernelSizeHorizontal pixels left and right and m_kernelSizeVertical pixels up and down,
 * clipped at the image edges. Configure sets the radii and mode before RunFilter runs. RunFilter
 * first filters rows from src into dst, then filters the columns of dst in place, so dst ends with
 * the two-dimensional result. Each pass keeps the window's values in per-channel tables and tracks
 * the current extreme and its slot, rescanning only when that slot leaves the window.
 */
using System.Drawing;

class KernelTableRenderer
{
	/// <summary>
	/// Pixels are split into four byte-sized channels, and each channel is filtered on its own.
	/// </summary>
	private const int ChannelCount = 4;

	private int m_kernelSizeHorizontal = 0;

	private int m_kernelSizeVertical = 0;

	/// <summary>
	/// True selects the maximum and false the minimum; see IntEqual.
	/// </summary>
	private bool m_bInternal;

	/// <summary>
	/// Table lengths are 2 * radius + 1; they stay zero until Configure succeeds or RunFilter fills
	/// them in.
	/// </summary>
	private int m_tableWidth;

	private int m_tableHeight;

	public KernelTableRenderer()
	{
		
	}
	/// <summary>
	/// The call is ignored unless both radii are positive, and all earlier settings, including the
	/// mode, are then kept. A radius of 3 gives a table of 7 entries, the window's full span.
	/// </summary>
	public void Configure(int kernelSizeHorizontal, int kernelSizeVertical, bool bInternal)
	{
		if (kernelSizeHorizontal > 0 && kernelSizeVertical > 0)
		{
			this.m_kernelSizeHorizontal = kernelSizeHorizontal;
			this.m_kernelSizeVertical = kernelSizeVertical;
			this.m_tableWidth = 2 * kernelSizeHorizontal + 1;
			this.m_tableHeight = 2 * kernelSizeVertical + 1;
			this.m_bInternal = bInternal;
		}
	}
	public Rectangle GetBounds(Bitmap bitmap)
	{
		return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
	}
	public Rectangle GetBounds(Image image)
	{
		return new Rectangle(0, 0, image.Width, image.Height);
	}
	/// <summary>
	/// Decides whether value replaces reference as the running extreme. With bInternal true, 200
	/// against 100 returns true and 50 against 100 returns false, so the maximum is kept; with
	/// false the results invert and the minimum is kept. Equal values always return true, so on
	/// ties the later-examined entry takes the position.
	/// </summary>
	private static bool IntEqual(int value, int reference, bool bInternal)
	{
		if (value > reference)
		{
			return bInternal;
		}
		if (value >= reference)
		{
			return true;
		}
		return !bInternal;
	}
	/// <summary>
	/// Scans colorTable from xPos + 2 up to xMax - 1 and moves colorCurrent and posCurrent to each
	/// entry IntEqual accepts; ShiftTable has already seeded them with entry xPos + 1. The color
	/// parameter only serves as scratch.
	/// </summary>
	private void ProcessHorizontalInternalRight(int xPos, int xMax, ref int color, int[] colorTable, ref int colorCurrent, ref int posCurrent)
	{
		for (int i = xPos + 2; i < xMax; i++)
		{
			color = colorTable[i];
			if (IntEqual(color, colorCurrent, this.m_bInternal))
			{
				colorCurrent = color;
				posCurrent = i;
			}
		}
	}
	/// <summary>
	/// Walks xMax - 1 entries of a ring of length iter, starting at Column and wrapping with
	/// modulo, and updates colorlast and lastPos; Column is left one past the last entry examined.
	/// </summary>
	private void ProcessHorizontalInternalLeft(int xMax, ref int color, ref int[] colortable, ref int Column, ref int colorlast, ref int lastPos, int iter)
	{
		for (int i = 1; i < xMax; i++)
		{
			color = colortable[Column];
			if (IntEqual(color, colorlast, this.m_bInternal))
			{
				colorlast = color;
				lastPos = Column;
			}
			Column = (Column + 1) % iter;
		}
	}
	private static int[][] CreateTables(int size)
	{
		int[][] tables = new int[ChannelCount][];
		for (int k = 0; k < ChannelCount; k++)
		{
			tables[k] = new int[size];
		}
		return tables;
	}
	/// <summary>
	/// Splits the packed 32-bit value from the most significant byte down; ToColor hands the four
	/// bytes back to Color.FromArgb in the same order, as alpha, red, green and blue.
	/// </summary>
	private static void ReadChannels(Bitmap bitmap, long index, int[] channels)
	{
		int color = BitmapPixelAccess.ColorToHex(BitmapPixelAccess.GetPixelAt(bitmap, index));
		channels[0] = (color >> 24) & 0xff;
		channels[1] = (color >> 16) & 0xff;
		channels[2] = (color >> 8) & 0xff;
		channels[3] = color & 0xff;
	}
	private static Color ToColor(int[] channels)
	{
		return Color.FromArgb(channels[0], channels[1], channels[2], channels[3]);
	}
	/// <summary>
	/// Starts a new row or column: the first pixel fills slot 0 and becomes the initial extreme of
	/// every channel.
	/// </summary>
	private static void StartTable(int[][] tables, int[] pixel, int[] best, int[] bestPos)
	{
		for (int k = 0; k < ChannelCount; k++)
		{
			tables[k][0] = pixel[k];
			best[k] = pixel[k];
			bestPos[k] = 0;
		}
	}
	private void KeepBest(int[] pixel, int[] best)
	{
		for (int k = 0; k < ChannelCount; k++)
		{
			if (IntEqual(pixel[k], best[k], this.m_bInternal))
			{
				best[k] = pixel[k];
			}
		}
	}
	/// <summary>
	/// Used while the window is still growing, before any slot is reused, so the extreme only needs
	/// comparing with the new value.
	/// </summary>
	private void AddToTable(int[][] tables, int pos, int[] pixel, int[] best, int[] bestPos)
	{
		for (int k = 0; k < ChannelCount; k++)
		{
			tables[k][pos] = pixel[k];
			if (IntEqual(pixel[k], best[k], this.m_bInternal))
			{
				best[k] = pixel[k];
				bestPos[k] = pos;
			}
		}
	}
	private void RescanTable(int[] table, int count, ref int best, ref int bestPos)
	{
		best = table[0];
		bestPos = 0;
		for (int i = 1; i < count; i++)
		{
			if (IntEqual(table[i], best, this.m_bInternal))
			{
				best = table[i];
				bestPos = i;
			}
		}
	}
	/// <summary>
	/// Overwrites the oldest slot with the incoming pixel. If a channel's extreme sat in that slot,
	/// the evicted value may have been its only extreme, so the whole table of scanCount entries is
	/// rescanned; otherwise only the new value needs comparing.
	/// </summary>
	private void ReplaceInTable(int[][] tables, int slot, int[] pixel, int[] best, int[] bestPos, int scanCount)
	{
		for (int k = 0; k < ChannelCount; k++)
		{
			tables[k][slot] = pixel[k];
			if (bestPos[k] == slot)
			{
				RescanTable(tables[k], scanCount, ref best[k], ref bestPos[k]);
			}
			else if (IntEqual(pixel[k], best[k], this.m_bInternal))
			{
				best[k] = pixel[k];
				bestPos[k] = slot;
			}
		}
	}
	/// <summary>
	/// Shrinks the window at its trailing edge without adding values. For a channel whose extreme
	/// was in the dropped slot, the scan restarts from the newest entry at last and checks
	/// remaining - 1 entries from the following slot; together these are exactly the entries still
	/// in the window. Example: with radius 2 and a table of 5, the first drop has remaining 4, so
	/// last plus the three entries after slot are checked.
	/// </summary>
	private void DropFromTable(int[][] tables, int slot, int last, int remaining, int size, int[] best, int[] bestPos)
	{
		int next = (slot + 1) % size;
		int scratch = 0;
		for (int k = 0; k < ChannelCount; k++)
		{
			if (bestPos[k] == slot)
			{
				best[k] = tables[k][last];
				int column = next;
				ProcessHorizontalInternalLeft(remaining, ref scratch, ref tables[k], ref column, ref best[k], ref bestPos[k], size);
			}
		}
	}
	/// <summary>
	/// Drops the entry at first from a linear table that already holds the rest of the line. Only
	/// channels whose extreme was at first are rescanned, from first + 1 through count - 1.
	/// </summary>
	private void ShiftTable(int[][] tables, int first, int count, int[] best, int[] bestPos)
	{
		int scratch = 0;
		for (int k = 0; k < ChannelCount; k++)
		{
			if (bestPos[k] == first)
			{
				best[k] = tables[k][first + 1];
				bestPos[k] = first + 1;
				ProcessHorizontalInternalRight(first, count, ref scratch, tables[k], ref best[k], ref bestPos[k]);
			}
		}
	}
	/// <summary>
	/// Horizontal pass for rows no wider than 2 * radius; here the table holds the whole row and
	/// never wraps.
	/// </summary>
	private void ProcessNarrowRows(Bitmap src, Bitmap dst)
	{
		int width = src.Width;
		int height = src.Height;
		int horzKernel = this.m_kernelSizeHorizontal;
		int[] pixel = new int[ChannelCount];
		int[] best = new int[ChannelCount];
		// Example for width 5 and radius 3. Pixels 0 to 3 give output 0, and adding pixel 4 gives
		// output 1. Outputs 2 and 3 copy their left neighbour, because their windows already cover
		// the whole row. Output 4 comes after pixel 0 is dropped.
		if (width > horzKernel)
		{
			int[][] tables = CreateTables(width);
			int[] bestPos = new int[ChannelCount];
			for (int j = 0; j < height; j++)
			{
				int srcPos = j * src.Width;
				int dstPos = j * dst.Width;
				int first = 0;
				ReadChannels(src, srcPos++, pixel);
				StartTable(tables, pixel, best, bestPos);
				for (int i = 1; i <= horzKernel; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					AddToTable(tables, i, pixel, best, bestPos);
				}
				BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				for (int i = 1; i <= width - horzKernel - 1; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					AddToTable(tables, i + horzKernel, pixel, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				}
				// These 2 * radius - width + 1 columns see the entire row, so each repeats the
				// previous output.
				for (int i = width - horzKernel; i <= horzKernel; i++)
				{
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, BitmapPixelAccess.GetPixelAt(dst, dstPos - 1));
					dstPos++;
				}
				// From here the window's left edge moves right and nothing new is added, because
				// the row's last pixel is already in the table.
				for (int i = horzKernel + 1; i < width; i++)
				{
					ShiftTable(tables, first, width, best, bestPos);
					first++;
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				}
			}
		}
		else
		{
			// The radius is at least the width, so every window covers the full row and a single
			// extreme is written to every pixel.
			for (int j = 0; j < height; j++)
			{
				int srcPos = j * src.Width;
				int dstPos = j * dst.Width;
				ReadChannels(src, srcPos++, best);
				for (int i = 1; i < width; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					KeepBest(pixel, best);
				}
				for (int i = 0; i < width; i++)
				{
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				}
			}
		}
	}
	/// <summary>
	/// Vertical counterpart of ProcessNarrowRows, working in place on dst; src only supplies the
	/// dimensions, and rows are stepped by dst.Width.
	/// </summary>
	private void ProcessShortColumns(Bitmap src, Bitmap dst)
	{
		int width = src.Width;
		int height = src.Height;
		int stride = dst.Width;
		int verKernel = this.m_kernelSizeVertical;
		int[] pixel = new int[ChannelCount];
		int[] best = new int[ChannelCount];
		if (height > verKernel)
		{
			int[][] tables = CreateTables(height);
			int[] bestPos = new int[ChannelCount];
			for (int i = 0; i < width; i++)
			{
				int dstPos = i;
				int srcPos = i;
				int first = 0;
				ReadChannels(dst, srcPos, pixel);
				srcPos += stride;
				StartTable(tables, pixel, best, bestPos);
				for (int j = 1; j <= verKernel; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += stride;
					AddToTable(tables, j, pixel, best, bestPos);
				}
				BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
				dstPos += stride;
				for (int j = 1; j <= height - verKernel - 1; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += stride;
					AddToTable(tables, j + verKernel, pixel, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += stride;
				}
				for (int j = height - verKernel; j <= verKernel; j++)
				{
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, BitmapPixelAccess.GetPixelAt(dst, dstPos - dst.Width));
					dstPos += stride;
				}
				for (int j = verKernel + 1; j < height; j++)
				{
					ShiftTable(tables, first, height, best, bestPos);
					first++;
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += dst.Width;
				}
			}
		}
		else
		{
			for (int i = 0; i < width; i++)
			{
				int dstPos = i;
				int srcPos = i;
				// The whole column is reduced before any write, so the in-place update reads only
				// horizontally filtered values.
				ReadChannels(dst, srcPos, best);
				srcPos += stride;
				for (int j = 1; j < height; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += stride;
					KeepBest(pixel, best);
				}
				for (int j = 0; j < height; j++)
				{
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += dst.Width;
				}
			}
		}
	}
	/// <summary>
	/// The horizontal pass writes every dst pixel from src before the vertical pass reads any of
	/// them.
	/// </summary>
	public Bitmap RunFilter(Bitmap src, Bitmap dst)
	{
		int width = src.Width;
		int height = src.Height;
		int srcStride = src.Width;
		int dstStride = dst.Width;
		int[] pixel = new int[ChannelCount];
		int[] best = new int[ChannelCount];
		int[] bestPos = new int[ChannelCount];
		// Without a successful Configure, the table sizes follow the current kernel sizes.
		if (this.m_tableWidth == 0)
		{
			this.m_tableWidth = 2 * this.m_kernelSizeHorizontal + 1;
		}
		if (this.m_tableHeight == 0)
		{
			this.m_tableHeight = 2 * this.m_kernelSizeVertical + 1;
		}
		int horzKernel = this.m_kernelSizeHorizontal;
		int verKernel = this.m_kernelSizeVertical;
		// Full-window path. For width 10 and radius 2, pixels 0 to 2 are output while the table
		// fills, 3 to 7 while slots are replaced, and 8 and 9 while slots are dropped.
		if (width > 2 * horzKernel)
		{
			int[][] tables = CreateTables(this.m_tableWidth);
			for (int j = 0; j < height; j++)
			{
				int srcPos = j * srcStride;
				int dstPos = j * dstStride;
				ReadChannels(src, srcPos++, pixel);
				StartTable(tables, pixel, best, bestPos);
				for (int i = 1; i <= horzKernel; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					AddToTable(tables, i, pixel, best, bestPos);
				}
				BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				for (int i = 1; i <= horzKernel; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					AddToTable(tables, i + horzKernel, pixel, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
				}
				// The table now holds 2 * radius + 1 pixels; slot walks the ring and always points
				// at the oldest entry, the one leaving the window.
				int slot = 0;
				for (int i = horzKernel + 1; i <= width - 1 - horzKernel; i++)
				{
					ReadChannels(src, srcPos++, pixel);
					ReplaceInTable(tables, slot, pixel, best, bestPos, this.m_tableWidth);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
					slot = (slot + 1) % this.m_tableWidth;
				}
				// last is the slot most recently written, which holds the row's final pixel;
				// remaining is the count of entries left after the first drop.
				int last = slot == 0 ? this.m_tableWidth - 1 : slot - 1;
				int remaining = this.m_tableWidth - 1;
				for (int i = width - horzKernel; i < width; i++)
				{
					DropFromTable(tables, slot, last, remaining, this.m_tableWidth, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos++, ToColor(best));
					slot = (slot + 1) % this.m_tableWidth;
					remaining--;
				}
			}
		}
		else
		{
			ProcessNarrowRows(src, dst);
		}
		// Vertical pass in place on dst. Reads run radius rows ahead of writes, so every value
		// enters the table before its row is overwritten.
		if (height > 2 * verKernel)
		{
			int[][] tables = CreateTables(this.m_tableHeight);
			// This normally equals m_tableHeight and is the number of entries rescanned when a
			// replaced slot held the extreme.
			int fullScan = 2 * verKernel + 1;
			for (int i = 0; i < width; i++)
			{
				int srcPos = i;
				int dstPos = i;
				ReadChannels(dst, srcPos, pixel);
				srcPos += dstStride;
				StartTable(tables, pixel, best, bestPos);
				for (int j = 1; j <= verKernel; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += dstStride;
					AddToTable(tables, j, pixel, best, bestPos);
				}
				BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
				dstPos += dst.Width;
				for (int j = 1; j <= verKernel; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += dstStride;
					AddToTable(tables, j + verKernel, pixel, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += dstStride;
				}
				int slot = 0;
				for (int j = verKernel + 1; j <= height - 1 - verKernel; j++)
				{
					ReadChannels(dst, srcPos, pixel);
					srcPos += dstStride;
					ReplaceInTable(tables, slot, pixel, best, bestPos, fullScan);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += dstStride;
					slot = (slot + 1) % this.m_tableHeight;
				}
				// Mirrors the horizontal tail, where 2 * radius is the final ring index.
				int last = slot == 0 ? 2 * verKernel : slot - 1;
				int remaining = this.m_tableHeight - 1;
				for (int j = height - verKernel; j < height; j++)
				{
					DropFromTable(tables, slot, last, remaining, this.m_tableHeight, best, bestPos);
					BitmapPixelAccess.SetPixelAt(ref dst, dstPos, ToColor(best));
					dstPos += dstStride;
					slot = (slot + 1) % this.m_tableHeight;
					remaining--;
				}
			}
		}
		else
		{
			ProcessShortColumns(src, dst);
		}
		return dst;
	}
}
