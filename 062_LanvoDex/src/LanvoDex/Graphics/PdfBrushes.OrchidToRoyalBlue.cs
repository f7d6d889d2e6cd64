/*
 * Hands out fifteen solid-color PdfBrush values, Orchid through RoyalBlue, each keyed by its
 * KnownColor. Every getter follows the same path: take the lock on the shared brushCache, look up
 * the color's entry, and call CreateSolidBrush when no usable brush is found. The lookup key is
 * the only part that changes between getters. A getter for a new color can copy any of these and
 * swap the KnownColor in all three places.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Gets the Orchid brush from brushCache, or from CreateSolidBrush when the cache has no
        /// PdfBrush under KnownColor.Orchid.
        /// </summary>
        public static PdfBrush Orchid
        {
            get
            {
                PdfBrush pdfBrush;
                // The lookup and any creation share one lock, so threads that also lock brushCache
                // never see the cache between the check and the fallback.
                lock (brushCache)
                {
                    // ContainsKey guards the indexer, so a missing key gives null instead of
                    // depending on how the indexer handles an absent key. The cast with as also
                    // gives null when the stored value is not a PdfBrush, and that case is handled
                    // the same as a missing one.
                    pdfBrush = brushCache.ContainsKey(KnownColor.Orchid) ? brushCache[KnownColor.Orchid] as PdfBrush : null;
                    // With a null result, CreateSolidBrush builds the brush for this color. For
                    // example, if KnownColor.Orchid is not in brushCache, pdfBrush stays null here
                    // and the returned brush is the one built for Orchid.
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Orchid);
                }
                // The lock is already released here, and the caller gets the reference held in the
                // local variable.
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same lookup-then-create path as Orchid. Keep the key in the ContainsKey test, the
        /// indexer and the CreateSolidBrush call the same, or the check and the brush will not
        /// match.
        /// </summary>
        public static PdfBrush PaleGoldenrod
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PaleGoldenrod) ? brushCache[KnownColor.PaleGoldenrod] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PaleGoldenrod);
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Returns the PaleGreen brush, found or created under the brushCache lock.
        /// </summary>
        public static PdfBrush PaleGreen
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PaleGreen) ? brushCache[KnownColor.PaleGreen] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PaleGreen);
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Returns the PaleTurquoise brush the same way, with KnownColor.PaleTurquoise as the key.
        /// </summary>
        public static PdfBrush PaleTurquoise
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PaleTurquoise) ? brushCache[KnownColor.PaleTurquoise] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PaleTurquoise);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the PaleVioletRed brush. A cached entry of another type is skipped and a new one
        /// is created.
        /// </summary>
        public static PdfBrush PaleVioletRed
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PaleVioletRed) ? brushCache[KnownColor.PaleVioletRed] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PaleVioletRed);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the PapayaWhip brush, looked up by KnownColor.PapayaWhip.
        /// </summary>
        public static PdfBrush PapayaWhip
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PapayaWhip) ? brushCache[KnownColor.PapayaWhip] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PapayaWhip);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the PeachPuff brush through the same locked lookup.
        /// </summary>
        public static PdfBrush PeachPuff
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PeachPuff) ? brushCache[KnownColor.PeachPuff] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PeachPuff);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the Peru brush, falling back to CreateSolidBrush when the cache has none.
        /// </summary>
        public static PdfBrush Peru
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.Peru) ? brushCache[KnownColor.Peru] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Peru);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the Pink brush under the shared lock.
        /// </summary>
        public static PdfBrush Pink
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.Pink) ? brushCache[KnownColor.Pink] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Pink);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the Plum brush, keyed by KnownColor.Plum.
        /// </summary>
        public static PdfBrush Plum
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.Plum) ? brushCache[KnownColor.Plum] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Plum);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the PowderBlue brush through the same lookup.
        /// </summary>
        public static PdfBrush PowderBlue
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.PowderBlue) ? brushCache[KnownColor.PowderBlue] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.PowderBlue);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the Purple brush. The lock makes callers of this getter wait for each other.
        /// </summary>
        public static PdfBrush Purple
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.Purple) ? brushCache[KnownColor.Purple] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Purple);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the Red brush. If the entry is missing, the ContainsKey test fails, pdfBrush is
        /// null, and CreateSolidBrush(KnownColor.Red) supplies it.
        /// </summary>
        public static PdfBrush Red
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.Red) ? brushCache[KnownColor.Red] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.Red);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the RosyBrown brush under the brushCache lock.
        /// </summary>
        public static PdfBrush RosyBrown
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.RosyBrown) ? brushCache[KnownColor.RosyBrown] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.RosyBrown);
                }
                return pdfBrush;
            }
        }
        /// <summary>
        /// Returns the RoyalBlue brush, the last of this group, with the same lookup and fallback.
        /// </summary>
        public static PdfBrush RoyalBlue
        {
            get
            {
                PdfBrush pdfBrush;
                lock (brushCache)
                {
                    pdfBrush = brushCache.ContainsKey(KnownColor.RoyalBlue) ? brushCache[KnownColor.RoyalBlue] as PdfBrush : null;
                    if (pdfBrush == null) pdfBrush = CreateSolidBrush(KnownColor.RoyalBlue);
                }
                // The getter never returns the null from a failed lookup, because
                // CreateSolidBrush's result replaces it before this line.
                return pdfBrush;
            }
        }
    }
}
