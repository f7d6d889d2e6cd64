/*
 * Each static property returns a PdfBrush for one named system color, looked up by its KnownColor
 * value. The getter first looks in the shared PdfBrushes.brushCache and calls
 * PdfBrushes.CreateBrush only when no PdfBrush is found there. Both steps run while holding a lock
 * on that same cache object. The cache is the only state the properties share, there is no
 * required calling order, and each getter differs only in the KnownColor it uses.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Returns the cached PdfBrush stored under KnownColor.MidnightBlue if there is one,
        /// otherwise whatever CreateBrush builds for that color.
        /// </summary>
        public static PdfBrush MidnightBlue
        {
            get
            {
                PdfBrush result;
                // The lock keeps the ContainsKey check and the indexer read together, so callers
                // that lock the same object cannot add or remove the entry between the two calls.
                // The CreateBrush fallback also runs inside this lock.
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    // Checking the key first sends an absent color to the fallback instead of
                    // reading a missing entry through the indexer.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.MidnightBlue))
                    {
                        // The "as" cast gives null instead of throwing when the stored value is
                        // not a PdfBrush, so such an entry counts as a miss.
                        pdfBrush = PdfBrushes.brushCache[KnownColor.MidnightBlue] as PdfBrush;
                    }
                    // A null here covers three cases: the key was absent, its value was null, or
                    // its value was of another type.
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        // This getter writes nothing back to brushCache, so whether a new brush is
                        // kept for later reads depends on CreateBrush.
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.MidnightBlue);
                    }
                    // The brush is copied into result inside the lock and returned once the lock
                    // has been released.
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Works like MidnightBlue but uses KnownColor.MintCream. A hit returns the stored object
        /// itself, so repeated reads get the same instance while that entry stays in the cache.
        /// </summary>
        public static PdfBrush MintCream
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.MintCream))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.MintCream] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        // A miss for MintCream builds the brush while the cache lock is still
                        // held, so other threads locking brushCache wait until CreateBrush
                        // returns.
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.MintCream);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the MistyRose brush. The key passed to ContainsKey, the indexer and CreateBrush
        /// must all be KnownColor.MistyRose, or a hit and a miss would give different colors.
        /// </summary>
        public static PdfBrush MistyRose
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.MistyRose))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.MistyRose] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.MistyRose);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the Moccasin brush through the same lookup on brushCache, with CreateBrush as
        /// the fallback.
        /// </summary>
        public static PdfBrush Moccasin
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Moccasin))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.Moccasin] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        // Also reached when a Moccasin entry exists but holds something other than
                        // a PdfBrush.
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.Moccasin);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the NavajoWhite brush. The cache is keyed by KnownColor, so this entry is
        /// separate from the entries for every other color here.
        /// </summary>
        public static PdfBrush NavajoWhite
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.NavajoWhite))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.NavajoWhite] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.NavajoWhite);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the Navy brush. Because the lock is on brushCache itself, a Navy read and a read
        /// of any other color here wait on each other.
        /// </summary>
        public static PdfBrush Navy
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Navy))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.Navy] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.Navy);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the OldLace brush from the cache, or a brush from CreateBrush if no PdfBrush is
        /// stored under KnownColor.OldLace.
        /// </summary>
        public static PdfBrush OldLace
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.OldLace))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.OldLace] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.OldLace);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the Olive brush. Olive and OliveDrab are distinct KnownColor keys, so each has
        /// its own cache entry.
        /// </summary>
        public static PdfBrush Olive
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Olive))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.Olive] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.Olive);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the OliveDrab brush using the same check, cast and fallback as the other
        /// getters.
        /// </summary>
        public static PdfBrush OliveDrab
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.OliveDrab))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.OliveDrab] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.OliveDrab);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the Orange brush. The result is never null unless CreateBrush itself returns
        /// null for KnownColor.Orange.
        /// </summary>
        public static PdfBrush Orange
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Orange))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.Orange] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.Orange);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the OrangeRed brush. Its key is separate from Orange, so a cached Orange brush
        /// never satisfies this lookup.
        /// </summary>
        public static PdfBrush OrangeRed
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.OrangeRed))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.OrangeRed] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.OrangeRed);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the Orchid brush, looked up under KnownColor.Orchid in brushCache.
        /// </summary>
        public static PdfBrush Orchid
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Orchid))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.Orchid] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.Orchid);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the PaleGoldenrod brush. As with the other getters, the lock is held across both
        /// the lookup and any creation.
        /// </summary>
        public static PdfBrush PaleGoldenrod
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.PaleGoldenrod))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.PaleGoldenrod] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.PaleGoldenrod);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the PaleGreen brush. A wrongly typed value under this key is passed over by the
        /// "as" cast, not replaced.
        /// </summary>
        public static PdfBrush PaleGreen
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.PaleGreen))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.PaleGreen] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.PaleGreen);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the PaleTurquoise brush using the same cache-then-create sequence as every
        /// getter above.
        /// </summary>
        public static PdfBrush PaleTurquoise
        {
            get
            {
                PdfBrush result;
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.PaleTurquoise))
                    {
                        pdfBrush = PdfBrushes.brushCache[KnownColor.PaleTurquoise] as PdfBrush;
                    }
                    bool flag = pdfBrush == null;
                    if (flag)
                    {
                        // Reached only when no PdfBrush was found for PaleTurquoise. The brush is
                        // returned directly and is not stored in brushCache here.
                        pdfBrush = PdfBrushes.CreateBrush(KnownColor.PaleTurquoise);
                    }
                    result = pdfBrush;
                }
                return result;
            }
        }
    }
}
