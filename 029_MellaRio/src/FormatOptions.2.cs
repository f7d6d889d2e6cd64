/*
 * Holds formatting settings: a buffer size that defaults to 2000, a text measurer, a cache flag
 * that defaults to true, and a culture.
 */
using System.Globalization;

internal class FormatOptions
{
    private int bufferSize = 2000;

    private ITextMeasurer resolver;

    private bool useCache = true;

    private CultureInfo culture;

    public int BufferSize
    {
        get
        {
            return bufferSize;
        }
        set
        {
            bufferSize = value;
        }
    }

    public ITextMeasurer Resolver
    {
        get
        {
            return resolver;
        }
        set
        {
            resolver = value;
        }
    }

    public CultureInfo Culture
    {
        get
        {
            // On first read, the current culture is captured and kept. Assigning null makes the
            // next read capture it again.
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }
            return culture;
        }
        set
        {
            culture = value;
        }
    }

    public bool UseCache
    {
        get
        {
            return useCache;
        }
        set
        {
            useCache = value;
        }
    }
}
