/*
 * Applies a separable rank filter to a bitmap, so each output channel becomes the maximum or the
 * minimum of that channel over a (2·radiusX+1)×(2·radiusY+1) window clipped at the image edges.
 * ApplyFilter filters each row from the source into the target, then filters each column of the
 * target in place, so the column pass works on the row results. Lines at least as long as the
 * window go through FilterLine, which keeps the window's pixels in a ring buffer. Shorter lines go
 * through FilterLineSmall. Both keep a running best value per channel, with the buffer slot it
 * came from, and rescan only when that slot leaves the window.
 */
using System.Drawing;

internal class WindowedBitmapFilter
{
	private const int ChannelCount = 4;

	private int radiusX;

	private int radiusY;

	/// <summary>
	/// True keeps the largest channel value in each window, false the smallest.
	/// </summary>
	private bool useMaximum;

	/// <summary>
	/// Length of the horizontal window and size of the row ring buffer; it stays zero until
	/// Configure or ApplyFilter sets it.
	/// </summary>
	private int windowWidth;

	private int windowHeight;

	/// <summary>
	/// Finishes a rescan of a linear buffer after the caller has seeded best with slot start+1,
	/// checking slots start+2 up to length-1.
	/// </summary>
	private void ScanForward(int start, int length, int[] values, ref int best, ref int bestIndex)
	{
		for (int index = start + 2; index < length; index++)
		{
			int value = values[index];
			if (IsBetter(value, best, useMaximum))
			{
				best = value;
				bestIndex = index;
			}
		}
	}

	/// <summary>
	/// Checks count-1 ring slots from position, wrapping at size; the caller seeds best with the
	/// newest slot, and together these cover the whole shrunken window.
	/// </summary>
	private void ScanCircular(int count, int[] values, int position, ref int best, ref int bestIndex, int size)
	{
		for (int step = 1; step < count; step++)
		{
			int value = values[position];
			if (IsBetter(value, best, useMaximum))
			{
				best = value;
				bestIndex = position;
			}
			position = (position + 1) % size;
		}
	}

	public void Configure(int radiusX, int radiusY, bool useMaximum)
	{
		// Non-positive radii leave the earlier settings unchanged.
		if (radiusX > 0 && radiusY > 0)
		{
			this.radiusX = radiusX;
			this.radiusY = radiusY;
			windowWidth = 2 * radiusX + 1;
			windowHeight = 2 * radiusY + 1;
			this.useMaximum = useMaximum;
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
	/// Ties return true, so a newer equal value takes over bestIndex; the best then stays in the
	/// window longer, and fewer rescans are needed.
	/// </summary>
	private static bool IsBetter(int candidate, int current, bool useMaximum)
	{
		if (candidate > current)
		{
			return useMaximum;
		}
		if (candidate < current)
		{
			return !useMaximum;
		}
		return true;
	}

	private static int[][] CreateBuffers(int size)
	{
		int[][] buffers = new int[ChannelCount][];
		for (int channel = 0; channel < ChannelCount; channel++)
		{
			buffers[channel] = new int[size];
		}
		return buffers;
	}

	private static void ReadPixel(Bitmap bitmap, long index, int[] channels)
	{
		int argb = PixelUtil.ColorToArgb(PixelUtil.GetPixelAt(bitmap, index));
		// Channels are kept in A, R, G, B order; the unsigned shift keeps alpha in 0..255 instead
		// of sign-extending it.
		channels[0] = (int)((uint)argb >> 24);
		channels[1] = (argb >> 16) & 0xFF;
		channels[2] = (argb >> 8) & 0xFF;
		channels[3] = argb & 0xFF;
	}

	private static Color ToColor(int[] channels)
	{
		return Color.FromArgb(channels[0], channels[1], channels[2], channels[3]);
	}

	/// <summary>
	/// Writes the pixel into slot index of every channel buffer and updates each channel's running
	/// best and its slot.
	/// </summary>
	private void Store(int[][] buffers, int index, int[] pixel, int[] best, int[] bestIndex)
	{
		for (int channel = 0; channel < ChannelCount; channel++)
		{
			buffers[channel][index] = pixel[channel];
			if (IsBetter(pixel[channel], best[channel], useMaximum))
			{
				best[channel] = pixel[channel];
				bestIndex[channel] = index;
			}
		}
	}

	/// <summary>
	/// Handles lines of at most 2·radius pixels, using buffers as linear arrays of the whole line
	/// with no wrap-around.
	/// </summary>
	private void FilterLineSmall(Bitmap input, long readIndex, int readStep, Bitmap output, long writeIndex, int writeStep, int length, int radius, int[][] buffers)
	{
		int[] pixel = new int[ChannelCount];
		int[] best = new int[ChannelCount];
		int[] bestIndex = new int[ChannelCount];
		ReadPixel(input, readIndex, best);
		readIndex += readStep;
		// At or below radius, every position's window covers the whole line, so one color is
		// written to the entire line.
		if (length <= radius)
		{
			for (int index = 1; index < length; index++)
			{
				ReadPixel(input, readIndex, pixel);
				readIndex += readStep;
				for (int channel = 0; channel < ChannelCount; channel++)
				{
					if (IsBetter(pixel[channel], best[channel], useMaximum))
					{
						best[channel] = pixel[channel];
					}
				}
			}
			Color color = ToColor(best);
			for (int index = 0; index < length; index++)
			{
				PixelUtil.SetPixelAt(ref output, writeIndex, color);
				writeIndex += writeStep;
			}
			return;
		}
		for (int channel = 0; channel < ChannelCount; channel++)
		{
			buffers[channel][0] = best[channel];
			bestIndex[channel] = 0;
		}
		for (int index = 1; index <= radius; index++)
		{
			ReadPixel(input, readIndex, pixel);
			readIndex += readStep;
			Store(buffers, index, pixel, best, bestIndex);
		}
		PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
		writeIndex += writeStep;
		// Reading pixel index+radius completes the window for output index.
		for (int index = 1; index <= length - radius - 1; index++)
		{
			ReadPixel(input, readIndex, pixel);
			readIndex += readStep;
			Store(buffers, index + radius, pixel, best, bestIndex);
			PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
			writeIndex += writeStep;
		}
		// For these positions the clipped window spans the whole line, so the previous output is
		// copied back from output.
		for (int index = length - radius; index <= radius; index++)
		{
			PixelUtil.SetPixelAt(ref output, writeIndex, PixelUtil.GetPixelAt(output, writeIndex - writeStep));
			writeIndex += writeStep;
		}
		int dropIndex = 0;
		// Example with length 5 and radius 3: outputs 0 and 1 take pixels 0..3 and 0..4, outputs 2
		// and 3 copy, and here output 4 drops pixel 0 and takes the best of pixels 1..4.
		for (int index = radius + 1; index < length; index++)
		{
			for (int channel = 0; channel < ChannelCount; channel++)
			{
				if (bestIndex[channel] == dropIndex)
				{
					// If the dropped pixel held the best, the search is seeded with the next slot
					// and ScanForward checks the rest up to the line end.
					best[channel] = buffers[channel][dropIndex + 1];
					bestIndex[channel] = dropIndex + 1;
					ScanForward(dropIndex, length, buffers[channel], ref best[channel], ref bestIndex[channel]);
				}
			}
			dropIndex++;
			PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
			writeIndex += writeStep;
		}
	}

	private void FilterRowsSmall(Bitmap source, Bitmap target)
	{
		int width = source.Width;
		int height = source.Height;
		// Null is passed when width <= radiusX, because FilterLineSmall then returns before it
		// uses buffers.
		int[][] buffers = width > radiusX ? CreateBuffers(width) : null;
		for (int row = 0; row < height; row++)
		{
			FilterLineSmall(source, row * source.Width, 1, target, row * target.Width, 1, width, radiusX, buffers);
		}
	}

	private void FilterColumnsSmall(Bitmap source, Bitmap target)
	{
		int width = source.Width;
		int height = source.Height;
		int[][] buffers = height > radiusY ? CreateBuffers(height) : null;
		for (int column = 0; column < width; column++)
		{
			// Reads and writes target so that columns use the row results; a step of target.Width
			// moves down one row in the linear pixel index.
			FilterLineSmall(target, column, target.Width, target, column, target.Width, height, radiusY, buffers);
		}
	}

	/// <summary>
	/// Needs length &gt;= 2·radius+1 and a ring of size slots; the first radius+1 pixels give
	/// output 0, and the next radius pixels fill the ring up to slot 2·radius.
	/// </summary>
	private void FilterLine(Bitmap input, long readIndex, int readStep, Bitmap output, long writeIndex, int writeStep, int length, int radius, int size, int lastIndex, int[][] buffers)
	{
		int[] pixel = new int[ChannelCount];
		int[] best = new int[ChannelCount];
		int[] bestIndex = new int[ChannelCount];
		int position = 0;
		ReadPixel(input, readIndex, best);
		readIndex += readStep;
		for (int channel = 0; channel < ChannelCount; channel++)
		{
			buffers[channel][0] = best[channel];
			bestIndex[channel] = 0;
		}
		for (int index = 1; index <= radius; index++)
		{
			ReadPixel(input, readIndex, pixel);
			readIndex += readStep;
			Store(buffers, index, pixel, best, bestIndex);
		}
		PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
		writeIndex += writeStep;
		for (int index = 1; index <= radius; index++)
		{
			ReadPixel(input, readIndex, pixel);
			readIndex += readStep;
			Store(buffers, index + radius, pixel, best, bestIndex);
			PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
			writeIndex += writeStep;
		}
		// position is the slot of the oldest pixel, and the new pixel overwrites it first; if the
		// best lived there, every slot is rescanned, otherwise only the new pixel is compared.
		for (int index = radius + 1; index <= length - 1 - radius; index++)
		{
			ReadPixel(input, readIndex, pixel);
			readIndex += readStep;
			for (int channel = 0; channel < ChannelCount; channel++)
			{
				int[] values = buffers[channel];
				values[position] = pixel[channel];
				if (bestIndex[channel] == position)
				{
					best[channel] = values[0];
					bestIndex[channel] = 0;
					for (int slot = 1; slot <= lastIndex; slot++)
					{
						if (IsBetter(values[slot], best[channel], useMaximum))
						{
							best[channel] = values[slot];
							bestIndex[channel] = slot;
						}
					}
				}
				else if (IsBetter(pixel[channel], best[channel], useMaximum))
				{
					best[channel] = pixel[channel];
					bestIndex[channel] = position;
				}
			}
			PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
			writeIndex += writeStep;
			position = (position + 1) % size;
		}
		// Slot written last, just before position in ring order.
		int newest = position == 0 ? lastIndex : position - 1;
		int remaining = size - 1;
		// Tail: no pixels remain to read, so each step drops the oldest slot and the window
		// shrinks by one; remaining counts the slots still in it.
		for (int index = length - radius; index < length; index++)
		{
			int next = (position + 1) % size;
			for (int channel = 0; channel < ChannelCount; channel++)
			{
				if (bestIndex[channel] == position)
				{
					best[channel] = buffers[channel][newest];
					ScanCircular(remaining, buffers[channel], next, ref best[channel], ref bestIndex[channel], size);
				}
			}
			PixelUtil.SetPixelAt(ref output, writeIndex, ToColor(best));
			writeIndex += writeStep;
			position = (position + 1) % size;
			remaining--;
		}
	}

	public Bitmap ApplyFilter(Bitmap source, Bitmap target)
	{
		int width = source.Width;
		int height = source.Height;
		// An unconfigured filter falls back to a single-pixel window, matching its zero radii.
		// The field keeps this value for later calls.
		if (windowWidth == 0)
		{
			windowWidth = 2 * radiusX + 1;
		}
		if (windowHeight == 0)
		{
			windowHeight = 2 * radiusY + 1;
		}
		// True when a full 2·radiusX+1 window fits in a row.
		if (width > 2 * radiusX)
		{
			int[][] buffers = CreateBuffers(windowWidth);
			for (int row = 0; row < height; row++)
			{
				// Each row starts at row·Width in the linear pixel index and advances by 1.
				FilterLine(source, row * source.Width, 1, target, row * target.Width, 1, width, radiusX, windowWidth, windowWidth - 1, buffers);
			}
		}
		else
		{
			FilterRowsSmall(source, target);
		}
		if (height > 2 * radiusY)
		{
			int[][] buffers = CreateBuffers(windowHeight);
			for (int column = 0; column < width; column++)
			{
				FilterLine(target, column, target.Width, target, column, target.Width, height, radiusY, windowHeight, 2 * radiusY, buffers);
			}
		}
		else
		{
			// FilterColumnsSmall reads target; source only supplies the dimensions.
			FilterColumnsSmall(source, target);
		}
		return target;
	}
}
