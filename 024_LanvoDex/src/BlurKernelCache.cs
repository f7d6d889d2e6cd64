/*
 * Blurs a bitmap in place with a separable kernel: a horizontal pass over split channel arrays,
 * then a vertical pass that writes the pixels back. The kernel is built once per clamped radius
 * and kept in a static pool guarded by one lock, so instances with the same radius share the same
 * arrays. Each kernel tap has a weight and a 256-entry table of weight times channel value, so the
 * passes look products up instead of multiplying. Taps outside the image are skipped and the sum
 * is divided only by the weights that were used.
 */
using System;

/// <summary>
/// Blurs bitmaps with a kernel that is cached for each radius.
/// </summary>
internal class BlurKernelCache
{
	private static readonly ActionVisitor _memoryCachedPool = new ActionVisitor();
	private static readonly object oCache = new object();
	private int _radius;
	private int[] _gaussIndexs;
	private int[,] _gaussMultiplyIndexs;

	internal BlurKernelCache(int radius)
	{
		this.RefreshIndexs(radius);
	}

	private void RefreshIndexs(int radiusParam)
	{
		// Radius is kept in range [1, 248].
		const int MAX_RADIUS = 248;
		const int MIN_RADIUS = 1;

		radiusParam = Math.Min(Math.Max(MIN_RADIUS, radiusParam), MAX_RADIUS);
		_radius = radiusParam;

		// Returns null when no kernel has been stored for this radius yet.
		KernelData cache = GlobalGet(radiusParam);

		if (cache == null)
		{
			int kernelSize = radiusParam * 2 + 1;
			_gaussIndexs = new int[kernelSize];
			_gaussMultiplyIndexs = new int[kernelSize, 256];

			// The tap at distance i from the center gets weight (r - i)²; for radius 3 the weights
			// are [0, 1, 4, 9, 4, 1, 0]. The two outermost taps are never set and stay 0, so
			// radius 1 gives [0, 1, 0] and leaves pixels unchanged.
			for (int i = 1; i < radiusParam; i++)
			{
				int im = radiusParam - i;
				int ip = radiusParam + i;
				_gaussIndexs[ip] = im * im;
				_gaussIndexs[im] = _gaussIndexs[ip];
				for (int j = 0; j < 256; j++)
				{
					_gaussMultiplyIndexs[ip, j] = _gaussIndexs[im] * j;
					_gaussMultiplyIndexs[im, j] = _gaussMultiplyIndexs[ip, j];
				}
			}

			// Center index.
			_gaussIndexs[radiusParam] = radiusParam * radiusParam;
			for (int k = 0; k < 256; k++)
			{
				_gaussMultiplyIndexs[radiusParam, k] = _gaussIndexs[radiusParam] * k;
			}
			// If another instance stored this radius first, the pool keeps that entry, and this
			// instance goes on with its own arrays.
			GlobalAdd(radiusParam, new KernelData(_gaussIndexs, _gaussMultiplyIndexs));
		}
		else
		{
			_gaussIndexs = cache.GaussIndexs;
			_gaussMultiplyIndexs = cache.GaussMultiplyIndexs;
		}
	}

	/// <summary>
	/// Blurs the bitmap in place.
	/// </summary>
	/// <param name="srcBitmap">The source bitmap.</param>
	public void BlurImage(BitWriter2 srcBitmap)
	{
		// Each pass sums weight times value in long; with radius 248 the largest sum can exceed
		// the int range.
		int pixelCount = srcBitmap.Width * srcBitmap.Height;
		// Channel arrays are row-major, with the pixel (x, y) at index y * Width + x.
		int[] blues = new int[pixelCount];
		int[] greens = new int[pixelCount];
		int[] reds = new int[pixelCount];
		int[] alphas = new int[pixelCount];
		SplitChannels(srcBitmap, blues, greens, reds, alphas);
		int[] blurredBlues = new int[pixelCount];
		int[] blurredGreens = new int[pixelCount];
		int[] blurredReds = new int[pixelCount];
		int[] blurredAlphas = new int[pixelCount];
		this.BlurEachHorizonalLine(srcBitmap, blues, greens, reds, alphas, blurredBlues, blurredGreens, blurredReds, blurredAlphas);
		this.BlurEachVerticalLine(srcBitmap, blurredBlues, blurredGreens, blurredReds, blurredAlphas);
	}

	private static void SplitChannels(BitWriter2 srcBitmap, int[] blues, int[] greens, int[] reds, int[] alphas)
	{
		int index = 0;
		for (int y = 0; y < srcBitmap.Height; y++)
		{
			for (int x = 0; x < srcBitmap.Width; x++)
			{
				ColorValue color = new ColorValue(srcBitmap.GetPixel(x, y));
				blues[index] = color.B;
				greens[index] = color.G;
				reds[index] = color.R;
				alphas[index] = color.A;
				index++;
			}
		}
	}

	private void BlurEachHorizonalLine(BitWriter2 srcBitmap, int[] blues, int[] greens, int[] reds, int[] alphas,
		int[] resultBlues, int[] resultGreens, int[] resultReds, int[] resultAlphas)
	{
		int index = 0;
		int lineStart = 0;
		for (int y = 0; y < srcBitmap.Height; y++)
		{
			for (int x = 0; x < srcBitmap.Width; x++)
			{
				long b = 0;
				long g = 0;
				long r = 0;
				long a = 0;
				int weightSum = 0;
				// The window starts radius pixels left of the current pixel, and taps that fall
				// outside the current row are skipped.
				int source = index - _radius;
				for (int k = 0; k < _gaussIndexs.Length; k++)
				{
					if (source >= lineStart && source < lineStart + srcBitmap.Width)
					{
						b += _gaussMultiplyIndexs[k, blues[source]];
						g += _gaussMultiplyIndexs[k, greens[source]];
						r += _gaussMultiplyIndexs[k, reds[source]];
						a += _gaussMultiplyIndexs[k, alphas[source]];
						weightSum += _gaussIndexs[k];
					}
					source++;
				}
				// The center tap is always in range, so weightSum is at least radius², which is
				// never zero.
				resultBlues[index] = (int)(b / weightSum);
				resultGreens[index] = (int)(g / weightSum);
				resultReds[index] = (int)(r / weightSum);
				resultAlphas[index] = (int)(a / weightSum);
				index++;
			}
			lineStart += srcBitmap.Width;
		}
	}

	private void BlurEachVerticalLine(BitWriter2 srcBitmap, int[] blues, int[] greens, int[] reds, int[] alphas)
	{
		for (int y = 0; y < srcBitmap.Height; y++)
		{
			// firstLine and firstIndex can be negative near the top edge; source is only read when
			// line lies inside the image.
			int firstLine = y - _radius;
			int firstIndex = firstLine * srcBitmap.Width;
			for (int x = 0; x < srcBitmap.Width; x++)
			{
				long b = 0;
				long g = 0;
				long r = 0;
				long a = 0;
				int weightSum = 0;
				int source = firstIndex + x;
				int line = firstLine;
				for (int k = 0; k < _gaussIndexs.Length; k++)
				{
					if (line >= 0 && line < srcBitmap.Height)
					{
						b += _gaussMultiplyIndexs[k, blues[source]];
						g += _gaussMultiplyIndexs[k, greens[source]];
						r += _gaussMultiplyIndexs[k, reds[source]];
						a += _gaussMultiplyIndexs[k, alphas[source]];
						weightSum += _gaussIndexs[k];
					}
					source += srcBitmap.Width;
					line++;
				}
				// Writing into the bitmap is safe here because this pass reads only the
				// horizontal-pass arrays.
				srcBitmap.SetPixel(x, y, ColorValue.FromArgb((int)(a / weightSum), (int)(r / weightSum), (int)(g / weightSum), (int)(b / weightSum)));
			}
		}
	}

	private static KernelData GlobalGet(int radius)
	{
		KernelData result;
		lock (oCache)
		{
			// Checks again under a second lock when the first read finds nothing.
			result = (KernelData)_memoryCachedPool.Get(radius);
		}
		if (result == null)
		{
			lock (oCache)
			{
				if (_memoryCachedPool.Contains(radius))
				{
					result = (KernelData)_memoryCachedPool.Get(radius);
				}
			}
		}
		return result;
	}

	private static void GlobalAdd(int radius, KernelData cache)
	{
		object existing;
		lock (oCache)
		{
			existing = _memoryCachedPool.Get(radius);
		}
		if (existing != null)
		{
			return;
		}
		// Contains is checked under the lock, so a radius that is added at the same moment
		// elsewhere is stored only once.
		lock (oCache)
		{
			if (!_memoryCachedPool.Contains(radius))
			{
				_memoryCachedPool.Add(radius, cache);
			}
		}
	}

	private class KernelData
	{
		internal readonly int[] GaussIndexs;
		internal readonly int[,] GaussMultiplyIndexs;

		public KernelData(int[] gaussIndexs, int[,] gaussMultiplyIndexs)
		{
			GaussIndexs = gaussIndexs;
			GaussMultiplyIndexs = gaussMultiplyIndexs;
		}
	}
}
