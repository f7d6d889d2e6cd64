/*
 * Supplies shared PdfBrush objects for a set of named System.Drawing KnownColor values. Each
 * static property locks the one static brushCache dictionary and looks up its own KnownColor key.
 * It returns the stored entry when that entry is a PdfBrush, and otherwise falls back to
 * CreateBrush for that color. Because every property locks the same dictionary object, lookups
 * from different threads run one at a time and never interleave with each other.
 */
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Colorspace;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        private float reservedValue;
        /// <summary>
        /// Keys are boxed KnownColor values. A boxed enum compares by type and value, so a fresh
        /// boxing of KnownColor.AliceBlue finds an entry stored under that member, but a plain int
        /// with the same numeric value would not. Values are typed object, which is why each getter
        /// casts with "as".
        /// </summary>
        private static System.Collections.Generic.Dictionary<object, object> brushCache;
        /// <summary>
        /// With the constructor private, code outside the class cannot create a PdfBrushes, so
        /// callers reach brushes only through the static properties.
        /// </summary>
        private PdfBrushes()
        { }
        public static PdfBrush AliceBlue
        {
            get
            {
                // Holding the lock across ContainsKey, the indexer read and any CreateBrush call
                // turns the check and the fetch into one step. No other thread locking the same
                // object can change the dictionary between them.
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.AliceBlue))
                    {
                        // "as" yields null instead of throwing when the stored value is not a
                        // PdfBrush. A stored null gives null too, and both cases drop into the
                        // CreateBrush branch below.
                        pdfBrush = brushCache[KnownColor.AliceBlue] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        // The getter itself adds nothing to brushCache. A later call finds an
                        // entry only if something else, such as CreateBrush, has stored one under
                        // this key.
                        pdfBrush = CreateBrush(KnownColor.AliceBlue);
                    }
                    // Returning inside the lock block still releases the lock, because the lock
                    // statement exits through its implicit finally.
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Same lookup-then-create steps as AliceBlue, keyed on KnownColor.AntiqueWhite, under the
        /// same shared lock.
        /// </summary>
        public static PdfBrush AntiqueWhite
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.AntiqueWhite))
                    {
                        pdfBrush = brushCache[KnownColor.AntiqueWhite] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.AntiqueWhite);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Aqua. A cached entry is reused, and a missing or non-brush entry
        /// goes to CreateBrush.
        /// </summary>
        public static PdfBrush Aqua
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Aqua))
                    {
                        pdfBrush = brushCache[KnownColor.Aqua] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Aqua);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Aquamarine, following the same locked check, cast and fallback.
        /// </summary>
        public static PdfBrush Aquamarine
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Aquamarine))
                    {
                        pdfBrush = brushCache[KnownColor.Aquamarine] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Aquamarine);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Azure. The lock is the same dictionary object, so this waits while
        /// any other color getter runs.
        /// </summary>
        public static PdfBrush Azure
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Azure))
                    {
                        pdfBrush = brushCache[KnownColor.Azure] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Azure);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Beige, with the same cached-or-created result.
        /// </summary>
        public static PdfBrush Beige
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Beige))
                    {
                        pdfBrush = brushCache[KnownColor.Beige] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Beige);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Bisque, with the same locked lookup and CreateBrush fallback.
        /// </summary>
        public static PdfBrush Bisque
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Bisque))
                    {
                        pdfBrush = brushCache[KnownColor.Bisque] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Bisque);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Black. A missing key and a key whose value is not a PdfBrush are
        /// treated alike.
        /// </summary>
        public static PdfBrush Black
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Black))
                    {
                        pdfBrush = brushCache[KnownColor.Black] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Black);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.BlanchedAlmond, following the same pattern.
        /// </summary>
        public static PdfBrush BlanchedAlmond
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.BlanchedAlmond))
                    {
                        pdfBrush = brushCache[KnownColor.BlanchedAlmond] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.BlanchedAlmond);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Blue, with the same cache check and creation fallback.
        /// </summary>
        public static PdfBrush Blue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Blue))
                    {
                        pdfBrush = brushCache[KnownColor.Blue] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Blue);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.BlueViolet. Only an entry stored under this exact enum member is
        /// returned.
        /// </summary>
        public static PdfBrush BlueViolet
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.BlueViolet))
                    {
                        pdfBrush = brushCache[KnownColor.BlueViolet] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.BlueViolet);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Brown, following the same locked sequence.
        /// </summary>
        public static PdfBrush Brown
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Brown))
                    {
                        pdfBrush = brushCache[KnownColor.Brown] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Brown);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.BurlyWood, with the same cached-or-created result.
        /// </summary>
        public static PdfBrush BurlyWood
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.BurlyWood))
                    {
                        pdfBrush = brushCache[KnownColor.BurlyWood] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.BurlyWood);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.CadetBlue, following the same pattern.
        /// </summary>
        public static PdfBrush CadetBlue
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.CadetBlue))
                    {
                        pdfBrush = brushCache[KnownColor.CadetBlue] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.CadetBlue);
                    }
                    return pdfBrush;
                }
            }
        }
        /// <summary>
        /// Keyed on KnownColor.Chartreuse. This getter, like the others, returns whatever
        /// CreateBrush gives when no usable entry exists.
        /// </summary>
        public static PdfBrush Chartreuse
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush pdfBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Chartreuse))
                    {
                        pdfBrush = brushCache[KnownColor.Chartreuse] as PdfBrush;
                    }
                    if (pdfBrush == null)
                    {
                        pdfBrush = CreateBrush(KnownColor.Chartreuse);
                    }
                    return pdfBrush;
                }
            }
        }
    }
}
