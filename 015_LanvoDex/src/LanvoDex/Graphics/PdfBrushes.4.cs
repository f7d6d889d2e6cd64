/*
 * Provides one static PdfBrush property per named color, from ForestGreen to Khaki, all built on
 * the same lookup-or-create pattern. Each getter locks the shared brushCache, looks up its own
 * KnownColor key, and keeps the stored value only if it is a non-null PdfBrush. Otherwise it asks
 * CreateCachedBrush for a brush of that color. Callers share whatever the cache holds, so a brush
 * from here may be the same object other callers receive.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    ///  Specifies some common brushes with predefined color.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Gets a brush with forest green color.
        /// </summary>
        public static PdfBrush ForestGreen
        {
            // Resolves the brush in up to three steps: check whether the ForestGreen key exists,
            // cast the stored value, and create a brush if that produced nothing.
            get
            {
                // Every color getter locks the same cache object, so the lookup and any creation
                // run as one unit against other threads using these getters. Without the lock, two
                // callers could both miss and each call CreateCachedBrush.
                lock (PdfBrushes.brushCache)
                {
                    // Starting from null means any path that finds no usable entry falls through
                    // to creation below.
                    PdfBrush brush = null;
                    // Checking for the key first means the indexer below is only read for a color
                    // that already has an entry.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.ForestGreen))
                    {
                        // The as cast yields null instead of throwing when the stored value is not
                        // a PdfBrush, and a stored null also stays null.
                        brush = PdfBrushes.brushCache[KnownColor.ForestGreen] as PdfBrush;
                    }
                    // One null test covers both cases, a missing key and an unusable entry, so
                    // both lead to creation.
                    if (brush == null)
                    {
                        // The result of CreateCachedBrush is returned as is, and this getter does
                        // not write it into the cache itself.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.ForestGreen);
                    }
                    // Returning inside the lock block still releases the lock, and the lock is
                    // also released if an exception is thrown.
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a brush with fuchsia color.
        /// </summary>
        public static PdfBrush Fuchsia
        {
            get
            {
                // Fuchsia locks the same object as every other color, so a slow creation here also
                // holds up unrelated color getters for that time.
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    // Example: on the first call, before a Fuchsia entry exists, ContainsKey is
                    // false and brush stays null, so CreateCachedBrush(KnownColor.Fuchsia)
                    // supplies the result.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Fuchsia))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Fuchsia] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Fuchsia);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a brush with gainsboro color.
        /// </summary>
        public static PdfBrush Gainsboro
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    // The KnownColor value appears three times in each getter, in ContainsKey, the
                    // indexer and CreateCachedBrush. When copying a getter, all three must be
                    // changed, or the property returns another color's brush.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Gainsboro))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Gainsboro] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Gainsboro);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a brush with ghost white color.
        /// </summary>
        public static PdfBrush GhostWhite
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    // GhostWhite is looked up by its KnownColor key, so it has its own entry in
                    // the cache, separate from other whites such as Ivory.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.GhostWhite))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.GhostWhite] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.GhostWhite);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with gold color.
        /// </summary>
        public static PdfBrush Gold
        {
            get
            {
                // The lock is taken again on every read, even when the Gold entry already exists,
                // so repeated access always pays for synchronization.
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Gold))
                    {
                        // If the Goldenrod key is present but holds some other type, the cast
                        // gives null, and the entry is bypassed rather than returned.
                        brush = PdfBrushes.brushCache[KnownColor.Gold] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Gold);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with goldenrod color.
        /// </summary>
        public static PdfBrush Goldenrod
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Goldenrod))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Goldenrod] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Goldenrod);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with gray color.
        /// </summary>
        public static PdfBrush Gray
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    // Gray and Green are different KnownColor keys, so each gets its own cached
                    // entry.
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Gray))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Gray] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Gray);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with green color.
        /// </summary>
        public static PdfBrush Green
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Green))
                    {
                        // Example: with a PdfBrush already stored under Green, ContainsKey is
                        // true, the cast succeeds, and that same object is returned without
                        // calling CreateCachedBrush.
                        brush = PdfBrushes.brushCache[KnownColor.Green] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Green);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with green yellow color.
        /// </summary>
        public static PdfBrush GreenYellow
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.GreenYellow))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.GreenYellow] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // GreenYellow follows the same path, and its result is only as usable as
                        // what CreateCachedBrush returns, since no further null check happens
                        // here.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.GreenYellow);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        ///  Gets a brush with honeydew color.
        /// </summary>
        public static PdfBrush Honeydew
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Honeydew))
                    {
                        // Honeydew is read from the shared cache while the lock is held, so no
                        // other getter can change that entry during the read.
                        brush = PdfBrushes.brushCache[KnownColor.Honeydew] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Honeydew);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with hot pink color.
        /// </summary>
        public static PdfBrush HotPink
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.HotPink))
                    {
                        // HotPink uses the same two-step lookup, a key check followed by the
                        // indexer, with no single try-get call.
                        brush = PdfBrushes.brushCache[KnownColor.HotPink] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.HotPink);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with Indian red color.
        /// </summary>
        public static PdfBrush IndianRed
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.IndianRed))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.IndianRed] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // If CreateCachedBrush throws for IndianRed, the exception leaves this
                        // getter and the lock is released.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.IndianRed);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with indigo color.
        /// </summary>
        public static PdfBrush Indigo
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Indigo))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Indigo] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Indigo follows the same pattern, so the cache holds at most one entry
                        // under its key, and which object that is depends on what has been stored
                        // there.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Indigo);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with ivory color.
        /// </summary>
        public static PdfBrush Ivory
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Ivory))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Ivory] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Ivory, like every color here, reaches creation only when the lookup
                        // produced no PdfBrush.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Ivory);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a brush with khaki color.
        /// </summary>
        public static PdfBrush Khaki
        {
            get
            {
                lock (PdfBrushes.brushCache)
                {
                    PdfBrush brush = null;
                    if (PdfBrushes.brushCache.ContainsKey(KnownColor.Khaki))
                    {
                        brush = PdfBrushes.brushCache[KnownColor.Khaki] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Khaki is created for a KnownColor value just as the other colors are,
                        // and the returned brush goes straight back to the caller.
                        brush = PdfBrushes.CreateCachedBrush(KnownColor.Khaki);
                    }
                    return brush;
                }
            }
        }
    }
}
