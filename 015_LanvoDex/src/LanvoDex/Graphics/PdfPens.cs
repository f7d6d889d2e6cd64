/*
 * Hands out a PdfPen for each named System.Drawing known color through static read-only
 * properties, reusing pens kept in one shared dictionary keyed by the color. Every getter takes
 * the same lock on that dictionary and then checks whether the color's key is present and holds a
 * PdfPen. If so it returns the stored pen; otherwise it returns whatever GetPen yields for that
 * color, cast to PdfPen. All getters share the same cache and lock, so they can be called in any
 * order and from several threads.
 */
using System.Collections.Generic;

using SD = System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Keys are boxed KnownColor values, so a lookup matches when both the enum type and its
        /// value match. KnownColor.Black boxed in two separate getter calls finds the same entry,
        /// but a plain int with the same numeric value would not. The dictionary is also the lock
        /// object for every getter.
        /// </summary>
        private static Dictionary<object, object> penCache;

        /// <summary>
        /// Returns the cached pen for AliceBlue when one is stored and is a PdfPen; in every other
        /// case it returns the result of GetPen for AliceBlue.
        /// </summary>
        public static PdfPen AliceBlue
        {
            get
            {
 // The check, the reads and any GetPen call all run while this lock is held, so two threads asking
 // for pens are served one after another.
 lock (penCache)
                {
                    // A key that was never added sends the call straight to GetPen. Nothing in
                    // this getter stores a pen itself.
                    if (!penCache.ContainsKey(SD.KnownColor.AliceBlue))
                    {
                        return GetPen(SD.KnownColor.AliceBlue) as PdfPen;
                    }
                    // A key can be present but hold null or an object that is not a PdfPen. The as
                    // cast turns both into null, so this case also falls back to GetPen rather
                    // than returning null.
                    if ((penCache[SD.KnownColor.AliceBlue] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.AliceBlue) as PdfPen;
                    }
                    // The key was confirmed under this lock, and the other getters take the same
                    // lock before reading. That is why the indexer is not expected to throw
                    // KeyNotFoundException here. A cache hit costs three lookups: ContainsKey, the
                    // null check and this read.
                    return penCache[SD.KnownColor.AliceBlue] as PdfPen;
                }
            }
        }
        /// <summary>
        /// Follows the AliceBlue steps with KnownColor.AntiqueWhite. When copying this block for a
        /// new color, every occurrence of the color must change; a missed one makes the getter read
        /// or fetch a different color's entry.
        /// </summary>
        public static PdfPen AntiqueWhite
        {
            get
            {
 lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.AntiqueWhite))
                    {
                        return GetPen(SD.KnownColor.AntiqueWhite) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.AntiqueWhite] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.AntiqueWhite) as PdfPen;
                    }
                    return penCache[SD.KnownColor.AntiqueWhite] as PdfPen;
                }
            }
        }
        /// <summary>
        /// The as cast on GetPen's result yields null instead of throwing when the object is not a
        /// PdfPen, so a caller of Aqua can receive null.
        /// </summary>
        public static PdfPen Aqua
        {
            get
            {
              lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Aqua))
                    {
                        return GetPen(SD.KnownColor.Aqua) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Aqua] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Aqua) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Aqua] as PdfPen;
                }
            }
        }
        public static PdfPen Aquamarine
        {
            get
            {
 lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Aquamarine))
                    {
                        return GetPen(SD.KnownColor.Aquamarine) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Aquamarine] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Aquamarine) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Aquamarine] as PdfPen;
                }
            }
        }
        /// <summary>
        /// Monitor locks are re-entrant, so if GetPen locks the same dictionary on this thread
        /// while Azure holds it, the call does not deadlock.
        /// </summary>
        public static PdfPen Azure
        {
            get
            {
                lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Azure))
                    {
                        return GetPen(SD.KnownColor.Azure) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Azure] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Azure) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Azure] as PdfPen;
                }
            }
        }
        public static PdfPen Beige
        {
            get
            {
 lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Beige))
                    {
                        return GetPen(SD.KnownColor.Beige) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Beige] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Beige) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Beige] as PdfPen;
                }
            }
        }
        public static PdfPen Bisque
        {
            get
            {
              lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Bisque))
                    {
                        return GetPen(SD.KnownColor.Bisque) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Bisque] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Bisque) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Bisque] as PdfPen;
                }
            }
        }
        /// <summary>
        /// Same lookup-then-fallback sequence for Black. The space before the semicolon on the
        /// final return does not change the result.
        /// </summary>
        public static PdfPen Black
        {
            get
            {
               lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Black))
                    {
                        return GetPen(SD.KnownColor.Black) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Black] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Black) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Black] as PdfPen ;
                }
            }
        }
        public static PdfPen BlanchedAlmond
        {
            get
            {
 lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.BlanchedAlmond))
                    {
                        return GetPen(SD.KnownColor.BlanchedAlmond) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.BlanchedAlmond] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.BlanchedAlmond) as PdfPen;
                    }
                    return penCache[SD.KnownColor.BlanchedAlmond] as PdfPen;
                }
            }
        }
        public static PdfPen Blue
        {
            get
            {
                lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Blue))
                    {
                        return GetPen(SD.KnownColor.Blue) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Blue] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Blue) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Blue] as PdfPen;
                }
            }
        }
        /// <summary>
        /// BlueViolet and Blue use separate enum members as keys, so their entries never collide
        /// even though the names share a prefix.
        /// </summary>
        public static PdfPen BlueViolet
        {
            get
            {
                lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.BlueViolet))
                    {
                        return GetPen(SD.KnownColor.BlueViolet) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.BlueViolet] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.BlueViolet) as PdfPen;
                    }
                    return penCache[SD.KnownColor.BlueViolet] as PdfPen;
                }
            }
        }
        public static PdfPen Brown
        {
            get
            {
               lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Brown))
                    {
                        return GetPen(SD.KnownColor.Brown) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Brown] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Brown) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Brown] as PdfPen;
                }
            }
        }
        public static PdfPen BurlyWood
        {
            get
            {

               // The blank line above the lock has no effect on BurlyWood; the lock still encloses
               // the whole lookup.
               lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.BurlyWood))
                    {
                        return GetPen(SD.KnownColor.BurlyWood) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.BurlyWood] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.BurlyWood) as PdfPen;
                    }
                    return penCache[SD.KnownColor.BurlyWood] as PdfPen;
                }
            }
        }
        public static PdfPen CadetBlue
        {
            get
            {
               lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.CadetBlue))
                    {
                        return GetPen(SD.KnownColor.CadetBlue) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.CadetBlue] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.CadetBlue) as PdfPen;
                    }
                    return penCache[SD.KnownColor.CadetBlue] as PdfPen;
                }
            }
        }
        /// <summary>
        /// Chartreuse is the last color here and follows the same steps. A miss costs one lookup
        /// plus the GetPen call, while a stored non-PdfPen entry costs two lookups plus GetPen.
        /// </summary>
        public static PdfPen Chartreuse
        {
            get
            {
 lock (penCache)
                {
                    if (!penCache.ContainsKey(SD.KnownColor.Chartreuse))
                    {
                        return GetPen(SD.KnownColor.Chartreuse) as PdfPen;
                    }
                    if ((penCache[SD.KnownColor.Chartreuse] as PdfPen) == null)
                    {
                        return GetPen(SD.KnownColor.Chartreuse) as PdfPen;
                    }
                    return penCache[SD.KnownColor.Chartreuse] as PdfPen;
                }
            }
        }
    }
}
