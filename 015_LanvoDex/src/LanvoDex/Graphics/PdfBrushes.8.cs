/*
 * Exposes named colors as shared PdfBrush instances. Each property takes a lock on brushCache and
 * looks up its KnownColor key there. If no usable brush is found, it asks CreateCachedBrush for
 * one, still inside the lock. Every property uses the same lock object, so lookups for different
 * colors also wait on each other. This part of the partial class holds colors from PaleTurquoise
 * to SandyBrown.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        #region Properties

        /// <summary>
        /// Returns a brush for KnownColor.PaleTurquoise. It returns the entry stored under that key
        /// when the entry is a PdfBrush, and otherwise returns what CreateCachedBrush gives for the
        /// same key.
        /// </summary>
        public static PdfBrush PaleTurquoise
        {
            get
            {
                // The check and the creation run inside one lock. No other thread that locks
                // brushCache can run its own check or creation between them.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The indexer is read only after ContainsKey succeeds, so a missing key skips
                    // the read and goes on to the creation step.
                    if (brushCache.ContainsKey(KnownColor.PaleTurquoise))
                    {
                        // The as cast gives null when the stored value is not a PdfBrush. Such an
                        // entry is treated like a missing key.
                        brush = brushCache[KnownColor.PaleTurquoise] as PdfBrush;
                    }
                    // brush is null in two cases: the key was absent, or the stored value was null
                    // or not a PdfBrush. Both cases lead to CreateCachedBrush.
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.PaleTurquoise);
                    }
                    // Returning from inside the lock block releases the lock. The lock statement
                    // also releases it if an exception leaves the block.
                    return brush;
                }
            }
        }

        /// <summary>
        /// Uses the same steps as PaleTurquoise, with KnownColor.PaleVioletRed as the key. The
        /// color appears three times in each getter: in ContainsKey, in the indexer and in
        /// CreateCachedBrush. All three must name the same color, or the lookup and the creation
        /// will refer to different keys.
        /// </summary>
        public static PdfBrush PaleVioletRed
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PaleVioletRed))
                    {
                        brush = brushCache[KnownColor.PaleVioletRed] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.PaleVioletRed);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush PapayaWhip
        {
            get
            {
                // Every color property locks this same brushCache object. A thread reading
                // PapayaWhip therefore blocks a thread reading any other color until it finishes,
                // and that includes the time spent in CreateCachedBrush.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PapayaWhip))
                    {
                        brush = brushCache[KnownColor.PapayaWhip] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.PapayaWhip);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush PeachPuff
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Example: if brushCache holds a PdfBrush under PeachPuff, the check passes
                    // and the cast returns it, and no creation happens. If the key is missing,
                    // brush stays null and CreateCachedBrush(KnownColor.PeachPuff) supplies the
                    // result.
                    if (brushCache.ContainsKey(KnownColor.PeachPuff))
                    {
                        brush = brushCache[KnownColor.PeachPuff] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.PeachPuff);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Peru
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Peru))
                    {
                        // Example: if Peru is present but holds some other object type, the cast
                        // gives null. The getter then calls CreateCachedBrush(KnownColor.Peru)
                        // rather than returning that entry.
                        brush = brushCache[KnownColor.Peru] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Peru);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Pink
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // A dictionary-style cache has two reads on a hit: one in ContainsKey and one
                    // in the indexer. The lock keeps the entry from changing between them, as long
                    // as every writer uses the same lock.
                    if (brushCache.ContainsKey(KnownColor.Pink))
                    {
                        brush = brushCache[KnownColor.Pink] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Pink);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Plum
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Plum))
                    {
                        brush = brushCache[KnownColor.Plum] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Whatever CreateCachedBrush returns is passed straight to the caller,
                        // with no further null check.
                        brush = CreateCachedBrush(KnownColor.Plum);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush PowderBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PowderBlue))
                    {
                        brush = brushCache[KnownColor.PowderBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.PowderBlue);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Purple
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Purple))
                    {
                        brush = brushCache[KnownColor.Purple] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Purple);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Red uses the same lookup steps as every other color here. Adding a new color means
        /// copying the getter and changing all three KnownColor references together.
        /// </summary>
        public static PdfBrush Red
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Red))
                    {
                        brush = brushCache[KnownColor.Red] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Red);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush RosyBrown
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.RosyBrown))
                    {
                        brush = brushCache[KnownColor.RosyBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.RosyBrown);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush RoyalBlue
        {
            get
            {
                // The lock statement requires brushCache to be a reference type. Locking on the
                // cache object itself ties these getters to any other code that locks on that same
                // object.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.RoyalBlue))
                    {
                        brush = brushCache[KnownColor.RoyalBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.RoyalBlue);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush SaddleBrown
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.SaddleBrown))
                    {
                        brush = brushCache[KnownColor.SaddleBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.SaddleBrown);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush Salmon
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Salmon))
                    {
                        brush = brushCache[KnownColor.Salmon] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Here the key is Salmon. The creation call is reached only after both the
                        // ContainsKey check and the cast have failed to produce a brush.
                        brush = CreateCachedBrush(KnownColor.Salmon);
                    }
                    return brush;
                }
            }
        }

        public static PdfBrush SandyBrown
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.SandyBrown))
                    {
                        brush = brushCache[KnownColor.SandyBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // SandyBrown is the last color in this part of the class. Like the others,
                        // it creates a brush only when no PdfBrush is stored under its key.
                        brush = CreateCachedBrush(KnownColor.SandyBrown);
                    }
                    return brush;
                }
            }
        }
        #endregion
    }
}
