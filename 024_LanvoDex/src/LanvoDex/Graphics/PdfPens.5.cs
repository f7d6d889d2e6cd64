/*
 * Provides fifteen static PdfPen properties, LavenderBlush through LightSteelBlue, each keyed by
 * the matching KnownColor and all following one pattern. A getter takes the monitor on the shared
 * penCache dictionary, looks up its color, and casts any stored value to PdfPen. If there is no
 * entry, or the entry is not a PdfPen, it calls GetPen with the same color while still holding the
 * lock. The lock is released in a finally block, and only when Monitor.Enter reports that it was
 * acquired. The pen is returned after the lock is released, so callers never hold the monitor
 * while they use the pen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Returns the pen stored under KnownColor.LavenderBlush when there is one, and otherwise
        /// whatever GetPen returns for that color.
        /// </summary>
        public static PdfPen LavenderBlush
        {
            get
            {
                // obj keeps the exact reference passed to Monitor.Enter, so the finally block
                // exits the same monitor that was entered, even if penCache were reassigned in
                // between.
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                // Monitor.Enter sets flag2 to true only once the lock is actually taken. If Enter
                // throws before that, the finally block sees false and skips Monitor.Exit, which
                // would otherwise throw SynchronizationLockException for a monitor this thread
                // does not own.
                bool flag2 = false;
                try
                {
                    // Every getter in this class locks the same penCache object, so lookups and
                    // GetPen fallbacks for different colors run one at a time rather than in
                    // parallel.
                    Monitor.Enter(obj = penCache, ref flag2);
                    // The KnownColor value is boxed to object for the key. Boxed enums compare by
                    // value, so a freshly boxed LavenderBlush still matches an existing key.
                    // Checking ContainsKey before using the indexer avoids KeyNotFoundException
                    // when the color has no entry yet.
                    if (penCache.ContainsKey(KnownColor.LavenderBlush))
                    {
                        // The as cast yields null instead of throwing when the stored value is not
                        // a PdfPen, so that case falls into the GetPen branch just like a missing
                        // key.
                        pen = penCache[KnownColor.LavenderBlush] as PdfPen;
                    }
                    // pen is still null here in two cases: the key was absent, or its value was
                    // null or not a PdfPen. For example, with an empty cache ContainsKey is false,
                    // pen stays null, and GetPen is called.
                    if (pen == null)
                    {
                        // GetPen runs while the lock is held, so a second thread asking for any of
                        // these colors waits until this call returns instead of running it at the
                        // same time.
                        pen = GetPen(KnownColor.LavenderBlush);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Uses the same lock, lookup and fallback sequence as LavenderBlush, keyed by
        /// KnownColor.LawnGreen. The color constant appears three times and all three must agree,
        /// otherwise the getter checks one key but builds a pen for another.
        /// </summary>
        public static PdfPen LawnGreen
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LawnGreen))
                    {
                        pen = penCache[KnownColor.LawnGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LawnGreen);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                // The return comes after the finally block has released penCache, so the monitor
                // is never held when control leaves the getter.
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LemonChiffon: a cached PdfPen is returned directly, and anything else
        /// leads to GetPen(KnownColor.LemonChiffon).
        /// </summary>
        public static PdfPen LemonChiffon
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LemonChiffon))
                    {
                        pen = penCache[KnownColor.LemonChiffon] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LemonChiffon);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightBlue. The lookup works on a Dictionary of object to object,
        /// which is why the cast on the cached value is needed.
        /// </summary>
        public static PdfPen LightBlue
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    // ContainsKey and the indexer both run under the same lock, so no other getter
                    // locking penCache can change this entry between the check and the read.
                    if (penCache.ContainsKey(KnownColor.LightBlue))
                    {
                        pen = penCache[KnownColor.LightBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightBlue);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightCoral with the same cached-or-GetPen logic, and it holds the
        /// shared lock for the whole step.
        /// </summary>
        public static PdfPen LightCoral
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightCoral))
                    {
                        pen = penCache[KnownColor.LightCoral] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightCoral);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightCyan. If GetPen throws, the exception propagates out of the
        /// getter after the finally block has released the lock.
        /// </summary>
        public static PdfPen LightCyan
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightCyan))
                    {
                        pen = penCache[KnownColor.LightCyan] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightCyan);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightGoldenrodYellow. Its three uses of the color constant match, so
        /// the key it checks and the color passed to GetPen are the same.
        /// </summary>
        public static PdfPen LightGoldenrodYellow
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightGoldenrodYellow))
                    {
                        pen = penCache[KnownColor.LightGoldenrodYellow] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightGoldenrodYellow);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightGray. A stored pen that is found is returned as is, without
        /// calling GetPen.
        /// </summary>
        public static PdfPen LightGray
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightGray))
                    {
                        pen = penCache[KnownColor.LightGray] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightGray);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightGreen, following the same lock, lookup, cast and fallback order
        /// as the other properties.
        /// </summary>
        public static PdfPen LightGreen
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightGreen))
                    {
                        pen = penCache[KnownColor.LightGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightGreen);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightPink. As in the other getters, a null value stored under this
        /// key is treated the same as no entry.
        /// </summary>
        public static PdfPen LightPink
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightPink))
                    {
                        pen = penCache[KnownColor.LightPink] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightPink);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightSalmon. The ref overload of Monitor.Enter is used here too, so
        /// the lock is released only if it was really taken.
        /// </summary>
        public static PdfPen LightSalmon
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightSalmon))
                    {
                        pen = penCache[KnownColor.LightSalmon] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightSalmon);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightSeaGreen. While GetPen runs, all other getters that lock
        /// penCache are blocked.
        /// </summary>
        public static PdfPen LightSeaGreen
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightSeaGreen))
                    {
                        pen = penCache[KnownColor.LightSeaGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightSeaGreen);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightSkyBlue using the shared penCache lookup and the GetPen
        /// fallback.
        /// </summary>
        public static PdfPen LightSkyBlue
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightSkyBlue))
                    {
                        pen = penCache[KnownColor.LightSkyBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightSkyBlue);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightSlateGray. Its result is either the cached PdfPen or GetPen's
        /// return value, with no further processing.
        /// </summary>
        public static PdfPen LightSlateGray
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightSlateGray))
                    {
                        pen = penCache[KnownColor.LightSlateGray] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightSlateGray);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Handles KnownColor.LightSteelBlue, the last property in this set, with the same
        /// lock-guarded lookup and fallback.
        /// </summary>
        public static PdfPen LightSteelBlue
        {
            get
            {
                Dictionary<object, object> obj = null;
                PdfPen pen = null;
                bool flag2 = false;
                try
                {
                    Monitor.Enter(obj = penCache, ref flag2);
                    if (penCache.ContainsKey(KnownColor.LightSteelBlue))
                    {
                        pen = penCache[KnownColor.LightSteelBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = GetPen(KnownColor.LightSteelBlue);
                    }
                }
                finally
                {
                    if (flag2)
                    {
                        Monitor.Exit(obj);
                    }
                }
                // Returned only after Monitor.Exit has run for the acquired lock, so callers use
                // the pen outside any lock.
                return pen;
            }
        }
    }
}
