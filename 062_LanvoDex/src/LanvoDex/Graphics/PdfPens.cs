using System.Drawing;
using System.Collections.Generic;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Provides a 
    /// group of methods for create Pdf pens.
    /// </summary>
    public sealed partial class PdfPens    
    {
        #region Fields
        /// <summary>
        /// Pens table.
        /// </summary>
        private static Dictionary<object, object> penCache = 
            new Dictionary<object, object>();        
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets a pen with AliceBlue color.
        /// </summary>
        /// <value>A pen with AliceBlue color.</value>
        public static PdfPen AliceBlue 
        {
            get 
            { 
                // The lock covers both the lookup and the creation, so two threads asking for the
                // same colour at once cannot both find it missing and each make their own pen. The
                // same dictionary object is locked by every getter here, so pens of different
                // colours are also handed out one at a time.
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    // Keys are boxed KnownColor values. Boxed enums compare by value, so a fresh
                    // box of the same colour finds the earlier entry even though the key type is
                    // object.
                    if (PdfPens.penCache.ContainsKey(KnownColor.AliceBlue))
                        pen = PdfPens.penCache[KnownColor.AliceBlue] as PdfPen;

                    // This is also reached when the key exists but its value is not a PdfPen,
                    // because "as" then gives null. In that case a new pen is made rather than the
                    // stored object being returned.
                    if (pen == null)
                        pen = CreatePen(KnownColor.AliceBlue);
                    // This getter never writes to the cache itself. Returning the same pen on
                    // later calls depends on CreatePen storing it under the same KnownColor key.
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with AntiqueWhite color.
        /// </summary>
        /// <value>A pen with AntiqueWhite color.</value>
        public static PdfPen AntiqueWhite 
        { 
            get 
            { 
                // This uses the same lock and lookup steps as AliceBlue. Any change to the cache
                // key type or to the locking must be made in every colour getter alike.
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.AntiqueWhite))
                        pen = PdfPens.penCache[KnownColor.AntiqueWhite] as PdfPen;

                    // As with AliceBlue, a missing entry and a non-pen entry both lead to
                    // CreatePen.
                    if (pen == null)
                        pen = CreatePen(KnownColor.AntiqueWhite);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Aqua color.
        /// </summary>
        /// <value>A pen with Aqua color.</value>
        public static PdfPen Aqua 
        {
            get 
            { 
                // The lock is held while CreatePen runs, so a slow pen creation delays every other
                // colour request.
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Aqua))
                        pen = PdfPens.penCache[KnownColor.Aqua] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Aqua);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Aquamarine color.
        /// </summary>
        /// <value>A pen with Aquamarine color.</value>
        public static PdfPen Aquamarine
        {
            get
            {
                // The key passed to ContainsKey, the indexer and CreatePen must be the same
                // colour. A mismatch would return or cache a pen under the wrong name.
                lock(PdfPens.penCache )
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Aquamarine))
                        pen = PdfPens.penCache[KnownColor.Aquamarine] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Aquamarine);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Azure color.
        /// </summary>
        /// <value>A pen with Azure color.</value>
        public static PdfPen Azure 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Azure))
                        pen = PdfPens.penCache[KnownColor.Azure] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Azure);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Beige color.
        /// </summary>
        /// <value>A pen with Beige color.</value>
        public static PdfPen Beige 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Beige))
                        pen = PdfPens.penCache[KnownColor.Beige] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Beige);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Bisque color.
        /// </summary>
        /// <value>A pen with Bisque color.</value>
        public static PdfPen Bisque 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Bisque))
                        pen = PdfPens.penCache[KnownColor.Bisque] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Bisque);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Black color.
        /// </summary>
        /// <value>A pen with Black color.</value>
        public static PdfPen Black
        {
            get
            {
                // Black follows the same rule. The first call creates the pen, and later calls get
                // whatever object is stored under KnownColor.Black.
                lock(PdfPens.penCache )
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Black))
                        pen = PdfPens.penCache[KnownColor.Black] as PdfPen;

                    // A null result here means either no entry or a stored value of another type.
                    // Both are treated as a cache miss.
                    if (pen == null)
                        pen = CreatePen(KnownColor.Black);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with BlanchedAlmond color.
        /// </summary>
        /// <value>A pen with BlanchedAlmond color.</value>
        public static PdfPen BlanchedAlmond 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.BlanchedAlmond))
                        pen = PdfPens.penCache[KnownColor.BlanchedAlmond] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.BlanchedAlmond);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Blue color.
        /// </summary>
        /// <value>A pen with Blue color.</value>
        public static PdfPen Blue 
        {
            get 
            { 
                // The lock object must stay the shared penCache instance. Locking anything per
                // call would let two callers create the same pen at once.
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Blue))
                        pen = PdfPens.penCache[KnownColor.Blue] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Blue);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with BlueViolet color.
        /// </summary>
        /// <value>A pen with BlueViolet color.</value>
        public static PdfPen BlueViolet 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.BlueViolet))
                        pen = PdfPens.penCache[KnownColor.BlueViolet] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.BlueViolet);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with Brown color.
        /// </summary>
        /// <value>A pen with Brown color.</value>
        public static PdfPen Brown
        {
            get
            {
                // This uses the same check-then-read under one lock. Splitting it into two locked
                // steps would allow an entry to change between the check and the read.
                lock(PdfPens.penCache )
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.Brown))
                        pen = PdfPens.penCache[KnownColor.Brown] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.Brown);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with BurlyWood color.
        /// </summary>
        /// <value>A pen with BurlyWood color.</value>
        public static PdfPen BurlyWood 
        {
            get 
            { 
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.BurlyWood))
                        pen = PdfPens.penCache[KnownColor.BurlyWood] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.BurlyWood);
                    return pen;
                }
            }
        }

        /// <summary>
        /// Gets a pen with CadetBlue color.
        /// </summary>
        /// <value>A pen with CadetBlue color.</value>
        public static PdfPen CadetBlue 
        {
            get 
            { 
                // The key and the colour passed to CreatePen must stay identical, or later lookups
                // will miss and create a new pen each time.
                lock(PdfPens.penCache)
                {
                    PdfPen pen = null;
                    if (PdfPens.penCache.ContainsKey(KnownColor.CadetBlue))
                        pen = PdfPens.penCache[KnownColor.CadetBlue] as PdfPen;

                    if (pen == null)
                        pen = CreatePen(KnownColor.CadetBlue);
                    return pen;
                }
            }
        }


        #endregion

        byte pensFlag;
        string[] labels;
        long[] longValues;
        byte[] byteValues;
        float[] widths;
    }
}
