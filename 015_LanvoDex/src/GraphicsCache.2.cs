/*
 * Keeps two 256-slot tables of drawing objects, indexed by byte, plus a Graphics bound to a 1x1
 * bitmap, and releases all of them together. Each setter disposes the disposable object a slot
 * held before storing the new one. Dispose releases both tables first, then the Graphics, then its
 * bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsCache : IDisposable
{
    public Graphics GetGraphics() { return new_graphics; }

    private const int MAX_INDEX = 255;

    private object[] objectcache;
    private object[] secondarycache;

    private Graphics new_graphics;
    private Image dummy;

    public GraphicsCache()
    {
        // The Graphics is drawn from a 1x1 bitmap so it exists without any window, and the bitmap
        // is disposed only after the Graphics.
        dummy = new Bitmap(1, 1);
        new_graphics = Graphics.FromImage(dummy);
        objectcache = new object[256];
        secondarycache = new object[256];
    }
    public void Dispose() { DisposeObjectCache(); }

    #region object cache handling

    /// <summary>
    /// Returns null when the slot is empty or holds an object of another type.
    /// </summary>
    public Font GetFont(int idx) { idx &= 0xff; return GetItem(idx) as Font; }
    public Brush GetBrush(int idx) { idx &= 0xff; return GetItem(idx) as Brush; }

    public Pen GetPen(int idx) { idx &= 0xff; return GetItem(idx) as Pen; }
    public void SetPen(int idx, Pen val) { idx &= 0xff; SetItem(idx, (object)val); }

    /// <summary>
    /// Masking with 0xff maps any int into 0..255, so 300 becomes 44 and -1 becomes 255, and the
    /// range checks that follow never reject an index.
    /// </summary>
    public object GetItem(int idx) { idx &= 0xff; if (idx < 0) return null; if (idx >= objectcache.Length) return null; return objectcache[idx]; }
    /// <summary>
    /// A null value leaves the slot and its object untouched, so a slot cannot be cleared once set.
    /// Storing the same object again keeps it without disposing it.
    /// </summary>
    public void SetItem(int idx, object val) { IDisposable olditem; idx &= 0xff; if (idx < 0) return; if (idx >= objectcache.Length) return; if (val == null) return; olditem = objectcache[idx] as IDisposable; if (olditem != null && !ReferenceEquals(olditem, val)) olditem.Dispose(); objectcache[idx] = val; }

    public object GetSecondaryItem(int idx) { object objecttocache = null; idx &= 0xff; if (idx < 0) return null; if (idx >= secondarycache.Length) return null; objecttocache = secondarycache[idx]; return objecttocache; }
    /// <summary>
    /// Unlike SetItem, storing the same object again disposes it before keeping it.
    /// </summary>
    public void SetSecondaryItem(int idx, object val) { IDisposable olditem; idx &= 0xff; if (idx < 0) return; if (idx >= secondarycache.Length) return; if (val == null) return; olditem = secondarycache[idx] as IDisposable; if (olditem != null) olditem.Dispose(); secondarycache[idx] = val; }

    void DisposeObjectCache()
    {
        // Only disposable entries are disposed and cleared one by one, and then the whole array is
        // dropped.
        if (objectcache != null) { for (int i = 0; i < objectcache.Length; i++) { IDisposable col = objectcache[i] as IDisposable; if (col != null) { col.Dispose(); objectcache[i] = null; } } objectcache = null; }

        if (secondarycache != null)
        {
            for (int i = 0; i < secondarycache.Length; i++)
            {
                IDisposable col = secondarycache[i] as IDisposable;
                if (col != null)
                {
                    col.Dispose();
                    secondarycache[i] = null;
                }
            }
            secondarycache = null;
        }

        if (new_graphics != null)
        {
            new_graphics.Dispose();
            new_graphics = null;
        }

        if (dummy != null)
        {
            dummy.Dispose();
            dummy = null;
        }
    }

    #endregion
}
