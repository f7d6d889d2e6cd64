/*
 * Grayscale image routines, built around Otsu thresholding, box and binomial smoothing,
 * neighborhood min/max filtering and several binarization schemes, plus invert, scale and crop.
 * The binarizers build on the other methods: BinarizeByRange runs MinMaxFilterByTree and then
 * GetOtsuThreshold on the midrange and range images, BinarizeByMean runs FastMeanFilter and then
 * GetOtsuThreshold on the mean and difference images, and BinarizeByOtsu and LocalOtsuBinarize
 * threshold with GetOtsuThreshold directly. The methods share no state; each allocates and returns
 * its own output. Binary outputs use 255 for white and 0 for black, and a ByteMatrix is indexed
 * with the row (bounded by Rows()) first and the column second.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using GaldeVik.WebUI;

/// <summary>
/// 与图像相关的一些方法的集合。
/// </summary>
partial class ImageBinarizer
{
	/// <summary>
	/// 统计灰度直方图，并用Otsu方法求阈值
	/// </summary>
	public static byte GetOtsuThreshold(ByteMatrix image)
	{
		// Pixel values index the 256 bins directly, so each bin counts how many pixels have that
		// gray level.
		int[] histogram = new int[256];
		for (int lhg = 0; lhg < image.Rows(); lhg++)
		{
			for (int lh = 0; lh < image.Columns(); lh++)
			{
				histogram[image.GetValue(lhg, lh)]++;
			}
		}
		return (byte)GetOtsuThreshold(histogram);
	}

	/// <summary>
	/// Otsu法，根据直方图求阈值
	/// </summary>
	public static int GetOtsuThreshold(int[] totalPixel)
	{
		// The first pass gathers the total pixel count and the first moment (sum of level times
		// count). The histogram may have any length, and the returned value is the bin index of
		// the best split.
		int lShan = totalPixel.Length;
		float lJun = 0;
		int lTotal = 0;
		int lhg;
		for (lhg = 0; lhg < lShan; lhg++)
		{
			lJun += lhg * totalPixel[lhg];
			lTotal += totalPixel[lhg];
		}
		float lshuSum = 0;
		int lshuNum = 0;
		int lJvvNum;
		float lshu;
		float lJvv;
		float lcha;
		float lMax = 0;
		int lZhi = 0;
		// Each candidate t splits the bins into class 0 (bins 0..t) and class 1 (bins above t).
		// The class-0 count and sum grow incrementally, and class 1's mean comes from the totals
		// minus class 0.
		for (lhg = 0; lhg < lShan; lhg++)
		{
			lshuNum += totalPixel[lhg];
			// Leading empty bins are skipped because class 0 would have no pixels and its mean
			// would divide by zero.
			if (lshuNum == 0)
			{
				continue;
			}
			lJvvNum = lTotal - lshuNum;
			// Once class 1 is empty it stays empty for every higher t, so the loop can stop.
			if (lJvvNum == 0)
			{
				break;
			}

			lshuSum += lhg * totalPixel[lhg];
			lshu = lshuSum / lshuNum;
			lJvv = (lJun - lshuSum) / lJvvNum;

			// n0·n1·(mean0−mean1)² is the between-class variance scaled by the squared total,
			// which is enough for comparing candidates. Example: two pixels at 10 and two at 200
			// give 2·2·190² = 144400 at t=10; t=11..199 score the same, and the strict '>' keeps
			// the lowest t, so 10 is returned.
			lcha = (float)lshuNum * (float)lJvvNum * (lshu - lJvv) * (lshu - lJvv);
			if (lcha > lMax)
			{
				lMax = lcha;
				lZhi = lhg;
			}
		}
		// Stays 0 when no split scores above zero, for example when every pixel has the same value
		// or the histogram is empty.
		return (byte)lZhi;
	}

	/// <summary>
	/// 局部均值
	/// </summary>
	public static int[,] LocalMean(int[,] grayImage, int width, int height)
	{
		// Sums a 21×21 window (w=10 on each side) around each [x, y], clipping neighbors that fall
		// outside the width-by-height array.
		int dis_x, dis_y;
		int[,] meanImage = new int[width, height];

		int w = 10;
		int mSum = 0;

		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				mSum = 0;
				for (int m = -w; m <= w; m++)
				{
					for (int n = -w; n <= w; n++)
					{
						dis_x = i + m;
						if (dis_x < 0 || dis_x >= width)
						{
							continue;
						}
						dis_y = j + n;
						if (dis_y < 0 || dis_y >= height)
						{
							continue;
						}
						mSum += grayImage[dis_x, dis_y];
					}
				}
				// The divisor is fixed at (w+1)² = 121 whatever the number of in-bounds neighbors,
				// so sums near the border, which cover fewer pixels, come out lower.
				meanImage[i, j] = mSum / ((w + 1) * (w + 1));
			}
		}

		return meanImage;
	}

	/// <summary>
	/// 滤波平滑
	/// </summary>
	public static IntMatrix BoxMean(IntMatrix image, int radius)
	{
		// Brute-force (2·radius+1)² window sum per pixel, with out-of-range neighbors skipped.
		// Radius 0 sums only the pixel itself and divides by 1, copying the image.
		int w = image.Width(), h = image.Height();
		IntMatrix resultImg = new IntMatrix(w, h);

		int halfSize = radius;
		int mSum = 0;
		int dis_x;
		int dis_y;

		for (int i = 0; i < w; i++)
		{
			for (int j = 0; j < h; j++)
			{
				mSum = 0;
				for (int m = -halfSize; m <= halfSize; m++)
				{
					for (int n = -halfSize; n <= halfSize; n++)
					{
						dis_x = i + m;
						if (dis_x < 0)
						{
							continue;
						}
						if (dis_x >= w)
						{
							continue;
						}
						dis_y = j + n;
						if (dis_y < 0)
						{
							continue;
						}
						if (dis_y >= h)
						{
							continue;
						}

						mSum += image.GetValue(dis_x, dis_y);
					}
				}
				// Divides by (radius+1)² regardless of how many neighbors were inside the image.
				resultImg.SetValue(i, j, mSum / ((halfSize + 1) * (halfSize + 1)));
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 按行累加的快速均值滤波
	/// </summary>
	public static IntMatrix LineSumMean(IntMatrix image, int radius)
	{
		// Keeps one horizontal running sum per row in lineSums and slides it one column per outer
		// step, while mSum sums those row sums over the vertical window and slides down each
		// column.
		int w = image.Width(), h = image.Height();
		IntMatrix resultImg = new IntMatrix(w, h);
		int[] lineSums = new int[h];
		int area = (radius + 1) * (radius + 1);

		// Seeds rows 0..radius with columns 0..radius−1; the first column step then adds column
		// radius.
		for (int j = 0; j <= radius; j++)
		{
			if (j >= h)
			{
				break;
			}
			int lHangSum = 0;
			for (int i = 0; i < radius; i++)
			{
				if (i >= w)
				{
					break;
				}
				lHangSum += image.GetValue(i, j);
			}
			lineSums[j] = lHangSum;
		}

		// For column i, rows 0..radius (the window of output row 0) get their sums shifted: column
		// i+radius enters and column i−radius−1 leaves.
		for (int i = 0; i < w; i++)
		{
			int mSum = 0;
			for (int m = -radius; m <= radius; m++)
			{
				int dis_y = m;
				if (dis_y < 0 || dis_y >= h)
				{
					continue;
				}
				if (i + radius < w)
				{
					lineSums[dis_y] += image.GetValue(i + radius, dis_y);
				}
				if (i - radius - 1 >= 0)
				{
					lineSums[dis_y] -= image.GetValue(i - radius - 1, dis_y);
				}
				mSum += lineSums[dis_y];
			}
			resultImg.SetValue(i, 0, mSum / area);

			// Every other row's sum is shifted only when it enters the vertical window at
			// j+radius, so each row is updated exactly once per column. mSum then subtracts the
			// row j−radius−1 that leaves the window.
			for (int j = 1; j < h; j++)
			{
				int dis_y = j + radius;
				if (dis_y < h)
				{
					if (i + radius < w)
					{
						lineSums[dis_y] += image.GetValue(i + radius, dis_y);
					}
					if (i - radius - 1 >= 0)
					{
						lineSums[dis_y] -= image.GetValue(i - radius - 1, dis_y);
					}
					mSum += lineSums[dis_y];
				}
				if (j - radius - 1 >= 0)
				{
					mSum -= lineSums[j - radius - 1];
				}
				resultImg.SetValue(i, j, mSum / area);
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 纵向滑动窗口均值滤波
	/// </summary>
	public static IntMatrix VerticalRunningMean(IntMatrix image, int radius)
	{
		// Per column, computes the full window sum for row 0 by brute force, then slides down by
		// adding the entering row j+radius and removing the leaving row j−radius−1 across the
		// 2·radius+1 columns.
		int w = image.Width(), h = image.Height();
		IntMatrix resultImg = new IntMatrix(w, h);
		int area = (radius + 1) * (radius + 1);
		int dis_x;
		int dis_y;

		for (int i = 0; i < w; i++)
		{
			int mSum = 0;
			for (int m = -radius; m <= radius; m++)
			{
				for (int n = -radius; n <= radius; n++)
				{
					dis_x = i + m;
					if (dis_x < 0 || dis_x >= w)
					{
						continue;
					}
					dis_y = n;
					if (dis_y < 0 || dis_y >= h)
					{
						continue;
					}
					mSum += image.GetValue(dis_x, dis_y);
				}
			}
			resultImg.SetValue(i, 0, mSum / area);

			for (int j = 1; j < h; j++)
			{
				for (int m = -radius; m <= radius; m++)
				{
					dis_x = i + m;
					if (dis_x < 0 || dis_x >= w)
					{
						continue;
					}
					dis_y = j + radius;
					if (dis_y < h)
					{
						mSum += image.GetValue(dis_x, dis_y);
					}
					dis_y = j - radius - 1;
					if (dis_y >= 0)
					{
						mSum -= image.GetValue(dis_x, dis_y);
					}
				}
				resultImg.SetValue(i, j, mSum / area);
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 横向与纵向滑动窗口均值滤波
	/// </summary>
	public static IntMatrix RunningMean(IntMatrix image, int radius)
	{
		// lSum carries the window for row 0 across the columns, and for each column mSum starts
		// from it and slides down the rows as in VerticalRunningMean.
		int w = image.Width(), h = image.Height();
		IntMatrix resultImg = new IntMatrix(w, h);
		int area = (radius + 1) * (radius + 1);
		int lSum = 0;
		int dis_x;
		int dis_y;

		for (int m = 0; m <= radius; m++)
		{
			for (int n = 0; n <= radius; n++)
			{
				if (m >= w || n >= h)
				{
					continue;
				}
				lSum += image.GetValue(m, n);
			}
		}
		resultImg.SetValue(0, 0, lSum / area);

		// Shifts the row-0 window horizontally: column i+radius enters and column i−radius−1
		// leaves, for rows 0..radius only.
		for (int i = 0; i < w; i++)
		{
			for (int n = 0; n <= radius; n++)
			{
				if (n >= h)
				{
					continue;
				}
				dis_x = i + radius;
				if (dis_x < w)
				{
					lSum += image.GetValue(dis_x, n);
				}
				dis_x = i - radius - 1;
				if (dis_x >= 0)
				{
					lSum -= image.GetValue(dis_x, n);
				}
			}

			int mSum = lSum;
			resultImg.SetValue(i, 0, mSum / area);

			// Vertical slide for this column, starting from the row-0 value just computed.
			for (int j = 1; j < h; j++)
			{
				for (int m = -radius; m <= radius; m++)
				{
					dis_x = i + m;
					if (dis_x < 0 || dis_x >= w)
					{
						continue;
					}
					dis_y = j + radius;
					if (dis_y < h)
					{
						mSum += image.GetValue(dis_x, dis_y);
					}
					dis_y = j - radius - 1;
					if (dis_y >= 0)
					{
						mSum -= image.GetValue(dis_x, dis_y);
					}
				}
				resultImg.SetValue(i, j, mSum / area);
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 求二项式系数（杨辉三角的一行）
	/// </summary>
	private static int[] GetBinomialRow(int count)
	{
		// Builds the row by repeated Pascal additions, treating entries outside the previous row
		// as 0; count is the number of entries.
		if (count < 1)
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12));
		}

		int[] lRow = new int[] { 1 };
		// Example: count 3 gives {1} → {1,1} → {1,2,1}; count 5 gives {1,4,6,4,1}, whose sum is
		// 2^(count−1) = 16.
		for (int k = 1; k < count; k++)
		{
			int[] lNext = new int[lRow.Length + 1];
			for (int i = 0; i < lNext.Length; i++)
			{
				int lLeft = 0;
				if (i - 1 >= 0)
				{
					lLeft = lRow[i - 1];
				}
				int lRight = 0;
				if (i < lRow.Length)
				{
					lRight = lRow[i];
				}
				lNext[i] += lLeft;
				lNext[i] += lRight;
			}
			lRow = lNext;
		}
		return lRow;
	}

	/// <summary>
	/// 二项式核滤波，先横向后纵向
	/// </summary>
	public static IntMatrix BinomialFilter(IntMatrix image, int size)
	{
		// Accepts only odd sizes from 1 to 23, so the kernel has a center tap; 23 entries keep the
		// largest coefficient, C(22,11) = 705432, within int.
		if (size < 0 || size >= 24 || size % 2 == 0)
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 11), BarCodeHtmlHelper.DecodeString("", 11));
		}

		int[] kernel = GetBinomialRow(size);
		int kernelSum = 0;
		for (int k = 0; k < kernel.Length; k++)
		{
			kernelSum += kernel[k];
		}

		int w = image.Width(), h = image.Height();
		IntMatrix resultImg = new IntMatrix(w, h);
		int mSum;

		// Horizontal pass: the kernel is centered with an offset of (size−1)/2, and taps that fall
		// off the image are skipped without renormalizing.
		for (int i = 0; i < w; i++)
		{
			for (int j = 0; j < h; j++)
			{
				mSum = 0;
				for (int k = 0; k < size; k++)
				{
					int dis_x = i - ((size - 1) >> 1) + k;
					if (dis_x < 0 || dis_x >= w)
					{
						continue;
					}
					mSum += image.GetValue(dis_x, j) * kernel[k];
				}
				mSum = kernelSum - mSum;
				mSum /= kernelSum;
				resultImg.SetValue(i, j, mSum);
			}
		}

		// The vertical pass also reads the original image, not the horizontal result, so this is
		// not a cascaded separable filter.
		for (int i = 0; i < w; i++)
		{
			for (int j = 0; j < h; j++)
			{
				mSum = 0;
				for (int k = 0; k < size; k++)
				{
					int dis_y = j - ((size - 1) >> 1) + k;
					if (dis_y < 0 || dis_y >= h)
					{
						continue;
					}
					mSum += image.GetValue(i, dis_y) * kernel[k];
				}
				mSum = kernelSum - mSum;
				mSum /= kernelSum;
				// Averages the vertical value with the horizontal value stored at this pixel by
				// the first pass.
				resultImg.SetValue(i, j, (mSum + resultImg.GetValue(i, j)) / 2);
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 黑白反转
	/// </summary>
	internal static ByteMatrix Invert(ByteMatrix image)
	{
		// Maps each value v to 255 − v, so 0 and 255 swap and 128 becomes 127.
		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		for (int i = 0; i < image.Rows(); i++)
		{
			for (int j = 0; j < image.Columns(); j++)
			{
				resultImg.SetValue(i, j, (byte)(255 - image.GetValue(i, j)));
			}
		}
		return resultImg;
	}

	/// <summary>
	/// 局部Otsu二值化
	/// </summary>
	public static ByteMatrix LocalOtsuBinarize(ByteMatrix image, int radius)
	{
		// Per-pixel threshold from a local Otsu split, which costs one window scan and one
		// histogram per mid-range pixel.
		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		int dis_x, dis_y;

		for (int i = 0; i < image.Rows(); i++)
		{
			for (int j = 0; j < image.Columns(); j++)
			{
				// Values above 190 or below 64 are decided outright, with no window scan.
				if (image.GetValue(i, j) > 190)
				{
					resultImg.SetValue(i, j, 255);
					continue;
				}
				if (image.GetValue(i, j) < 64)
				{
					resultImg.SetValue(i, j, 0);
					continue;
				}

				ArrayList abc = new ArrayList();
				// Offsets run from −radius up to radius−1, so the window is 2·radius by 2·radius
				// and not centered, clipped at the image edges.
				for (int s = -radius; s < radius; s++)
				{
					for (int z = -radius; z < radius; z++)
					{
						dis_x = i + s;
						if (dis_x < 0 || dis_x >= image.Rows())
						{
							continue;
						}
						dis_y = j + z;
						if (dis_y < 0 || dis_y >= image.Columns())
						{
							continue;
						}
						abc.Add(image.GetValue(dis_x, dis_y));
					}
				}

				// The neighborhood is copied into an n×1 matrix so the ByteMatrix overload of
				// GetOtsuThreshold can build its histogram. The unboxing cast needs the ArrayList
				// items to be boxed bytes.
				ByteMatrix dadilate = new ByteMatrix(abc.Count, 1);
				for (int count = 0; count < abc.Count; count++)
				{
					dadilate.SetValue(count, 0, (byte)abc[count]);
				}

				byte ter = GetOtsuThreshold(dadilate);
				// A threshold of 0 is raised to 1 so that a pixel of value 0 can never count as ≥
				// threshold.
				if (ter == 0)
				{
					ter = 1;
				}

				if (image.GetValue(i, j) >= ter)
				{
					resultImg.SetValue(i, j, 255);
				}
				else
				{
					resultImg.SetValue(i, j, 0);
				}
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 图像腐蚀/膨胀，逐点比较求邻域最小值与最大值
	/// </summary>
	private static ByteMatrix[] MinMaxFilter(ByteMatrix image, int radius)
	{
		// Brute-force min (index 0, erosion) and max (index 1, dilation) over a clipped
		// (2·radius+1)² window.
		ByteMatrix lErode = new ByteMatrix(image.Rows(), image.Columns());
		ByteMatrix lDilate = new ByteMatrix(image.Rows(), image.Columns());

		int dis_x;
		int dis_y;

		for (int lhg = 0; lhg < image.Rows(); lhg++)
		{
			for (int lJJ = 0; lJJ < image.Columns(); lJJ++)
			{
				// The sentinels 255 and 0 are always replaced, because the center pixel itself is
				// always in bounds.
				lErode.SetValue(lhg, lJJ, 255);
				lDilate.SetValue(lhg, lJJ, 0);
				for (int m = -radius; m <= radius; m++)
				{
					dis_x = lhg + m;
					if (dis_x < 0)
					{
						continue;
					}
					else if (dis_x >= image.Rows())
					{
						continue;
					}
					for (int n = -radius; n <= radius; n++)
					{
						dis_y = lJJ + n;

						if (dis_y < 0)
						{
							continue;
						}
						if (dis_y >= image.Columns())
						{
							continue;
						}
						if (lErode.GetValue(lhg, lJJ) > image.GetValue(dis_x, dis_y))
						{
							lErode.SetValue(lhg, lJJ, image.GetValue(dis_x, dis_y));
						}

						if (lDilate.GetValue(lhg, lJJ) < image.GetValue(dis_x, dis_y))
						{
							lDilate.SetValue(lhg, lJJ, image.GetValue(dis_x, dis_y));
						}
					}
				}
			}
		}

		ByteMatrix[] lOut = new ByteMatrix[2];
		lOut[0] = lErode;
		lOut[1] = lDilate;

		return lOut;
	}

	/// <summary>
	/// 图像腐蚀/膨胀，用有序集合求邻域最小值与最大值
	/// </summary>
	private static ByteMatrix[] MinMaxFilterByTree(ByteMatrix image, int radius)
	{
		// Same outputs as MinMaxFilter, using two levels of ByteRangeTree: one per row holding
		// that row's values in the current column window, and, per column, one over those rows'
		// minima and one over their maxima.
		ByteMatrix lErode = new ByteMatrix(image.Rows(), image.Columns());
		ByteMatrix lDilate = new ByteMatrix(image.Rows(), image.Columns());

		//计算每行窗口内的最大值与最小值
		ByteRangeTree[] lCath = new ByteRangeTree[image.Rows()];
		// Each row tree starts with columns 0..radius, the window for column 0.
		for (int lhg = 0; lhg < image.Rows(); lhg++)
		{
			lCath[lhg] = new ByteRangeTree();
			for (int m = 0; m <= radius; m++)
			{
				lCath[lhg].Add(image.GetValue(lhg, m));
			}
		}

		for (int lJJ = 0; lJJ < image.Columns(); lJJ++)
		{
			// The column trees start with the row extremes of rows 0..radius, the window for row
			// 0.
			ByteRangeTree lMinTree = new ByteRangeTree();
			ByteRangeTree lMaxTree = new ByteRangeTree();
			for (int m = 0; m <= radius; m++)
			{
				lMinTree.Add(lCath[m].GetMinValue());
				lMaxTree.Add(lCath[m].GetMaxValue());
			}

			for (int lhg = 0; lhg < image.Rows(); lhg++)
			{
				lErode.SetValue(lhg, lJJ, 255);
				lDilate.SetValue(lhg, lJJ, 0);
				lErode.SetValue(lhg, lJJ, lMinTree.GetMinValue());
				lDilate.SetValue(lhg, lJJ, lMaxTree.GetMaxValue());

				// After each output row, row lhg−radius leaves and row lhg+radius+1 enters, so at
				// row lhg the trees cover rows lhg−radius..lhg+radius.
				if (lhg - radius >= 0)
				{
					lMinTree.Remove(lCath[lhg - radius].GetMinValue());
					lMaxTree.Remove(lCath[lhg - radius].GetMaxValue());
				}
				if (lhg + radius + 1 < image.Rows())
				{
					lMinTree.Add(lCath[lhg + radius + 1].GetMinValue());
					lMaxTree.Add(lCath[lhg + radius + 1].GetMaxValue());
				}
			}

			// The row trees shift one column only after the whole column has been output. Because
			// of this order, the value removed at 662 is the same value added for that row at 649
			// or 667.
			for (int lhg = 0; lhg < image.Rows(); lhg++)
			{
				if (lJJ - radius >= 0)
				{
					lCath[lhg].Remove(image.GetValue(lhg, lJJ - radius));
				}
				if (lJJ + radius + 1 < image.Columns())
				{
					lCath[lhg].Add(image.GetValue(lhg, lJJ + radius + 1));
				}
			}
		}

		ByteMatrix[] lOut = new ByteMatrix[2];
		lOut[0] = lErode;
		lOut[1] = lDilate;
		return lOut;
	}

	/// <summary>
	/// 图像腐蚀/膨胀，用缓存的行最小值与最大值求邻域最小值与最大值
	/// </summary>
	private static ByteMatrix[] MinMaxFilterByBuffer(ByteMatrix image, int radius)
	{
		// A third way to get the same min/max pair: each column keeps a buffer of 2·radius+1 row
		// extremes, where slot m+radius holds the min and max of row lhg+m across columns
		// lJJ−radius..lJJ+radius.
		ByteMatrix lErode = new ByteMatrix(image.Rows(), image.Columns());
		ByteMatrix lDilate = new ByteMatrix(image.Rows(), image.Columns());
		byte[] lLineMin = new byte[radius * 2 + 1];
		byte[] lLineMax = new byte[radius * 2 + 1];
		int dis_y;
		byte lValue;

		for (int lJJ = 0; lJJ < image.Columns(); lJJ++)
		{
			for (int k = -radius; k <= radius; k++)
			{
				lLineMin[k + radius] = 255;
				lLineMax[k + radius] = 0;
			}

			// Fills the slots for rows −radius..radius−1 (out-of-range rows are skipped); the last
			// slot is computed per row below.
			for (int m = -radius; m <= radius - 1; m++)
			{
				if (m < 0 || m >= image.Rows())
				{
					continue;
				}
				for (int n = -radius; n <= radius; n++)
				{
					dis_y = lJJ + n;
					if (dis_y < 0 || dis_y >= image.Columns())
					{
						continue;
					}
					lValue = image.GetValue(m, dis_y);
					if (lLineMin[m + radius] > lValue)
					{
						lLineMin[m + radius] = lValue;
					}
					if (lLineMax[m + radius] < lValue)
					{
						lLineMax[m + radius] = lValue;
					}
				}
			}

			for (int lhg = 0; lhg < image.Rows(); lhg++)
			{
				// The last slot is reset and then filled with the entering row lhg+radius, if that
				// row exists.
				lLineMin[radius + radius] = 255;
				lLineMax[radius + radius] = 0;
				if (lhg + radius < image.Rows())
				{
					for (int n = -radius; n <= radius; n++)
					{
						dis_y = lJJ + n;
						if (dis_y < 0 || dis_y >= image.Columns())
						{
							continue;
						}
						lValue = image.GetValue(lhg + radius, dis_y);
						if (lLineMin[radius + radius] > lValue)
						{
							lLineMin[radius + radius] = lValue;
						}
						if (lLineMax[radius + radius] < lValue)
						{
							lLineMax[radius + radius] = lValue;
						}
					}
				}

				lErode.SetValue(lhg, lJJ, 255);
				lDilate.SetValue(lhg, lJJ, 0);
				for (int m = -radius; m <= radius; m++)
				{
					if (lhg + m < 0 || lhg + m >= image.Rows())
					{
						continue;
					}
					if (lErode.GetValue(lhg, lJJ) > lLineMin[m + radius])
					{
						lErode.SetValue(lhg, lJJ, lLineMin[m + radius]);
					}
					if (lDilate.GetValue(lhg, lJJ) < lLineMax[m + radius])
					{
						lDilate.SetValue(lhg, lJJ, lLineMax[m + radius]);
					}
					// After a slot is read, it is copied one place down, so when lhg advances
					// every slot again matches its row offset.
					if (m != -radius)
					{
						lLineMin[m + radius - 1] = lLineMin[m + radius];
						lLineMax[m + radius - 1] = lLineMax[m + radius];
					}
				}
			}
		}

		ByteMatrix[] lOut = new ByteMatrix[2];
		lOut[0] = lErode;
		lOut[1] = lDilate;
		return lOut;
	}

	/// <summary>
	/// 基于邻域最大值与最小值的二值化
	/// </summary>
	public static ByteMatrix BinarizeByRange(ByteMatrix image, int radius)
	{
		// Index 0 of the result is the local minimum and index 1 the local maximum.
		ByteMatrix[] lLt_iInput = MinMaxFilterByTree(image, radius);
		ByteMatrix lLt_iDv = lLt_iInput[0];
		ByteMatrix lLt_iDu = lLt_iInput[1];

		ByteMatrix lLt_iDq_ = new ByteMatrix(image.Rows(), image.Columns());
		ByteMatrix lLt_iCha = new ByteMatrix(image.Rows(), image.Columns());

		for (int lhg = 0; lhg < image.Rows(); lhg++)
		{
			for (int lJJ = 0; lJJ < image.Columns(); lJJ++)
			{
				// Midrange (max+min)/2 and range max−min; the range cannot be negative because max
				// ≥ min. Example: min 20, max 220 give a midrange of 120 and a range of 200.
				lLt_iDq_.SetValue(lhg, lJJ, (byte)((lLt_iDu.GetValue(lhg, lJJ) + lLt_iDv.GetValue(lhg, lJJ)) / 2));
				lLt_iCha.SetValue(lhg, lJJ, (byte)(lLt_iDu.GetValue(lhg, lJJ) - lLt_iDv.GetValue(lhg, lJJ)));
			}
		}

		byte lMeanThreshold = GetOtsuThreshold(lLt_iDq_);
		byte lChaThreshold = GetOtsuThreshold(lLt_iCha);

		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		for (int lhg = 0; lhg < image.Rows(); lhg++)
		{
			for (int lJJ = 0; lJJ < image.Columns(); lJJ++)
			{
				resultImg.SetValue(lhg, lJJ, 255);
				// In a high-contrast neighborhood (range above its Otsu threshold), a pixel at or
				// below the local midrange is black. In a flat neighborhood, a pixel below the
				// global midrange threshold is black. Pure 0 is black in every case. With the
				// example above and a range threshold of 50, a pixel of 100 turns black.
				if (image.GetValue(lhg, lJJ) <= lLt_iDq_.GetValue(lhg, lJJ)
					&& lLt_iCha.GetValue(lhg, lJJ) > lChaThreshold)
				{
					resultImg.SetValue(lhg, lJJ, 0);
				}
				else if (image.GetValue(lhg, lJJ) < lMeanThreshold
					&& lLt_iCha.GetValue(lhg, lJJ) <= lChaThreshold)
				{
					resultImg.SetValue(lhg, lJJ, 0);
				}
				else if (image.GetValue(lhg, lJJ) == 0)
				{
					resultImg.SetValue(lhg, lJJ, 0);
				}
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 均值滤波
	/// </summary>
	private static ByteMatrix MeanFilter(ByteMatrix image, int radius)
	{
		// Exact mean over the in-bounds part of the window, so border pixels average fewer
		// neighbors; a corner with radius 1 averages 4 pixels.
		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		double lSum;
		int lCount;
		int dis_x;
		int dis_y;

		for (int i = 0; i < image.Rows(); i++)
		{
			for (int j = 0; j < image.Columns(); j++)
			{
				lSum = 0;
				lCount = 0;
				for (int m = -radius; m <= radius; m++)
				{
					dis_x = i + m;
					if (dis_x < 0 || dis_x >= image.Rows())
					{
						continue;
					}
					for (int n = -radius; n <= radius; n++)
					{
						dis_y = j + n;
						if (dis_y < 0 || dis_y >= image.Columns())
						{
							continue;
						}
						lCount++;
						lSum += image.GetValue(dis_x, dis_y);
					}
				}
				// Math.Round defaults to rounding half to even, so 2.5 becomes 2.
				resultImg.SetValue(i, j, (byte)Math.Round((lSum + 0.0) / lCount));
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 快速均值滤波，按实际像素个数求平均
	/// </summary>
	private static ByteMatrix FastMeanFilter(ByteMatrix image, int radius)
	{
		// Has the same sliding structure as LineSumMean, with a count tracked beside each row sum
		// so that each mean divides by the pixels actually summed. The first dimension (Rows) is
		// held in w.
		int w = image.Rows(), h = image.Columns();
		ByteMatrix resultImg = new ByteMatrix(w, h);
		int[] lineSums = new int[h];
		int[] lineCounts = new int[h];
		int dis_y;

		for (int j = 0; j < h; j++)
		{
			int lSum = 0;
			int lCount = 0;
			for (int i = 0; i < radius; i++)
			{
				if (i >= w)
				{
					break;
				}
				lSum += image.GetValue(i, j);
				lCount++;
			}
			lineSums[j] = lSum;
			lineCounts[j] = lCount;
		}

		for (int i = 0; i < w; i++)
		{
			int mSum = 0;
			int mCount = 0;
			for (int n = -radius; n <= radius; n++)
			{
				dis_y = n;
				if (dis_y < 0 || dis_y >= h)
				{
					continue;
				}
				if (i + radius < w)
				{
					lineSums[dis_y] += image.GetValue(i + radius, dis_y);
					lineCounts[dis_y]++;
				}
				if (i - radius - 1 >= 0)
				{
					lineSums[dis_y] -= image.GetValue(i - radius - 1, dis_y);
					lineCounts[dis_y]--;
				}
				mSum += lineSums[dis_y];
				mCount += lineCounts[dis_y];
			}
			// The divisor is the running pixel count and not a fixed area.
			resultImg.SetValue(i, 0, (byte)Math.Round((mSum + 0.0) / mCount));

			for (int j = 1; j < h; j++)
			{
				dis_y = j + radius;
				if (dis_y < h)
				{
					if (i + radius < w)
					{
						lineSums[dis_y] += image.GetValue(i + radius, dis_y);
						lineCounts[dis_y]++;
					}
					if (i - radius - 1 >= 0)
					{
						lineSums[dis_y] -= image.GetValue(i - radius - 1, dis_y);
						lineCounts[dis_y]--;
					}
					mSum += lineSums[dis_y];
					mCount += lineCounts[dis_y];
				}
				if (j - radius - 1 >= 0)
				{
					mSum -= lineSums[j - radius - 1];
					mCount -= lineCounts[j - radius - 1];
				}
				resultImg.SetValue(i, j, (byte)Math.Round((mSum + 0.0) / mCount));
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 基于局部均值的二值化
	/// </summary>
	public static ByteMatrix BinarizeByMean(ByteMatrix image, int radius)
	{
		// Compares each pixel with its local mean and with global Otsu thresholds on both the mean
		// image and the absolute deviation image.
		ByteMatrix lMean = FastMeanFilter(image, radius);
		ByteMatrix lDiff = new ByteMatrix(image.Rows(), image.Columns());

		for (int i = 0; i < image.Rows(); i++)
		{
			for (int z = 0; z < image.Columns(); z++)
			{
				// Absolute difference, built as larger minus smaller so the byte never goes
				// negative.
				if (image.GetValue(i, z) <= lMean.GetValue(i, z))
				{
					lDiff.SetValue(i, z, (byte)(lMean.GetValue(i, z) - image.GetValue(i, z)));
				}
				else
				{
					lDiff.SetValue(i, z, (byte)(image.GetValue(i, z) - lMean.GetValue(i, z)));
				}
			}
		}

		byte lMeanThreshold = GetOtsuThreshold(lMean);
		byte lDiffThreshold = GetOtsuThreshold(lDiff);

		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		for (int i = 0; i < image.Rows(); i++)
		{
			for (int z = 0; z < image.Columns(); z++)
			{
				resultImg.SetValue(i, z, 255);
				// A pixel is black when it is at or below the local mean with a deviation above
				// threshold; or when both it and its local mean are below the mean threshold with
				// a small deviation; or when it is 0.
				if (image.GetValue(i, z) <= lMean.GetValue(i, z)
					&& lDiff.GetValue(i, z) > lDiffThreshold)
				{
					resultImg.SetValue(i, z, 0);
				}
				else if (lMean.GetValue(i, z) < lMeanThreshold
					&& image.GetValue(i, z) < lMeanThreshold
					&& lDiff.GetValue(i, z) <= lDiffThreshold)
				{
					resultImg.SetValue(i, z, 0);
				}
				else if (image.GetValue(i, z) == 0)
				{
					resultImg.SetValue(i, z, 0);
				}
			}
		}

		return resultImg;
	}

	/// <summary>
	/// 基于局部均值的二值化，窗口半径为5
	/// </summary>
	public static ByteMatrix BinarizeByMean(ByteMatrix image)
	{
		// Uses the default radius of 5, an 11×11 window.
		return BinarizeByMean(image, 5);
	}

	/// <summary>
	/// Otsu法全局二值化
	/// </summary>
	public static ByteMatrix BinarizeByOtsu(ByteMatrix image)
	{
		ByteMatrix resultImg = new ByteMatrix(image.Rows(), image.Columns());
		// A global threshold of 0 is raised to 1 so that pure-black pixels stay 0 instead of
		// passing the ≥ test.
		byte lter = GetOtsuThreshold(image);
		if (lter == 0)
		{
			lter = 1;
		}

		for (int i = 0; i < image.Rows(); i++)
		{
			for (int z = 0; z < image.Columns(); z++)
			{
				if (image.GetValue(i, z) >= lter)
				{
					resultImg.SetValue(i, z, 255);
				}
				else
				{
					resultImg.SetValue(i, z, 0);
				}
			}
		}
		return resultImg;
	}

	/// <summary>
	/// 缩放图像
	/// </summary>
	public static ByteMatrix Scale(ByteMatrix image, double scale)
	{
		// Nearest-neighbor resize by a positive factor applied to both dimensions.
		if (scale <= 0)
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 3), BarCodeHtmlHelper.DecodeString("", 3));
		}

		double rate = 1 / scale;
		// Adding 0.99 before truncating rounds up most fractions: 10 rows at scale 1.5 give 15,
		// and 3 rows at scale 0.4 give 2.
		int w = (int)((image.Rows()) * scale + 0.99);
		int h = (int)((image.Columns()) * scale + 0.99);

		byte lResult = image.GetValue(0, 0);
		int[,] lQing = new int[w, h];
		int[,] count = new int[w, h];

		int i, j;

		for (i = 0; i < w; i++)
		{
			for (j = 0; j < h; j++)
			{
				// Source index is floor(i / scale); at scale 2, output row 7 reads source row 3.
				int dis_x = (int)(rate * i);
				int dis_y = (int)(rate * j);
				if (dis_x < image.Rows() && dis_y < image.Columns())
				{
					lQing[i, j] += image.GetValue(dis_x, dis_y);
				}
				else
				{
					// Targets outside the source take the value of pixel (0,0), read once before
					// the loop.
					lQing[i, j] += lResult;
				}
				count[i, j]++;
			}
		}

		ByteMatrix newImage = new ByteMatrix(w, h);

		for (i = 0; i < w; i++)
		{
			for (j = 0; j < h; j++)
			{
				// count is 1 in every cell, so this just returns the stored value.
				byte lValue = (byte)Math.Round((lQing[i, j] + 0.0) / count[i, j]);
				newImage.SetValue(i, j, lValue);
			}
		}

		return newImage;
	}

	/// <summary>
	/// 执行剪裁
	/// </summary>
	internal static ByteMatrix Crop(ByteMatrix image, Rectangle rect)
	{
		// 如果剪裁的范围超出原始图像范围，则抛异常
		if (rect.X < 0
			|| rect.Y < 0
			|| rect.Right > image.Rows()
			|| rect.Bottom > image.Columns())
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 10));
		}

		// X and Width run along the first index (rows) and Y and Height along the second
		// (columns), matching the bounds check above.
		ByteMatrix b = new ByteMatrix(rect.Width, rect.Height);
		int lhg, l_j;

		for (lhg = 0; lhg < rect.Width; lhg++)
		{
			for (l_j = 0; l_j < rect.Height; l_j++)
			{
				b.SetValue(lhg, l_j, image.GetValue(
					(lhg + rect.X), (l_j + rect.Y)));
			}
		}

		return b;
	}
}
