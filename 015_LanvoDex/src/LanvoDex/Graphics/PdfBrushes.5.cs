using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides predefined PdfBrush objects.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Gets a brush with the Lavender color.
        /// </summary>
        /// <value>
        /// the Lavender brush.
        /// </value>
        public static PdfBrush Lavender
        {
            get
            {
                // The lock covers both the lookup and the creation, so two threads asking for
                // Lavender at once cannot both see a miss and each build a separate brush.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The indexer is reached only after ContainsKey succeeds, so a color that has
                    // never been requested goes straight to creation instead of reading a missing
                    // key.
                    if (brushCache.ContainsKey(KnownColor.Lavender))
                        brush = brushCache[KnownColor.Lavender] as PdfBrush;
                    // A null here covers two cases: the color was never cached, or its cache entry
                    // was not a PdfBrush and the "as" cast gave null. Either way a new brush is
                    // built.
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.Lavender);
                    // The brush is returned while the lock is still held, so no other thread can
                    // change this color's entry between the check and the return.
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LavenderBlush color.
        /// </summary>
        /// <value>
        /// the LavenderBlush brush.
        /// </value>
        public static PdfBrush LavenderBlush
        {
            // This getter follows the same pattern as Lavender: lock, look up, fall back to
            // creation. Only the KnownColor key differs.
            get
            {
                // Every color getter locks the same brushCache object, so requests for different
                // colors also wait on each other while one of them is being created.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The key must match the color this property is named for. A copied getter
                    // with the wrong KnownColor would hand back another color's brush under this
                    // name.
                    if (brushCache.ContainsKey(KnownColor.LavenderBlush))
                        brush = brushCache[KnownColor.LavenderBlush] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LavenderBlush);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LawnGreen color.
        /// </summary>
        /// <value>
        /// the LawnGreen brush.
        /// </value>
        public static PdfBrush LawnGreen
        {
            get
            {
                // The lookup and creation stay inside one lock, as in the other getters, so
                // LawnGreen is built at most once even under concurrent first use.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LawnGreen))
                        brush = brushCache[KnownColor.LawnGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LawnGreen);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LemonChiffon color.
        /// </summary>
        /// <value>
        /// the LemonChiffon brush.
        /// </value>
        public static PdfBrush LemonChiffon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // If an entry exists but holds something other than a PdfBrush, this getter
                    // does not fail. It falls through and creates a fresh LemonChiffon brush.
                    if (brushCache.ContainsKey(KnownColor.LemonChiffon))
                        brush = brushCache[KnownColor.LemonChiffon] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LemonChiffon);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightBlue color.
        /// </summary>
        /// <value>
        /// the LightBlue brush.
        /// </value>
        public static PdfBrush LightBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // LightBlue uses the same check-then-read pattern. Removing the ContainsKey
                    // guard would leave the indexer to deal with missing keys on first use.
                    if (brushCache.ContainsKey(KnownColor.LightBlue))
                        brush = brushCache[KnownColor.LightBlue] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightBlue);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightCoral color.
        /// </summary>
        /// <value>
        /// the LightCoral brush.
        /// </value>
        public static PdfBrush LightCoral
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightCoral))
                        brush = brushCache[KnownColor.LightCoral] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightCoral);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightCyan color.
        /// </summary>
        /// <value>
        /// the LightCyan brush.
        /// </value>
        public static PdfBrush LightCyan
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightCyan))
                        brush = brushCache[KnownColor.LightCyan] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightCyan);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightGoldenrodYellow color.
        /// </summary>
        /// <value>
        /// the LightGoldenrodYellow brush.
        /// </value>
        public static PdfBrush LightGoldenrodYellow
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightGoldenrodYellow))
                        brush = brushCache[KnownColor.LightGoldenrodYellow] as PdfBrush;
                    // This getter creates the brush only when no usable cached
                    // LightGoldenrodYellow brush was found. Later calls take the cached branch.
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightGoldenrodYellow);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightGray color.
        /// </summary>
        /// <value>
        /// the LightGray brush.
        /// </value>
        public static PdfBrush LightGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // LightGray is keyed by its KnownColor value, not by its ARGB value. Another
                    // color name with the same RGB would still get its own cache entry.
                    if (brushCache.ContainsKey(KnownColor.LightGray))
                        brush = brushCache[KnownColor.LightGray] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightGray);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightGreen color.
        /// </summary>
        /// <value>
        /// the LightGreen brush.
        /// </value>
        public static PdfBrush LightGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightGreen))
                        brush = brushCache[KnownColor.LightGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightGreen);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightPink color.
        /// </summary>
        /// <value>
        /// the LightPink brush.
        /// </value>
        public static PdfBrush LightPink
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The brush returned is the shared cached instance. Every caller that reads
                    // LightPink gets whatever object is stored for that key.
                    if (brushCache.ContainsKey(KnownColor.LightPink))
                        brush = brushCache[KnownColor.LightPink] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightPink);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightSalmon color.
        /// </summary>
        /// <value>
        /// the LightSalmon brush.
        /// </value>
        public static PdfBrush LightSalmon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightSalmon))
                        brush = brushCache[KnownColor.LightSalmon] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightSalmon);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightSeaGreen color.
        /// </summary>
        /// <value>
        /// the LightSeaGreen brush.
        /// </value>
        public static PdfBrush LightSeaGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightSeaGreen))
                        brush = brushCache[KnownColor.LightSeaGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightSeaGreen);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightSkyBlue color.
        /// </summary>
        /// <value>
        /// the LightSkyBlue brush.
        /// </value>
        public static PdfBrush LightSkyBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Only the KnownColor key changes between getters. The lock, the null fallback
                    // and the return inside the lock must stay together for each new color added.
                    if (brushCache.ContainsKey(KnownColor.LightSkyBlue))
                        brush = brushCache[KnownColor.LightSkyBlue] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightSkyBlue);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with the LightSlateGray color.
        /// </summary>
        /// <value>
        /// the LightSlateGray brush.
        /// </value>
        public static PdfBrush LightSlateGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The lookup uses the LightSlateGray key, so this property's cache entry is
                    // kept separate from the LightGray entry despite the similar names.
                    if (brushCache.ContainsKey(KnownColor.LightSlateGray))
                        brush = brushCache[KnownColor.LightSlateGray] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.LightSlateGray);
                    return brush;
                }
            }
        }
    }
}
