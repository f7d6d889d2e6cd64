/*
 * Static pen properties for named colours, each keyed by a System.Drawing.KnownColor value and
 * served from the shared penCache. Every getter takes a lock on penCache, looks up its own colour,
 * and returns the stored entry when it is a PdfPen. Otherwise it returns whatever blh gives for
 * that colour. The getters write nothing to penCache themselves, so whether a second read finds a
 * stored pen depends on blh.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// On a first read with no Chocolate entry in penCache, the lookup is skipped and the
        /// getter returns blh(KnownColor.Chocolate); a later read returns the stored entry only if
        /// one is a PdfPen by then.
        /// </summary>
        public static PdfPen Chocolate
        {
            get
            {
                // Locking the cache object keeps the ContainsKey test and the indexer read below
                // consistent with any other code that locks penCache, and every getter here locks
                // the same object.
                lock (penCache)
                {
                    PdfPen pen = null;
                    // The key is tested before the indexer is read, so an absent colour never
                    // reaches the indexer and simply leaves pen null.
                    if (penCache.ContainsKey(KnownColor.Chocolate))
                    {
                        // The cast uses 'as', so a stored null or a value of another type becomes
                        // null instead of throwing, and falls through to blh.
                        pen = penCache[KnownColor.Chocolate] as PdfPen;
                    }
                    // A null here covers three cases alike: no entry, a null entry, or an entry
                    // that is not a PdfPen.
                    if (pen == null)
                    {
                        // blh runs while the lock is still held; the lock is reentrant for the
                        // same thread, so blh taking penCache's lock itself would not deadlock
                        // here.
                        pen = blh(KnownColor.Chocolate);
                    }
                    // Returning inside the lock block still releases the lock, since the lock
                    // statement frees the monitor on every exit, including exceptions from blh.
                    return pen;
                }
            }
        }

        /// <summary>
        /// Same sequence as Chocolate: the colour tested, the colour read and the colour passed to
        /// blh must all be KnownColor.Coral, or the getter could return a pen for another colour.
        /// </summary>
        public static PdfPen Coral
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Coral))
                    {
                        pen = penCache[KnownColor.Coral] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.Coral);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen CornflowerBlue
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.CornflowerBlue))
                    {
                        pen = penCache[KnownColor.CornflowerBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.CornflowerBlue);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen Cornsilk
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Cornsilk))
                    {
                        pen = penCache[KnownColor.Cornsilk] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.Cornsilk);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen Crimson
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Crimson))
                    {
                        pen = penCache[KnownColor.Crimson] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.Crimson);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// The fully qualified System.Drawing.KnownColor used here is the same enum imported at the
        /// top, so the differently written keys on the check, read and blh lines all name the same
        /// cache entry.
        /// </summary>
        public static PdfPen Cyan
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(System.Drawing.KnownColor.Cyan))
                    {
                        pen = penCache[KnownColor.Cyan] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(System.Drawing.KnownColor.Cyan);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// The mix of short and fully qualified enum names in this getter changes nothing; both
        /// forms resolve to KnownColor.DarkBlue.
        /// </summary>
        public static PdfPen DarkBlue
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkBlue))
                    {
                        pen = penCache[KnownColor.DarkBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(System.Drawing.KnownColor.DarkBlue);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen DarkCyan
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkCyan))
                    {
                        pen = penCache[KnownColor.DarkCyan] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkCyan);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen DarkGoldenrod
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkGoldenrod))
                    {
                        pen = penCache[KnownColor.DarkGoldenrod] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkGoldenrod);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// DarkGray has a KnownColor value of its own, separate from Gray, so it gets a cache key
        /// of its own.
        /// </summary>
        public static PdfPen DarkGray
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkGray))
                    {
                        pen = penCache[KnownColor.DarkGray] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkGray);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen DarkGreen
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkGreen))
                    {
                        pen = penCache[KnownColor.DarkGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkGreen);
                    }
                    return pen;
                }
            }
        }

        public static PdfPen DarkKhaki
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkKhaki))
                    {
                        pen = penCache[KnownColor.DarkKhaki] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkKhaki);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// As in every getter, the cache is read twice under one lock, first by ContainsKey and
        /// then by the indexer.
        /// </summary>
        public static PdfPen DarkMagenta
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkMagenta))
                    {
                        pen = penCache[KnownColor.DarkMagenta] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = blh(KnownColor.DarkMagenta);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// To add a colour, copy one of these blocks and change all three KnownColor references
        /// together: the one in the check, the one in the read, and the one in the blh call.
        /// </summary>
        public static PdfPen DarkOliveGreen
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.DarkOliveGreen))
                    {
                        pen = penCache[KnownColor.DarkOliveGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // The last fallback in this part of the class; like the others, it hands
                        // back blh's result unchanged, even if that result is null.
                        pen = blh(KnownColor.DarkOliveGreen);
                    }
                    return pen;
                }
            }
        }
    }
}
