/*
 * Exposes sixteen solid PDF brushes, one static property for each named color from LightSeaGreen
 * through MediumSlateBlue. Every getter runs the same steps under a lock on the shared brushCache.
 * It looks up the color's KnownColor key and returns the stored value if that value is a PdfBrush.
 * Otherwise it returns the brush that CreateSolidBrush makes for that color. All getters lock the
 * same object, so their lookups and creations never overlap.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Each getter below repeats this one with only the KnownColor key changed, so a change to
        /// the lookup-or-create logic has to be made in every one of them.
        /// </summary>
        public static PdfBrush LightSeaGreen
        {
            get
            {
                // The result is declared outside the lock so the miss path can leave the lock
                // block before returning; the hit path returns from inside, and C# releases the
                // lock on both paths.
                PdfBrush result;
                // Holding the lock across ContainsKey, the indexer read and the creation keeps
                // another thread that also locks brushCache from changing the entry between the
                // check and the read.
                lock (brushCache)
                {
                    // ContainsKey is checked first so that a color with no entry goes straight to
                    // creation and is never read by an absent key.
                    if (brushCache.ContainsKey(KnownColor.LightSeaGreen))
                    {
                        // With `as`, a stored value that is not a PdfBrush gives null instead of
                        // an InvalidCastException, so a wrong-typed entry is handled like a
                        // missing one.
                        PdfBrush pdfBrush = brushCache[KnownColor.LightSeaGreen] as PdfBrush;
                        // A stored null and a failed cast both skip this branch and lead to a
                        // fresh brush below.
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    // CreateSolidBrush runs while the lock is still held, so first requests for
                    // different colors wait on each other; because C# locks are reentrant, a call
                    // to the same lock on this thread inside it would not block.
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LightSeaGreen);
                    result = pdfBrush2;
                }
                // On the miss path the lock has already been released at this point, and the value
                // returned is whatever CreateSolidBrush produced.
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.LightSkyBlue; on a hit the stored instance itself is returned, so
        /// every caller that gets a hit receives the same object.
        /// </summary>
        public static PdfBrush LightSkyBlue
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    // For example, with no LightSkyBlue entry this test is false, the nested block
                    // is skipped, and CreateSolidBrush(KnownColor.LightSkyBlue) supplies the
                    // result.
                    if (brushCache.ContainsKey(KnownColor.LightSkyBlue))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.LightSkyBlue] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LightSkyBlue);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.LightSlateGray, with the same lock, type check and fallback to
        /// CreateSolidBrush.
        /// </summary>
        public static PdfBrush LightSlateGray
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.LightSlateGray))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.LightSlateGray] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LightSlateGray);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.LightSteelBlue; a null or non-PdfBrush entry under that key never
        /// reaches the caller.
        /// </summary>
        public static PdfBrush LightSteelBlue
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.LightSteelBlue))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.LightSteelBlue] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LightSteelBlue);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.LightYellow, following the same lookup-or-create sequence under the
        /// brushCache lock.
        /// </summary>
        public static PdfBrush LightYellow
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.LightYellow))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.LightYellow] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LightYellow);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.Lime; this key is separate from KnownColor.LimeGreen below, so the
        /// two colors are looked up independently.
        /// </summary>
        public static PdfBrush Lime
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Lime))
                    {
                        // For example, if the Lime key maps to a value of another type,
                        // ContainsKey is true but this cast yields null, the inner test fails, and
                        // CreateSolidBrush(KnownColor.Lime) supplies the result instead.
                        PdfBrush pdfBrush = brushCache[KnownColor.Lime] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.Lime);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.LimeGreen; the lookup, type check and fallback follow the same
        /// sequence as the other getters.
        /// </summary>
        public static PdfBrush LimeGreen
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.LimeGreen))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.LimeGreen] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.LimeGreen);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.Linen, with the same lock held for the whole lookup-or-create
        /// sequence.
        /// </summary>
        public static PdfBrush Linen
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Linen))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.Linen] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.Linen);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.Magenta; any entry under that key is returned only if it is a
        /// non-null PdfBrush.
        /// </summary>
        public static PdfBrush Magenta
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Magenta))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.Magenta] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.Magenta);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.Maroon, following the same lookup-or-create sequence under the
        /// shared lock.
        /// </summary>
        public static PdfBrush Maroon
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Maroon))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.Maroon] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.Maroon);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumAquamarine; a cached PdfBrush is returned as it is, without
        /// being copied.
        /// </summary>
        public static PdfBrush MediumAquamarine
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumAquamarine))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumAquamarine] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumAquamarine);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumBlue; a caller that blocks on the lock here waits until any
        /// other getter or creation in progress has finished.
        /// </summary>
        public static PdfBrush MediumBlue
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumBlue))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumBlue] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumBlue);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumOrchid, with the same hit, miss and wrong-type handling as the
        /// getters above.
        /// </summary>
        public static PdfBrush MediumOrchid
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumOrchid))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumOrchid] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumOrchid);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumPurple; the hit path returns from inside the lock, and the
        /// miss path returns after the lock block.
        /// </summary>
        public static PdfBrush MediumPurple
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumPurple))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumPurple] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumPurple);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumSeaGreen, following the same sequence of ContainsKey, then the
        /// cast, then CreateSolidBrush.
        /// </summary>
        public static PdfBrush MediumSeaGreen
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumSeaGreen))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumSeaGreen] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumSeaGreen);
                    result = pdfBrush2;
                }
                return result;
            }
        }
        /// <summary>
        /// Keyed by KnownColor.MediumSlateBlue, the last color here; a new color property would
        /// copy this body and change only the key.
        /// </summary>
        public static PdfBrush MediumSlateBlue
        {
            get
            {
                PdfBrush result;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.MediumSlateBlue))
                    {
                        PdfBrush pdfBrush = brushCache[KnownColor.MediumSlateBlue] as PdfBrush;
                        if (pdfBrush != null)
                        {
                            result = pdfBrush;
                            return result;
                        }
                    }
                    // An exception thrown by CreateSolidBrush leaves this getter through the
                    // lock's release, and no result is returned.
                    PdfBrush pdfBrush2 = PdfBrushes.CreateSolidBrush(KnownColor.MediumSlateBlue);
                    result = pdfBrush2;
                }
                return result;
            }
        }
    }
}
