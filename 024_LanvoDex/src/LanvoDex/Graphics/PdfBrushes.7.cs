/*
 * Supplies a run of named-colour brushes, PaleVioletRed through SandyBrown, as static read-only
 * properties on the partial PdfBrushes class. Every getter follows the same steps. It takes the
 * lock on the shared brushCache dictionary and looks up its own KnownColor key. If no PdfBrush is
 * found under that key, it asks CreateBrush for one. These getters only read from brushCache and
 * never write to it, so whether a created brush is reused on later calls depends on CreateBrush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Predefined PdfBrushes.
    /// </summary>
    public sealed partial class PdfBrushes
    {
        /// <summary>
        /// Gets the PaleVioletRed brush.
        /// </summary>
        /// <value>The PaleVioletRed.</value>
        public static PdfBrush PaleVioletRed
        {
            // Resolves the PaleVioletRed brush inside one locked block: look up the cache, fall
            // back to CreateBrush, then return. The other getters in this class part repeat these
            // steps with only the KnownColor key changed.
            get
            {
                // The local is the same dictionary instance as brushCache. Every colour getter
                // therefore locks one shared object and waits behind any other getter, for any
                // colour, that currently holds it.
                Dictionary<Object, Object> lockObject = brushCache;
                // Holding the lock across both the lookup and the creation makes check-then-create
                // a single step for other code that also locks brushCache. C# locks are reentrant,
                // so the same thread can lock brushCache again inside CreateBrush without blocking
                // itself.
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    // The KnownColor value is boxed to Object for the key. Boxed enums compare by
                    // value, so a separately boxed KnownColor.PaleVioletRed still finds the stored
                    // entry.
                    if (brushCache.ContainsKey(KnownColor.PaleVioletRed))
                    {
                        // The 'as' cast returns null instead of throwing when the stored value is
                        // null or is not a PdfBrush, which routes that case to creation below.
                        brush = brushCache[KnownColor.PaleVioletRed] as PdfBrush;
                    }
                    // A null result here covers two cases: the key is absent, or the key is
                    // present but holds no usable PdfBrush.
                    if (brush == null)
                    {
                        // The getter does not store this result in brushCache itself, so it can
                        // only be reused if CreateBrush records it.
                        brush = CreateBrush(KnownColor.PaleVioletRed);
                    }
                    // Returning from inside the lock block still releases the monitor when control
                    // leaves the block.
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the PapayaWhip brush.
        /// </summary>
        /// <value>The PapayaWhip.</value>
        public static PdfBrush PapayaWhip
        {
            // Same cache-or-create steps, keyed by KnownColor.PapayaWhip. Because each getter uses
            // its own key, a brush cached for one colour is never returned for another.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PapayaWhip))
                    {
                        brush = brushCache[KnownColor.PapayaWhip] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.PapayaWhip);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the PeachPuff brush.
        /// </summary>
        /// <value>The PeachPuff.</value>
        public static PdfBrush PeachPuff
        {
            // Same steps for KnownColor.PeachPuff. A non-brush value stored under this key is
            // treated as a miss.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PeachPuff))
                    {
                        brush = brushCache[KnownColor.PeachPuff] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.PeachPuff);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Peru brush.
        /// </summary>
        /// <value>The Peru.</value>
        public static PdfBrush Peru
        {
            // Same steps for KnownColor.Peru, run entirely under the shared brushCache lock.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Peru))
                    {
                        brush = brushCache[KnownColor.Peru] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Peru);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Pink brush.
        /// </summary>
        /// <value>The Pink.</value>
        public static PdfBrush Pink
        {
            // Same steps for KnownColor.Pink.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Pink))
                    {
                        brush = brushCache[KnownColor.Pink] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Pink);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Plum brush.
        /// </summary>
        /// <value>The Plum.</value>
        public static PdfBrush Plum
        {
            // Same steps for KnownColor.Plum. Concurrent callers for any colour are serialized on
            // brushCache.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Plum))
                    {
                        brush = brushCache[KnownColor.Plum] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Plum);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the PowderBlue brush.
        /// </summary>
        /// <value>The PowderBlue.</value>
        public static PdfBrush PowderBlue
        {
            // Same steps for KnownColor.PowderBlue.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.PowderBlue))
                    {
                        brush = brushCache[KnownColor.PowderBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.PowderBlue);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Purple brush.
        /// </summary>
        /// <value>The Purple.</value>
        public static PdfBrush Purple {
            // Same steps for KnownColor.Purple.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Purple))
                    {
                        brush = brushCache[KnownColor.Purple] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Purple);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Red brush.
        /// </summary>
        /// <value>The Red.</value>
        public static PdfBrush Red
        {
            // Same steps for KnownColor.Red. For example, on a first call with no Red entry,
            // ContainsKey is false, brush stays null, and CreateBrush(KnownColor.Red) supplies the
            // result. On a later call, if a PdfBrush is stored under Red, that object is returned
            // and CreateBrush is skipped.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Red))
                    {
                        brush = brushCache[KnownColor.Red] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Red);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the RosyBrown brush.
        /// </summary>
        /// <value>The RosyBrown.</value>
        public static PdfBrush RosyBrown
        {
            // Same steps for KnownColor.RosyBrown.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.RosyBrown))
                    {
                        brush = brushCache[KnownColor.RosyBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.RosyBrown);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the RoyalBlue brush.
        /// </summary>
        /// <value>The RoyalBlue.</value>
        public static PdfBrush RoyalBlue
        {
            // Same steps for KnownColor.RoyalBlue.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.RoyalBlue))
                    {
                        brush = brushCache[KnownColor.RoyalBlue] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.RoyalBlue);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the SaddleBrown brush.
        /// </summary>
        /// <value>The SaddleBrown.</value>
        public static PdfBrush SaddleBrown
        {
            // Same steps for KnownColor.SaddleBrown.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.SaddleBrown))
                    {
                        brush = brushCache[KnownColor.SaddleBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.SaddleBrown);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the Salmon brush.
        /// </summary>
        /// <value>The Salmon.</value>
        public static PdfBrush Salmon
        {
            // Same steps for KnownColor.Salmon.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.Salmon))
                    {
                        brush = brushCache[KnownColor.Salmon] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        brush = CreateBrush(KnownColor.Salmon);
                    }
                    return brush;
                }
            }
        }
        /// <summary>
        /// Gets the SandyBrown brush.
        /// </summary>
        /// <value>The SandyBrown.</value>
        public static PdfBrush SandyBrown
        {
            // Same steps for KnownColor.SandyBrown, the last colour in this part of the class.
            get
            {
                Dictionary<Object, Object> lockObject = brushCache;
                lock (lockObject)
                {
                    PdfBrush brush = null;
                    if (brushCache.ContainsKey(KnownColor.SandyBrown))
                    {
                        brush = brushCache[KnownColor.SandyBrown] as PdfBrush;
                    }
                    if (brush == null)
                    {
                        // As in every getter here, creation happens while the brushCache lock is
                        // held, so a slow CreateBrush delays every other colour getter waiting on
                        // that lock.
                        brush = CreateBrush(KnownColor.SandyBrown);
                    }
                    return brush;
                }
            }
        }
    }
}
