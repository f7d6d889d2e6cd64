/*
 * Exposes named pens as static properties, each keyed by a System.Drawing KnownColor value. Every
 * getter takes the lock on the shared penCache, returns the PdfPen already stored under its key,
 * and otherwise asks ColorConvert to produce one for that color. penCache and ColorConvert are
 * shared by every part of this partial class, so all color properties use one cache and one lock.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides standard colors. This class cannot be inherited.
    /// </summary>
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Gets a forest green color.
        /// </summary>
        public static PdfPen ForestGreen
        {
            // Each read repeats the full lookup. The getter keeps no pen of its own, so the result
            // depends on what penCache holds at that moment.
            get
            {
                // Locking penCache serializes this lookup with other code that locks the same
                // object, so no such code can change the entry between the key test and the
                // indexer read below.
                lock (penCache)
                {
                    // Starting from null lets two cases reach the conversion step: a missing key,
                    // and a stored value that is not a PdfPen.
                    PdfPen pdfPen = null;

                    // Testing for the key first means the indexer is only used for an entry known
                    // to exist, so the getter does not depend on what the indexer does for an
                    // absent key.
                    if (penCache.ContainsKey(KnownColor.ForestGreen))
                    {
                        // The as cast yields null instead of throwing when the stored object is
                        // not a PdfPen, so a wrongly typed entry is handled like a miss.
                        pdfPen = penCache[KnownColor.ForestGreen] as PdfPen;
                    }

                    // On an empty cache the first ForestGreen read gets here with null and goes
                    // straight to ColorConvert.
                    if (pdfPen == null)
                    {
                        // ColorConvert runs while the lock is still held. If it also locks
                        // penCache, Monitor reentrancy lets the same thread enter again instead of
                        // blocking. This getter writes nothing back into the cache, so whether the
                        // new pen is reused depends on ColorConvert.
                        pdfPen = ColorConvert(KnownColor.ForestGreen);
                    }
                    // Returning from inside the lock block still releases the lock as the getter
                    // exits, including when ColorConvert throws.
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a fuchsia color.
        /// </summary>
        public static PdfPen Fuchsia
        {
           // Same lookup-then-convert pattern as ForestGreen, keyed on KnownColor.Fuchsia. All
           // three uses of the key must name the same color, or the property would return a pen
           // that does not match its name.
           get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    // Shares the cache lock with every other color getter, so concurrent reads of
                    // different colors wait on each other here.
                    if (penCache.ContainsKey(KnownColor.Fuchsia))
                    {
                        pdfPen = penCache[KnownColor.Fuchsia] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Fuchsia);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a gainsboro color.
        /// </summary>
        public static PdfPen Gainsboro
        {
            // Gainsboro follows the same steps: a cached PdfPen under KnownColor.Gainsboro wins,
            // and anything else falls through to ColorConvert.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Gainsboro))
                    {
                        pdfPen = penCache[KnownColor.Gainsboro] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Gainsboro);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a ghost white color.
        /// </summary>
        public static PdfPen GhostWhite
        {
            // GhostWhite uses the same pattern; a null stored under its key is treated exactly
            // like a missing key.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.GhostWhite))
                    {
                        pdfPen = penCache[KnownColor.GhostWhite] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.GhostWhite);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a gold color.
        /// </summary>
        public static PdfPen Gold
        {
            // Gold is looked up and converted under the shared lock, like the other getters in
            // this class.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Gold))
                    {
                        pdfPen = penCache[KnownColor.Gold] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Gold);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a goldenrod color.
        /// </summary>
        public static PdfPen Goldenrod
        {
            // Goldenrod uses its own key in the lookup, the read and the conversion, keeping the
            // returned pen tied to the property name.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Goldenrod))
                    {
                        pdfPen = penCache[KnownColor.Goldenrod] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Goldenrod);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a gray color.
        /// </summary>
        public static PdfPen Gray
        {
            // Gray follows the same cache-first lookup; only KnownColor.Gray differs from the
            // neighbouring getters.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Gray))
                    {
                        pdfPen = penCache[KnownColor.Gray] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Gray);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a green color.
        /// </summary>
        public static PdfPen Green
        {
            // Green reads the cache entry for KnownColor.Green, which is a different key from
            // KnownColor.GreenYellow in the next getter.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Green))
                    {
                        pdfPen = penCache[KnownColor.Green] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Green);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a green_yellow color.
        /// </summary>
        public static PdfPen GreenYellow
        {
            // GreenYellow repeats the pattern under the shared lock; a wrongly typed cached value
            // again leads to ColorConvert.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.GreenYellow))
                    {
                        pdfPen = penCache[KnownColor.GreenYellow] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.GreenYellow);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a honeydew color.
        /// </summary>
        public static PdfPen Honeydew
        {
            // Honeydew returns the cached pen when one is stored under its key, otherwise the
            // result of ColorConvert.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Honeydew))
                    {
                        pdfPen = penCache[KnownColor.Honeydew] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Honeydew);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a hot pink color.
        /// </summary>
        public static PdfPen HotPink
        {
            // HotPink holds the shared lock for the whole lookup and any conversion, so a slow
            // ColorConvert delays every other color getter.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.HotPink))
                    {
                        pdfPen = penCache[KnownColor.HotPink] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.HotPink);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a indian red color.
        /// </summary>
        public static PdfPen IndianRed
        {
            // IndianRed follows the same steps, keyed on KnownColor.IndianRed.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.IndianRed))
                    {
                        pdfPen = penCache[KnownColor.IndianRed] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.IndianRed);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a indigo color.
        /// </summary>
        public static PdfPen Indigo
        {
            // Indigo uses the same cache-first pattern; the getter itself never adds or removes
            // cache entries.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Indigo))
                    {
                        pdfPen = penCache[KnownColor.Indigo] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Indigo);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a ivory color.
        /// </summary>
        public static PdfPen Ivory
        {
            // Ivory returns the stored pen or a converted one, with the same null handling as the
            // other getters.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Ivory))
                    {
                        pdfPen = penCache[KnownColor.Ivory] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Ivory);
                    }
                    return pdfPen;
                }
            }
        }
        /// <summary>
        /// Gets a khaki color.
        /// </summary>
        public static PdfPen Khaki
        {
            // Khaki, the last getter here, keeps the same order of steps: lock, key test, typed
            // read, then conversion only when nothing usable was found.
            get
            {
                lock (penCache)
                {
                    PdfPen pdfPen = null;
                    if (penCache.ContainsKey(KnownColor.Khaki))
                    {
                        pdfPen = penCache[KnownColor.Khaki] as PdfPen;
                    }
                    if (pdfPen == null)
                    {
                        pdfPen = ColorConvert(KnownColor.Khaki);
                    }
                    // The value returned is whatever was found or produced under the lock. Callers
                    // share any cached instance rather than receiving their own copy, unless
                    // ColorConvert returns a new pen each time.
                    return pdfPen;
                }
            }
        }
    }
}
