/// <summary>
/// Builds a new rows by columns by 3 byte image that shows one channel of an RGB pixel array whose
/// slots 0, 1 and 2 hold red, green and blue. Y, Cb and Cr are computed from lookup tables and
/// written to all three slots, so they always come out gray. R, G and B are either repeated across
/// all three slots or kept in their own slot only. A status is reported before and after the work,
/// and rowWriter is called at the start of every row.
/// </summary>
internal class ChannelConverter
{
	/// <summary>
	/// rows and columns must not exceed the first two dimensions of pixels, or indexing throws. A
	/// channel value outside the six cases matches no branch, so an all-zero image is returned and
	/// both status calls still run.
	/// </summary>
	public static byte[,,] ConvertChannels(byte[,,] pixels, bool grayscale, int rows, int columns, ChannelConverter.ChannelType channel, ChannelOperations.RowWriter rowWriter, ChannelOperations.OperationStatusReporter statusReporter)
	{
		statusReporter(ChannelOperations.CurrentOperation.GetChannelData);
		// For 4 rows and 10 columns, total is 40 and row 2 passes offset 20 to rowWriter. The int
		// product can overflow on very large images.
		int total = rows * columns;
		// A new C# array starts zero-filled, so any slot a branch does not write stays black.
		byte[,,] result = new byte[rows, columns, 3];
		switch (channel)
		{
		case ChannelConverter.ChannelType.Y:
		{
			int i = 0;
			while (i < rows)
			{
				// rowWriter runs before the row is filled, so it reports the index of the row's
				// first pixel, not a finished count.
				rowWriter(total, columns * i);
				int j = 0;
				while (j < columns)
				{
					// The three table entries are summed and shifted right 16, so they hold values
					// scaled by 65536. The cast to byte keeps only the low 8 bits, so a sum
					// outside 0..255 wraps instead of clamping.
					result[i, j, 0] = (byte)(ColorConversionTables.YRedTable[(int)pixels[i, j, 0]] + ColorConversionTables.YGreenTable[(int)pixels[i, j, 1]] + ColorConversionTables.YBlueTable[(int)pixels[i, j, 2]] >> 16);
					// Copying the value into slots 1 and 2 makes equal RGB values, which display
					// as gray.
					result[i, j, 1] = result[i, j, 0];
					result[i, j, 2] = result[i, j, 0];
					j++;
				}
				i++;
			}
			break;
		}
		case ChannelConverter.ChannelType.Cb:
		{
			int k = 0;
			while (k < rows)
			{
				rowWriter(total, columns * k);
				int l = 0;
				while (l < columns)
				{
					// As for Y, no 128 is subtracted here, so any offset has to come from the Cb
					// tables themselves; the cast to byte wraps out-of-range sums.
					result[k, l, 0] = (byte)(ColorConversionTables.CbRedTable[(int)pixels[k, l, 0]] + ColorConversionTables.CbGreenTable[(int)pixels[k, l, 1]] + ColorConversionTables.CbBlueTable[(int)pixels[k, l, 2]] >> 16);
					result[k, l, 1] = result[k, l, 0];
					result[k, l, 2] = result[k, l, 0];
					l++;
				}
				k++;
			}
			break;
		}
		case ChannelConverter.ChannelType.Cr:
		{
			int m = 0;
			while (m < rows)
			{
				rowWriter(total, columns * m);
				int n = 0;
				while (n < columns)
				{
					// Cr uses the same scheme of three table lookups, a sum, a shift and a
					// wrapping cast as Y and Cb.
					result[m, n, 0] = (byte)(ColorConversionTables.CrRedTable[(int)pixels[m, n, 0]] + ColorConversionTables.CrGreenTable[(int)pixels[m, n, 1]] + ColorConversionTables.CrBlueTable[(int)pixels[m, n, 2]] >> 16);
					result[m, n, 1] = result[m, n, 0];
					result[m, n, 2] = result[m, n, 0];
					n++;
				}
				m++;
			}
			break;
		}
		case ChannelConverter.ChannelType.R:
			// With grayscale set, red goes to all three slots. Otherwise only slot 0 is written,
			// giving a pure red image.
			if (grayscale)
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 0] = pixels[row, column, 0];
						result[row, column, 1] = pixels[row, column, 0];
						result[row, column, 2] = pixels[row, column, 0];
					}
				}
			}
			else
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 0] = pixels[row, column, 0];
					}
				}
			}
			break;
		case ChannelConverter.ChannelType.G:
			if (grayscale)
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 0] = pixels[row, column, 1];
						result[row, column, 1] = pixels[row, column, 1];
						result[row, column, 2] = pixels[row, column, 1];
					}
				}
			}
			else
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 1] = pixels[row, column, 1];
					}
				}
			}
			break;
		case ChannelConverter.ChannelType.B:
			if (grayscale)
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 0] = pixels[row, column, 2];
						result[row, column, 1] = pixels[row, column, 2];
						result[row, column, 2] = pixels[row, column, 2];
					}
				}
			}
			else
			{
				for (int row = 0; row < rows; row++)
				{
					rowWriter(total, columns * row);
					for (int column = 0; column < columns; column++)
					{
						result[row, column, 2] = pixels[row, column, 2];
					}
				}
			}
			break;
		}
		// Ready is reached only if the loops finish; an exception inside them skips this report.
		statusReporter(ChannelOperations.CurrentOperation.Ready);
		return result;
	}

	public enum ChannelType
	{
		Y,
		Cb,
		Cr,
		R,
		G,
		B
	}
}
