/*
 * Blurs a BitmapCanvas in place with a separable kernel whose weights fall off quadratically from
 * the center. The constructor clamps the radius, then takes or builds a weight array and a table
 * of each weight times every value 0 to 255. These tables live in a static per-radius cache shared
 * by all instances. Process splits pixels into four flat row-major arrays, runs a horizontal pass
 * into scratch arrays, then a vertical pass that writes colors back to the canvas.
 */
using System;
using System.Threading;

internal class KernelCache
{
	private int kernelRadius;

	private int[] weights;

	/// <summary>
	/// weightedValues[k, v] equals weights[k] * v, so the passes do lookups instead of
	/// multiplications; v must lie in 0..255.
	/// </summary>
	private int[,] weightedValues;

	/// <summary>
	/// Static, so instances with the same radius reuse one table; accessed only under syncRoot.
	/// </summary>
	private static readonly PageIndex2 cache;

	private static readonly object syncRoot;

	internal KernelCache(int radius)
	{
		Initialize(radius);
	}

	private void Initialize(int radius)
	{
		// Example: 0 becomes 1 and 500 becomes 248.
		radius = Math.Min(Math.Max(1, radius), 248);
		kernelRadius = radius;
		KernelTable table = GetTable(radius);
		if (table != null)
		{
			weights = table.Weights;
			weightedValues = table.WeightedValues;
			return;
		}
		int size = 1 + radius * 2;
		weights = new int[size];
		weightedValues = new int[size, 256];
		// Example for radius 3: indexes 2 and 4 get 4, indexes 1 and 5 get 1, the center gets 9,
		// and the ends stay 0, giving [0,1,4,9,4,1,0].
		for (int i = 1; i < radius; i++)
		{
			int left = radius - i;
			int right = radius + i;
			weights[right] = left * left;
			weights[left] = weights[right];
			for (int j = 0; j < 256; j++)
			{
				weightedValues[right, j] = weights[left] * j;
				weightedValues[left, j] = weightedValues[right, j];
			}
		}
		weights[radius] = radius * radius;
		for (int k = 0; k < 256; k++)
		{
			weightedValues[radius, k] = weights[radius] * k;
		}
		// The fields already reference these arrays, so this instance uses them even if the cache
		// keeps another table.
		AddTable(radius, new KernelTable(weights, weightedValues));
	}

	public void Process(BitmapCanvas canvas)
	{
		// akmd() serves as the row length and akme() as the row count throughout.
		int count = canvas.akmd() * canvas.akme();
		int[] channel1 = new int[count];
		int[] channel2 = new int[count];
		int[] channel3 = new int[count];
		int[] channel4 = new int[count];
		SplitChannels(canvas, channel1, channel2, channel3, channel4);
		int[] blurred1 = new int[count];
		int[] blurred2 = new int[count];
		int[] blurred3 = new int[count];
		int[] blurred4 = new int[count];
		BlurHorizontal(canvas, channel1, channel2, channel3, channel4, blurred1, blurred2, blurred3, blurred4);
		BlurVertical(canvas, blurred1, blurred2, blurred3, blurred4);
	}

	private static void SplitChannels(BitmapCanvas canvas, int[] channel1, int[] channel2, int[] channel3, int[] channel4)
	{
		int index = 0;
		for (int y = 0; y < canvas.akme(); y++)
		{
			for (int x = 0; x < canvas.akmd(); x++)
			{
				ColorSample sample = new ColorSample(canvas.akmb(x, y));
				channel1[index] = sample.aaob();
				channel2[index] = sample.aaoa();
				channel3[index] = sample.aanz();
				channel4[index] = sample.aany();
				index++;
			}
		}
	}

	private void BlurHorizontal(BitmapCanvas canvas, int[] source1, int[] source2, int[] source3, int[] source4, int[] target1, int[] target2, int[] target3, int[] target4)
	{
		int index = 0;
		int rowStart = 0;
		for (int y = 0; y < canvas.akme(); y++)
		{
			for (int x = 0; x < canvas.akmd(); x++)
			{
				// Sums are long because radius 248 weights total 10,168,744, and times 255 that
				// exceeds int range.
				long sum1 = 0;
				long sum2 = 0;
				long sum3 = 0;
				long sum4 = 0;
				int weightSum = 0;
				// Taps outside the current row are skipped and left out of weightSum, so edge
				// pixels average only real neighbours; the center tap is always inside, so
				// weightSum is never zero.
				int position = index - kernelRadius;
				for (int k = 0; k < weights.Length; k++, position++)
				{
					if (position >= rowStart && position < rowStart + canvas.akmd())
					{
						sum1 += weightedValues[k, source1[position]];
						sum2 += weightedValues[k, source2[position]];
						sum3 += weightedValues[k, source3[position]];
						sum4 += weightedValues[k, source4[position]];
						weightSum += weights[k];
					}
				}
				target1[index] = (int)(sum1 / weightSum);
				target2[index] = (int)(sum2 / weightSum);
				target3[index] = (int)(sum3 / weightSum);
				target4[index] = (int)(sum4 / weightSum);
				index++;
			}
			rowStart += canvas.akmd();
		}
	}

	private void BlurVertical(BitmapCanvas canvas, int[] source1, int[] source2, int[] source3, int[] source4)
	{
		for (int y = 0; y < canvas.akme(); y++)
		{
			// startRow may be negative; position is then negative too, but it is only indexed once
			// row is within range.
			int startRow = y - kernelRadius;
			int startOffset = startRow * canvas.akmd();
			for (int x = 0; x < canvas.akmd(); x++)
			{
				long sum1 = 0;
				long sum2 = 0;
				long sum3 = 0;
				long sum4 = 0;
				int weightSum = 0;
				int position = startOffset + x;
				int row = startRow;
				for (int k = 0; k < weights.Length; k++)
				{
					if (row >= 0 && row < canvas.akme())
					{
						sum1 += weightedValues[k, source1[position]];
						sum2 += weightedValues[k, source2[position]];
						sum3 += weightedValues[k, source3[position]];
						sum4 += weightedValues[k, source4[position]];
						weightSum += weights[k];
					}
					position += canvas.akmd();
					row++;
				}
				// The sums go to ColorSample.aaod in the reverse order of the channel arrays.
				canvas.akmb(x, y, ColorSample.aaod((int)(sum4 / weightSum), (int)(sum3 / weightSum), (int)(sum2 / weightSum), (int)(sum1 / weightSum)));
			}
		}
	}

	/// <summary>
	/// Returns null if no table is found; after a null read it checks alaq under a second lock
	/// before reading again.
	/// </summary>
	private static KernelTable GetTable(int radius)
	{
		KernelTable table;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(syncRoot, ref lockTaken);
			table = (KernelTable)cache.alal(radius);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
		if (table != null)
		{
			return table;
		}
		bool secondLockTaken = false;
		try
		{
			Monitor.Enter(syncRoot, ref secondLockTaken);
			if (cache.alaq(radius))
			{
				table = (KernelTable)cache.alal(radius);
			}
		}
		finally
		{
			if (secondLockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
		return table;
	}

	/// <summary>
	/// The second lock re-checks alaq, so an entry stored between the two locks is not replaced.
	/// </summary>
	private static void AddTable(int radius, KernelTable table)
	{
		object existing;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(syncRoot, ref lockTaken);
			existing = cache.alal(radius);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
		if (existing != null)
		{
			return;
		}
		bool secondLockTaken = false;
		try
		{
			Monitor.Enter(syncRoot, ref secondLockTaken);
			if (!cache.alaq(radius))
			{
				cache.alam(radius, table);
			}
		}
		finally
		{
			if (secondLockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
	}

	static KernelCache()
	{
		cache = new PageIndex2();
		syncRoot = new object();
	}
}
