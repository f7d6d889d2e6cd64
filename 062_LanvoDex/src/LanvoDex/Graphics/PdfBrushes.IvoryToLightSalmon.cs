/*
 * Returns named solid-color brushes as static properties of the partial PdfBrushes class, each
 * keyed by a System.Drawing KnownColor value. Every getter locks the shared brushCache and tries
 * to read a stored entry for its own color. When no usable entry is found, it falls back to
 * CreateSolidBrush with that same KnownColor. brushCache is the only state these getters touch, so
 * they all serialize on that one lock object, together with any other code that locks it.
 */
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        // Properties
        public static PdfBrush Ivory
        {
            // Returns a brush for KnownColor.Ivory, preferring one already held in brushCache.
            // Each later getter in this part follows the same steps, with only the color changed.
            get
            {
                // The lock is held across both the lookup and the fallback. So, as long as every
                // writer also locks brushCache, a key seen by the ContainsKey test is still there
                // when the indexer reads it.
                lock (brushCache)
                {
                    // Starting at null sends both a missing key and an unusable entry down the
                    // same fallback path below.
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Ivory))
                    {
                        // The as cast yields null instead of throwing when the stored entry is not
                        // a PdfBrush or is itself null.
                        brush = brushCache[KnownColor.Ivory] as PdfBrush;
                    }
                    // Example: with no Ivory key in the cache, brush stays null and this branch
                    // runs. With a PdfBrush cached under Ivory, brush is non-null and is returned
                    // without calling CreateSolidBrush.
                    if (brush == null)
                    {
                        // CreateSolidBrush is called while the lock is still held, so it runs
                        // under the same lock as the lookup.
                        brush = CreateSolidBrush(KnownColor.Ivory);
                    }
                    // The lock statement releases brushCache when this return leaves the block,
                    // and also when CreateSolidBrush throws.
                    return brush;
                }
            }
        }

        public static PdfBrush Khaki
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The KnownColor given to ContainsKey, to the indexer and to CreateSolidBrush
                    // must be the same value in each getter. If one of the three differs, the
                    // getter can return a brush of another color.
                    if (brushCache.ContainsKey(KnownColor.Khaki))
                    {
                        brush = brushCache[KnownColor.Khaki] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.Khaki);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Lavender
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Lavender and LavenderBlush are distinct KnownColor values, so each has its
                    // own key and its own cache entry.
                    if (brushCache.ContainsKey(KnownColor.Lavender))
                    {
                        brush = brushCache[KnownColor.Lavender] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.Lavender);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LavenderBlush
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LavenderBlush))
                    {
                        brush = brushCache[KnownColor.LavenderBlush] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LavenderBlush);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LawnGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The presence test and the read are two separate lookups of the same key. The
                    // lock keeps them consistent with each other.
                    if (brushCache.ContainsKey(KnownColor.LawnGreen))
                    {
                        brush = brushCache[KnownColor.LawnGreen] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LawnGreen);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LemonChiffon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LemonChiffon))
                    {
                        brush = brushCache[KnownColor.LemonChiffon] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LemonChiffon);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightBlue))
                    {
                        brush = brushCache[KnownColor.LightBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightBlue);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightCoral
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightCoral))
                    {
                        brush = brushCache[KnownColor.LightCoral] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightCoral);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightCyan
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // A key that is present but maps to null still ends in CreateSolidBrush,
                    // because the check below tests the cast result rather than whether the key
                    // exists.
                    if (brushCache.ContainsKey(KnownColor.LightCyan))
                    {
                        brush = brushCache[KnownColor.LightCyan] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightCyan);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightGoldenrodYellow
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightGoldenrodYellow))
                    {
                        brush = brushCache[KnownColor.LightGoldenrodYellow] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightGoldenrodYellow);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // LightGray is looked up only by its KnownColor key, so an entry stored under
                    // any other key is never returned here.
                    if (brushCache.ContainsKey(KnownColor.LightGray))
                    {
                        brush = brushCache[KnownColor.LightGray] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightGray);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightGreen))
                    {
                        brush = brushCache[KnownColor.LightGreen] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateSolidBrush(KnownColor.LightGreen);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightPink
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightPink))
                    {
                        brush = brushCache[KnownColor.LightPink] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // A LightPink entry that holds some other brush type fails the as cast, so
                        // this call supplies the result instead.
                        brush = CreateSolidBrush(KnownColor.LightPink);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush LightSalmon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.LightSalmon))
                    {
                        brush = brushCache[KnownColor.LightSalmon] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // LightSalmon is the last getter in this part and uses the same fallback
                        // with its own color.
                        brush = CreateSolidBrush(KnownColor.LightSalmon);
                    }
                    return brush;
                }
            }
        }
    }
}
