/*
 * Maps each named color from SeaGreen through Transparent to a PdfPen, through fifteen static
 * read-only properties that share one lookup pattern. Each getter locks penCache, which is shared
 * by every getter here, and reads the entry for its own KnownColor key. It keeps that entry only
 * if it is a PdfPen. If the key is absent or the entry is some other type, it asks _GetSystemPen
 * for a pen for that color. The lookup and the fallback run under the same lock, so callers that
 * lock penCache cannot interleave with them.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Resolves the pen for KnownColor.SeaGreen: it uses the cached entry when there is one,
        /// and otherwise the result of _GetSystemPen.
        /// </summary>
        public static PdfPen SeaGreen
        {
            get
            {
                // The containment check, the read and any fallback call all happen while penCache
                // is held. Another thread locking the same object cannot change the entry between
                // the check and the read.
                lock (penCache)
                {
                    // The pen starts as null so one test below covers two cases: the key is
                    // missing, or the stored value is not a PdfPen.
                    PdfPen pen = null;
                    // The indexer below is read only after this check succeeds, so it is never
                    // read for a color that has no entry.
                    if (penCache.ContainsKey(KnownColor.SeaGreen))
                    {
                        // The `as` cast yields null instead of throwing when the stored object is
                        // not a PdfPen. Such an entry then falls through to the fallback.
                        pen = penCache[KnownColor.SeaGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // The caller gets whatever _GetSystemPen returns, with no further check
                        // here.
                        pen = _GetSystemPen(KnownColor.SeaGreen);
                    }
                    // The return happens inside the lock block, and C# releases the lock when
                    // control leaves the block. It is released the same way if any call inside
                    // throws.
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SeaShell</value>
        public static PdfPen SeaShell
        {
            // Trace for SeaShell: with no SeaShell key in penCache, pen stays null and the getter
            // returns _GetSystemPen(KnownColor.SeaShell).
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    // Each getter uses only its own KnownColor key. An entry stored for SeaGreen
                    // has no effect on what SeaShell returns.
                    if (penCache.ContainsKey(KnownColor.SeaShell))
                    {
                        pen = penCache[KnownColor.SeaShell] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // Reached when the key is missing or its entry failed the cast.
                        pen = _GetSystemPen(KnownColor.SeaShell);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Sienna</value>
        public static PdfPen Sienna
        {
            // Trace for Sienna: if the Sienna key holds a PdfPen, that object is returned and
            // _GetSystemPen is not called.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Sienna))
                    {
                        // A null value stored under the key also leaves pen null, so it takes the
                        // same fallback as a missing key.
                        pen = penCache[KnownColor.Sienna] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Sienna);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Silver</value>
        public static PdfPen Silver
        {
            // Silver repeats the same locked lookup, with KnownColor.Silver as the only varying
            // part.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Silver))
                    {
                        pen = penCache[KnownColor.Silver] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // If the entry is missing, the same argument goes to _GetSystemPen each
                        // time this getter runs.
                        pen = _GetSystemPen(KnownColor.Silver);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SkyBlue</value>
        public static PdfPen SkyBlue
        {
            // SkyBlue follows the same order: check the key, cast the entry, fall back only if the
            // result is null.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SkyBlue))
                    {
                        pen = penCache[KnownColor.SkyBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // A call arriving while another thread holds penCache waits here until the
                        // lock is free. It then sees whatever the cache holds at that point.
                        pen = _GetSystemPen(KnownColor.SkyBlue);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SlateBlue</value>
        public static PdfPen SlateBlue
        {
            // Trace for SlateBlue: an entry that is not a PdfPen becomes null at the cast, and the
            // getter returns _GetSystemPen(KnownColor.SlateBlue).
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SlateBlue))
                    {
                        pen = penCache[KnownColor.SlateBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.SlateBlue);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SlateGray</value>
        public static PdfPen SlateGray
        {
            // SlateGray locks the same penCache object as the other getters, so reads of different
            // colors are serialized too, not only reads of one color.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SlateGray))
                    {
                        pen = penCache[KnownColor.SlateGray] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.SlateGray);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Snow</value>
        public static PdfPen Snow
        {
            // The Snow getter takes no arguments and returns either the cached pen or the fallback
            // pen for KnownColor.Snow.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Snow))
                    {
                        pen = penCache[KnownColor.Snow] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Snow);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SpringGreen</value>
        public static PdfPen SpringGreen
        {
            // SpringGreen keeps the check-then-read order. Swapping those steps would read the
            // indexer for keys that may be absent.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SpringGreen))
                    {
                        pen = penCache[KnownColor.SpringGreen] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.SpringGreen);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>SteelBlue</value>
        public static PdfPen SteelBlue
        {
            // The SteelBlue getter holds the lock for its whole body, including the fallback call.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SteelBlue))
                    {
                        pen = penCache[KnownColor.SteelBlue] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.SteelBlue);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Tan</value>
        public static PdfPen Tan
        {
            // Tan performs the same keyed lookup as the other colors.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Tan))
                    {
                        pen = penCache[KnownColor.Tan] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Tan);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Teal</value>
        public static PdfPen Teal
        {
            // Teal performs the same keyed lookup with KnownColor.Teal.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Teal))
                    {
                        pen = penCache[KnownColor.Teal] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Teal);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Thistle</value>
        public static PdfPen Thistle
        {
            // Thistle performs the same keyed lookup with KnownColor.Thistle.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Thistle))
                    {
                        pen = penCache[KnownColor.Thistle] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Thistle);
                    }
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Tomato</value>
        public static PdfPen Tomato
        {
            // Tomato performs the same keyed lookup with KnownColor.Tomato.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Tomato))
                    {
                        pen = penCache[KnownColor.Tomato] as PdfPen;
                    }
                    if (pen == null)
                    {
                        pen = _GetSystemPen(KnownColor.Tomato);
                    }
                    return pen;
                }
            }
        }
        /// <summary>
        /// Gets a system-defined <see cref="PdfPen"/> object.
        /// </summary>
        /// <value>Transparent</value>
        public static PdfPen Transparent
        {
            // Transparent goes through the same path as the named colors, with no special case for
            // its color value.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Transparent))
                    {
                        pen = penCache[KnownColor.Transparent] as PdfPen;
                    }
                    if (pen == null)
                    {
                        // Transparent gets its fallback pen the same way, by passing
                        // KnownColor.Transparent to _GetSystemPen.
                        pen = _GetSystemPen(KnownColor.Transparent);
                    }
                    return pen;
                }
            }
        }
    }
}
