/*
 * Returns font metrics for a run's properties. On the first request for a key it reads the Latin
 * font name, size and style and asks the document loader for the metrics. It then stores the
 * result in a hashtable so later calls with the same key reuse it.
 */
using System.Collections;
using System.Drawing;

class FontCache2 : ResourceCacheBase
{
    private readonly IDocumentLoader documentLoader;

    /// <summary>
    /// Keyed by the RunProperties object, so a hit depends on that type's Equals and GetHashCode.
    /// </summary>
    private readonly System.Collections.Hashtable cache = new System.Collections.Hashtable();

    public FontCache2(IDocumentLoader loader)
    {
        this.documentLoader = loader;
    }

    public FontMetrics __n5feceb66ffc86f38d952786c(RunProperties runProperties)
    {
        FontMetrics metrics = (FontMetrics)this.cache[runProperties];
        // A null entry means nothing is stored yet; a null result from the loader is stored again
        // and reloaded on every call.
        if (metrics == null)
        {
            TextStyleSettings latinFont = runProperties.LatinFont;
            string fontName = latinFont.PrimaryLabel;
            float fontSize = (float)runProperties.FontSize.aljd();
            FontStyle fontStyle = runProperties.GetFontStyle();
            metrics = this.documentLoader.__n5feceb66ffc86f38d952786c(fontName, fontSize, fontStyle);
            this.cache[runProperties] = metrics;
        }
        return metrics;
    }
}
