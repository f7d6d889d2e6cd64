/*
 * Supplies static PdfPen properties for a run of named colors, each keyed by a System.Drawing
 * KnownColor value. Every getter follows one pattern: it locks the shared penCache, looks up its
 * own color, and falls back to GetPen when that lookup gives no usable pen. The lookup and the
 * fallback both run inside the lock, so readers of any of these properties wait on the same
 * object.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides pens for all the standard colors.
    /// </summary>
    public sealed partial class PdfPens
    {
        /// <summary>
        /// Pen for KnownColor.PaleVioletRed; this getter is the template that every other property
        /// below repeats with a different key.
        /// </summary>
        public static PdfPen PaleVioletRed
        {
            get
            {
                // Locking penCache itself means all color properties contend on one monitor, not
                // one lock per color.
                lock (penCache)
                {
                    PdfPen pen = null;
                    // The key check and the indexed read are two separate lookups, and holding the
                    // lock keeps another thread from changing the entry between them.
                    if (penCache.ContainsKey(KnownColor.PaleVioletRed))
                        pen = penCache[KnownColor.PaleVioletRed] as PdfPen;
                    // pen is still null here in three cases: the key is absent, its value is null,
                    // or its value is not a PdfPen.
                    if (pen == null)
                        pen = GetPen(KnownColor.PaleVioletRed);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Same lookup-then-fallback for KnownColor.PapayaWhip; the color appears three times in
        /// the getter and all three must match, or a cached pen and a fallback pen could disagree.
        /// </summary>
        public static PdfPen PapayaWhip
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.PapayaWhip))
                        pen = penCache[KnownColor.PapayaWhip] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.PapayaWhip);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.PeachPuff, found through the same locked cache lookup.
        /// </summary>
        public static PdfPen PeachPuff
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.PeachPuff))
                        pen = penCache[KnownColor.PeachPuff] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.PeachPuff);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Peru; the returned value comes either from penCache or from GetPen,
        /// and the caller cannot tell which.
        /// </summary>
        public static PdfPen Peru
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Peru))
                        pen = penCache[KnownColor.Peru] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Peru);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Pink, found the same way as PaleVioletRed.
        /// </summary>
        public static PdfPen Pink
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Pink))
                        pen = penCache[KnownColor.Pink] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Pink);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Plum; a cache hit skips GetPen entirely.
        /// </summary>
        public static PdfPen Plum
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Plum))
                        pen = penCache[KnownColor.Plum] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Plum);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.PowderBlue through the shared locked lookup.
        /// </summary>
        public static PdfPen PowderBlue
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.PowderBlue))
                        pen = penCache[KnownColor.PowderBlue] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.PowderBlue);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Purple; this getter blocks while any other color property holds the
        /// penCache lock.
        /// </summary>
        public static PdfPen Purple
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Purple))
                        pen = penCache[KnownColor.Purple] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Purple);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Red, following the same two-lookup pattern under the lock.
        /// </summary>
        public static PdfPen Red
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Red))
                        pen = penCache[KnownColor.Red] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Red);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.RosyBrown, found through the same cache check and GetPen fallback.
        /// </summary>
        public static PdfPen RosyBrown
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.RosyBrown))
                        pen = penCache[KnownColor.RosyBrown] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.RosyBrown);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.RoyalBlue; the lock is released when the return leaves the lock
        /// block.
        /// </summary>
        public static PdfPen RoyalBlue
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.RoyalBlue))
                        pen = penCache[KnownColor.RoyalBlue] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.RoyalBlue);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.SaddleBrown, found the same way as the properties above.
        /// </summary>
        public static PdfPen SaddleBrown
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SaddleBrown))
                        pen = penCache[KnownColor.SaddleBrown] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.SaddleBrown);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.Salmon; a null or wrongly typed cache entry leads to GetPen.
        /// </summary>
        public static PdfPen Salmon
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.Salmon))
                        pen = penCache[KnownColor.Salmon] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.Salmon);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.SandyBrown through the shared locked lookup.
        /// </summary>
        public static PdfPen SandyBrown
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SandyBrown))
                        pen = penCache[KnownColor.SandyBrown] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.SandyBrown);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Pen for KnownColor.SeaGreen, the last color in this part of the class, found the same
        /// way as the others.
        /// </summary>
        public static PdfPen SeaGreen
        {
            get
            {
                lock (penCache)
                {
                    PdfPen pen = null;
                    if (penCache.ContainsKey(KnownColor.SeaGreen))
                        pen = penCache[KnownColor.SeaGreen] as PdfPen;
                    if (pen == null)
                        pen = GetPen(KnownColor.SeaGreen);
                    return pen;
                }
            }
        }
    }
}
