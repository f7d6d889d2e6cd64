/*
 * Exposes named colour brushes as static read-only properties, each backed by the shared
 * brushCache dictionary keyed by a boxed KnownColor value. Every getter takes the same lock on
 * brushCache and tries to read a PdfBrush stored under its colour. When the entry is missing or is
 * not a PdfBrush, it falls back to CreateCachedBrush. The getters share only that dictionary and
 * its lock, and none depends on another being called first. brushCache must already refer to a
 * dictionary before any getter runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Returns the brush for KnownColor.Chartreuse. Every property below repeats this getter
        /// and differs only in the KnownColor it passes, so a change to the lookup pattern has to
        /// be made in each one.
        /// </summary>
        public static PdfBrush Chartreuse
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                // Locking the shared dictionary instance keeps the lookup and any creation call
                // from interleaving with another getter in this class that locks the same object.
                // A null brushCache would make the lock statement throw ArgumentNullException. The
                // obj local only holds the locked reference.
                lock ((obj = PdfBrushes.brushCache))
                {
                    // The KnownColor key is boxed to Object. Dictionary compares boxed enums by
                    // value, so a separately boxed KnownColor.Chartreuse still finds the entry.
                    // ContainsKey guards the indexer, which would otherwise throw
                    // KeyNotFoundException on a miss. The as cast turns a present but non-PdfBrush
                    // value into null, which then takes the creation path.
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Chartreuse) ? (PdfBrushes.brushCache[KnownColor.Chartreuse] as PdfBrush) : null);
                    // Null covers both a missing key and an entry of the wrong type. On a hit,
                    // callers get the same PdfBrush instance that is stored in the dictionary.
                    if (pdfBrush == null)
                    {
                        // The creation call runs while the lock is still held, so no other getter
                        // here can read brushCache between the failed lookup and this call.
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Chartreuse);
                    }
                }
                // The result is returned after the lock is released, so callers use the brush
                // without holding the cache lock.
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same lookup-then-create pattern as Chartreuse, keyed by KnownColor.Chocolate.
        /// </summary>
        public static PdfBrush Chocolate
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    // A hit returns the stored PdfBrush, and a missing key or wrong-typed value
                    // yields null.
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Chocolate) ? (PdfBrushes.brushCache[KnownColor.Chocolate] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Chocolate);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.Coral.
        /// </summary>
        public static PdfBrush Coral
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Coral) ? (PdfBrushes.brushCache[KnownColor.Coral] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        // Reached only when the Coral lookup produced null, still inside the lock.
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Coral);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.CornflowerBlue.
        /// </summary>
        public static PdfBrush CornflowerBlue
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.CornflowerBlue) ? (PdfBrushes.brushCache[KnownColor.CornflowerBlue] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.CornflowerBlue);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.Cornsilk.
        /// </summary>
        public static PdfBrush Cornsilk
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Cornsilk) ? (PdfBrushes.brushCache[KnownColor.Cornsilk] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Cornsilk);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.Crimson.
        /// </summary>
        public static PdfBrush Crimson
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Crimson) ? (PdfBrushes.brushCache[KnownColor.Crimson] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Crimson);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.Cyan. The key is the enum member itself, not its
        /// colour value, so the entry is read under KnownColor.Cyan even when another KnownColor
        /// has equal components.
        /// </summary>
        public static PdfBrush Cyan
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.Cyan) ? (PdfBrushes.brushCache[KnownColor.Cyan] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.Cyan);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkBlue.
        /// </summary>
        public static PdfBrush DarkBlue
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkBlue) ? (PdfBrushes.brushCache[KnownColor.DarkBlue] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkBlue);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkCyan.
        /// </summary>
        public static PdfBrush DarkCyan
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkCyan) ? (PdfBrushes.brushCache[KnownColor.DarkCyan] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkCyan);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkGoldenrod.
        /// </summary>
        public static PdfBrush DarkGoldenrod
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkGoldenrod) ? (PdfBrushes.brushCache[KnownColor.DarkGoldenrod] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkGoldenrod);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkGray.
        /// </summary>
        public static PdfBrush DarkGray
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkGray) ? (PdfBrushes.brushCache[KnownColor.DarkGray] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkGray);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkGreen.
        /// </summary>
        public static PdfBrush DarkGreen
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkGreen) ? (PdfBrushes.brushCache[KnownColor.DarkGreen] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkGreen);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkKhaki.
        /// </summary>
        public static PdfBrush DarkKhaki
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkKhaki) ? (PdfBrushes.brushCache[KnownColor.DarkKhaki] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkKhaki);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkMagenta.
        /// </summary>
        public static PdfBrush DarkMagenta
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkMagenta) ? (PdfBrushes.brushCache[KnownColor.DarkMagenta] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkMagenta);
                    }
                }
                return pdfBrush;
            }
        }

        /// <summary>
        /// Same locked lookup for KnownColor.DarkOliveGreen, the last colour in this part of the
        /// class.
        /// </summary>
        public static PdfBrush DarkOliveGreen
        {
            get
            {
                PdfBrush pdfBrush;
                Dictionary<Object, Object> obj;
                lock ((obj = PdfBrushes.brushCache))
                {
                    pdfBrush = (PdfBrushes.brushCache.ContainsKey(KnownColor.DarkOliveGreen) ? (PdfBrushes.brushCache[KnownColor.DarkOliveGreen] as PdfBrush) : null);
                    if (pdfBrush == null)
                    {
                        // As in every getter, CreateCachedBrush is called only after a null lookup
                        // and before the lock is released.
                        pdfBrush = PdfBrushes.CreateCachedBrush(KnownColor.DarkOliveGreen);
                    }
                }
                return pdfBrush;
            }
        }
    }
}
