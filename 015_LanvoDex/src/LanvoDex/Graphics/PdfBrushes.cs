using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides solid color <see cref="PdfBrush"/> objects. 
    /// </summary>
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Gets a solid brush with the system-defined color AliceBlue.
        /// </summary>
        /// <value>A brush with the color #F0F8FFFF.</value>
        public static PdfBrush AliceBlue
        {
            get
            {
                // The lock spans both the lookup and the creation, so two threads asking for
                // AliceBlue at once cannot both see a miss and build separate brushes.
                lock (brushCache)
                {
                    // Starts as null so that a missing key and an entry that is not a PdfBrush
                    // both go down the same creation path.
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.AliceBlue))
                    {
                        // The "as" cast gives null rather than throwing when the stored value is
                        // null or some other type, and that null triggers a fresh brush below.
                        brush = brushCache[KnownColor.AliceBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // Runs while the lock is still held; the returned brush is what this call
                        // hands back, whatever the cache holds afterwards.
                        brush = CreateCachedBrush(KnownColor.AliceBlue);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color AntiqueWhite.
        /// </summary>
        /// <value>A brush with the color #FAEBD7FF.</value>
        public static PdfBrush AntiqueWhite
        {
            get
            {
                // Locking on the cache itself means this getter also waits on any other colour's
                // getter that holds the lock.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // ContainsKey followed by the indexer costs two lookups, but both happen under
                    // the lock, so the entry cannot be removed in between.
                    if (brushCache.ContainsKey(KnownColor.AntiqueWhite))
                    {
                        brush = brushCache[KnownColor.AntiqueWhite] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.AntiqueWhite);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Aqua. 
        /// </summary>
        /// <value>A brush with the color #00FFFFFF.</value>
        public static PdfBrush Aqua
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Aqua follows the same check-then-create order; it must stay inside the lock,
                    // or concurrent first requests could each create a brush.
                    if (brushCache.ContainsKey(KnownColor.Aqua))
                    {
                        brush = brushCache[KnownColor.Aqua] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Aqua);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Aquamarine.
        /// </summary>
        /// <value>A brush with the color #7FFFD4FF.</value>
        public static PdfBrush Aquamarine
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // A miss here is expected on the first request for Aquamarine; later requests
                    // are served from the cache without building a new brush.
                    if (brushCache.ContainsKey(KnownColor.Aquamarine))
                    {
                        brush = brushCache[KnownColor.Aquamarine] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Aquamarine);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Azure.
        /// </summary>
        /// <value>A brush with the color #F0FFFFFF.</value>
        public static PdfBrush Azure
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The key must be exactly KnownColor.Azure, and the same key must be passed to
                    // CreateCachedBrush, or lookups would keep missing and building new brushes.
                    if (brushCache.ContainsKey(KnownColor.Azure))
                    {
                        brush = brushCache[KnownColor.Azure] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Azure);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Beige.
        /// </summary>
        /// <value>A brush with the color #F5F5DCFF.</value>
        public static PdfBrush Beige
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // For Beige, as for every colour, the cache key is the KnownColor value and
                    // not the Color it resolves to.
                    if (brushCache.ContainsKey(KnownColor.Beige))
                    {
                        brush = brushCache[KnownColor.Beige] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Beige);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Bisque.
        /// </summary>
        /// <value>A brush with the color #FFE4C4FF.</value>
        public static PdfBrush Bisque
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Bisque follows the same pattern; callers all get the same instance once it
                    // has been cached, so a change made to that brush is seen by every later
                    // caller.
                    if (brushCache.ContainsKey(KnownColor.Bisque))
                    {
                        brush = brushCache[KnownColor.Bisque] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Bisque);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Black. 
        /// </summary>
        /// <value>A brush with the color #000000FF.</value>
        public static PdfBrush Black
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Black is probably the most requested brush, yet after the first request it
                    // still takes the shared lock on every read.
                    if (brushCache.ContainsKey(KnownColor.Black))
                    {
                        brush = brushCache[KnownColor.Black] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Black);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color BlanchedAlmond.
        /// </summary>
        /// <value>A brush with the color #FFEBCDFF.</value>
        public static PdfBrush BlanchedAlmond
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // An entry stored under BlanchedAlmond that is not a PdfBrush is never
                    // returned; it is treated as a miss.
                    if (brushCache.ContainsKey(KnownColor.BlanchedAlmond))
                    {
                        brush = brushCache[KnownColor.BlanchedAlmond] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.BlanchedAlmond);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Blue.
        /// </summary>
        /// <value>A brush with the color #0000FFFF.</value>
        public static PdfBrush Blue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // The check and the creation stay in this order: reversing them would build a
                    // new Blue brush on every call.
                    if (brushCache.ContainsKey(KnownColor.Blue))
                    {
                        brush = brushCache[KnownColor.Blue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Blue);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color BlueViolet.
        /// </summary>
        /// <value>A brush with the color #8A2BE2FF.</value>
        public static PdfBrush BlueViolet
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // BlueViolet uses the same single-lock path, so there is no window between the
                    // check and the creation.
                    if (brushCache.ContainsKey(KnownColor.BlueViolet))
                    {
                        brush = brushCache[KnownColor.BlueViolet] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.BlueViolet);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color Brown.
        /// </summary>
        /// <value>A brush with the color #A52A2AFF.</value>
        public static PdfBrush Brown
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // Brown is created on demand like the others; nothing is built before the
                    // first request.
                    if (brushCache.ContainsKey(KnownColor.Brown))
                    {
                        brush = brushCache[KnownColor.Brown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.Brown);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color BurlyWood.
        /// </summary>
        /// <value>A brush with the color #DEB887FF.</value>
        public static PdfBrush BurlyWood
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // BurlyWood's lookup and creation share the one cache-wide lock.
                    if (brushCache.ContainsKey(KnownColor.BurlyWood))
                    {
                        brush = brushCache[KnownColor.BurlyWood] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.BurlyWood);
                    }
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets a solid brush with the system-defined color CadetBlue.
        /// </summary>
        /// <value>A brush with the color #5F9EA0FF.</value>
        public static PdfBrush CadetBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // CadetBlue follows the same pattern; any new colour getter should copy this
                    // block and change only the KnownColor in both places.
                    if (brushCache.ContainsKey(KnownColor.CadetBlue))
                    {
                        brush = brushCache[KnownColor.CadetBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateCachedBrush(KnownColor.CadetBlue);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Shared by every getter in this class and also used as their lock object, so reads and
        /// creations of all colours are serialised through one monitor. Keys are boxed KnownColor
        /// values; boxed enums compare by value, so each named colour maps to a single entry.
        /// </summary>
        private static Dictionary<object, object> brushCache;
        /// <summary>
        /// Private so the class works only as a holder of static brushes and cannot be
        /// instantiated.
        /// </summary>
        private PdfBrushes()
        {
        }
    }
}
