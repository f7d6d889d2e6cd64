/// <summary>
/// Holds numeric limits behind a lazily built shared instance. Instance creates it once under a
/// lock with fixed values, and Reset drops it so the next access builds it again. Default is a
/// separate object built by the static constructor, in which every limit is int.MaxValue except
/// MaxCacheEntries, which stays 0 because the private constructor never sets it.
/// </summary>
internal class LimitSettings
{
	private int maxDepth;

	private static readonly object syncRoot;

	/// <summary>
	/// Volatile, so a thread that sees a non-null reference outside the lock also sees a fully
	/// built object.
	/// </summary>
	private static volatile LimitSettings instance;

	private int maxRetries;

	private int maxCacheEntries;

	private int maxHeight;

	private int maxItems;

	private int maxCount;

	private int maxFiles;

	private int maxSize;

	private int maxWidth;

	private int maxBuffer;

	private static readonly LimitSettings defaultSettings;

	private LimitSettings()
	{
		maxFiles = int.MaxValue;
		maxRetries = int.MaxValue;
		maxWidth = int.MaxValue;
		maxHeight = int.MaxValue;
		maxSize = int.MaxValue;
		maxItems = int.MaxValue;
		maxDepth = int.MaxValue;
		maxBuffer = int.MaxValue;
		maxCount = int.MaxValue;
	}

	internal LimitSettings(int maxFiles, int maxRetries, int maxWidth, int maxHeight, int maxSize, int maxItems, int maxDepth, int maxBuffer, int maxCount, int maxCacheEntries)
	{
		this.maxFiles = int.MaxValue;
		this.maxRetries = int.MaxValue;
		this.maxWidth = int.MaxValue;
		this.maxHeight = int.MaxValue;
		this.maxSize = int.MaxValue;
		this.maxItems = int.MaxValue;
		this.maxDepth = int.MaxValue;
		this.maxBuffer = int.MaxValue;
		this.maxCount = int.MaxValue;
		this.maxFiles = maxFiles;
		this.maxRetries = maxRetries;
		this.maxWidth = maxWidth;
		this.maxHeight = maxHeight;
		this.maxSize = maxSize;
		this.maxItems = maxItems;
		this.maxDepth = maxDepth;
		this.maxBuffer = maxBuffer;
		this.maxCount = maxCount;
		this.maxCacheEntries = maxCacheEntries;
	}

	private static LimitSettings GetOrCreateInstance()
	{
		if (instance == null)
		{
			// Double-checked: the second null test inside the lock stops two threads that both saw
			// null from each building an instance.
			lock (syncRoot)
			{
				if (instance == null)
				{
					// Shared limits are 10 files, 100 retries, size 10000, 100000 items, buffer
					// 32768 and 256 cache entries; width, height, depth and count are unlimited.
					int files = 10;
					int retries = 100;
					int width = int.MaxValue;
					int height = int.MaxValue;
					int size = 10000;
					int items = 100000;
					int depth = int.MaxValue;
					int buffer = 32768;
					int count = int.MaxValue;
					int cacheEntries = 256;
					instance = new LimitSettings(files, retries, width, height, size, items, depth, buffer, count, cacheEntries);
				}
			}
		}
		return instance;
	}

	internal static void Reset()
	{
		// Writes null without taking the lock. The next Instance access builds a fresh object,
		// while callers that already hold the old one keep their values.
		instance = null;
	}

	internal static LimitSettings Instance
	{
		get { return GetOrCreateInstance(); }
	}

	internal int MaxDepth
	{
		get { return maxDepth; }
	}

	internal int MaxRetries
	{
		get { return maxRetries; }
	}

	internal int MaxCacheEntries
	{
		get { return maxCacheEntries; }
	}

	internal int MaxHeight
	{
		get { return maxHeight; }
	}

	internal int MaxItems
	{
		get { return maxItems; }
	}

	internal int MaxCount
	{
		get { return maxCount; }
	}

	internal int MaxFiles
	{
		get { return maxFiles; }
	}

	internal int MaxSize
	{
		get { return maxSize; }
	}

	internal int MaxWidth
	{
		get { return maxWidth; }
	}

	internal int MaxBuffer
	{
		get { return maxBuffer; }
	}

	internal static LimitSettings Default
	{
		get { return defaultSettings; }
	}

	static LimitSettings()
	{
		// The lock object is created here, before any call to GetOrCreateInstance can use it.
		syncRoot = new object();
		defaultSettings = new LimitSettings();
	}
}
