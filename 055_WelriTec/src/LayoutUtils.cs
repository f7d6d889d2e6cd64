/*
 * Compares doubles with a tolerance so that near-equal layout sizes count as equal, and copies a
 * stream's text into a rewound memory stream. Both shorter Compare overloads end in the tolerance
 * overload, using 0.75 by default or 0.5.
 */
using System.IO;

internal static class LayoutUtils
{
    public const double DefaultRatio = 0.75;
    public const double HalfRatio = 0.5;

    internal static Stream NormalizeStream(Stream source)
    {
        Stream stream = new MemoryStream();
        StreamReader streamReader = new StreamReader(source);
        StreamWriter streamWriter = new StreamWriter(stream);
        streamWriter.Write(streamReader.ReadToEnd());
        streamWriter.Flush();
        // Both streams are rewound here, so the source must be seekable.
        source.Position = 0L;
        stream.Position = 0L;
        return stream;
    }

    public static int Compare(double first, double second, bool useDefaultRatio)
    {
        if (useDefaultRatio)
        {
            return Compare(first, second, DefaultRatio);
        }
        return Compare(first, second, HalfRatio);
    }

    public static int Compare(double first, double second)
    {
        return Compare(first, second, true);
    }

    /// <summary>
    /// A gap below the tolerance gives 0, so (10.0, 9.5, 0.75) gives 0 and (10.0, 9.0, 0.75) gives
    /// 1.
    /// </summary>
    public static int Compare(double first, double second, double tolerance)
    {
        if (first > second)
        {
            if (first - second < tolerance)
            {
                return 0;
            }
            return 1;
        }
        if (first < second)
        {
            if (second - first < tolerance)
            {
                return 0;
            }
            return -1;
        }
        return 0;
    }
}
