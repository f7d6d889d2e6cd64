/*
 * Hands out a pen for each standard named color as a static property of the partial PdfPens class,
 * keyed by the System.Drawing.KnownColor value. Each getter follows the same steps: it takes a
 * lock on the shared penCache, returns the entry stored under its color if that entry is a PdfPen,
 * and otherwise asks GetPen for one. The lock is held for both the lookup and the GetPen call, so
 * these getters never run them at the same time on the same cache.
 */
using LanvoDex.Graphics;
using System.Drawing;
using System.Windows.Media;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a collection of pens with standard colors.
    /// </summary>
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Gets the a pen with the light steel blue color.
        /// </summary>
        public static PdfPen LightSteelBlue
        {
            // Looks up the cached pen for LightSteelBlue and falls back to GetPen when the cache
            // gives nothing usable; the same steps repeat in every property below with only the
            // color changed.
            get
            {
                // Starting at null lets one null test further down cover both a missing key and a
                // stored value that is not a PdfPen.
                PdfPen pdfPen = null;
                // Locking on penCache itself makes the key check, the read and any fallback one
                // step for every caller that locks the same object, so a concurrent writer that
                // also locks it cannot change the entry between ContainsKey and the indexer.
                lock (penCache)
                {
                    // The key is tested first so the indexer is only read for a color that has an
                    // entry; the as cast turns an entry of another type into null instead of
                    // throwing.
                    if (penCache.ContainsKey(System.Drawing.KnownColor.LightSteelBlue))
                        pdfPen = penCache[System.Drawing.KnownColor.LightSteelBlue] as PdfPen;
                    // Reached on a cache miss or a non-PdfPen entry, for example on the first
                    // LightSteelBlue request against an empty cache, where ContainsKey is false
                    // and GetPen supplies the pen.
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.LightSteelBlue);
                }
                // The result is returned after the lock is released; it can still be null if
                // GetPen itself returns null.
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the light yellow color.
        /// </summary>
        public static PdfPen LightYellow
        {
            // Same lookup-then-fallback steps as LightSteelBlue, keyed by KnownColor.LightYellow.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    // The enum is written out in full as System.Drawing.KnownColor so the key type
                    // is fixed to that enum whatever other names the imported namespaces bring in.
                    if (penCache.ContainsKey(System.Drawing.KnownColor.LightYellow))
                        pdfPen = penCache[System.Drawing.KnownColor.LightYellow] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.LightYellow);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the lime color.
        /// </summary>
        public static PdfPen Lime
        {
            // Lime and LimeGreen below are separate KnownColor values, so each has its own cache
            // entry and its own pen.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.Lime))
                        pdfPen = penCache[System.Drawing.KnownColor.Lime] as PdfPen;
                    // A cached Lime entry that holds some other object type is treated like a miss
                    // here and replaced by the pen GetPen returns.
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.Lime);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the lime green color.
        /// </summary>
        public static PdfPen LimeGreen
        {
            // Keyed by KnownColor.LimeGreen; a wrong key here would silently return another
            // color's pen, since nothing checks the pen's color.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.LimeGreen))
                        pdfPen = penCache[System.Drawing.KnownColor.LimeGreen] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.LimeGreen);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the linen color.
        /// </summary>
        public static PdfPen Linen
        {
            // Linen follows the same locked check, read and fallback as the properties above.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.Linen))
                        pdfPen = penCache[System.Drawing.KnownColor.Linen] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.Linen);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the magenta color.
        /// </summary>
        public static PdfPen Magenta
        {
            // Magenta is resolved under the same lock on penCache, so it waits while another
            // color's getter holds the lock.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.Magenta))
                        pdfPen = penCache[System.Drawing.KnownColor.Magenta] as PdfPen;
                    // Any time GetPen takes is spent inside the lock, which delays every other
                    // getter in this class that is waiting on penCache.
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.Magenta);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the maroon color.
        /// </summary>
        public static PdfPen Maroon
        {
            // Maroon uses the same pattern; only the KnownColor key differs.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.Maroon))
                        pdfPen = penCache[System.Drawing.KnownColor.Maroon] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.Maroon);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium aquamarine color.
        /// </summary>
        public static PdfPen MediumAquamarine
        {
            // The medium colors from here on each map to their own KnownColor key, one entry per
            // color.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumAquamarine))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumAquamarine] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumAquamarine);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium blue color.
        /// </summary>
        public static PdfPen MediumBlue
        {
            // Same steps, keyed by KnownColor.MediumBlue.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumBlue))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumBlue] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumBlue);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium orchid color.
        /// </summary>
        public static PdfPen MediumOrchid
        {
            // Same steps, keyed by KnownColor.MediumOrchid.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumOrchid))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumOrchid] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumOrchid);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium purple color.
        /// </summary>
        public static PdfPen MediumPurple
        {
            // Same steps, keyed by KnownColor.MediumPurple.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumPurple))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumPurple] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumPurple);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium sea green color.
        /// </summary>
        public static PdfPen MediumSeaGreen
        {
            // Same steps, keyed by KnownColor.MediumSeaGreen.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumSeaGreen))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumSeaGreen] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumSeaGreen);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium slate blue color.
        /// </summary>
        public static PdfPen MediumSlateBlue
        {
            // Same steps, keyed by KnownColor.MediumSlateBlue.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumSlateBlue))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumSlateBlue] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumSlateBlue);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium spring green color.
        /// </summary>
        public static PdfPen MediumSpringGreen
        {
            // Same steps, keyed by KnownColor.MediumSpringGreen.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumSpringGreen))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumSpringGreen] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumSpringGreen);
                }
                return pdfPen;
            }
        }

        /// <summary>
        /// Gets the a pen with the medium turquoise color.
        /// </summary>
        public static PdfPen MediumTurquoise
        {
            // MediumTurquoise is the last color in this part of the class and uses the same locked
            // lookup with the GetPen fallback.
            get
            {
                PdfPen pdfPen = null;
                lock (penCache)
                {
                    if (penCache.ContainsKey(System.Drawing.KnownColor.MediumTurquoise))
                        pdfPen = penCache[System.Drawing.KnownColor.MediumTurquoise] as PdfPen;
                    if (pdfPen == null)
                        pdfPen = GetPen(System.Drawing.KnownColor.MediumTurquoise);
                }
                // As in every getter here, the value returned is whichever pen the cache held or
                // GetPen produced under the lock.
                return pdfPen;
            }
        }
    }
}
