/*
 * Provides fixed-color PdfPen instances as static properties of the partial PdfPens class, one per
 * named KnownColor from DarkOrange through FloralWhite. Every getter takes the same path: it locks
 * the penCache dictionary, reads the entry stored under its own KnownColor key, and calls
 * CreateSystemPen with that key only when the read yields no PdfPen. The pen is returned after the
 * lock is released. All fifteen getters lock the same object, so their reads of penCache never
 * overlap.
 */
using Point = System.Windows.Point;
using System.Windows;
using System.Drawing;
using System.Collections.Generic;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a set of predefined pens.
    /// </summary>
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkOrange color.
        /// </summary>
        public static PdfPen DarkOrange
        {
            // Returns the pen stored in penCache under KnownColor.DarkOrange, or the result of
            // CreateSystemPen when none is stored; this getter never constructs a pen itself.
            get
            {
                PdfPen pen;
                // Locking the dictionary view of penCache makes the lookup and any creation one
                // step with respect to the other getters, which lock the same object.
                lock (penCache as System.Collections.IDictionary)
                {
                    // Checking ContainsKey first means a missing key is never read through the
                    // indexer; a missing key just leaves pen null.
                    if (penCache.ContainsKey(KnownColor.DarkOrange))
                        pen = (penCache[KnownColor.DarkOrange] as PdfPen);
                    else
                        pen = null;

                    // pen is also null when the key exists but its value is not a PdfPen, because
                    // the as cast yields null instead of throwing, so both cases reach creation.
                    if (pen == null)
                    {
                        // Runs while the lock is still held, so no other getter here can look into
                        // penCache until CreateSystemPen returns.
                        pen = CreateSystemPen(KnownColor.DarkOrange);
                    }
                }
                // Returned outside the lock; the caller gets whichever object penCache or
                // CreateSystemPen supplied.
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkOrchid color.
        /// </summary>
        public static PdfPen DarkOrchid
        {
            // Same lookup-then-create path as DarkOrange, keyed by KnownColor.DarkOrchid; a lookup
            // that finds a stored PdfPen makes no CreateSystemPen call.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkOrchid))
                        pen = (penCache[KnownColor.DarkOrchid] as PdfPen);
                    else
                        pen = null;

                    // Example: on a call with no DarkOrchid entry, ContainsKey is false, pen stays
                    // null, and this branch hands KnownColor.DarkOrchid to CreateSystemPen.
                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkOrchid);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkRed color.
        /// </summary>
        public static PdfPen DarkRed
        {
            // Keyed by KnownColor.DarkRed; the key in the check, the indexer and the
            // CreateSystemPen call must be the same value, or the lookup and the fallback would
            // refer to different colors.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkRed))
                        pen = (penCache[KnownColor.DarkRed] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkRed);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkSalmon color.
        /// </summary>
        public static PdfPen DarkSalmon
        {
            // Keyed by KnownColor.DarkSalmon, with the identical lock, check and fallback
            // sequence.
            get
            {
                PdfPen pen;
                // penCache is static, since these static getters use it, so this lock waits for
                // any of the other getters currently inside their own lock block.
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkSalmon))
                        pen = (penCache[KnownColor.DarkSalmon] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkSalmon);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkSeaGreen color.
        /// </summary>
        public static PdfPen DarkSeaGreen
        {
            // Keyed by KnownColor.DarkSeaGreen; an entry found under that key is returned without
            // any call to CreateSystemPen.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkSeaGreen))
                        pen = (penCache[KnownColor.DarkSeaGreen] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkSeaGreen);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkSlateBlue color.
        /// </summary>
        public static PdfPen DarkSlateBlue
        {
            // Keyed by KnownColor.DarkSlateBlue; this getter only reads penCache, and any storing
            // of a new pen depends on what CreateSystemPen does.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkSlateBlue))
                        pen = (penCache[KnownColor.DarkSlateBlue] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkSlateBlue);
                    }
                }
                return pen;
            }
        }



        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkSlateGray color.
        /// </summary>
        public static PdfPen DarkSlateGray
        {
            // Keyed by KnownColor.DarkSlateGray; the same null result covers both an absent key
            // and a stored value of another type.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkSlateGray))
                        pen = (penCache[KnownColor.DarkSlateGray] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkSlateGray);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkTurquoise color.
        /// </summary>
        public static PdfPen DarkTurquoise
        {
            // Keyed by KnownColor.DarkTurquoise, following the same locked read and fallback.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkTurquoise))
                        pen = (penCache[KnownColor.DarkTurquoise] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkTurquoise);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DarkViolet color.
        /// </summary>
        public static PdfPen DarkViolet
        {
            // Keyed by KnownColor.DarkViolet; creation happens inside the lock, so a slow
            // CreateSystemPen call delays every other getter shown here.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DarkViolet))
                        pen = (penCache[KnownColor.DarkViolet] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DarkViolet);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DeepPink color.
        /// </summary>
        public static PdfPen DeepPink
        {
            // Keyed by KnownColor.DeepPink, with the same lookup and fallback to CreateSystemPen.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DeepPink))
                        pen = (penCache[KnownColor.DeepPink] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DeepPink);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DeepSkyBlue color.
        /// </summary>
        public static PdfPen DeepSkyBlue
        {
            // Keyed by KnownColor.DeepSkyBlue; the lock is held across both the lookup and the
            // possible creation.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DeepSkyBlue))
                        pen = (penCache[KnownColor.DeepSkyBlue] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DeepSkyBlue);
                    }
                }
                return pen;
            }
        }



        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DimGray color.
        /// </summary>
        public static PdfPen DimGray
        {
            // Keyed by KnownColor.DimGray, following the same sequence as the other getters.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DimGray))
                        pen = (penCache[KnownColor.DimGray] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DimGray);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses DodgerBlue color.
        /// </summary>
        public static PdfPen DodgerBlue
        {
            // Keyed by KnownColor.DodgerBlue; a stored PdfPen under that key is returned directly.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.DodgerBlue))
                        pen = (penCache[KnownColor.DodgerBlue] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.DodgerBlue);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses Firebrick color.
        /// </summary>
        public static PdfPen Firebrick
        {
            // Keyed by KnownColor.Firebrick, with the same locked lookup and CreateSystemPen
            // fallback.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.Firebrick))
                        pen = (penCache[KnownColor.Firebrick] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.Firebrick);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfPen"/> object which uses FloralWhite color.
        /// </summary>
        public static PdfPen FloralWhite
        {
            // Keyed by KnownColor.FloralWhite; because every getter repeats the lookup code rather
            // than sharing it, a change to the lookup rules has to be made in each property
            // separately.
            get
            {
                PdfPen pen;
                lock (penCache as System.Collections.IDictionary)
                {
                    if (penCache.ContainsKey(KnownColor.FloralWhite))
                        pen = (penCache[KnownColor.FloralWhite] as PdfPen);
                    else
                        pen = null;

                    if (pen == null)
                    {
                        pen = CreateSystemPen(KnownColor.FloralWhite);
                    }
                }
                // pen is assigned on every path inside the lock, so it is always definitely
                // assigned when it is returned here.
                return pen;
            }
        }
    }
}
