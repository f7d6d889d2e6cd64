/// <summary>
/// Picks gray-level thresholds from a ScanContext histogram. AnalyzeHistogram first stores the
/// first two nonempty levels, the mean, the peak bin count and the nonempty-level count in the
/// context. Invoke then keeps 128, adds the mean and each 16-level step from 128 whose band holds a
/// bin above peak/1024, drops duplicates and passes the rest to SetThresholds.
/// </summary>
internal class PredictiveEncoder : AsyncOperation
{
	private int secondLevel;

	private int firstLevel;

	private int levelCount;

	private long peakCount;

	private int meanLevel = 128;

	internal PredictiveEncoder()
	{
	}

	internal override void Invoke(ScanContext context)
	{
		AnalyzeHistogram(context);
		// The floor is 1/1024 of the peak by integer division. A peak of 5000 gives 4, so bins of
		// 5 or more count. An empty histogram leaves the peak at -1, and the floor becomes 0.
		long minCount = peakCount / 1024L;
		IntList candidates = new IntList();
		candidates.Add(128);
		// If the mean equals 128, the scan range is empty and this returns false; 128 is already
		// in the list anyway.
		if (HasSignificantBins(meanLevel, 128, minCount, context.GetHistogram()))
		{
			candidates.Add(meanLevel);
		}
		int[] upperLevels = new int[] { 128, 144, 160, 176, 192, 208, 224, 240 };
		int[] lowerLevels = new int[] { 128, 112, 96, 80, 64, 48, 32, 16 };
		// Each level tests only its own band, so a far level can be added while nearer bands are
		// empty. For example, 144 checks 129 to 144, and 112 checks 127 down to 112. Reaching 240
		// means the histogram needs at least 241 entries.
		for (int step = 1; step < upperLevels.Length; step++)
		{
			if (HasSignificantBins(upperLevels[step], upperLevels[step - 1], minCount, context.GetHistogram()))
			{
				candidates.Add(upperLevels[step]);
			}
			if (HasSignificantBins(lowerLevels[step], lowerLevels[step - 1], minCount, context.GetHistogram()))
			{
				candidates.Add(lowerLevels[step]);
			}
		}
		int distinctCount = candidates.Count;
		// Later duplicates, such as a mean of 160 repeating the 160 step, become -1. The first
		// occurrence and the insertion order are kept.
		for (int current = 0; current < candidates.Count; current++)
		{
			int value = candidates.GetAt(current);
			for (int other = current + 1; other < candidates.Count; other++)
			{
				if (value != -1 && value == candidates.GetAt(other))
				{
					candidates.SetAt(other, -1);
					distinctCount--;
				}
			}
		}
		IntList thresholds = new IntList(distinctCount);
		for (int index = 0; index < candidates.Count; index++)
		{
			if (candidates.GetAt(index) != -1)
			{
				thresholds.Add(candidates.GetAt(index));
			}
		}
		context.SetThresholds(thresholds.ToValues());
	}

	private void AnalyzeHistogram(ScanContext context)
	{
		levelCount = 0;
		peakCount = -1L;
		long weightedSum = 0L;
		long total = 0L;
		for (int level = 0; level < context.GetHistogram().Length; level++)
		{
			if (context.GetHistogram()[level] == 0L)
			{
				continue;
			}
			if (levelCount == 0)
			{
				firstLevel = level;
			}
			if (levelCount == 1)
			{
				secondLevel = level;
			}
			levelCount++;
			if (context.GetHistogram()[level] > peakCount)
			{
				peakCount = context.GetHistogram()[level];
			}
			weightedSum += level * context.GetHistogram()[level];
			total += context.GetHistogram()[level];
		}
		if (total > 0L)
		{
			// Integer division truncates: three counts at 100 and one at 201 give 501 / 4 = 125.
			// With a zero total, the previous mean (128 on a new instance) is reported.
			meanLevel = (int)(weightedSum / total);
		}
		context.SetFirstLevel(firstLevel);
		context.SetSecondLevel(secondLevel);
		context.SetMeanLevel(meanLevel);
		context.SetPeakCount(peakCount);
		context.SetLevelCount(levelCount);
	}

	private static bool HasSignificantBins(int target, int start, long minCount, long[] histogram)
	{
		if (target > start)
		{
			for (int level = start + 1; level <= target; level++)
			{
				if (histogram[level] > minCount)
				{
					return true;
				}
			}
			return false;
		}
		for (int level = start - 1; level >= target; level--)
		{
			if (histogram[level] > minCount)
			{
				return true;
			}
		}
		return false;
	}

	internal override AsyncOperationBase Clone()
	{
		return new PredictiveEncoder();
	}
}
