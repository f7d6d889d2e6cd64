/*
 * Supplies fifteen named static brushes, from Firebrick through Indigo, as one slice of the
 * standard colors in the partial PdfBrushes class. Every getter here follows the same pattern. It
 * takes a lock on the shared brushCache, looks up its KnownColor key, and keeps the entry only if
 * it is a PdfBrush. Otherwise it calls CreateSolidBrush for that color. Because brushCache and
 * CreateSolidBrush are shared with the other parts of the class, these getters are serialized
 * against any other code that locks the same object. They can be read in any order.
 */
namespace LanvoDex.Graphics
{
    using System.Drawing;

    /// <summary>
    /// Encapsulates the color for standard colors. 
    /// Note: This class cannot be inherited.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region properties
        /// <summary>
        /// Returns the Firebrick brush, taking a cached PdfBrush when one exists and creating one
        /// otherwise; the remaining getters in this file repeat these steps with only the key
        /// changed.
        /// </summary>
        public static PdfBrush Firebrick
        {
            get
            {
                // Holding the lock across the check, the read and the fallback makes the lookup
                // and any creation one step for other threads locking brushCache; without it, two
                // threads could both find no entry and each run CreateSolidBrush.
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    // Checking ContainsKey first means the indexer is read only for a key already
                    // present.
                    if (brushCache.ContainsKey(KnownColor.Firebrick))
                    {
                        // The as cast yields null instead of throwing when the stored entry is not
                        // a PdfBrush, so such an entry is handled exactly like a missing key.
                        rja = brushCache[KnownColor.Firebrick] as PdfBrush;
                    }
                    // Null here covers three cases: no entry for the key, an entry of another
                    // type, or a stored null; all three lead to creation.
                    if (rja == null)
                    {
                        // CreateSolidBrush runs while the lock is still held, so whatever it does
                        // with the shared cache stays inside the same critical section as the
                        // lookup.
                        rja = CreateSolidBrush(KnownColor.Firebrick);
                    }
                    // When the brush came from the cache, each caller reading this color gets the
                    // same object reference.
                    return rja;
                }
            }
        }


        /// <summary>
        /// Same lookup-or-create steps as Firebrick, keyed by KnownColor.FloralWhite.
        /// </summary>
        public static PdfBrush FloralWhite
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.FloralWhite))
                    {
                        rja = brushCache[KnownColor.FloralWhite] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.FloralWhite);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Keyed by KnownColor.ForestGreen; each property uses its own enum member, so no two
        /// getters in this file read the same cache entry.
        /// </summary>
        public static PdfBrush ForestGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.ForestGreen))
                    {
                        rja = brushCache[KnownColor.ForestGreen] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.ForestGreen);
                    }
                    return rja;
                }
            }
        }


        public static PdfBrush Fuchsia
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Fuchsia))
                    {
                        rja = brushCache[KnownColor.Fuchsia] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Fuchsia);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Same pattern for KnownColor.Gainsboro.
        /// </summary>
        public static PdfBrush Gainsboro
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Gainsboro))
                    {
                        rja = brushCache[KnownColor.Gainsboro] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Gainsboro);
                    }
                    return rja;
                }
            }
        }


        public static PdfBrush GhostWhite
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.GhostWhite))
                    {
                        rja = brushCache[KnownColor.GhostWhite] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.GhostWhite);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Worked case: if brushCache has no Gold key, ContainsKey returns false, rja stays null,
        /// and the value from CreateSolidBrush(KnownColor.Gold) is returned. If the key holds a
        /// PdfBrush, that brush is returned and no creation happens.
        /// </summary>
        public static PdfBrush Gold
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Gold))
                    {
                        rja = brushCache[KnownColor.Gold] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Gold);
                    }
                    return rja;
                }
            }
        }


        public static PdfBrush Goldenrod
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Goldenrod))
                    {
                        rja = brushCache[KnownColor.Goldenrod] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Goldenrod);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Same pattern for KnownColor.Gray; the lock is released when the return leaves the lock
        /// block, including when CreateSolidBrush throws.
        /// </summary>
        public static PdfBrush Gray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Gray))
                    {
                        rja = brushCache[KnownColor.Gray] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Gray);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// KnownColor.Green and KnownColor.GreenYellow below are separate keys, so caching one
        /// never satisfies a lookup for the other.
        /// </summary>
        public static PdfBrush Green
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Green))
                    {
                        rja = brushCache[KnownColor.Green] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Green);
                    }
                    return rja;
                }
            }
        }


        public static PdfBrush GreenYellow
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.GreenYellow))
                    {
                        rja = brushCache[KnownColor.GreenYellow] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.GreenYellow);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Same pattern for KnownColor.Honeydew.
        /// </summary>
        public static PdfBrush Honeydew
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Honeydew))
                    {
                        rja = brushCache[KnownColor.Honeydew] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.Honeydew);
                    }
                    return rja;
                }
            }
        }


        public static PdfBrush HotPink
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.HotPink))
                    {
                        rja = brushCache[KnownColor.HotPink] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.HotPink);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Same pattern for KnownColor.IndianRed.
        /// </summary>
        public static PdfBrush IndianRed
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.IndianRed))
                    {
                        rja = brushCache[KnownColor.IndianRed] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        rja = CreateSolidBrush(KnownColor.IndianRed);
                    }
                    return rja;
                }
            }
        }


        /// <summary>
        /// Indigo closes this group and uses the same locked lookup and fallback as Firebrick
        /// above.
        /// </summary>
        public static PdfBrush Indigo
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush rja = null;
                    if (brushCache.ContainsKey(KnownColor.Indigo))
                    {
                        rja = brushCache[KnownColor.Indigo] as PdfBrush;
                    }
                    if (rja == null)
                    {
                        // As in every getter here, creation happens only after the cache gave no
                        // PdfBrush for this key.
                        rja = CreateSolidBrush(KnownColor.Indigo);
                    }
                    return rja;
                }
            }
        }
        #endregion

    }
}
