/*
 * Supplies static, named solid brushes for PDF drawing, one for each KnownColor it covers. Each
 * property getter follows the same steps. It locks the shared brushCache and returns the entry
 * stored under its KnownColor if that entry is a PdfBrush. Otherwise it asks CreateSolidBrush for
 * a new brush. These getters only read brushCache and never write to it, so storing a new brush is
 * left to CreateSolidBrush. Every getter locks the same object, so their lookups and creations run
 * one at a time with any other code that locks brushCache.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Returns the DarkOliveGreen brush, reusing a cached one when one is present.
        /// </summary>
        public static PdfBrush DarkOliveGreen
        {
            get
            {
                // The lock covers the key test, the read and the creation together. Without it,
                // another thread could change the cache between the test and the read.
                lock (brushCache)
                {
                    // Starts as null so that a missing key and an unusable entry both reach the
                    // creation step.
                    PdfBrush brush = null;
                    // The key test guards the indexer read, so a cache with no DarkOliveGreen
                    // entry goes straight to creation.
                    if (brushCache.ContainsKey(KnownColor.DarkOliveGreen))
                    {
                        // The 'as' cast gives null instead of throwing when the stored value is
                        // not a PdfBrush, so that case also falls through to CreateSolidBrush.
                        brush = brushCache[KnownColor.DarkOliveGreen] as PdfBrush;
                    }
                    // Still null here when the key is absent, when the stored value is null, or
                    // when the cast failed.
                    if (brush == null)
                    {
                        // The new brush is returned without this getter adding it to brushCache.
                        brush = CreateSolidBrush(KnownColor.DarkOliveGreen);
                    }
                    // Returning inside the lock block is fine: the lock is released when control
                    // leaves the block, even if an exception is thrown.
                    return brush;
                }
            }
        }

        /// <summary>
        /// Same lookup-or-create steps, keyed by KnownColor.DarkOrange. The key appears three
        /// times, in ContainsKey, the indexer and CreateSolidBrush, and all three must change
        /// together.
        /// </summary>
        public static PdfBrush DarkOrange
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkOrange))
                    {
                        // For example, if brushCache holds a PdfBrush under DarkOrange, this read
                        // returns it and the creation step below is skipped.
                        brush = brushCache[KnownColor.DarkOrange] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkOrange);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkOrchid brush, found by the same cached lookup.
        /// </summary>
        public static PdfBrush DarkOrchid
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkOrchid))
                    {
                        brush = brushCache[KnownColor.DarkOrchid] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkOrchid);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkRed brush. A mismatched key here would return a cached brush of a different color.
        /// </summary>
        public static PdfBrush DarkRed
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkRed))
                    {
                        brush = brushCache[KnownColor.DarkRed] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkRed);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkSalmon brush, looked up under the shared cache lock.
        /// </summary>
        public static PdfBrush DarkSalmon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkSalmon))
                    {
                        brush = brushCache[KnownColor.DarkSalmon] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkSalmon);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkSeaGreen brush, using the same pattern.
        /// </summary>
        public static PdfBrush DarkSeaGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkSeaGreen))
                    {
                        brush = brushCache[KnownColor.DarkSeaGreen] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkSeaGreen);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkSlateBlue brush, using the same pattern.
        /// </summary>
        public static PdfBrush DarkSlateBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkSlateBlue))
                    {
                        brush = brushCache[KnownColor.DarkSlateBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkSlateBlue);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkSlateGray brush. Its KnownColor spelling is used consistently in all three places.
        /// </summary>
        public static PdfBrush DarkSlateGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkSlateGray))
                    {
                        brush = brushCache[KnownColor.DarkSlateGray] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkSlateGray);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkTurquoise brush, using the same pattern.
        /// </summary>
        public static PdfBrush DarkTurquoise
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkTurquoise))
                    {
                        brush = brushCache[KnownColor.DarkTurquoise] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkTurquoise);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DarkViolet brush, using the same pattern.
        /// </summary>
        public static PdfBrush DarkViolet
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkViolet))
                    {
                        brush = brushCache[KnownColor.DarkViolet] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DarkViolet);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DeepPink brush, using the same pattern.
        /// </summary>
        public static PdfBrush DeepPink
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DeepPink))
                    {
                        brush = brushCache[KnownColor.DeepPink] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DeepPink);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DeepSkyBlue brush, using the same pattern.
        /// </summary>
        public static PdfBrush DeepSkyBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DeepSkyBlue))
                    {
                        brush = brushCache[KnownColor.DeepSkyBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DeepSkyBlue);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DimGray brush. The KnownColor name is used as it stands.
        /// </summary>
        public static PdfBrush DimGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DimGray))
                    {
                        brush = brushCache[KnownColor.DimGray] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.DimGray);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// DodgerBlue brush, the last color covered here.
        /// </summary>
        public static PdfBrush DodgerBlue
        {
            get
            {
                // As in the other getters, the whole sequence runs under the single brushCache
                // lock, so concurrent callers wait here in turn.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.DodgerBlue))
                    {
                        brush = brushCache[KnownColor.DodgerBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Reached when no usable PdfBrush is cached under DodgerBlue.
                        brush = CreateSolidBrush(KnownColor.DodgerBlue);
                    }
                    return brush;
                }
            }
        }
    }
}
