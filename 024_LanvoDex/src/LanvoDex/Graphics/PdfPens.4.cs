/*
 * Supplies pens for named colors as static properties, each built on the same lookup over a shared
 * cache keyed by KnownColor. Every getter here locks penCache itself, so all of them serialize on
 * one object while they check and read the cache. A getter returns the stored entry when its key
 * is present and the value is a PdfPen. Otherwise it falls back to CreatePen with its own color.
 */
using System.Drawing;
namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        #region SpireSpecific

        /// <summary>
        /// Gets a pen with the Fuchsia color.
        /// </summary>
        public static PdfPen Fuchsia
        {
            // Read path is lock, probe, read, fall back: when the cache holds no
            // KnownColor.Fuchsia key, pen stays null and the getter returns whatever
            // CreatePen(KnownColor.Fuchsia) gives back.
            get
            {
                // Locking the cache object links this getter to every other one that locks it, so
                // the ContainsKey check and the read that follows see the same contents, provided
                // code that writes to penCache takes the same lock.
                lock (penCache)
                {
                    // Starting from null lets a missing key and a wrongly typed entry reach the
                    // same fallback below.
                    PdfPen pen = null;
                    // Checking the key first means the indexer only runs for a key known to exist,
                    // and the as cast yields null instead of throwing when the stored value is not
                    // a PdfPen.
                    if (penCache.ContainsKey(KnownColor.Fuchsia))
                        pen = penCache[KnownColor.Fuchsia] as PdfPen;
                    // Catches a missing key, a null entry and a non-PdfPen entry alike. CreatePen
                    // still runs inside the lock, so creating this pen cannot overlap with other
                    // lookups that lock penCache.
                    if (pen == null)
                        pen = CreatePen(KnownColor.Fuchsia);
                    // Returning from inside the lock block releases the lock on the way out, as
                    // does an exception thrown by CreatePen.
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Gainsboro color.
        /// </summary>
        public static PdfPen Gainsboro
        {
            // Same lock, probe and fallback sequence as Fuchsia, keyed by KnownColor.Gainsboro.
            // The color appears three times, in the check, the read and the CreatePen call.
            // Editing only some of them would make the getter read one color's entry and create
            // another.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Gainsboro))
                        pen = penCache[KnownColor.Gainsboro] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Gainsboro);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the GhostWhite color.
        /// </summary>
        public static PdfPen GhostWhite
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.GhostWhite))
                        pen = penCache[KnownColor.GhostWhite] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.GhostWhite);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Gold color.
        /// </summary>
        public static PdfPen Gold
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Gold))
                        pen = penCache[KnownColor.Gold] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Gold);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Goldenrod color.
        /// </summary>
        public static PdfPen Goldenrod
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Goldenrod))
                        pen = penCache[KnownColor.Goldenrod] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Goldenrod);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Gray color.
        /// </summary>
        public static PdfPen Gray
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Gray))
                        pen = penCache[KnownColor.Gray] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Gray);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Green color.
        /// </summary>
        public static PdfPen Green
        {
            // Keyed by KnownColor.Green, so it never shares a cache entry with GreenYellow below,
            // even though the names overlap.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Green))
                        pen = penCache[KnownColor.Green] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Green);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Green yellow color.
        /// </summary>
        public static PdfPen GreenYellow
        {
            // KnownColor.GreenYellow is its own enum member, so this getter probes, reads and
            // creates independently of the Green getter.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.GreenYellow))
                        pen = penCache[KnownColor.GreenYellow] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.GreenYellow);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Honeydew color.
        /// </summary>
        public static PdfPen Honeydew
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Honeydew))
                        pen = penCache[KnownColor.Honeydew] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Honeydew);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Hot pink color.
        /// </summary>
        public static PdfPen HotPink
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.HotPink))
                        pen = penCache[KnownColor.HotPink] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.HotPink);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Indian red color.
        /// </summary>
        public static PdfPen IndianRed
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    // IndianRed follows the same pattern, so a null or non-PdfPen value stored
                    // under its key leads to a CreatePen call rather than being returned.
                    if (penCache.ContainsKey(KnownColor.IndianRed))
                        pen = penCache[KnownColor.IndianRed] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.IndianRed);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Indigo color.
        /// </summary>
        public static PdfPen Indigo
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Indigo))
                        pen = penCache[KnownColor.Indigo] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Indigo);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Ivory color.
        /// </summary>
        public static PdfPen Ivory
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Ivory))
                        pen = penCache[KnownColor.Ivory] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Ivory);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Khaki color.
        /// </summary>
        public static PdfPen Khaki
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Khaki))
                        pen = penCache[KnownColor.Khaki] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Khaki);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with the Lavender color.
        /// </summary>
        public static PdfPen Lavender
        {
            // Lavender is the last getter in this region. Adding a color means repeating this
            // block with the new KnownColor member in all three places, inside the same lock on
            // penCache.
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Lavender))
                        pen = penCache[KnownColor.Lavender] as PdfPen;
                    if (pen == null)
                        pen = CreatePen(KnownColor.Lavender);
                    return pen;
                }
            }
        }


        #endregion
    }
}
