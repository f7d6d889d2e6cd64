/*
 * Exposes a run of named pen colours, from LightYellow through MediumVioletRed, as static
 * properties that each hand back a PdfPen for one System.Drawing.KnownColor value. Each getter
 * locks the shared penCache dictionary, keyed by the boxed KnownColor. It returns the stored pen
 * when that entry holds a PdfPen, and otherwise falls back to GetPen for the same colour. All
 * getters follow one pattern, so a thread reading one colour waits for any other thread inside any
 * of these getters.
 */
using System.Collections.Generic;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Gets a pen for KnownColor.LightYellow. It reuses a cached PdfPen when the dictionary
        /// holds one under that key, and otherwise obtains one from GetPen.
        /// </summary>
        public static PdfPen LightYellow
        {
            get
            {
                PdfPen result;
                // The lock is taken on the dictionary object this local holds, so the lookup and
                // any GetPen call run under that one monitor.
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    // The || short-circuits. A missing key sends control straight to GetPen
                    // without touching the indexer, which would throw KeyNotFoundException. A
                    // present key assigns result through the as-cast, and a null or non-PdfPen
                    // value also falls through to GetPen.
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.LightYellow) || (result = penCache[System.Drawing.KnownColor.LightYellow] as PdfPen) == null)
                    {
                        // Reached in both miss cases, so result is definitely assigned on every
                        // path before the return.
                        result = GetPen(System.Drawing.KnownColor.LightYellow);
                    }
                }
                // Returning after the lock is released is fine, because result is a local
                // reference that was already set inside the lock.
                return result;
            }
        }

        /// <summary>
        /// Gets the Lime pen by the same lookup, with KnownColor.Lime as the key. The boxed enum
        /// key is matched by value through Equals, so a fresh boxing on each call still finds the
        /// stored entry.
        /// </summary>
        public static PdfPen Lime
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    // For example, if the Lime entry exists but holds some other object type, the
                    // as-cast yields null and GetPen supplies the pen instead.
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.Lime) || (result = penCache[System.Drawing.KnownColor.Lime] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.Lime);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the LimeGreen pen. When copying this getter for another colour, all three
        /// KnownColor references in it must change together. A mismatch would check one colour's
        /// entry but return another colour's pen.
        /// </summary>
        public static PdfPen LimeGreen
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.LimeGreen) || (result = penCache[System.Drawing.KnownColor.LimeGreen] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.LimeGreen);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Linen pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen Linen
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.Linen) || (result = penCache[System.Drawing.KnownColor.Linen] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.Linen);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Magenta pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen Magenta
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.Magenta) || (result = penCache[System.Drawing.KnownColor.Magenta] as PdfPen) == null)
                    {
                        // GetPen is called while the lock is still held. If it locks penCache
                        // itself, C# monitors are reentrant on the same thread, so this does not
                        // deadlock.
                        result = GetPen(System.Drawing.KnownColor.Magenta);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Maroon pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen Maroon
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.Maroon) || (result = penCache[System.Drawing.KnownColor.Maroon] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.Maroon);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumAquamarine pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumAquamarine
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumAquamarine) || (result = penCache[System.Drawing.KnownColor.MediumAquamarine] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumAquamarine);
                    }
                }
                // When the entry is present, every caller receives the same PdfPen instance held
                // in the dictionary. Changing that pen's state is therefore visible to all later
                // readers of this colour.
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumBlue pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumBlue
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumBlue) || (result = penCache[System.Drawing.KnownColor.MediumBlue] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumBlue);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumOrchid pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumOrchid
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumOrchid) || (result = penCache[System.Drawing.KnownColor.MediumOrchid] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumOrchid);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumPurple pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumPurple
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumPurple) || (result = penCache[System.Drawing.KnownColor.MediumPurple] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumPurple);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumSeaGreen pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumSeaGreen
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumSeaGreen) || (result = penCache[System.Drawing.KnownColor.MediumSeaGreen] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumSeaGreen);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumSlateBlue pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumSlateBlue
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumSlateBlue) || (result = penCache[System.Drawing.KnownColor.MediumSlateBlue] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumSlateBlue);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumSpringGreen pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumSpringGreen
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumSpringGreen) || (result = penCache[System.Drawing.KnownColor.MediumSpringGreen] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumSpringGreen);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumTurquoise pen through the same cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumTurquoise
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumTurquoise) || (result = penCache[System.Drawing.KnownColor.MediumTurquoise] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumTurquoise);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the MediumVioletRed pen, the last colour in this group, through the same
        /// cache-then-GetPen lookup.
        /// </summary>
        public static PdfPen MediumVioletRed
        {
            get
            {
                PdfPen result;
                Dictionary<object, object> locked = penCache;
                lock (locked)
                {
                    // The ContainsKey test and the indexer read happen under one lock, so no other
                    // getter in this class can change this entry between the two reads.
                    if (!penCache.ContainsKey(System.Drawing.KnownColor.MediumVioletRed) || (result = penCache[System.Drawing.KnownColor.MediumVioletRed] as PdfPen) == null)
                    {
                        result = GetPen(System.Drawing.KnownColor.MediumVioletRed);
                    }
                }
                return result;
            }
        }
    }
}
