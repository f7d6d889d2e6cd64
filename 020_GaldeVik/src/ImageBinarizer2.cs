/*
 * Wraps one scan's settings and grayscale pixel source, and computes binarization thresholds with
 * Otsu's method over byte sequences or image rectangles. The constructor takes the image from the
 * settings, rotates it by the configured orientation and records its size. If the image is a
 * RegionImage, the constructor also sets the pixel source and histogram; otherwise Attach or the
 * PixelSource setter supplies them later. Every pixel read goes through GetPixel, which returns
 * 255 for coordinates outside the image or for any failing read. An optional timer raises a
 * timed-out flag read by IsActive, and Dispose releases the timer and the pixel source.
 */
using System;
using System.Drawing;
using System.Threading;

internal class ImageBinarizer2 : BinarizerBase, IDisposable
{
	private static string caption = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18);

	private ScannerSettingsWrapper settings;

	private PathBuilderList listeners;

	private ElementNode observer;

	private ForwardingNode forwardingNode;

	private Brush2 originalImage;

	private Brush2 image;

	private bool timedOut = false;

	private Timer timer;

	private object timerLock = new object();

	private int width;

	private int height;

	private EncodingMode encodingMode;

	private PixelSourceBase pixelSource;

	private long[] histogram = new long[256];

	private int[] thresholdTable;

	private int threshold = int.MinValue;

	private ScanMode scanMode = ScanMode.Default;

	private Rectangle bounds;

	private ScanOptions.ScanStrength strength = ScanOptions.ScanStrength.Strong;

	private int lowerBound;

	private int upperBound;

	private bool prepared;

	private int stage;

	private int defaultLevel = 128;

	private long featureFlags;

	/// <summary>
	/// The clone is taken before ApplyRotation runs on image, and width, height and bounds are read
	/// afterwards, so they describe the rotated image. The timer exists only when settings.Width()
	/// is positive: it first fires after that many milliseconds, then every 2000 ms until OnTimeout
	/// disables it.
	/// </summary>
	internal ImageBinarizer2(ScannerSettingsWrapper settings, PathBuilderList listeners)
	{
		this.settings = settings;
		int delay = settings.Width();
		if (delay > 0)
		{
			timer = new Timer(OnTimeout, null, delay, 2000);
		}
		encodingMode = settings.GetProfile();
		this.listeners = listeners;
		image = settings.GetSession();
		originalImage = (Brush2)image.Clone();
		ApplyRotation();
		RegionImage regionImage = image as RegionImage;
		if (regionImage != null)
		{
			PixelSource = new PixelBuffer(regionImage.Region.GetPixels(), regionImage.Height, regionImage.Height);
			Histogram = regionImage.Region.GetHistogram();
		}
		scanMode = settings.GetLimits();
		width = image.Width;
		height = image.Height;
		bounds = new Rectangle(0, 0, image.Width, image.Height);
	}

	/// <summary>
	/// Sets timedOut on the first callback and calls Change(-1, -1), which stops all further
	/// callbacks, inside timerLock.
	/// </summary>
	private void OnTimeout(object state)
	{
		if (!timedOut)
		{
			timedOut = true;
			lock (timerLock)
			{
				timer.Change(-1, -1);
			}
		}
	}

	/// <summary>
	/// Replaces the pixel source and resets size and bounds to the new full area, but leaves the
	/// cached threshold unchanged, so a value computed earlier is still returned by
	/// ComputeThreshold.
	/// </summary>
	internal override void Attach(PixelSourceBase source, int sourceWidth, int sourceHeight)
	{
		pixelSource = source;
		width = sourceWidth;
		height = sourceHeight;
		bounds = new Rectangle(0, 0, sourceWidth, sourceHeight);
	}

	internal override long[] Histogram
	{
		get
		{
			return histogram;
		}
		set
		{
			histogram = value;
		}
	}

	internal override PixelSourceBase PixelSource
	{
		get
		{
			return pixelSource;
		}
		set
		{
			pixelSource = value;
		}
	}

	internal void SetListener(PathBuilderList value)
	{
		listeners = value;
	}

	internal void SetObserver(ElementNode value)
	{
		observer = value;
	}

	internal override ScanMode ScanMode
	{
		get
		{
			return scanMode;
		}
	}

	internal override int SourceDimension
	{
		get
		{
			return settings.Count();
		}
	}

	/// <summary>
	/// int.MinValue marks the threshold as not yet computed. ComputeRegionThreshold always returns
	/// at least 1, so after the first call the cached value is reused.
	/// </summary>
	internal override int ComputeThreshold
	{
		get
		{
			if (threshold < 0)
			{
				threshold = ComputeRegionThreshold(ImageBounds);
			}
			return threshold;
		}
	}

	internal override PathBuilderList Listener
	{
		get
		{
			return listeners;
		}
	}

	internal override ElementNode Observer
	{
		get
		{
			return observer;
		}
	}

	internal override Brush2 ImageSource()
	{
		return image;
	}

	internal override Rectangle ImageBounds
	{
		get
		{
			return bounds;
		}
	}

	internal override EncodingMode Metrics()
	{
		return encodingMode;
	}

	/// <summary>
	/// Otsu's method: builds a 256-bin histogram and, for each split level from 0 to 254, scores
	/// the between-class variance wB*wF*(meanB-meanF)^2. It returns the best level plus one.
	/// Example: bytes {10,10,200,200} give a total of 4 and a sum of 420. At level 10, wB=2 and
	/// wF=2 with means 10 and 200, so the variance is 144400. Levels 11 to 199 add no weight and
	/// the comparison is strict, so the best level stays 10 and the result is 11. Empty or
	/// single-valued input leaves the best level at 1 and returns 2.
	/// </summary>
	internal override int ComputeOtsu(ByteSource source)
	{
		int start = 0;
		int count = source.Count();
		int[] levels = new int[256];
		for (int i = start; i < count; i++)
		{
			levels[source.ValueAt(i)]++;
		}
		double sum = 0.0;
		double sumBackground = 0.0;
		int total = 0;
		for (int level = 0; level < 256; level++)
		{
			sum += (double)level * levels[level];
			total += levels[level];
		}
		double maxVariance = -1.0;
		int backgroundWeight = 0;
		int foregroundWeight = 0;
		int best = 1;
		for (int level = 0; level < 255; level++)
		{
			backgroundWeight += levels[level];
			if (backgroundWeight == 0)
			{
				continue;
			}
			foregroundWeight = total - backgroundWeight;
			if (foregroundWeight == 0)
			{
				break;
			}
			sumBackground += (double)level * levels[level];
			double meanBackground = sumBackground / backgroundWeight;
			double meanForeground = (sum - sumBackground) / foregroundWeight;
			double variance = (double)backgroundWeight * foregroundWeight * (meanBackground - meanForeground) * (meanBackground - meanForeground);
			if (variance > maxVariance)
			{
				maxVariance = variance;
				best = level;
			}
		}
		return best + 1;
	}

	/// <summary>
	/// Same Otsu computation as ComputeOtsu, but the histogram is filled from the rectangle through
	/// GetPixel, so any part of the rectangle outside the image counts as 255.
	/// </summary>
	internal override int ComputeRegionThreshold(Rectangle region)
	{
		int left = region.Left;
		int top = region.Top;
		int right = left + region.Width;
		int bottom = top + region.Height;
		int[] levels = new int[256];
		for (int y = top; y < bottom; y++)
		{
			for (int x = left; x < right; x++)
			{
				levels[GetPixel(x, y)]++;
			}
		}
		double sum = 0.0;
		double sumBackground = 0.0;
		int total = 0;
		for (int level = 0; level < 256; level++)
		{
			sum += (double)level * levels[level];
			total += levels[level];
		}
		double maxVariance = -1.0;
		int backgroundWeight = 0;
		int foregroundWeight = 0;
		int best = 1;
		for (int level = 0; level < 255; level++)
		{
			backgroundWeight += levels[level];
			if (backgroundWeight == 0)
			{
				continue;
			}
			foregroundWeight = total - backgroundWeight;
			if (foregroundWeight == 0)
			{
				break;
			}
			sumBackground += (double)level * levels[level];
			double meanBackground = sumBackground / backgroundWeight;
			double meanForeground = (sum - sumBackground) / foregroundWeight;
			double variance = (double)backgroundWeight * foregroundWeight * (meanBackground - meanForeground) * (meanBackground - meanForeground);
			if (variance > maxVariance)
			{
				maxVariance = variance;
				best = level;
			}
		}
		return best + 1;
	}

	/// <summary>
	/// Bilinear sampling between the four pixels that surround the point. Example: (2.25, 3) gives
	/// dx=0.25 and dy=0, so (2,3) weighs 0.75, (3,3) weighs 0.25 and the y1 row weighs nothing. At
	/// whole coordinates all weight falls on one pixel.
	/// </summary>
	internal override float Interpolate(float x, float y)
	{
		int x0 = (int)Math.Floor(x);
		int y0 = (int)Math.Floor(y);
		int x1 = (int)Math.Ceiling(x);
		int y1 = (int)Math.Ceiling(y);
		float dx = x - x0;
		float dy = y - y0;
		float w00 = (1f - dx) * (1f - dy);
		float w10 = dx * (1f - dy);
		float w01 = (1f - dx) * dy;
		float w11 = dx * dy;
		return GetPixel(x0, y0) * w00 + GetPixel(x1, y0) * w10 + GetPixel(x0, y1) * w01 + GetPixel(x1, y1) * w11;
	}

	internal override int SamplePixel(int x, int y)
	{
		return GetPixel(x, y);
	}

	/// <summary>
	/// Outside the image, or when the source throws (including when no source is attached), the
	/// result is 255.
	/// </summary>
	internal override byte GetPixel(int x, int y)
	{
		if (x < 0 || y < 0 || x >= width || y >= height)
		{
			return byte.MaxValue;
		}
		try
		{
			return pixelSource.GetPixel(x, y);
		}
		catch (Exception)
		{
			return byte.MaxValue;
		}
	}

	internal override void SetCaption(string value)
	{
	}

	/// <summary>
	/// Copies one row through GetPixel, so out-of-range rows come back filled with 255.
	/// </summary>
	private byte[] GetRow(int y)
	{
		byte[] row = new byte[width];
		for (int x = 0; x < width; x++)
		{
			row[x] = GetPixel(x, y);
		}
		return row;
	}

	/// <summary>
	/// Column counterpart of GetRow, with the same 255 fill for out-of-range columns.
	/// </summary>
	private byte[] GetColumn(int x)
	{
		byte[] column = new byte[height];
		for (int y = 0; y < height; y++)
		{
			column[y] = GetPixel(x, y);
		}
		return column;
	}

	/// <summary>
	/// Returns the flag that only OnTimeout sets, so it stays false when no timer was created.
	/// </summary>
	internal override bool IsActive()
	{
		return timedOut;
	}

	/// <summary>
	/// Nulls each field after disposing it, so a repeated call does nothing; image and
	/// originalImage are not disposed here.
	/// </summary>
	public override void Dispose()
	{
		if (timer != null)
		{
			timer.Dispose();
			timer = null;
		}
		if (pixelSource != null)
		{
			pixelSource.Dispose();
			pixelSource = null;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	internal override int Width()
	{
		return width;
	}

	internal override int Height()
	{
		return height;
	}

	/// <summary>
	/// Only the 90, 180 and 270 orientations rotate the image; any other orientation leaves it
	/// unchanged.
	/// </summary>
	private void ApplyRotation()
	{
		int angle;
		switch (settings.Orientation)
		{
		case ScanOptions.Orientation.Rotate270:
			angle = 270;
			break;
		case ScanOptions.Orientation.Rotate90:
			angle = 90;
			break;
		case ScanOptions.Orientation.Rotate180:
			angle = 180;
			break;
		default:
			return;
		}
		image.Rotate(angle);
	}

	/// <summary>
	/// A Strength of None is reported as Median; other strengths pass through as set.
	/// </summary>
	internal override ScanOptions.ScanStrength ScanStrength
	{
		get
		{
			if (settings.Strength == ScanOptions.ScanStrength.None)
			{
				return ScanOptions.ScanStrength.Median;
			}
			return settings.Strength;
		}
	}

	/// <summary>
	/// Maps a setting of 1 to 100 onto 100 to 1 (for example, 30 becomes 71); values of 0 or less,
	/// or above 100, give 1.
	/// </summary>
	internal override int ComputeContrast
	{
		get
		{
			int level = settings.Height();
			if (level <= 0)
			{
				return 1;
			}
			if (level > 100)
			{
				return 1;
			}
			return 101 - level;
		}
	}

	private bool IsThresholdNone()
	{
		return settings.ThresholdLevel == ScanOptions.Threshold.None;
	}

	private bool IsThresholdCustomized()
	{
		return settings.ThresholdLevel == ScanOptions.Threshold.Customized;
	}

	private bool IsThresholdByLine()
	{
		return settings.ThresholdLevel == ScanOptions.Threshold.AutoCalculateByLine;
	}

	private bool IsThresholdByImage()
	{
		return settings.ThresholdLevel == ScanOptions.Threshold.AutoCalculateByImage;
	}

	private bool IsThresholdFixed()
	{
		return settings.ThresholdLevel == ScanOptions.Threshold.FixedValues;
	}

	internal override int Margin
	{
		get
		{
			return settings.Margin();
		}
	}

	internal override BinarizationOptions ThresholdSettings
	{
		get
		{
			return settings.GetOptions();
		}
	}

	internal override bool IsInverted
	{
		get
		{
			return settings.IsEnabled();
		}
	}

	internal bool HasOptionA()
	{
		return (settings.ScanMode & ScanOptions.ScanFlags.OptionC) == ScanOptions.ScanFlags.OptionC;
	}

	internal bool HasOptionB()
	{
		return (settings.ScanMode & ScanOptions.ScanFlags.OptionB) == ScanOptions.ScanFlags.OptionB;
	}

	internal bool HasOptionC()
	{
		return (settings.ScanMode & ScanOptions.ScanFlags.OptionD) == ScanOptions.ScanFlags.OptionD;
	}

	/// <summary>
	/// Applies only when prepared and stage is 2. Example with lowerBound 40 and upperBound 100:
	/// inputs 30, 90 and 150 all return 70. With lowerBound 100 and upperBound 50, an input of 70
	/// is returned unchanged and 120 returns 75.
	/// </summary>
	internal override int ClampToRange(int value)
	{
		if (IsStageComplete())
		{
			if (value <= upperBound)
			{
				return (upperBound + lowerBound) / 2;
			}
			if (value < lowerBound)
			{
				return value;
			}
			return (upperBound + lowerBound) / 2;
		}
		return value;
	}

	/// <summary>
	/// Prepare only sets the prepared flag, so the returned table is whatever was last assigned
	/// through ThresholdTable, and null if nothing was assigned.
	/// </summary>
	internal int[] GetThresholdTable()
	{
		if (!prepared)
		{
			Prepare();
		}
		return ThresholdTable;
	}

	/// <summary>
	/// Stage 2 counts only after Prepare; before that, this returns false whatever the stage value.
	/// </summary>
	internal override bool IsStageComplete()
	{
		if (prepared)
		{
			return stage == 2;
		}
		return false;
	}

	internal override bool IsPrepared()
	{
		return prepared;
	}

	internal override void Prepare()
	{
		if (!prepared)
		{
			prepared = true;
		}
	}

	internal override int[] ThresholdTable
	{
		get
		{
			return thresholdTable;
		}
		set
		{
			thresholdTable = value;
		}
	}

	/// <summary>
	/// UpperBound, LowerBound and Stage together decide how ClampToRange treats a value.
	/// </summary>
	internal override int UpperBound
	{
		get
		{
			return upperBound;
		}
		set
		{
			upperBound = value;
		}
	}

	internal override int LowerBound
	{
		get
		{
			return lowerBound;
		}
		set
		{
			lowerBound = value;
		}
	}

	internal override int Stage
	{
		get
		{
			return stage;
		}
		set
		{
			stage = value;
		}
	}

	internal override int DefaultLevel
	{
		get
		{
			return defaultLevel;
		}
		set
		{
			defaultLevel = value;
		}
	}

	internal override long FeatureFlags
	{
		get
		{
			return featureFlags;
		}
		set
		{
			featureFlags = value;
		}
	}
}
