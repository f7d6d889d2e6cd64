/*
 * Each getter in this part lazily creates one solid brush per KnownColor and reuses it from then
 * on. The brushes live in a shared dictionary keyed by KnownColor, and every lookup and creation
 * happens while holding a lock on that dictionary. On a miss, CreateCachedBrush turns the known
 * color into a System.Drawing Color, then a PdfRGBColor, then a PdfSolidBrush, and stores it under
 * the same key. The static constructor creates the dictionary, so it exists before any getter
 * runs.
 */
using System.Drawing;
using System.Collections.Generic;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents all the <see cref="PdfBrush">PdfBrushes</see> for Pdf.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties
        /// <summary>
        /// Gets a <see cref="PdfBrush">Turquoise</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">Turquoise</see>.</value>
        public static PdfBrush Turquoise
        {
            // The first call for Turquoise builds and stores the brush, and later calls return
            // that same instance.
            get
            {
                PdfBrush brush;
                // Holding the lock makes the check and the create one step, so two threads cannot
                // both miss and each store their own Turquoise brush.
                lock (brushCache)
                {
                    brush = null;
                    // ContainsKey comes before the indexer because a Dictionary indexer throws
                    // KeyNotFoundException for a missing key. The "as" cast gives null if the
                    // stored value is not a PdfBrush.
                    if (brushCache.ContainsKey(KnownColor.Turquoise))
                        brush = brushCache[KnownColor.Turquoise] as PdfBrush;
                    // This covers both a missing key and a stored value that is not a PdfBrush;
                    // either way a fresh brush is created and replaces the entry.
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.Turquoise);
                }
                // The brush is returned after the lock is released.
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">Violet</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">Violet</see>.</value>
        public static PdfBrush Violet
        {
            // Same pattern as Turquoise, keyed by KnownColor.Violet.
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.Violet))
                        brush = brushCache[KnownColor.Violet] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.Violet);
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">Wheat</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">Wheat</see>.</value>
        public static PdfBrush Wheat
        {
            // Same pattern, keyed by KnownColor.Wheat.
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.Wheat))
                        brush = brushCache[KnownColor.Wheat] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.Wheat);
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">White</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">White</see>.</value>
        public static PdfBrush White
        {
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.White))
                        brush = brushCache[KnownColor.White] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.White);
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">WhiteSmoke</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">WhiteSmoke</see>.</value>
        public static PdfBrush WhiteSmoke
        {
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.WhiteSmoke))
                        brush = brushCache[KnownColor.WhiteSmoke] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.WhiteSmoke);
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">Yellow</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">Yellow</see>.</value>
        public static PdfBrush Yellow
        {
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.Yellow))
                        brush = brushCache[KnownColor.Yellow] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.Yellow);
                }
                return brush;
            }
        }

        /// <summary>
        /// Gets a <see cref="PdfBrush">YellowGreen</see> brush.
        /// </summary>
        /// <value><see cref="PdfBrush">YellowGreen</see>.</value>
        public static PdfBrush YellowGreen
        {
            // Same pattern, keyed by KnownColor.YellowGreen.
            get
            {
                PdfBrush brush;
                lock (brushCache)
                {
                    brush = null;
                    if (brushCache.ContainsKey(KnownColor.YellowGreen))
                        brush = brushCache[KnownColor.YellowGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateCachedBrush(KnownColor.YellowGreen);
                }
                return brush;
            }
        }
        #endregion

        #region Atuo generated methods
        /// <summary>
        /// This method does not lock by itself. Each caller here already holds the brushCache lock,
        /// which keeps the dictionary write from racing with other getters.
        /// </summary>
        private static PdfBrush CreateCachedBrush(KnownColor colorState)
        {
            // Color.FromKnownColor resolves the enum value to concrete ARGB components, which
            // PdfRGBColor then takes in.
            Color color = Color.FromKnownColor(colorState);
            PdfRGBColor pdfColor = new PdfRGBColor(color);
            PdfBrush brush = new PdfSolidBrush(pdfColor, true);
            // The indexer assignment adds the key or overwrites any existing value, such as a
            // stored non-PdfBrush entry, so repeated calls never throw on a duplicate key.
            brushCache[colorState] = brush;
            return brush;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// The runtime runs a static constructor once, before any static member is first used, so
        /// brushCache is never null when a getter locks on it.
        /// </summary>
        static PdfBrushes()
        {
            // Keys and values are typed as object, which is why the getters cast the stored value
            // back with "as PdfBrush".
            brushCache = new Dictionary<object, object>();
        }
        #endregion

    }
}
