internal partial class FrequencyEncoder : Border
{
  private sprᤠ source;
  /// <summary>
  /// Has 256 bins, so Increment and Add accept only values 0 to 255, and any other value throws.
  /// </summary>
  private int[] histogram;
  private bool computed;
  private int mean;
  private int nonZeroCount;
  private int maxCount;
  internal sprោ ObjectTable = new sprោ();

  internal FrequencyEncoder(sprᤠ source)
  {
    this.source = source;
    this.histogram = new int[256];
  }

  internal sprᤠ Source()
  {
    return this.source;
  }

  internal void Increment(int value)
  {
    ++this.histogram[value];
  }

  public void Add(int value)
  {
    this.Increment(value);
  }

  /// <summary>
  /// Counts the non-empty bins, finds the largest bin and takes the truncated weighted mean of the
  /// bin indices. It runs only once, so values added after the first Encode are not reflected.
  /// </summary>
  private void ComputeStatistics()
  {
    if (this.computed)
      return;
    this.nonZeroCount = 0;
    this.maxCount = -1;
    long num1 = 0;
    long num2 = 0;
    for (int index = 0; index < 256; ++index)
    {
      if (this.histogram[index] != 0)
      {
        ++this.nonZeroCount;
        if (this.histogram[index] > this.maxCount)
          this.maxCount = this.histogram[index];
        num1 += (index * this.histogram[index]);
        num2 += this.histogram[index];
      }
    }
    if (num2 > 0L)
      this.mean = (int) (num1 / num2);
    this.computed = true;
  }

  /// <summary>
  /// Scans the bins strictly after from, up to and including limit, in whichever direction limit
  /// lies. If the two are equal, it checks that single bin. For limit 112 and from 128, it scans
  /// bins 127 down to 112.
  /// </summary>
  private bool ExceedsInRange(int limit, int from, long threshold)
  {
    if (limit == from)
      return this.histogram[limit] > threshold;
    if (limit > from)
    {
      for (int index = from + 1; index <= limit; ++index)
      {
        if (this.histogram[index] > threshold)
          return true;
      }
      return false;
    }
    for (int index = from - 1; index >= limit; --index)
    {
      if (this.histogram[index] > threshold)
        return true;
    }
    return false;
  }

  internal sprᤸ Encode()
  {
    if (!this.computed)
      this.ComputeStatistics();
    // A bin counts only if it exceeds the largest bin divided by 1024, truncated, so a peak of
    // 5000 gives a threshold of 4. An empty histogram yields no levels.
    long threshold = (this.maxCount / 1024);
    sprᤸ levels = new sprᤸ();
    if (this.ExceedsInRange(this.mean, 128, threshold))
      levels.Add(this.mean);
    int[] numArray = new int[16]
    {
      128,
      128,
      112,
      144,
      96,
      160,
      80,
      176,
      64,
      192,
      48,
      208,
      32,
      224,
      16,
      240
    };
    // Each entry is tested over the window from its predecessor, so the windows widen alternately
    // around 128: 128 alone, then 127 to 112, then 113 to 144, and so on.
    for (int index = 1; index < numArray.Length; ++index)
    {
      if (this.ExceedsInRange(numArray[index], numArray[index - 1], threshold))
        levels.Add(numArray[index]);
    }
    return levels;
  }

  /// <summary>
  /// Groups items by Category, creating the list the first time a category appears, and Merge
  /// decides how the item joins that list.
  /// </summary>
  internal virtual void Store(BarcodeItem item)
  {
    PathBuilderList builders = this.ObjectTable.ᜅ(item.Category) as PathBuilderList;
    if (builders == null)
    {
      builders = new PathBuilderList();
      this.ObjectTable.ᜁ((object) item.Category, (object) builders);
    }
    this.Merge(builders, item);
  }

  internal virtual void Merge(PathBuilderList items, BarcodeItem item)
  {
    items.Add(item);
  }

  internal sprោ Cache()
  {
    return this.ObjectTable;
  }
}
