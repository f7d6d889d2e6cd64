/*
 * Hands out PdfBrush instances for a run of named colors, from sea green through transparent, by
 * looking each one up in the static brushCache keyed by KnownColor. Every getter here follows the
 * same steps: lock brushCache, test whether the key exists, cast the stored value with as, and
 * call CreateBrush when the lookup yields null. The lock covers both the lookup and the creation,
 * so two threads asking for colors at once do not run these steps side by side. Whether a new
 * brush is kept for the next call is up to CreateBrush.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Brushes for all the standard colors that are known.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties

        /// <summary>
        /// Gets a sea green brush.
        /// </summary>
        public static PdfBrush SeaGreen
        {
            // The result comes from one of two places: a PdfBrush already held in brushCache under
            // KnownColor.SeaGreen, or a new one made by CreateBrush when no usable entry exists.
            get
            {
                // Starting at null lets the later null test catch both the missing-key case and
                // the wrong-type case with one check.
                PdfBrush a = null;
                // All the color getters lock this same cache object, so this getter waits while
                // any other one is inside its lock.
                lock (brushCache)
                {
                    // Checking ContainsKey first keeps the indexer from being read for a key that
                    // is absent.
                    if (brushCache.ContainsKey(KnownColor.SeaGreen))
                    {
                        // The as cast turns a stored value that is null or not a PdfBrush into
                        // null instead of throwing, so such an entry is treated like a missing
                        // one.
                        a = brushCache[KnownColor.SeaGreen] as PdfBrush;
                    }
                    // Example: on a first call with no SeaGreen key, a is still null here and
                    // CreateBrush runs; on a call where the key holds a PdfBrush, this test fails
                    // and that stored brush is returned as is.
                    if (a == null)
                    {
                        // Creation stays inside the lock, so a second caller blocked at the lock
                        // reads the cache only after this call to CreateBrush has finished.
                        a = CreateBrush(KnownColor.SeaGreen);
                    }
                }
                // The lock is already released here; the brush reference is held in a, so no more
                // cache access is needed.
                return a;
            }
        }

        /// <summary>
        /// Gets a sea shell brush.
        /// </summary>
        public static PdfBrush SeaShell
        {
            // Same lookup-then-create steps as SeaGreen, keyed by KnownColor.SeaShell; a cached
            // entry is handed back as the very object stored.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SeaShell))
                    {
                        a = brushCache[KnownColor.SeaShell] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SeaShell);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a sienna brush.
        /// </summary>
        public static PdfBrush Sienna
        {
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    // ContainsKey and the indexer read happen inside one lock, so code taking the
                    // same lock cannot remove the Sienna entry between them.
                    if (brushCache.ContainsKey(KnownColor.Sienna))
                    {
                        a = brushCache[KnownColor.Sienna] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Sienna);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a silver brush.
        /// </summary>
        public static PdfBrush Silver
        {
            // Keyed by KnownColor.Silver; a null stored under that key is not returned, since the
            // null test sends it on to CreateBrush.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Silver))
                    {
                        a = brushCache[KnownColor.Silver] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Silver);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a sky blue brush.
        /// </summary>
        public static PdfBrush SkyBlue
        {
            // Keyed by KnownColor.SkyBlue, with lookup and creation under the shared brushCache
            // lock.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SkyBlue))
                    {
                        a = brushCache[KnownColor.SkyBlue] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SkyBlue);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a slate blue brush.
        /// </summary>
        public static PdfBrush SlateBlue
        {
            // Keyed by KnownColor.SlateBlue; if the entry holds some other type, the as cast
            // yields null and a brush is created.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SlateBlue))
                    {
                        a = brushCache[KnownColor.SlateBlue] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SlateBlue);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a slate gray brush.
        /// </summary>
        public static PdfBrush SlateGray
        {
            // Keyed by KnownColor.SlateGray; a slow CreateBrush call here holds up every other
            // color getter waiting on the lock.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SlateGray))
                    {
                        a = brushCache[KnownColor.SlateGray] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SlateGray);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a snow brush.
        /// </summary>
        public static PdfBrush Snow
        {
            // Keyed by KnownColor.Snow, following the same check, cast and create order as the
            // getters above.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Snow))
                    {
                        a = brushCache[KnownColor.Snow] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Snow);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a spring green brush.
        /// </summary>
        public static PdfBrush SpringGreen
        {
            // Keyed by KnownColor.SpringGreen; only a null result from the lookup leads to
            // CreateBrush.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SpringGreen))
                    {
                        a = brushCache[KnownColor.SpringGreen] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SpringGreen);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a steel blue brush.
        /// </summary>
        public static PdfBrush SteelBlue
        {
            // Keyed by KnownColor.SteelBlue; the cache is read before any creation, so a stored
            // PdfBrush always wins over a new one.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.SteelBlue))
                    {
                        a = brushCache[KnownColor.SteelBlue] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.SteelBlue);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a tan brush.
        /// </summary>
        public static PdfBrush Tan
        {
            // Keyed by KnownColor.Tan, using the same lock object as every other getter in this
            // part.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Tan))
                    {
                        a = brushCache[KnownColor.Tan] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Tan);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a teal brush.
        /// </summary>
        public static PdfBrush Teal
        {
            // Keyed by KnownColor.Teal; the value returned is whatever the cache lookup or
            // CreateBrush produced, with no further checks.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Teal))
                    {
                        a = brushCache[KnownColor.Teal] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Teal);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a thistle brush.
        /// </summary>
        public static PdfBrush Thistle
        {
            // Keyed by KnownColor.Thistle, with the same missing-key and wrong-type handling as
            // SeaGreen.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Thistle))
                    {
                        a = brushCache[KnownColor.Thistle] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Thistle);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a tomato brush.
        /// </summary>
        public static PdfBrush Tomato
        {
            // Keyed by KnownColor.Tomato; the lookup runs under the cache lock before any brush is
            // created.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Tomato))
                    {
                        a = brushCache[KnownColor.Tomato] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Tomato);
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Gets a transparent brush.
        /// </summary>
        public static PdfBrush Transparent
        {
            // Keyed by KnownColor.Transparent and handled exactly like the other colors, with the
            // same cache lookup and CreateBrush fallback.
            get
            {
                PdfBrush a = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Transparent))
                    {
                        a = brushCache[KnownColor.Transparent] as PdfBrush;
                    }
                    if (a == null)
                    {
                        a = CreateBrush(KnownColor.Transparent);
                    }
                }
                return a;
            }
        }
        #endregion
    }
}
