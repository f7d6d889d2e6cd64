/*
 * Static PdfPen properties for fifteen named colours from DarkOrange to FloralWhite, each
 * following the same lookup-or-create pattern keyed by a System.Drawing.KnownColor value. Every
 * getter takes a lock on the shared PdfPens.penCache, reads any entry stored under its colour, and
 * uses it if it is a PdfPen. Otherwise it calls PdfPens.GetPen with the same KnownColor and
 * returns that result. Because the check and the GetPen call both run inside the lock, two threads
 * asking for the same colour at once are serialized rather than racing between the lookup and the
 * creation.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Returns the DarkOrange pen from penCache when one is stored there, or else whatever
        /// GetPen produces for KnownColor.DarkOrange, including null if GetPen returns null.
        /// </summary>
        public static PdfPen DarkOrange
        {
            get
            {
                // The lock is held across both the lookup and the GetPen call so another thread
                // cannot change penCache between them; Monitor locks are reentrant, so if GetPen
                // locks penCache again on this thread it does not deadlock.
                lock (PdfPens.penCache)
                {
                    // Starts as null so that both a missing key and a stored value of the wrong
                    // type lead to the GetPen branch below.
                    PdfPen pdfPen = null;
                    // The indexer is read only after ContainsKey confirms the key, so a missing
                    // colour never reaches the indexer.
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkOrange))
                    {
                        // The as cast yields null instead of throwing when the stored object is
                        // not a PdfPen, which then falls through to GetPen.
                        pdfPen = (PdfPens.penCache[KnownColor.DarkOrange] as PdfPen);
                    }
                    // The null test covers two cases: the colour was never cached, or its entry
                    // held a null or non-PdfPen value.
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        // The KnownColor passed here must match the one used for the lookup above;
                        // a mismatch would return a pen of a different colour whenever the cache
                        // misses.
                        pdfPen = PdfPens.GetPen(KnownColor.DarkOrange);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Same pattern as DarkOrange, keyed by KnownColor.DarkOrchid in all three places.
        /// </summary>
        public static PdfPen DarkOrchid
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkOrchid))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkOrchid] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkOrchid);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkRed; a cached PdfPen under that key is returned without calling
        /// GetPen.
        /// </summary>
        public static PdfPen DarkRed
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkRed))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkRed] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkRed);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkSalmon; a cache miss or a non-PdfPen entry leads to
        /// GetPen(KnownColor.DarkSalmon).
        /// </summary>
        public static PdfPen DarkSalmon
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkSalmon))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkSalmon] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkSalmon);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkSeaGreen, and locked on the same penCache object as every other
        /// colour, so lookups for different colours also wait on one another.
        /// </summary>
        public static PdfPen DarkSeaGreen
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkSeaGreen))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkSeaGreen] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkSeaGreen);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkSlateBlue; the result is null only if the cache has no usable
        /// PdfPen and GetPen also returns null.
        /// </summary>
        public static PdfPen DarkSlateBlue
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkSlateBlue))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkSlateBlue] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkSlateBlue);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkSlateGray, with lookup and creation under one lock as above.
        /// </summary>
        public static PdfPen DarkSlateGray
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkSlateGray))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkSlateGray] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkSlateGray);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkTurquoise; whether a repeat call returns the same instance
        /// depends on what GetPen stores in penCache.
        /// </summary>
        public static PdfPen DarkTurquoise
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkTurquoise))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkTurquoise] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkTurquoise);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DarkViolet, following the same check-cast-fallback order as the
        /// other getters.
        /// </summary>
        public static PdfPen DarkViolet
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DarkViolet))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DarkViolet] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DarkViolet);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DeepPink; when changing this getter, keep the ContainsKey, indexer
        /// and GetPen arguments the same colour.
        /// </summary>
        public static PdfPen DeepPink
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DeepPink))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DeepPink] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DeepPink);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DeepSkyBlue, with the cached entry checked by ContainsKey before it
        /// is read.
        /// </summary>
        public static PdfPen DeepSkyBlue
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DeepSkyBlue))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DeepSkyBlue] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DeepSkyBlue);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DimGray; an entry that is not a PdfPen is ignored rather than
        /// raising an error.
        /// </summary>
        public static PdfPen DimGray
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DimGray))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DimGray] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DimGray);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.DodgerBlue, returning the cached pen when present and otherwise the
        /// GetPen result.
        /// </summary>
        public static PdfPen DodgerBlue
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.DodgerBlue))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.DodgerBlue] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.DodgerBlue);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.Firebrick, under the same shared lock.
        /// </summary>
        public static PdfPen Firebrick
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Firebrick))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.Firebrick] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.Firebrick);
                    }
                    return pdfPen;
                }
            }
        }

        /// <summary>
        /// Keyed by KnownColor.FloralWhite, the last colour in this group, with the same
        /// lookup-or-create sequence.
        /// </summary>
        public static PdfPen FloralWhite
        {
            get
            {
                lock (PdfPens.penCache)
                {
                    PdfPen pdfPen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.FloralWhite))
                    {
                        pdfPen = (PdfPens.penCache[KnownColor.FloralWhite] as PdfPen);
                    }
                    bool flag = pdfPen == null;
                    if (flag)
                    {
                        pdfPen = PdfPens.GetPen(KnownColor.FloralWhite);
                    }
                    // Returning from inside the lock block still releases the lock, because lock
                    // expands to a try/finally that calls Monitor.Exit.
                    return pdfPen;
                }
            }
        }
    }
}
