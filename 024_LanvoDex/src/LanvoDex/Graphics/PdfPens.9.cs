/*
 * Exposes named static pens for a run of standard colors, from SeaShell through Turquoise. Each
 * getter locks the shared penCache object, looks up an entry keyed by the matching KnownColor, and
 * keeps it only if it is a PdfPen. Otherwise it asks GetPen for a pen for that color. The lock is
 * released in a finally block before the pen is returned. All getters share penCache and its
 * monitor, so lookups for different colors run one at a time, never in parallel.
 */
using System.Drawing;
using System.Threading;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Returns the SeaShell pen by way of the shared cache, falling back to GetPen. The getter
        /// holds no state of its own. Whether a pen built by GetPen is stored for later calls
        /// depends on GetPen, because this getter never writes to penCache.
        /// </summary>
        public static PdfPen SeaShell
        {
            get
            {
                // The cache reference is read once into a local, so Monitor.Exit in the finally
                // block releases the very object that Monitor.Enter locked.
                object obj2 = penCache;
                // Stays false until Monitor.Enter has really taken the lock. The finally block
                // checks it so that it never calls Exit on a monitor this thread does not hold,
                // which would throw SynchronizationLockException.
                bool lockTaken = false;
                // Declared outside the try block so the result can still be returned after the
                // finally block has released the lock.
                PdfPen pen;
                try
                {
                    // Takes the monitor on the cache object. Every getter in this class locks the
                    // same object, so a thread reading one color waits for any other thread that
                    // is reading another.
                    Monitor.Enter(obj2, ref lockTaken);
                    // Starts as null, so a missing key and a non-pen entry both lead to the same
                    // GetPen fallback below.
                    PdfPen pen2 = null;
                    // The key is checked first, so the indexer is only read for a color that
                    // already has an entry. Both reads happen under the same lock.
                    if (penCache.ContainsKey(KnownColor.SeaShell))
                    {
                        // The safe cast leaves pen2 null when the stored value is not a PdfPen,
                        // rather than throwing InvalidCastException.
                        pen2 = penCache[KnownColor.SeaShell] as PdfPen;
                    }
                    // Reached when there was no entry, the entry was null, or the entry was some
                    // other type.
                    if (pen2 == null)
                    {
                        // GetPen runs while the lock is still held, so other color getters stay
                        // blocked until it returns. If it throws, the finally block still releases
                        // the lock and the exception propagates with no pen returned.
                        pen2 = GetPen(KnownColor.SeaShell);
                    }
                    pen = pen2;
                }
                finally
                {
                    // False only when Monitor.Enter failed before acquiring the lock. In that case
                    // there is nothing to release.
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                // The lock has already been released at this point, so the caller uses the pen
                // outside the critical section.
                return pen;
            }
        }
        /// <summary>
        /// Same lookup-then-fallback flow as SeaShell, keyed by KnownColor.Sienna. The same key
        /// appears in ContainsKey, in the indexer and in GetPen. If these three ever disagreed, the
        /// getter could return a pen for another color.
        /// </summary>
        public static PdfPen Sienna
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Sienna))
                    {
                        pen2 = penCache[KnownColor.Sienna] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Sienna);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }
        /// <summary>
        /// Silver pen, by the same locked lookup. A cached non-PdfPen value under KnownColor.Silver
        /// is skipped, not returned.
        /// </summary>
        public static PdfPen Silver
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    // Silver follows the same rule as the other colors: a key with a null value
                    // makes pen2 stay null, so GetPen is called.
                    if (penCache.ContainsKey(KnownColor.Silver))
                    {
                        pen2 = penCache[KnownColor.Silver] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Silver);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SkyBlue pen. This and the getters that follow repeat the SeaShell pattern exactly, with
        /// only the KnownColor key changed.
        /// </summary>
        public static PdfPen SkyBlue
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.SkyBlue))
                    {
                        pen2 = penCache[KnownColor.SkyBlue] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.SkyBlue);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SlateBlue pen, read under the shared cache lock and built by GetPen when no PdfPen is
        /// cached for KnownColor.SlateBlue.
        /// </summary>
        public static PdfPen SlateBlue
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.SlateBlue))
                    {
                        pen2 = penCache[KnownColor.SlateBlue] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.SlateBlue);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SlateGray pen. Its key is distinct from SlateBlue, so the two colors never share a cache
        /// entry.
        /// </summary>
        public static PdfPen SlateGray
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.SlateGray))
                    {
                        pen2 = penCache[KnownColor.SlateGray] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.SlateGray);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Snow pen, resolved through the same penCache monitor as every other color getter here.
        /// </summary>
        public static PdfPen Snow
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Snow))
                    {
                        pen2 = penCache[KnownColor.Snow] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Snow);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SpringGreen pen. If two threads ask for it at once, the second one waits on the monitor
        /// until the first has finished its lookup or its GetPen call.
        /// </summary>
        public static PdfPen SpringGreen
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.SpringGreen))
                    {
                        pen2 = penCache[KnownColor.SpringGreen] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.SpringGreen);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }


        /// <summary>
        /// SteelBlue pen, returned from the cache when a PdfPen is stored for KnownColor.SteelBlue,
        /// and otherwise from GetPen.
        /// </summary>
        public static PdfPen SteelBlue
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.SteelBlue))
                    {
                        pen2 = penCache[KnownColor.SteelBlue] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.SteelBlue);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Tan pen. Reading the pen happens under the lock, but once it is returned, later use of
        /// the shared instance is not guarded by this class.
        /// </summary>
        public static PdfPen Tan
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Tan))
                    {
                        pen2 = penCache[KnownColor.Tan] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Tan);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Teal pen, using the same acquire, look up, fall back, release order. The lock is always
        /// released before the return statement runs.
        /// </summary>
        public static PdfPen Teal
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Teal))
                    {
                        pen2 = penCache[KnownColor.Teal] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Teal);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Thistle pen. A failure in GetPen for this color leaves the monitor released, so later
        /// calls to any getter are not blocked.
        /// </summary>
        public static PdfPen Thistle
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Thistle))
                    {
                        pen2 = penCache[KnownColor.Thistle] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Thistle);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Tomato pen, found under KnownColor.Tomato in the shared cache or obtained from GetPen.
        /// </summary>
        public static PdfPen Tomato
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Tomato))
                    {
                        pen2 = penCache[KnownColor.Tomato] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Tomato);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// KnownColor.Transparent has zero alpha, but this getter treats it like any other key.
        /// Nothing here handles a fully transparent color in a special way.
        /// </summary>
        public static PdfPen Transparent
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Transparent))
                    {
                        pen2 = penCache[KnownColor.Transparent] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Transparent);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Turquoise pen, the last getter in this group. It uses the same key in all three places
        /// and the same lockTaken guard in its finally block.
        /// </summary>
        public static PdfPen Turquoise
        {
            get
            {
                object obj2 = penCache;
                bool lockTaken = false;
                PdfPen pen;
                try
                {
                    Monitor.Enter(obj2, ref lockTaken);
                    PdfPen pen2 = null;
                    if (penCache.ContainsKey(KnownColor.Turquoise))
                    {
                        pen2 = penCache[KnownColor.Turquoise] as PdfPen;
                    }
                    if (pen2 == null)
                    {
                        pen2 = GetPen(KnownColor.Turquoise);
                    }
                    pen = pen2;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj2);
                    }
                }
                return pen;
            }
        }
    }
}
