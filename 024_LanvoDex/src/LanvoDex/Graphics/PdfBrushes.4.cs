/*
 * Exposes named static brush properties for the KnownColor values from LavenderBlush to
 * LightSteelBlue. Every getter follows the same path. It takes the lock on the shared brushCache,
 * looks its color up, and keeps the stored value only if it is a PdfBrush. Otherwise it calls
 * CreateBrush with the same KnownColor. The lock is held through the lookup, the cast and any
 * CreateBrush call, so all getters serialize on that one object. Nothing here writes to
 * brushCache, so whether a created brush is stored depends on CreateBrush.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Returns the brush for KnownColor.LavenderBlush. It reads brushCache first and builds one
        /// through CreateBrush when the cache yields nothing usable. The later properties repeat
        /// this shape with only the color changed.
        /// </summary>
        public static PdfBrush LavenderBlush
        {
            get
            {
                // Locking on brushCache itself makes the ContainsKey test and the indexer read one
                // step for any other code that locks the same object, so such code cannot change
                // the entry between the two calls.
                lock (brushCache)
                {
                    // The raw cache entry is typed object, so it has to be cast before it can be
                    // returned as a brush.
                    object value;
                    PdfBrush result = null;
                    // The indexer is read only after the key is confirmed present. On a miss,
                    // result stays null and control drops to the fallback below.
                    if (brushCache.ContainsKey(KnownColor.LavenderBlush))
                    {
                        value = brushCache[KnownColor.LavenderBlush];
                        // The as cast yields null rather than throwing when the entry is not a
                        // PdfBrush, so a wrong-typed or null entry is treated the same as a
                        // missing key.
                        result = (value as PdfBrush);
                    }
                    // This one null test covers both a missing key and an unusable entry.
                    if (result == null)
                    {
                        // CreateBrush runs while the lock is still held, so a slow creation blocks
                        // every other getter here until it returns.
                        result = CreateBrush(KnownColor.LavenderBlush);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Example: on a read with no LawnGreen entry, ContainsKey is false and result stays null,
        /// so the getter returns CreateBrush(KnownColor.LawnGreen). Once the cache holds a PdfBrush
        /// under that key, the getter returns that cached object instead.
        /// </summary>
        public static PdfBrush LawnGreen
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LawnGreen))
                    {
                        value = brushCache[KnownColor.LawnGreen];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LawnGreen);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// The return sits inside the lock block, and the lock is released on that return or on any
        /// exception thrown by CreateBrush.
        /// </summary>
        public static PdfBrush LemonChiffon
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LemonChiffon))
                    {
                        value = brushCache[KnownColor.LemonChiffon];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LemonChiffon);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Only the KnownColor argument ties this getter to its color. The value passed to
        /// ContainsKey, the indexer and CreateBrush must match, or a brush cached for one color
        /// could come back under another color's name.
        /// </summary>
        public static PdfBrush LightBlue
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightBlue))
                    {
                        value = brushCache[KnownColor.LightBlue];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightBlue);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// If the cache holds some other kind of object under KnownColor.LightCoral, the cast gives
        /// null. A new brush from CreateBrush is returned, and this getter leaves that entry
        /// untouched.
        /// </summary>
        public static PdfBrush LightCoral
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightCoral))
                    {
                        value = brushCache[KnownColor.LightCoral];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightCoral);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This property has no backing field of its own, so every read repeats the locked cache
        /// lookup rather than reusing an earlier result.
        /// </summary>
        public static PdfBrush LightCyan
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightCyan))
                    {
                        value = brushCache[KnownColor.LightCyan];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightCyan);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This getter follows the same path, keyed by KnownColor.LightGoldenrodYellow in all three
        /// places.
        /// </summary>
        public static PdfBrush LightGoldenrodYellow
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightGoldenrodYellow))
                    {
                        value = brushCache[KnownColor.LightGoldenrodYellow];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightGoldenrodYellow);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This getter declares result before value, unlike most getters here. The order of the two
        /// locals has no effect on behavior.
        /// </summary>
        public static PdfBrush LightGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush result = null;
                    object value;
                    if (brushCache.ContainsKey(KnownColor.LightGray))
                    {
                        value = brushCache[KnownColor.LightGray];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightGray);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This getter also declares result first. Like the rest, it still returns null only if
        /// CreateBrush itself returns null.
        /// </summary>
        public static PdfBrush LightGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush result = null;
                    object value;
                    if (brushCache.ContainsKey(KnownColor.LightGreen))
                    {
                        value = brushCache[KnownColor.LightGreen];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightGreen);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// On a cache hit this getter makes one ContainsKey call and one indexer read, and it never
        /// reaches CreateBrush.
        /// </summary>
        public static PdfBrush LightPink
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightPink))
                    {
                        value = brushCache[KnownColor.LightPink];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightPink);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Two threads reading this property at once take turns on the brushCache lock, so their
        /// lookups never overlap.
        /// </summary>
        public static PdfBrush LightSalmon
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightSalmon))
                    {
                        value = brushCache[KnownColor.LightSalmon];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightSalmon);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// A null stored under KnownColor.LightSeaGreen passes the ContainsKey test, but the cast
        /// leaves result null, so CreateBrush still runs.
        /// </summary>
        public static PdfBrush LightSeaGreen
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightSeaGreen))
                    {
                        value = brushCache[KnownColor.LightSeaGreen];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightSeaGreen);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This getter declares its locals in the swapped order, with the same lookup, cast and
        /// fallback as the others.
        /// </summary>
        public static PdfBrush LightSkyBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush result = null;
                    object value;
                    if (brushCache.ContainsKey(KnownColor.LightSkyBlue))
                    {
                        value = brushCache[KnownColor.LightSkyBlue];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightSkyBlue);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This getter repeats the same pattern, keyed by KnownColor.LightSlateGray for the lookup,
        /// the read and the creation.
        /// </summary>
        public static PdfBrush LightSlateGray
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush result = null;
                    object value;
                    if (brushCache.ContainsKey(KnownColor.LightSlateGray))
                    {
                        value = brushCache[KnownColor.LightSlateGray];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightSlateGray);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// This is the last getter in this part. It uses the same lock, lookup and fallback for
        /// KnownColor.LightSteelBlue.
        /// </summary>
        public static PdfBrush LightSteelBlue
        {
            get
            {
                lock (brushCache)
                {
                    object value;
                    PdfBrush result = null;
                    if (brushCache.ContainsKey(KnownColor.LightSteelBlue))
                    {
                        value = brushCache[KnownColor.LightSteelBlue];
                        result = (value as PdfBrush);
                    }
                    if (result == null)
                    {
                        result = CreateBrush(KnownColor.LightSteelBlue);
                    }
                    return result;
                }
            }
        }
    }
}
