/*
 * Caches text metrics for one named font, keyed by FontStyle. Register stores metrics under their
 * own style, and Lookup returns an exact match or, unless told not to, the nearest stored style by
 * a fixed fallback order.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
internal partial class FontCache
{
    private readonly string fontName;

    private readonly Hashtable styles;

    internal FontCache(string name) 
    {
        fontName = name;
        styles = new Hashtable();
    }

    internal string FontName() 
    {
        return fontName;
    }

    internal int EntryCount()
    {
        return styles.Count;
    }

    internal void Register(TextMetrics metrics)
    {
        if (metrics == null)
        {
            throw new NullReferenceException(RecordTableEnumerator.b("", 8));
        }
        // A second registration for the same style replaces the earlier metrics.
        styles[metrics.Style()] = metrics;
    }

	/// <summary>
	/// Each fallback clears one flag from the requested style, not from the previous attempt: for
	/// Bold|Italic|Underline it tries Bold|Italic, then the request itself again, then
	/// Bold|Underline, then Italic|Underline, then Bold, Italic and Regular alone, returning null
	/// if none is stored.
	/// </summary>
	internal TextMetrics Lookup(FontStyle style, bool exactOnly)
	{
		TextMetrics metrics = (TextMetrics)styles[style];
		if (metrics != null)
		{
			return metrics;
		}
		if (exactOnly)
		{
			return null;
		}
		metrics = (TextMetrics)styles[style & ~FontStyle.Underline];
		if (metrics != null)
		{
			return metrics;
		}
		metrics = (TextMetrics)styles[style & ~FontStyle.Strikeout];
		if (metrics != null)
		{
			return metrics;
		}
		metrics = (TextMetrics)styles[style & ~FontStyle.Italic];
		if (metrics != null)
		{
			return metrics;
		}
		metrics = (TextMetrics)styles[style & ~FontStyle.Bold];
		if (metrics != null)
		{
			return metrics;
		}
		metrics = (TextMetrics)styles[FontStyle.Bold];
		if (metrics != null)
		{
			return metrics;
		}
		metrics = (TextMetrics)styles[FontStyle.Italic];
		if (metrics != null)
		{
			return metrics;
		}
		return (TextMetrics)styles[FontStyle.Regular];
	}
}
