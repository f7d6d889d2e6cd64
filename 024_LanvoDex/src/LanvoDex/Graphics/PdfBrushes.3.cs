using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Defines objects used to fill the interiors of graphical shapes
    /// such as rectangles, ellipses, pies, polygons and paths.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        #region Properties
        /// <summary>
        /// Gets a color with a value of DarkOrchid.
        /// </summary>
        public static PdfBrush DarkOrchid 
        {
            // A cached brush is returned as the very object held in brushCache, so all callers of
            // this property share that instance.
            get
            {
                PdfBrush brush = null;
                // The lock on brushCache covers both the lookup and CreateBrush, so another getter
                // locking the same object cannot act on the cache between the check and the
                // creation. Code that reaches brushCache without taking this lock gets no such
                // ordering.
                lock (brushCache)
                {
                    // Checking the key first means the indexer is only read for a colour already
                    // in the cache.
                    if (brushCache.ContainsKey(KnownColor.DarkOrchid))
                        brush = brushCache[KnownColor.DarkOrchid] as PdfBrush;
                    // The as cast yields null when the key is absent and also when the stored
                    // entry is not a PdfBrush, so both cases fall through to CreateBrush instead
                    // of throwing a cast exception.
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkOrchid);
                    // Returning from inside the lock block still releases the monitor, and so does
                    // an exception thrown by CreateBrush.
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkRed.
        /// </summary>
        public static PdfBrush DarkRed { 
            get
            {
                PdfBrush brush = null;
                // Same locked lookup as DarkOrchid. The colour in the key check, the indexer read
                // and CreateBrush must all match, or this getter hands out a brush of another
                // colour.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkRed))
                        brush = brushCache[KnownColor.DarkRed] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkRed);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkSalmon.
        /// </summary>
        public static PdfBrush DarkSalmon 
        {
            get
            {
                PdfBrush brush = null;
                // Same pattern keyed on KnownColor.DarkSalmon; keep all three uses of the key in
                // step when editing.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkSalmon))
                        brush = brushCache[KnownColor.DarkSalmon] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkSalmon);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkSeaGreen.
        /// </summary>
        public static PdfBrush DarkSeaGreen 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkSeaGreen))
                        brush = brushCache[KnownColor.DarkSeaGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkSeaGreen);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkSlateBlue.
        /// </summary>
        public static PdfBrush DarkSlateBlue 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkSlateBlue))
                        brush = brushCache[KnownColor.DarkSlateBlue] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkSlateBlue);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkSlateGray.
        /// </summary>
        public static PdfBrush DarkSlateGray 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkSlateGray))
                        brush = brushCache[KnownColor.DarkSlateGray] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkSlateGray);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkTurquoise.
        /// </summary>
        public static PdfBrush DarkTurquoise 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkTurquoise))
                        brush = brushCache[KnownColor.DarkTurquoise] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkTurquoise);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DarkViolet.
        /// </summary>
        public static PdfBrush DarkViolet 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DarkViolet))
                        brush = brushCache[KnownColor.DarkViolet] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DarkViolet);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DeepPink.
        /// </summary>
        public static PdfBrush DeepPink 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DeepPink))
                        brush = brushCache[KnownColor.DeepPink] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DeepPink);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DeepSkyBlue.
        /// </summary>
        public static PdfBrush DeepSkyBlue 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DeepSkyBlue))
                        brush = brushCache[KnownColor.DeepSkyBlue] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DeepSkyBlue);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DimGray.
        /// </summary>
        public static PdfBrush DimGray 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DimGray))
                        brush = brushCache[KnownColor.DimGray] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DimGray);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of DodgerBlue.
        /// </summary>
        public static PdfBrush DodgerBlue 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.DodgerBlue))
                        brush = brushCache[KnownColor.DodgerBlue] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.DodgerBlue);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of Firebrick.
        /// </summary>
        public static PdfBrush Firebrick 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.Firebrick))
                        brush = brushCache[KnownColor.Firebrick] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.Firebrick);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of FloralWhite.
        /// </summary>
        public static PdfBrush FloralWhite 
        {
            get
            {
                PdfBrush brush = null;
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.FloralWhite))
                        brush = brushCache[KnownColor.FloralWhite] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.FloralWhite);
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets a color with a value of ForestGreen.
        /// </summary>
        public static PdfBrush ForestGreen
        {
            get
            {
                PdfBrush brush = null;
                // As in the other getters, a cache entry that is not a PdfBrush is treated as
                // missing and a new brush is created.
                lock (brushCache)
                {
                    if (brushCache.ContainsKey(KnownColor.ForestGreen))
                        brush = brushCache[KnownColor.ForestGreen] as PdfBrush;
                    if (brush == null)
                        brush = CreateBrush(KnownColor.ForestGreen);
                    return brush;
                }
            }
        } 
        #endregion
    }
}
