/*
 * Creates one solid PDF brush per named system color, from Thistle through YellowGreen, and caches
 * it. The static constructor sets up a shared dictionary keyed by KnownColor. Each property getter
 * locks that dictionary and returns the brush already stored there. If there is none, it calls
 * CreateSolidBrush, which converts the color to a PdfRGBColor, wraps it in a PdfSolidBrush and
 * stores it under the same key. The store happens while the getter still holds the lock, so a
 * color is built once, and later reads get that same instance while the entry stays cached.
 */
using System.Drawing;
using System.Collections.Generic;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the standard solid brushes.
    /// </summary>
    /// <remarks>
    /// PdfBrushes are used to paint inside areas with solid color.
    /// </remarks>
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Initializes the brush cache.
        /// </summary>
        static PdfBrushes()
        {
            // The dictionary is typed object to object, so KnownColor keys are boxed. Boxed enums
            // compare by value, so two lookups with the same color find the same entry. The static
            // constructor runs before any getter can touch the cache, which is why no getter
            // checks it for null.
            brushCache = new Dictionary<object, object>();

        }
        /// <summary>
        /// Gets the Thistle brush.
        /// </summary>        
        /// <value>Returns the Thistle brush.</value>
        public static PdfBrush Thistle
        {
            get
            {
                PdfBrush thistleBrush;
                // Locking the cache object makes the check-then-create sequence one step. Without
                // the lock, two threads could both miss, and each would build and store its own
                // Thistle brush.
                lock (brushCache)
                {
                    thistleBrush = null;
                    // ContainsKey guards the indexer, which would throw KeyNotFoundException on
                    // the first read of a color. The as cast yields null if the stored value is
                    // not a PdfBrush, and that case falls through to creating a fresh brush.
                    if (brushCache.ContainsKey(KnownColor.Thistle))
                        thistleBrush = brushCache[KnownColor.Thistle] as PdfBrush;
                    // Example: the first Thistle read finds no entry, so CreateSolidBrush builds
                    // and caches a brush. A second read finds the key and returns that exact
                    // object.
                    if (thistleBrush == null)
                        thistleBrush = CreateSolidBrush(KnownColor.Thistle);                    
                }                
                // The local is returned after the lock is released, and it still refers to the
                // brush found or created inside the lock.
                return thistleBrush;
            }
        }

        /// <summary>
        /// Gets the Tomato brush.
        /// </summary>        
        /// <value>Returns the Tomato brush.</value>
        public static PdfBrush Tomato
        {
            get
            {
                PdfBrush tomatoBrush;
                lock (brushCache)
                {
                    tomatoBrush = null;
                    // Same lookup as Thistle, keyed by KnownColor.Tomato. A missing entry, or one
                    // that is not a PdfBrush, leads to CreateSolidBrush.
                    if (brushCache.ContainsKey(KnownColor.Tomato))
                        tomatoBrush = brushCache[KnownColor.Tomato] as PdfBrush;
                    if (tomatoBrush == null)
                        tomatoBrush = CreateSolidBrush(KnownColor.Tomato);                    
                }                
                return tomatoBrush;
            }
        }

        /// <summary>
        /// Gets the Transparent brush.
        /// </summary>        
        /// <value>Returns the Transparent brush.</value>
        public static PdfBrush Transparent
        {
            get
            {
                PdfBrush transparentBrush;
                lock (brushCache)
                {
                    transparentBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Transparent))
                        transparentBrush = brushCache[KnownColor.Transparent] as PdfBrush;
                    // Color.FromKnownColor gives Transparent an alpha of zero, but the brush is
                    // still created and cached through the same path as the opaque colors.
                    if (transparentBrush == null)
                        transparentBrush = CreateSolidBrush(KnownColor.Transparent);
                    
                }                
                return transparentBrush;
            }
        }

        /// <summary>
        /// Gets the Turquoise brush.
        /// </summary>        
        /// <value>Returns the Turquoise brush.</value>
        public static PdfBrush Turquoise
        {
            get
            {
                PdfBrush turquoiseBrush;
                // Every getter here locks the same dictionary. While one color is being built,
                // reads of any other color wait until it is finished.
                lock (brushCache)
                {
                    turquoiseBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Turquoise))
                        turquoiseBrush = brushCache[KnownColor.Turquoise] as PdfBrush;
                    if (turquoiseBrush == null)
                        turquoiseBrush = CreateSolidBrush(KnownColor.Turquoise);
                    
                }                
                return turquoiseBrush;
            }
        }

        /// <summary>
        /// Gets the Violet brush.
        /// </summary>        
        /// <value>Returns the Violet brush.</value>
        public static PdfBrush Violet
        {
            get
            {
                PdfBrush violetBrush;
                lock (brushCache)
                {
                    violetBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Violet))
                        violetBrush = brushCache[KnownColor.Violet] as PdfBrush;
                    if (violetBrush == null)
                        violetBrush = CreateSolidBrush(KnownColor.Violet);
                    
                }                
                return violetBrush;
            }
        }

        /// <summary>
        /// Gets the Wheat brush.
        /// </summary>        
        /// <value>Returns the Wheat brush.</value>
        public static PdfBrush Wheat
        {
            get
            {
                PdfBrush wheatBrush;
                lock (brushCache)
                {
                    wheatBrush = null;
                    // Wheat follows the identical lock, lookup and create order. Moving the null
                    // check outside the lock would reopen the race between threads.
                    if (brushCache.ContainsKey(KnownColor.Wheat))
                        wheatBrush = brushCache[KnownColor.Wheat] as PdfBrush;
                    if (wheatBrush == null)
                        wheatBrush = CreateSolidBrush(KnownColor.Wheat);
                    
                }                
                return wheatBrush;
            }
        }

        /// <summary>
        /// Gets the White brush.
        /// </summary>        
        /// <value>Returns the White brush.</value>
        public static PdfBrush White
        {
            get
            {
                PdfBrush whiteBrush;
                lock (brushCache)
                {
                    whiteBrush = null;
                    if (brushCache.ContainsKey(KnownColor.White))
                        whiteBrush = brushCache[KnownColor.White] as PdfBrush;
                    if (whiteBrush == null)
                        whiteBrush = CreateSolidBrush(KnownColor.White);
                    
                }                
                return whiteBrush;
            }
        }

        /// <summary>
        /// Gets the WhiteSmoke brush.
        /// </summary>        
        /// <value>Returns the WhiteSmoke brush.</value>
        public static PdfBrush WhiteSmoke
        {
            get
            {
                PdfBrush whiteSmokeBrush;
                lock (brushCache)
                {
                    whiteSmokeBrush = null;
                    // The key must match the color passed to CreateSolidBrush two lines below. A
                    // mismatch would cache the brush under the wrong key and miss on every read.
                    if (brushCache.ContainsKey(KnownColor.WhiteSmoke))
                        whiteSmokeBrush = brushCache[KnownColor.WhiteSmoke] as PdfBrush;
                    if (whiteSmokeBrush == null)
                        whiteSmokeBrush = CreateSolidBrush(KnownColor.WhiteSmoke);
                    
                }                
                return whiteSmokeBrush;
            }
        }

        /// <summary>
        /// Gets the Yellow brush.
        /// </summary>        
        /// <value>Returns the Yellow brush.</value>
        public static PdfBrush Yellow
        {
            get
            {
                PdfBrush yellowBrush;
                lock (brushCache)
                {
                    yellowBrush = null;
                    if (brushCache.ContainsKey(KnownColor.Yellow))
                        yellowBrush = brushCache[KnownColor.Yellow] as PdfBrush;
                    if (yellowBrush == null)
                        yellowBrush = CreateSolidBrush(KnownColor.Yellow);
                    
                }                
                return yellowBrush;
            }
        }

        /// <summary>
        /// Gets the YellowGreen brush.
        /// </summary>        
        /// <value>Returns the YellowGreen brush.</value>
        public static PdfBrush YellowGreen
        {
            get
            {
                PdfBrush yellowGreenBrush;
                lock (brushCache)
                {
                    yellowGreenBrush = null;
                    // YellowGreen is the last color here. Its entry is created on first read, like
                    // all the others.
                    if (brushCache.ContainsKey(KnownColor.YellowGreen))
                        yellowGreenBrush = brushCache[KnownColor.YellowGreen] as PdfBrush;
                    if (yellowGreenBrush == null)
                        yellowGreenBrush = CreateSolidBrush(KnownColor.YellowGreen);
                    
                }                
                return yellowGreenBrush;
            }
        }

        #region Implementation

        /// <summary>
        /// Callers must hold the lock on brushCache, as every getter here does. This method writes
        /// to the shared dictionary, and a Dictionary is not safe for concurrent writes.
        /// </summary>
        private static PdfBrush CreateSolidBrush(KnownColor name)
        {
            // Color.FromKnownColor maps the enum value to its fixed ARGB color.
            Color color = Color.FromKnownColor(name);
            PdfRGBColor pdfColor = new PdfRGBColor(color);
            PdfBrush brush = new PdfSolidBrush(pdfColor, true);
            // Indexer assignment adds or overwrites. An entry under this key that is not a
            // PdfBrush is therefore replaced instead of raising the duplicate-key exception that
            // Add would throw.
            brushCache[name] = brush;
            // The object returned is the one just stored, so the first caller and every later
            // cached lookup share one instance.
            return brush;
        }
        #endregion
    }
}
