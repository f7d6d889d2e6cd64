using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
	/// Specifies a predefined <see cref="PdfSolidBrush"/> object.
	/// </summary>
    public sealed partial class PdfBrushes
    {
        #region properties

        /// <summary>
        /// Gets a brush with the <see cref="Color.SaddleBrown"/> property.
        /// </summary>
        public static PdfBrush SaddleBrown
        {
            // Brushes are looked up by KnownColor rather than by Color. Each property must pass
            // the same KnownColor value in all three places, or the lookup and the creation will
            // disagree.
            get
            {
                // The lock is held for the whole getter, including the CreateSolidBrush call on a
                // miss. Callers asking for any colour at the same moment wait until that call
                // returns, because every getter here locks the same brushCache object.
                lock (brushCache)
                {
                    // Both the key check and the indexer read run under the lock, so no other
                    // thread can change the entry between them. The 'as' cast gives null when the
                    // key is present but its value is null or not a PdfBrush. The '??' then sends
                    // that case to CreateSolidBrush, the same as a missing key, so this getter
                    // never hands back null from the cache.
                    return ((brushCache.ContainsKey(KnownColor.SaddleBrown))
                        ? brushCache[KnownColor.SaddleBrown] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SaddleBrown);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Salmon"/> property.
        /// </summary>
        public static PdfBrush Salmon
        {
            get
            {
                lock (brushCache)
                {
                    // Same pattern as SaddleBrown. Only the KnownColor key differs, so any change
                    // to the lookup rule must be made in every getter of this class.
                    return (brushCache.ContainsKey(KnownColor.Salmon)
                        ? brushCache[KnownColor.Salmon] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Salmon);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SandyBrown"/> property.
        /// </summary>
        public static PdfBrush SandyBrown
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SandyBrown)
                        ? brushCache[KnownColor.SandyBrown] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SandyBrown);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SeaGreen"/> property.
        /// </summary>
        public static PdfBrush SeaGreen
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SeaGreen)
                        ? brushCache[KnownColor.SeaGreen] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SeaGreen);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SeaShell"/> property.
        /// </summary>
        public static PdfBrush SeaShell
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SeaShell)
                        ? brushCache[KnownColor.SeaShell] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SeaShell);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Sienna"/> property.
        /// </summary>
        public static PdfBrush Sienna
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.Sienna)
                        ? brushCache[KnownColor.Sienna] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Sienna);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Silver"/> property.
        /// </summary>
        public static PdfBrush Silver
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.Silver)
                        ? brushCache[KnownColor.Silver] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Silver);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SkyBlue"/> property.
        /// </summary>
        public static PdfBrush SkyBlue
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SkyBlue)
                        ? brushCache[KnownColor.SkyBlue] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SkyBlue);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SlateBlue"/> property.
        /// </summary>
        public static PdfBrush SlateBlue
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SlateBlue)
                        ? brushCache[KnownColor.SlateBlue] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SlateBlue);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SlateGray"/> property.
        /// </summary>
        public static PdfBrush SlateGray
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SlateGray)
                        ? brushCache[KnownColor.SlateGray] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SlateGray);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Snow"/> property.
        /// </summary>
        public static PdfBrush Snow
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.Snow)
                        ? brushCache[KnownColor.Snow] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Snow);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SpringGreen"/> property.
        /// </summary>
        public static PdfBrush SpringGreen
        {
            get
            {
                lock (brushCache)
                {
                    // The extra brackets around ContainsKey do not change the result. The
                    // conditional still yields null on a miss before '??' is applied.
                    return ((brushCache.ContainsKey(KnownColor.SpringGreen))
                        ? brushCache[KnownColor.SpringGreen] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SpringGreen);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.SteelBlue"/> property.
        /// </summary>
        public static PdfBrush SteelBlue
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.SteelBlue)
                        ? brushCache[KnownColor.SteelBlue] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.SteelBlue);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Tan"/> property.
        /// </summary>
        public static PdfBrush Tan
        {
            get
            {
                lock (brushCache)
                {
                    return (brushCache.ContainsKey(KnownColor.Tan)
                        ? brushCache[KnownColor.Tan] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Tan);
                }
            }
        }

        /// <summary>
        /// Gets a brush with the <see cref="Color.Teal"/> property.
        /// </summary>
        public static PdfBrush Teal
        {
            get
            {
                lock (brushCache)
                {
                    // As in the other getters, a null or non-brush value stored under Teal is
                    // treated like a miss, and CreateSolidBrush is called while the lock is held.
                    return ((brushCache.ContainsKey(KnownColor.Teal))
                        ? brushCache[KnownColor.Teal] as PdfBrush
                        : null) ?? CreateSolidBrush(KnownColor.Teal);
                }
            }
        }

        #endregion
    }
}
