/*
 * Gives callers a Graphics object drawn from a one-pixel bitmap, plus two 256-entry object tables
 * addressed by integer index. Each index is masked into 0..255 before use. Storing an object
 * disposes the disposable one it displaces, and Dispose releases every stored disposable object,
 * then the Graphics, then the bitmap.
 */
using System;
using System.Drawing;

internal class GraphicsCache : IDisposable
{
    /// <summary>
    /// Masking with 255 maps any int, negative ones included, into 0..255; for example 300 becomes
    /// 44 and -1 becomes 255.
    /// </summary>
    private const int SlotMask = 255;
    private object[] mSlots;
    private object[] mAuxSlots;
    private System.Drawing.Graphics mGraphics;
    private Image mImage;

    public System.Drawing.Graphics Graphics
    {
        get
        {
            return mGraphics;
        }
    }

    public GraphicsCache()
    {
        // The bitmap serves only as the surface for Graphics.FromImage, and Release disposes the
        // Graphics before this image.
        mImage = new Bitmap(1, 1);
        mGraphics = System.Drawing.Graphics.FromImage(mImage);
        mSlots = new object[256];
        mAuxSlots = new object[256];
    }

    public void Dispose()
    {
        Release();
    }

    public Font GetFont(int index)
    {
        index &= SlotMask;
        // Fonts, brushes and pens share one table, so a slot holding a Pen makes GetFont return
        // null instead of throwing.
        Font font = GetSlot(index) as Font;
        return font;
    }

    public Brush GetBrush(int index)
    {
        index &= SlotMask;
        Brush brush = GetSlot(index) as Brush;
        return brush;
    }

    public Pen GetPen(int index)
    {
        index &= SlotMask;
        Pen pen = GetSlot(index) as Pen;
        return pen;
    }

    public void SetPen(int index, Pen pen)
    {
        index &= SlotMask;
        SetSlot(index, pen);
    }

    public object GetSlot(int index)
    {
        object value = null;
        index &= SlotMask;
        if (index >= 0 && index < mSlots.Length)
        {
            value = mSlots[index];
        }
        return value;
    }

    public void SetSlot(int index, object value)
    {
        index &= SlotMask;
        // A null value is ignored, so a slot cannot be cleared here; only Release empties slots.
        if (index < 0 || index >= mSlots.Length || value == null)
        {
            return;
        }
        IDisposable old = mSlots[index] as IDisposable;
        // The old object is disposed only when a different object replaces it, so storing the same
        // Pen twice leaves it usable.
        if (old != null && !ReferenceEquals(old, value))
        {
            old.Dispose();
        }
        mSlots[index] = value;
    }

    public object GetAuxSlot(int index)
    {
        object value = null;
        index &= SlotMask;
        if (index >= 0 && index < mAuxSlots.Length)
        {
            value = mAuxSlots[index];
        }
        return value;
    }

    public void SetAuxSlot(int index, object value)
    {
        index &= SlotMask;
        if (index < 0 || index >= mAuxSlots.Length || value == null)
        {
            return;
        }
        IDisposable old = mAuxSlots[index] as IDisposable;
        // A disposable object already in this slot is disposed before the new value is stored.
        if (old != null)
        {
            old.Dispose();
        }
        mAuxSlots[index] = value;
    }

    private void Release()
    {
        // Each field is set to null after disposal, so a second Dispose call does nothing.
        if (mSlots != null)
        {
            for (int i = 0; i < mSlots.Length; i++)
            {
                IDisposable item = mSlots[i] as IDisposable;
                if (item != null)
                {
                    item.Dispose();
                    mSlots[i] = null;
                }
            }
            mSlots = null;
        }
        if (mAuxSlots != null)
        {
            for (int i = 0; i < mAuxSlots.Length; i++)
            {
                IDisposable item = mAuxSlots[i] as IDisposable;
                if (item != null)
                {
                    item.Dispose();
                    mAuxSlots[i] = null;
                }
            }
            mAuxSlots = null;
        }
        if (mGraphics != null)
        {
            mGraphics.Dispose();
            mGraphics = null;
        }
        if (mImage != null)
        {
            mImage.Dispose();
            mImage = null;
        }
    }
}
