/// <summary>
/// Read-only set of ten integer limits with two shared instances. DefaultInstance is built once,
/// when the type loads, by the private constructor; it leaves every limit at int.MaxValue except
/// MaxNameLength, which stays 0. Instance is built lazily with fixed values such as depth 10, nodes
/// 100 and buffer size 32768. ResetInstance discards it, so the next read builds a new one. The
/// internal constructor takes its ten values in the order depth, nodes, length, width, count, total
/// size, header length, buffer size, line length, name length.
/// </summary>
internal class SizeLimits2
{
    private static object syncRoot = new object();
    /// <summary>
    /// volatile makes a fully built object written by one thread visible to the unlocked outer
    /// check in other threads.
    /// </summary>
    private static volatile SizeLimits2 instance;
    private static SizeLimits2 defaultInstance = new SizeLimits2();

    private int maxHeaderLength = int.MaxValue;
    private int maxNodes = int.MaxValue;
    private int maxNameLength;
    private int maxWidth = int.MaxValue;
    private int maxTotalSize = int.MaxValue;
    private int maxLineLength = int.MaxValue;
    private int maxDepth = int.MaxValue;
    private int maxCount = int.MaxValue;
    private int maxLength = int.MaxValue;
    private int maxBufferSize = int.MaxValue;

    private SizeLimits2()
    {
    }

    internal SizeLimits2(int maxDepth, int maxNodes, int maxLength, int maxWidth, int maxCount, int maxTotalSize, int maxHeaderLength, int maxBufferSize, int maxLineLength, int maxNameLength)
    {
        this.maxDepth = maxDepth;
        this.maxNodes = maxNodes;
        this.maxLength = maxLength;
        this.maxWidth = maxWidth;
        this.maxCount = maxCount;
        this.maxTotalSize = maxTotalSize;
        this.maxHeaderLength = maxHeaderLength;
        this.maxBufferSize = maxBufferSize;
        this.maxLineLength = maxLineLength;
        this.maxNameLength = maxNameLength;
    }

    private static SizeLimits2 GetOrCreateInstance()
    {
        // Double-checked locking: the outer test skips the lock once an instance exists, and the
        // inner test stops two threads that both saw null from each building one.
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new SizeLimits2(10, 100, int.MaxValue, int.MaxValue, 10000, 100000, int.MaxValue, 32768, int.MaxValue, 256);
                }
            }
        }
        return instance;
    }

    /// <summary>
    /// This runs without the lock, so a thread already past the checks may still return the
    /// discarded object.
    /// </summary>
    internal static void ResetInstance()
    {
        instance = null;
    }

    internal static SizeLimits2 Instance
    {
        get
        {
            return GetOrCreateInstance();
        }
    }

    internal int MaxHeaderLength
    {
        get
        {
            return this.maxHeaderLength;
        }
    }

    internal int MaxNodes
    {
        get
        {
            return this.maxNodes;
        }
    }

    internal int MaxNameLength
    {
        get
        {
            return this.maxNameLength;
        }
    }

    internal int MaxWidth
    {
        get
        {
            return this.maxWidth;
        }
    }

    internal int MaxTotalSize
    {
        get
        {
            return this.maxTotalSize;
        }
    }

    internal int MaxLineLength
    {
        get
        {
            return this.maxLineLength;
        }
    }

    internal int MaxDepth
    {
        get
        {
            return this.maxDepth;
        }
    }

    internal int MaxCount
    {
        get
        {
            return this.maxCount;
        }
    }

    internal int MaxLength
    {
        get
        {
            return this.maxLength;
        }
    }

    internal int MaxBufferSize
    {
        get
        {
            return this.maxBufferSize;
        }
    }

    internal static SizeLimits2 DefaultInstance
    {
        get
        {
            return defaultInstance;
        }
    }
}
