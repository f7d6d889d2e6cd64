/*
 * Supplies named-color brushes as static properties, and every getter shown follows the same steps
 * under a lock on the shared brushCache dictionary. Each getter looks its color up by its
 * KnownColor value and takes the entry if it is a PdfBrush. Otherwise it calls CreateBrush.
 * CreateBrush turns the KnownColor into a System.Drawing Color, wraps it in a PdfRGBColor and a
 * PdfSolidBrush, and writes the brush into brushCache under that Color before returning it. The
 * static constructor builds the dictionary before any getter locks on it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Encapsulates a set of <see cref="Brush"/> objects.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties

        /// <summary>
        /// Gets turquoise brush.
        /// </summary>
        public static PdfBrush Turquoise
        {
            get
            {
                // The lock covers both the lookup and CreateBrush, whose dictionary write must not
                // overlap another thread's read or write, since Dictionary is not safe for
                // concurrent changes.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    // ContainsKey guards the indexer, which would throw KeyNotFoundException for a
                    // missing key. The as cast leaves brush null if the stored value is not a
                    // PdfBrush.
                    if (brushCache.ContainsKey(KnownColor.Turquoise))
                        brush = brushCache[KnownColor.Turquoise] as PdfBrush;
                    // A null here, from a missing key or a non-brush entry, sends creation to
                    // CreateBrush, which also stores the result while this lock is still held.
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.Turquoise);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets violet brush.
        /// </summary>
        public static PdfBrush Violet
        {
            get
            {
                // Same lookup-then-create steps as Turquoise, here with KnownColor.Violet.
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Violet))
                        brush = brushCache[KnownColor.Violet] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.Violet);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets wheat brush.
        /// </summary>
        public static PdfBrush Wheat
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Wheat))
                        brush = brushCache[KnownColor.Wheat] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.Wheat);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets white brush.
        /// </summary>
        public static PdfBrush White
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.White))
                        brush = brushCache[KnownColor.White] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.White);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets whitesmoke brush.
        /// </summary>
        public static PdfBrush WhiteSmoke
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.WhiteSmoke))
                        brush = brushCache[KnownColor.WhiteSmoke] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.WhiteSmoke);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets yellow brush.
        /// </summary>
        public static PdfBrush Yellow
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Yellow))
                        brush = brushCache[KnownColor.Yellow] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.Yellow);
                    return brush;
                }
            }
        }

        /// <summary>
        /// Gets yellowgreen brush.
        /// </summary>
        public static PdfBrush YellowGreen
        {
            get
            {
                lock (brushCache)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.YellowGreen))
                        brush = brushCache[KnownColor.YellowGreen] as PdfBrush;
                    if (brush == null)
                        brush = PdfBrushes.CreateBrush(KnownColor.YellowGreen);
                    return brush;
                }
            }
        }

        #endregion

        #region Initializing

        /// <summary>
        /// Initializes the brush cache of the <see cref="PdfBrushes">Brushes</see> class.
        /// </summary>
        static PdfBrushes()
        {
            // Runs once, before the first access to any static member of the class, so the
            // dictionary exists before any getter locks on it.
            brushCache = new Dictionary<object, object>();
        }

        #endregion

        #region Helpers

        private static PdfBrush CreateBrush(KnownColor knownColor)
        {
            // Resolves the KnownColor to its Color value, whose components feed the PdfRGBColor.
            Color color = Color.FromKnownColor(knownColor);
            PdfRGBColor rgb = new PdfRGBColor(color);
            PdfSolidBrush brush = new PdfSolidBrush(rgb, true);
            // Indexer assignment adds or replaces the entry under the boxed Color value. Callers
            // already hold the lock on brushCache around this write.
            PdfBrushes.brushCache[color] = brush;
            // Hands back the new brush directly, so the getter needs no second dictionary lookup.
            return brush;
        }

        #endregion
    }
}
