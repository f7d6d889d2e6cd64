/*
 * Exposes sixteen static PdfPen properties, Sienna through Wheat, each resolving its pen by
 * KnownColor through the shared penCache. Every getter takes the same lock on penCache, checks
 * whether its color is a key, and reads the entry back with an as PdfPen cast. When the key is
 * absent, or the stored value is null or not a PdfPen, the getter calls ᜀ with that color and
 * returns the result. The getters share no state beyond penCache and may be called in any order.
 */
using System.Drawing;
using LanvoDex.Graphics;
namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Sienna sets the pattern that every property below repeats with only the KnownColor
        /// changed; when editing one, keep the color in ContainsKey, the indexer and both ᜀ calls
        /// the same, or the check and the lookup would disagree.
        /// </summary>
        public static PdfPen Sienna
        {
            get
            {
                // Every branch inside the lock assigns this, so it is definitely set when the
                // return runs.
                PdfPen pen;
                // The key check and the indexer read are two separate steps; holding the lock
                // across both stops another thread that also locks penCache from changing the
                // entry between them.
                lock (penCache)
                {
                    // When the key is absent the indexer is never touched, so a missing color
                    // cannot make the lookup throw here.
                    if (!penCache.ContainsKey(KnownColor.Sienna))
                    {
                        pen = ᜀ(KnownColor.Sienna);
                    }
                    else
                    {
                        // The as cast yields null instead of throwing when the stored value is not
                        // a PdfPen, so a mismatched entry takes the same path as an empty one.
                        pen = (penCache[KnownColor.Sienna] as PdfPen);
                        // This covers a null stored under the key as well as a failed cast; for
                        // example, an entry holding some other object leads to
                        // ᜀ(KnownColor.Sienna), just as a missing key does.
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Sienna);
                        }
                    }
                }
                // The pen is returned after the lock is released, so callers use it without
                // holding penCache.
                return pen;
            }
        }

        /// <summary>
        /// Silver repeats Sienna's steps, keyed by KnownColor.Silver.
        /// </summary>
        public static PdfPen Silver
        {
            get
            {
                PdfPen pen;
                // This getter locks the same object as every other getter here, so its lookup
                // cannot interleave with Sienna's or any other's.
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.Silver))
                    {
                        pen = ᜀ(KnownColor.Silver);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Silver] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Silver);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SkyBlue is keyed by KnownColor.SkyBlue; an entry that is present but null still reaches
        /// ᜀ through the inner check.
        /// </summary>
        public static PdfPen SkyBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.SkyBlue))
                    {
                        pen = ᜀ(KnownColor.SkyBlue);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.SkyBlue] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.SkyBlue);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SlateBlue and SlateGray are separate KnownColor keys, so each getter looks only at its
        /// own entry.
        /// </summary>
        public static PdfPen SlateBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.SlateBlue))
                    {
                        pen = ᜀ(KnownColor.SlateBlue);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.SlateBlue] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.SlateBlue);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen SlateGray
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // Only the SlateGray key is tested; an entry stored for SlateBlue does not
                    // satisfy this check.
                    if (!penCache.ContainsKey(KnownColor.SlateGray))
                    {
                        pen = ᜀ(KnownColor.SlateGray);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.SlateGray] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.SlateGray);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Snow resolves through the same two fallbacks and ends with ᜀ(KnownColor.Snow) on either
        /// of them.
        /// </summary>
        public static PdfPen Snow
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.Snow))
                    {
                        pen = ᜀ(KnownColor.Snow);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Snow] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Snow);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen SpringGreen
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // A key that is present with a PdfPen value is the only case that skips ᜀ for
                    // SpringGreen.
                    if (!penCache.ContainsKey(KnownColor.SpringGreen))
                    {
                        pen = ᜀ(KnownColor.SpringGreen);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.SpringGreen] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.SpringGreen);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// SteelBlue is keyed by KnownColor.SteelBlue, with the same lock, check and cast as above.
        /// </summary>
        public static PdfPen SteelBlue
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.SteelBlue))
                    {
                        pen = ᜀ(KnownColor.SteelBlue);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.SteelBlue] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.SteelBlue);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Tan
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // Tan and Teal are adjacent but distinct keys; each getter checks just its own
                    // color.
                    if (!penCache.ContainsKey(KnownColor.Tan))
                    {
                        pen = ᜀ(KnownColor.Tan);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Tan] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Tan);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Teal
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.Teal))
                    {
                        pen = ᜀ(KnownColor.Teal);
                    }
                    else
                    {
                        // If the Teal entry holds a PdfPen, that stored object is what the getter
                        // returns.
                        pen = (penCache[KnownColor.Teal] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Teal);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Thistle
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // Thistle follows the same absent, null and mismatched cases, each ending in
                    // ᜀ(KnownColor.Thistle).
                    if (!penCache.ContainsKey(KnownColor.Thistle))
                    {
                        pen = ᜀ(KnownColor.Thistle);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Thistle] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Thistle);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Tomato
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // Tomato's lookup runs under the shared lock like every other color here.
                    if (!penCache.ContainsKey(KnownColor.Tomato))
                    {
                        pen = ᜀ(KnownColor.Tomato);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Tomato] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Tomato);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Transparent goes through the same lookup as the opaque colors; nothing in this getter
        /// treats KnownColor.Transparent differently.
        /// </summary>
        public static PdfPen Transparent
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.Transparent))
                    {
                        pen = ᜀ(KnownColor.Transparent);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Transparent] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Transparent);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Turquoise
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // Turquoise is keyed by KnownColor.Turquoise, with the null check guarding the
                    // cast result.
                    if (!penCache.ContainsKey(KnownColor.Turquoise))
                    {
                        pen = ᜀ(KnownColor.Turquoise);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Turquoise] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Turquoise);
                        }
                    }
                }
                return pen;
            }
        }

        public static PdfPen Violet
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    // A missing Violet key sends the getter straight to ᜀ without reading the
                    // indexer.
                    if (!penCache.ContainsKey(KnownColor.Violet))
                    {
                        pen = ᜀ(KnownColor.Violet);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Violet] as PdfPen);
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Violet);
                        }
                    }
                }
                return pen;
            }
        }

        /// <summary>
        /// Wheat closes the file's run of colors and uses the same lookup as Sienna, keyed by
        /// KnownColor.Wheat.
        /// </summary>
        public static PdfPen Wheat
        {
            get
            {
                PdfPen pen;
                lock (penCache)
                {
                    if (!penCache.ContainsKey(KnownColor.Wheat))
                    {
                        pen = ᜀ(KnownColor.Wheat);
                    }
                    else
                    {
                        pen = (penCache[KnownColor.Wheat] as PdfPen);
                        // This catches both a null Wheat entry and one that is not a PdfPen.
                        if (pen == null)
                        {
                            pen = ᜀ(KnownColor.Wheat);
                        }
                    }
                }
                // Whichever branch ran, the result is returned outside the lock, as in every
                // getter above.
                return pen;
            }
        }
    }
}
