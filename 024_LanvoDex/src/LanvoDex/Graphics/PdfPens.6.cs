/*
 * Exposes a run of named pens, LightYellow through MediumVioletRed, as static properties of the
 * partial PdfPens class, each keyed by a KnownColor value. Every getter takes the monitor on the
 * shared penCache object and looks for an entry for its color, returning that entry when it is a
 * non-null PdfPen. Otherwise the getter passes the color to RegisterColor and returns what that
 * call gives back, still inside the lock. Reads of these properties on different threads are
 * therefore serialized on penCache, and so is any other code that locks the same object.
 */
using System.Threading;
using System.Drawing;
using System.Drawing.Text;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfPens
    {
        #region Properties

#pragma warning disable 1591
        /// <summary>
        /// Warning 1591, about missing XML documentation, is suppressed around these properties, so
        /// they carry no doc comments. This getter is the template repeated for every color below;
        /// only the KnownColor value changes.
        /// </summary>
        public static PdfPen LightYellow
        {
            get
            {
                PdfPen pen;
    			// Monitor.Enter is called before the try, so the finally only runs once the lock
    			// is actually held; calling Enter inside the try could reach Monitor.Exit on a
    			// lock that was never taken.
    			Monitor.Enter(penCache);
            	try
                {
                // ContainsKey and the indexer read below run under the same lock, so other code
                // that also locks penCache cannot change this entry between the check and the
                // read.
                if(penCache.ContainsKey(KnownColor.LightYellow))
                {
    				// The as cast yields null instead of throwing when the stored value is not a
    				// PdfPen, so a mismatched entry drops through to registration rather than
    				// failing.
    				pen = penCache[KnownColor.LightYellow] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                // Reached either when penCache has no LightYellow key or when its value is not a
                // usable PdfPen. RegisterColor runs while the lock is still held, so two threads
                // missing the same color cannot both be inside this call at once.
                pen = PdfPens.RegisterColor(KnownColor.LightYellow);
                return pen;
                }
                finally
                {
                	// Runs on every exit from the try, including both returns and any exception
                	// thrown by RegisterColor, so the monitor is not left held.
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen Lime
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                // Worked case: if penCache holds a PdfPen under KnownColor.Lime, ContainsKey is
                // true, the cast succeeds, and that same instance is returned without calling
                // RegisterColor.
                if(penCache.ContainsKey(KnownColor.Lime))
                {
    				pen = penCache[KnownColor.Lime] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                // Worked case: when penCache has no Lime key, the check above is false and control
                // comes straight here, skipping the cast entirely.
                pen = PdfPens.RegisterColor(KnownColor.Lime);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen LimeGreen
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.LimeGreen))
                {
    				pen = penCache[KnownColor.LimeGreen] as PdfPen;
                	// A key that is present but maps to null also lands at registration:
                	// ContainsKey is true, but the cast gives null, so the early return is
                	// skipped.
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.LimeGreen);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen Linen
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.Linen))
                {
    				pen = penCache[KnownColor.Linen] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                // Whatever RegisterColor returns, null included, is passed back unchanged; the
                // getter makes no further check on it.
                pen = PdfPens.RegisterColor(KnownColor.Linen);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen Magenta
        {
            get
            {
                PdfPen pen;
    			// Monitor is reentrant, so if code called from inside this block locks penCache
    			// again on the same thread, that thread does not block on itself.
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.Magenta))
                {
    				pen = penCache[KnownColor.Magenta] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.Magenta);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen Maroon
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.Maroon))
                {
    				pen = penCache[KnownColor.Maroon] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.Maroon);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumAquamarine
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                // The lock covers the lookup and, on a miss, the whole RegisterColor call, so a
                // slow registration delays every other thread waiting on penCache.
                if(penCache.ContainsKey(KnownColor.MediumAquamarine))
                {
    				pen = penCache[KnownColor.MediumAquamarine] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumAquamarine);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumBlue
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumBlue))
                {
    				pen = penCache[KnownColor.MediumBlue] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumBlue);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumOrchid
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumOrchid))
                {
    				pen = penCache[KnownColor.MediumOrchid] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumOrchid);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumPurple
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumPurple))
                {
    				pen = penCache[KnownColor.MediumPurple] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                // The cache object is also the lock, so code that reads or writes penCache without
                // entering its monitor gets no ordering against this getter.
                pen = PdfPens.RegisterColor(KnownColor.MediumPurple);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumSeaGreen
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumSeaGreen))
                {
    				pen = penCache[KnownColor.MediumSeaGreen] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumSeaGreen);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumSlateBlue
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumSlateBlue))
                {
    				pen = penCache[KnownColor.MediumSlateBlue] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumSlateBlue);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumSpringGreen
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumSpringGreen))
                {
    				pen = penCache[KnownColor.MediumSpringGreen] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumSpringGreen);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumTurquoise
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                if(penCache.ContainsKey(KnownColor.MediumTurquoise))
                {
    				pen = penCache[KnownColor.MediumTurquoise] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumTurquoise);
                return pen;
                }
                finally
                {
                	Monitor.Exit(penCache);
                }
            }
        }

        public static PdfPen MediumVioletRed
        {
            get
            {
                PdfPen pen;
    			Monitor.Enter(penCache);
            	try
                {
                // The key check and the cast work together as a two-step test: a key must exist
                // and its value must be a non-null PdfPen before the cached value is reused.
                if(penCache.ContainsKey(KnownColor.MediumVioletRed))
                {
    				pen = penCache[KnownColor.MediumVioletRed] as PdfPen;
                	if(pen != null)
                    {
                		return pen;
                    }
                }
                pen = PdfPens.RegisterColor(KnownColor.MediumVioletRed);
                return pen;
                }
                finally
                {
                	// As in every getter here, the return value is already chosen before the
                	// finally releases penCache, so the caller goes on to use the pen outside the
                	// lock.
                	Monitor.Exit(penCache);
                }
            }
        }
#pragma warning restore 1591

        #endregion
    }
}
