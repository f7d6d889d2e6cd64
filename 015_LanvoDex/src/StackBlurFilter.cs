/*
 * Blurs an image with a kernel whose weights rise quadratically toward the centre, in a horizontal
 * pass, a vertical pass, or both. BuildKernel precomputes the weights, their sum and a table of
 * each weight times every byte value, and runs again whenever the radius is set. ApplyBlur splits
 * the pixels into four channel arrays, sums table entries over clamped neighbours and writes the
 * averages as bytes into a new bitmap.
 */
using System.Drawing;
using LanvoDex.General.Paper.Svg.FilterEffects;

internal class StackBlurFilter
{
	/// <summary>
	/// Sum of all kernel weights; it is the divisor that turns each weighted sum back into a 0–255
	/// average.
	/// </summary>
	private int weightSum;

	/// <summary>
	/// weightTable[k, v] is kernel[k] * v for every v from 0 to 255, so the blur loops look up
	/// products instead of multiplying.
	/// </summary>
	private int[,] weightTable;

	private int radius;

	private FilterEffectsType direction;

	private int[] kernel;

	public StackBlurFilter(int radius, FilterEffectsType direction)
	{
		this.radius = radius;
		this.direction = direction;
		this.BuildKernel();
	}

	public StackBlurFilter(int radius) : this(radius, FilterEffectsType.Both)
	{
	}

	public StackBlurFilter() : this(1, FilterEffectsType.Both)
	{
	}

	private void BuildKernel()
	{
		// A negative radius gives a negative size here, and the array allocation throws.
		int size = this.radius * 2 + 1;
		this.kernel = new int[size];
		this.weightTable = new int[size, 256];
		this.weightSum = 0;
		for (int offset = 1; offset <= this.radius; offset++)
		{
			int left = this.radius - offset;
			int right = this.radius + offset;
			// Weights mirror around the centre. For radius 2 the kernel is 1, 4, 9, 4, 1, so
			// weightSum is 19; for radius 1 it is 1, 4, 1, summing to 6.
			int weight = (left + 1) * (left + 1);
			this.kernel[left] = weight;
			this.kernel[right] = weight;
			this.weightSum += this.kernel[right] + this.kernel[left];
			for (int value = 0; value < 256; value++)
			{
				int product = this.kernel[right] * value;
				this.weightTable[left, value] = product;
				this.weightTable[right, value] = product;
			}
		}
		this.kernel[this.radius] = (this.radius + 1) * (this.radius + 1);
		this.weightSum += this.kernel[this.radius];
		for (int value = 0; value < 256; value++)
		{
			this.weightTable[this.radius, value] = this.kernel[this.radius] * value;
		}
	}

	public FilterEffectsType Direction
	{
		get
		{
			return this.direction;
		}
		set
		{
			this.direction = value;
		}
	}

	public int Radius
	{
		get
		{
			return this.radius;
		}
		set
		{
			this.radius = value;
			this.BuildKernel();
		}
	}

	public Bitmap ApplyBlur(Image image)
	{
		using (PixelBuffer source = new PixelBuffer(new Bitmap(image)))
		{
			using (PixelBuffer target = new PixelBuffer(new Bitmap(image.Width, image.Height)))
			{
				// Pixels are read as four bytes each, and byte 0 to byte 3 of each pixel go into
				// source1 to source4.
				int count = source.Width() * source.Height();
				int[] source1 = new int[count];
				int[] horizontal1 = new int[count];
				int[] source2 = new int[count];
				int[] horizontal2 = new int[count];
				int[] source3 = new int[count];
				int[] horizontal3 = new int[count];
				int[] source4 = new int[count];
				int[] horizontal4 = new int[count];
				int byteIndex = 0;
				for (int index = 0; index < count; index++)
				{
					source1[index] = source.Pixels()[byteIndex];
					source2[index] = source.Pixels()[byteIndex + 1];
					source3[index] = source.Pixels()[byteIndex + 2];
					source4[index] = source.Pixels()[byteIndex + 3];
					byteIndex += 4;
				}
				int rowStart = 0;
				int output = 0;
				if (this.direction != FilterEffectsType.Vertical)
				{
					for (int x = 0; x < count; x++)
					{
						int sum1 = 0;
						int sum2 = 0;
						int sum3 = 0;
						int sum4 = 0;
						// The window runs from x - radius to x + radius; samples before the row
						// start or past its end are clamped to the edge pixel, so edges repeat.
						int position = x - this.radius;
						for (int k = 0; k < this.kernel.Length; k++)
						{
							int sample;
							if (position < rowStart)
							{
								sample = rowStart;
							}
							else if (position <= rowStart + source.Width() - 1)
							{
								sample = position;
							}
							else
							{
								sample = rowStart + source.Width() - 1;
							}
							sum1 += this.weightTable[k, source1[sample]];
							sum2 += this.weightTable[k, source2[sample]];
							sum3 += this.weightTable[k, source3[sample]];
							sum4 += this.weightTable[k, source4[sample]];
							position++;
						}
						// A weighted average of bytes stays within 0–255, so the later byte casts
						// keep the value.
						horizontal1[x] = sum1 / this.weightSum;
						horizontal2[x] = sum2 / this.weightSum;
						horizontal3[x] = sum3 / this.weightSum;
						horizontal4[x] = sum4 / this.weightSum;
						if (this.direction == FilterEffectsType.Horizontal)
						{
							target.Pixels()[output] = (byte)(sum1 / this.weightSum);
							target.Pixels()[output + 1] = (byte)(sum2 / this.weightSum);
							target.Pixels()[output + 2] = (byte)(sum3 / this.weightSum);
							target.Pixels()[output + 3] = (byte)(sum4 / this.weightSum);
							output += 4;
						}
						if (x > 0 && x % source.Width() == 0)
						{
							rowStart += source.Width();
						}
					}
				}
				// Horizontal-only output is complete after the first pass.
				if (this.direction == FilterEffectsType.Horizontal)
				{
					return target.Image();
				}
				output = 0;
				for (int row = 0; row < source.Height(); row++)
				{
					// The vertical window covers rows row - radius to row + radius in this column.
					int firstRow = row - this.radius;
					int firstStart = firstRow * source.Width();
					for (int column = 0; column < source.Width(); column++)
					{
						int sum1 = 0;
						int sum2 = 0;
						int sum3 = 0;
						int sum4 = 0;
						int position = firstStart + column;
						int sampleRow = firstRow;
						for (int k = 0; k < this.kernel.Length; k++)
						{
							int sample;
							if (sampleRow < 0)
							{
								// Rows above the image use this column's pixel in row 0.
								sample = column;
							}
							else if (sampleRow <= source.Height() - 1)
							{
								sample = position;
							}
							else
							{
								// Rows below the image use this column's pixel in the last row.
								// For width 4, height 3 and column 1, this gives 12 - 3 = 9, which
								// is row 2, column 1.
								sample = count - (source.Width() - column);
							}
							// Vertical-only blurs the original channels; Both blurs the horizontal
							// results.
							if (this.direction == FilterEffectsType.Vertical)
							{
								sum1 += this.weightTable[k, source1[sample]];
								sum2 += this.weightTable[k, source2[sample]];
								sum3 += this.weightTable[k, source3[sample]];
								sum4 += this.weightTable[k, source4[sample]];
							}
							else
							{
								sum1 += this.weightTable[k, horizontal1[sample]];
								sum2 += this.weightTable[k, horizontal2[sample]];
								sum3 += this.weightTable[k, horizontal3[sample]];
								sum4 += this.weightTable[k, horizontal4[sample]];
							}
							position += source.Width();
							sampleRow++;
						}
						target.Pixels()[output] = (byte)(sum1 / this.weightSum);
						target.Pixels()[output + 1] = (byte)(sum2 / this.weightSum);
						target.Pixels()[output + 2] = (byte)(sum3 / this.weightSum);
						target.Pixels()[output + 3] = (byte)(sum4 / this.weightSum);
						output += 4;
					}
				}
				return target.Image();
			}
		}
	}
}
