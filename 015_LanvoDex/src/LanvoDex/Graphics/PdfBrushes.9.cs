/*
 * Provides fifteen static PdfBrush properties, SeaGreen through Transparent, each of which returns
 * the brush for its KnownColor from the shared brushCache. Every getter takes the same steps: it
 * locks brushCache, reads the entry if its key is present, and casts that entry with as PdfBrush.
 * If that leaves null, it calls CreateCachedBrush with the same KnownColor. The lock covers the
 * lookup and the creation together, so other code that locks brushCache cannot run between the
 * check and the creation. The getters share no state except brushCache and do not depend on each
 * other or on call order.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{    
    /// <summary>
    /// Standard set of Brushes.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SeaGreen"/>.
        /// </summary>
        /// <value>The SeaGreen.</value>
        public static PdfBrush SeaGreen
        {
            get
            {
                // brush starts as null so that, when the key is absent, the null check below sends
                // control to CreateCachedBrush instead of reading a missing entry.
                PdfBrush brush = null;
                // Locking on brushCache itself makes the ContainsKey test, the indexer read and
                // any creation one step for all code that holds the same lock.
                lock (brushCache)
                {
                    // The ContainsKey test comes first so that the indexer is read only for a key
                    // that is present.
                    if (brushCache.ContainsKey(KnownColor.SeaGreen))
                    {
                        // The as cast gives null rather than throwing when the stored entry is
                        // null or is not a PdfBrush, so such an entry is handled the same way as a
                        // missing key.
                        brush = brushCache[KnownColor.SeaGreen] as PdfBrush;
                    }
                    // This branch covers both a missing key and an entry that cast to null. For
                    // example, a first call to SeaGreen on a cache without that key skips the read
                    // and reaches CreateCachedBrush.
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SeaGreen);
                    }
                }
                // brush is a local, so returning it after the lock is released still hands back
                // the instance that was found or created inside the lock.
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SeaShell"/>.
        /// </summary>
        /// <value>The SeaShell.</value>
        public static PdfBrush SeaShell
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    // The KnownColor key used here must match the one passed to CreateCachedBrush
                    // below. If they differed, a miss for SeaShell would produce a brush for
                    // another color.
                    if (brushCache.ContainsKey(KnownColor.SeaShell))
                    {
                        brush = brushCache[KnownColor.SeaShell] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // This runs only when the lookup yielded nothing usable, and its result is
                        // returned as is, without another null check.
                        brush = CreateCachedBrush(KnownColor.SeaShell);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Sienna"/>.
        /// </summary>
        /// <value>The Sienna.</value>
        public static PdfBrush Sienna
        {
            get
            {
                PdfBrush brush = null;
                // Sienna uses the same lock object as every other getter in this class. Because of
                // that, concurrent requests for different colors also wait for one another.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Sienna))
                    {
                        brush = brushCache[KnownColor.Sienna] as PdfBrush;
                    }

                    // When the first call for Sienna falls through to creation inside the lock, a
                    // second thread asking for Sienna waits at the lock and then takes the lookup
                    // path.
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Sienna);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Silver"/>.
        /// </summary>
        /// <value>The Silver.</value>
        public static PdfBrush Silver
        {
            get
            {
                PdfBrush brush = null;
                // As in the other getters, only the key differs. Silver is looked up and, on a
                // miss, created under the same lock.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Silver))
                    {
                        // A present key whose value is not a PdfBrush yields null here and leads
                        // to creation, not to an exception.
                        brush = brushCache[KnownColor.Silver] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Silver);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SkyBlue"/>.
        /// </summary>
        /// <value>The SkyBlue.</value>
        public static PdfBrush SkyBlue
        {
            get
            {
                PdfBrush brush = null;
                // The check and the creation for SkyBlue stay inside one lock. That keeps two
                // threads from both seeing a miss and both calling CreateCachedBrush.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SkyBlue))
                    {
                        brush = brushCache[KnownColor.SkyBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SkyBlue);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SlateBlue"/>.
        /// </summary>
        /// <value>The SlateBlue.</value>
        public static PdfBrush SlateBlue
        {
            get
            {
                PdfBrush brush = null;
                // SlateBlue follows the same path: lock, then ContainsKey, then the as cast, then
                // creation on null.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SlateBlue))
                    {
                        brush = brushCache[KnownColor.SlateBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SlateBlue);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SlateGray"/>.
        /// </summary>
        /// <value>The SlateGray.</value>
        public static PdfBrush SlateGray
        {
            get 
            { 
                PdfBrush brush = null;
                // SlateGray shares this lock with all the other color getters, so a slow
                // CreateCachedBrush call for any color delays this one.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SlateGray))
                    {
                        brush = brushCache[KnownColor.SlateGray] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SlateGray);
                    }
                }
                return brush; 
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Snow"/>.
        /// </summary>
        /// <value>The Snow.</value>
        public static PdfBrush Snow
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Snow))
                    {
                        brush = brushCache[KnownColor.Snow] as PdfBrush;
                    }
                    // The test is on the local brush, not on the cache, so a present but null
                    // entry for Snow also leads to creation.
                    if (brush  == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Snow);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SpringGreen"/>.
        /// </summary>
        /// <value>The SpringGreen.</value>
        public static PdfBrush SpringGreen
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    // For SpringGreen the indexer is read only after ContainsKey confirms that the
                    // key exists.
                    if (brushCache.ContainsKey(KnownColor.SpringGreen))
                    {
                        brush = brushCache[KnownColor.SpringGreen] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SpringGreen);
                    }
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.SteelBlue"/>.
        /// </summary>
        /// <value>The SteelBlue.</value>
        public static PdfBrush SteelBlue
        {
            get 
            {
                PdfBrush brush = null;
                // SteelBlue's lookup and its possible creation run under the shared brushCache
                // lock, just like the other properties.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SteelBlue))
                    {
                        brush = brushCache[KnownColor.SteelBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // The same KnownColor.SteelBlue value is used for the lookup key and for
                        // creation, so both refer to the same color.
                        brush = CreateCachedBrush(KnownColor.SteelBlue);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Tan"/>.
        /// </summary>
        /// <value>The Tan.</value>
        public static PdfBrush Tan
        {
            get
            {
                PdfBrush brush = null;
                // Tan follows the shared pattern. A missing key or a non-PdfBrush entry both reach
                // CreateCachedBrush.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Tan))
                    {
                        brush = brushCache[KnownColor.Tan] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Tan);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized  Brush which represents <see cref="System.Drawing.Color.Teal"/>.
        /// </summary>
        /// <value>The Teal.</value>
        public static PdfBrush Teal
        {
            get
            {
                PdfBrush brush = null;
                // Teal's lookup and creation are kept inside one lock so that callers sharing the
                // lock see a consistent check-then-create.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Teal))
                    {
                        brush = brushCache[KnownColor.Teal] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Teal);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Thistle"/>.
        /// </summary>
        /// <value>The Thistle.</value>
        public static PdfBrush Thistle
        {
            get
            {
                PdfBrush brush = null;
                // Thistle takes the same path: it reads from the cache if the key is present and
                // falls back to creation when the result is null.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Thistle))
                    {
                        brush = brushCache[KnownColor.Thistle] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Thistle);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Tomato"/>.
        /// </summary>
        /// <value>The Tomato.</value>
        public static PdfBrush Tomato
        {
            get
            {
                PdfBrush brush = null;
                // The lock for Tomato is held only while the cache is read or the brush is
                // created. The return happens after the lock is released.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Tomato))
                    {
                        brush = brushCache[KnownColor.Tomato] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Tomato);
                    }
                }
                return brush;
            }
        }
        /// <summary>
        /// Gets a Customized Brush which represents <see cref="System.Drawing.Color.Transparent"/>.
        /// </summary>
        /// <value>The Transparent.</value>
        public static PdfBrush Transparent
        {
            // Transparent is handled exactly like the named colors. Its KnownColor is only a cache
            // key here, and no alpha or color value is examined.
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Transparent))
                    {
                        brush = brushCache[KnownColor.Transparent] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Creation for Transparent goes through the same CreateCachedBrush call as
                        // every other color, with only the key changed.
                        brush = CreateCachedBrush(KnownColor.Transparent);
                    }
                }
                // Whatever instance was read or created for Transparent is returned, and callers
                // share it through the cache rather than getting a new brush.
                return brush;
            }
        }
        #endregion
    }
}
