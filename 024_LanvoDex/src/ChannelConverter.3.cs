/// <summary>
/// Extracts one plane from a width-by-height RGB byte array into a new width-by-height-by-3 array.
/// Luma and the two colour-difference planes are computed from three lookup tables and written to
/// all three output channels. Red, green and blue are copied from the matching input channel. The
/// notifier is told about the operation before the switch and again after it, and progress is
/// reported once per column in between.
/// </summary>
internal class ChannelConverter

{
	/// <summary>
	/// The first three values are computed from all three input channels, and the last three read a
	/// single input channel.
	/// </summary>
	public enum ChannelType

	{
		Luma,
		BlueDifference,
		RedDifference,
		Red,
		Green,
		Blue
	}

	/// <summary>
	/// Input is indexed [column, row, channel] and needs at least width columns, height rows and
	/// three channels. A smaller array throws IndexOutOfRangeException, and a fourth channel, if
	/// present, is never read.
	/// </summary>
	public static byte[,,] ConvertChannels(byte[,,] input, bool alpha, int width, int height, ChannelType toType, ImageProcessor.ProgressReporter pos, ImageProcessor.OperationNotifier param)

	{
		param.__n5feceb66ffc86f38d952786c(ImageProcessor.CurrentOperation.GetChannelData);

		// Total pixel count, passed as the progress maximum. For example, 4 columns of 10 rows
		// gives 40.
		int dataLen = height * width;

		// A new C# array starts with every element at zero, so any channel that a case does not
		// write stays black in the output.
		byte[,,] rgbData = new byte[width, height, 3];



		switch (toType)

		{
			case ChannelType.Luma:
				for (int i = 0; i < width; i++)
				{
					// Reports how many pixels came before this column. With height 10, column 2
					// reports 20 of 40, and column 3 reports 30.
					pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

					for (int j = 0; j < height; j++)
					{
						// Each table is indexed by one input channel's byte. The three entries are
						// added and then shifted right 16 bits before the cast to byte, so the sum
						// is treated as a value scaled by 65536.
						rgbData[i, j, 0] = (byte)((ColorConversionTables.yzl[input[i, j, 0]] + ColorConversionTables.yzm[input[i, j, 1]] + ColorConversionTables.yzn[input[i, j, 2]]) >> 16);

						rgbData[i, j, 1] = rgbData[i, j, 0];

						rgbData[i, j, 2] = rgbData[i, j, 0];
					}
				}

				break;

			case ChannelType.BlueDifference:
				for (int i = 0; i < width; i++)
				{
					pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

					for (int j = 0; j < height; j++)
					{
						rgbData[i, j, 0] = (byte)((ColorConversionTables.yzo[input[i, j, 0]] + ColorConversionTables.yzp[input[i, j, 1]] + ColorConversionTables.yzq[input[i, j, 2]]) >> 16);

						rgbData[i, j, 1] = rgbData[i, j, 0];

						rgbData[i, j, 2] = rgbData[i, j, 0];
					}
				}

				break;

			case ChannelType.RedDifference:
				for (int i = 0; i < width; i++)
				{
					pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

					for (int j = 0; j < height; j++)
					{
						rgbData[i, j, 0] = (byte)((ColorConversionTables.yzr[input[i, j, 0]] + ColorConversionTables.yzs[input[i, j, 1]] + ColorConversionTables.yzt[input[i, j, 2]]) >> 16);

						rgbData[i, j, 1] = rgbData[i, j, 0];

						rgbData[i, j, 2] = rgbData[i, j, 0];
					}
				}

				break;

			case ChannelType.Red:
				// When alpha is true, the red value is copied into all three output channels,
				// which gives a grey image of that channel.
				if (alpha)
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							rgbData[i, j, 0] = input[i, j, 0];

							rgbData[i, j, 1] = input[i, j, 0];

							rgbData[i, j, 2] = input[i, j, 0];
						}
					}
				}
				else
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							// Only output channel 0 is written here, so the result is a pure red
							// image with green and blue left at zero.
							rgbData[i, j, 0] = input[i, j, 0];
						}
					}
				}

				break;

			case ChannelType.Green:
				if (alpha)
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							rgbData[i, j, 0] = input[i, j, 1];

							rgbData[i, j, 1] = input[i, j, 1];

							rgbData[i, j, 2] = input[i, j, 1];
						}
					}
				}
				else
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							rgbData[i, j, 1] = input[i, j, 1];
						}
					}
				}

				break;

			case ChannelType.Blue:
				if (alpha)
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							rgbData[i, j, 0] = input[i, j, 2];

							rgbData[i, j, 1] = input[i, j, 2];

							rgbData[i, j, 2] = input[i, j, 2];
						}
					}
				}
				else
				{
					for (int i = 0; i < width; i++)
					{
						pos.__n5feceb66ffc86f38d952786c(dataLen, i * height);

						for (int j = 0; j < height; j++)
						{
							rgbData[i, j, 2] = input[i, j, 2];
						}
					}
				}

				break;
		}



		param.__n5feceb66ffc86f38d952786c(ImageProcessor.CurrentOperation.Ready);

		return rgbData;
	}
}
