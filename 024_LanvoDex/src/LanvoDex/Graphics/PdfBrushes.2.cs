/*
 * Each static property here hands out a PdfBrush for one named KnownColor, from Chocolate through
 * DarkOrange. Every getter follows the same path under a lock on the shared brushCache. It returns
 * the cached entry when one exists under that color key and is a PdfBrush. Otherwise it falls back
 * to CreateBrush with the same color. The getters themselves never write to brushCache, so whether
 * later calls get the same instance depends on what CreateBrush does with the cache.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        #region Colors

        #region ml 3.0
        /// <summary>
        /// Chocolate PdfBrushes.
        /// </summary>
        /// <value>The new chocolate PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush Chocolate
        {
            // The lookup and the fallback creation happen under one lock on brushCache. Any other
            // code that locks the same object cannot change the dictionary between the ContainsKey
            // check and the indexer read.
            get
            {
                // The local is declared outside the lock block so the result has one name through
                // both the lookup and the fallback.
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    // The reset to null is what makes the fallback fire on a cache miss. With an
                    // empty cache, ContainsKey is false, pdfBrush stays null, and
                    // CreateBrush(KnownColor.Chocolate) supplies the value.
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Chocolate))
                    {
                        // The `as` cast turns an entry of another type into null instead of
                        // throwing. Such an entry is treated the same as a missing key and
                        // replaced by a freshly created brush in the return value.
                        pdfBrush = brushCache[KnownColor.Chocolate] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        // The hard cast throws InvalidCastException if CreateBrush returns a
                        // non-null object that is not a PdfBrush. A null result passes through the
                        // cast and is returned as null.
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.Chocolate);
                    }
                    // Returning from inside the lock block still releases the lock, because the
                    // lock statement exits through its implicit finally.
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Coral PdfBrushes.
        /// </summary>
        /// <value>The new coral PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush Coral
        {
            // Coral uses the same two-step lookup as Chocolate. The only difference is that its
            // key and its fallback argument are KnownColor.Coral.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Coral))
                    {
                        pdfBrush = brushCache[KnownColor.Coral] as PdfBrush;
                    }
                    // This check covers two cases: a missing key, and a present key whose value is
                    // not a PdfBrush.
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.Coral);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// CornflowerBlue PdfBrushes.
        /// </summary>
        /// <value>The new cornflowerblue PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush CornflowerBlue
        {
            // The CornflowerBlue getter is keyed on KnownColor.CornflowerBlue in all three places.
            // Changing one of them alone would make the cache check and the created brush
            // disagree.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.CornflowerBlue))
                    {
                        pdfBrush = brushCache[KnownColor.CornflowerBlue] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.CornflowerBlue);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Cornsilk PdfBrushes.
        /// </summary>
        /// <value>The new cornsilk PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush Cornsilk
        {
            // Cornsilk repeats the locked look-up-then-create sequence with KnownColor.Cornsilk.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    // ContainsKey guards the indexer so a missing key takes the fallback path
                    // instead of raising KeyNotFoundException.
                    if (brushCache.ContainsKey(KnownColor.Cornsilk))
                    {
                        pdfBrush = brushCache[KnownColor.Cornsilk] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.Cornsilk);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Crimson PdfBrushes.
        /// </summary>
        /// <value>The new crimson PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush Crimson
        {
            // Crimson follows the same rule: a cached PdfBrush wins, and anything else leads to
            // CreateBrush(KnownColor.Crimson).
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Crimson))
                    {
                        pdfBrush = brushCache[KnownColor.Crimson] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.Crimson);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Cyan PdfBrushes.
        /// </summary>
        /// <value>The new cyan PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush Cyan
        {
            // The Cyan getter holds the brushCache lock for its whole body, including the
            // CreateBrush call. Other callers locking brushCache wait until it returns.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Cyan))
                    {
                        pdfBrush = brushCache[KnownColor.Cyan] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.Cyan);
                    }
                    return pdfBrush;
                }
            }
        }


        /// <summary>
        /// Dark blue PdfBrushes.
        /// </summary>
        /// <value>The new dark blue PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkBlue
        {
            // DarkBlue resolves KnownColor.DarkBlue through the cache first, then through
            // CreateBrush when the cached value is absent or of the wrong type.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkBlue))
                    {
                        pdfBrush = brushCache[KnownColor.DarkBlue] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {

                        // The value from CreateBrush is returned directly. Nothing in this getter
                        // stores it back under KnownColor.DarkBlue.
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkBlue);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark cyan PdfBrushes.
        /// </summary>
        /// <value>The new dark cyan PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkCyan
        {
            // DarkCyan uses the same key for both the cache read and the fallback, so a hit and a
            // miss describe the same color.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkCyan))
                    {
                        pdfBrush = brushCache[KnownColor.DarkCyan] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkCyan);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark goldenrod PdfBrushes.
        /// </summary>
        /// <value>The new dark goldenrod PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkGoldenrod
        {
            // The DarkGoldenrod getter follows the shared pattern, keyed on
            // KnownColor.DarkGoldenrod.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkGoldenrod))
                    {
                        pdfBrush = brushCache[KnownColor.DarkGoldenrod] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkGoldenrod);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark gray PdfBrushes.
        /// </summary>
        /// <value>The new dark gray PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkGray
        {
            // DarkGray, keyed on KnownColor.DarkGray, follows the shared pattern.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    // A present key with a null value behaves like a miss, because the `as` result
                    // is null either way.
                    if (brushCache.ContainsKey(KnownColor.DarkGray))
                    {
                        pdfBrush = brushCache[KnownColor.DarkGray] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkGray);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark green PdfBrushes.
        /// </summary>
        /// <value>The new dark green PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkGreen
        {
            // DarkGreen follows the same locked lookup. A cache hit skips CreateBrush entirely.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkGreen))
                    {
                        pdfBrush = brushCache[KnownColor.DarkGreen] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkGreen);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// DarkKhaki PdfBrushes.
        /// </summary>
        /// <value>The new darkkhaki PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkKhaki
        {
            // DarkKhaki reads KnownColor.DarkKhaki from brushCache and falls back to CreateBrush
            // on a miss.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkKhaki))
                    {
                        pdfBrush = brushCache[KnownColor.DarkKhaki] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkKhaki);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark magenta PdfBrushes.
        /// </summary>
        /// <value>The new dark magenta PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkMagenta
        {
            // DarkMagenta applies the shared pattern to KnownColor.DarkMagenta. The lock object is
            // the cache itself, so every getter here serializes on the same monitor.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkMagenta))
                    {
                        pdfBrush = brushCache[KnownColor.DarkMagenta] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkMagenta);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark olive green PdfBrushes.
        /// </summary>
        /// <value>The new dark olive green PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkOliveGreen
        {
            // DarkOliveGreen checks brushCache before calling
            // CreateBrush(KnownColor.DarkOliveGreen).
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkOliveGreen))
                    {
                        pdfBrush = brushCache[KnownColor.DarkOliveGreen] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkOliveGreen);
                    }
                    return pdfBrush;
                }
            }
        }

        /// <summary>
        /// Dark orange PdfBrushes.
        /// </summary>
        /// <value>The new dark orange PdfBrush.</value>
        ///<since>4.8.10</since>
        public static PdfBrush DarkOrange
        {
            // DarkOrange is the last getter in this set and keeps the same order: lock, reset to
            // null, conditional read, then fallback creation.
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.DarkOrange))
                    {
                        pdfBrush = brushCache[KnownColor.DarkOrange] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = (PdfBrush)CreateBrush(KnownColor.DarkOrange);
                    }
                    // The result may be the cached instance or a new one from CreateBrush. Callers
                    // cannot tell which from the return value alone.
                    return pdfBrush;
                }
            }
        }
        #endregion

        #endregion
    }
}
