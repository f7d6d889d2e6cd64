/*
 * Keeps two separate 256-slot tables of drawing objects keyed by integer ids, plus a Graphics
 * drawn on a private 1x1 bitmap. Every id is masked with 255 before use, so any int maps to a
 * slot. Storing into a slot disposes whatever disposable object it held. Dispose releases both
 * tables, then the Graphics, then the bitmap, and sets the tables to null, so no getter or setter
 * may be called after it.
 */
using System;
using System.Drawing;

internal class PDFPrinterCache : IDisposable
{
    /// <summary>
    /// mask applied to every slot index, giving the range [0..255]
    /// </summary>
    private const int securityWidgetCapacity = 255;

    /// <summary>
    /// primary resource slots
    /// </summary>
    object[] cachePools;

    /// <summary>
    /// secondary resource slots
    /// </summary>
    object[] resourcePools;

    Graphics baseGraphics = null;

    /// <summary>
    /// The bitmap exists only as a drawing target for baseGraphics and is owned and disposed by
    /// this cache.
    /// </summary>
    Image originalImage = null;

    public Graphics Surface
    {
        get { return this.baseGraphics; }
    }

    public PDFPrinterCache()
    {
        this.originalImage = new Bitmap(1, 1);
        // baseGraphics draws onto originalImage, so the bitmap must outlive it; releaseAll
        // disposes the Graphics first, then the image.
        this.baseGraphics = Graphics.FromImage(originalImage);
        cachePools = new object[256];
        resourcePools = new object[256];
    }

    public void Dispose()
    {
        this.releaseAll();
    }

    public Font GetFont(int securityWidgetId)
    {
        securityWidgetId &= securityWidgetCapacity;  // apply a modulo-like filter
        // Returns null when the slot is empty or holds an object of another type, because of the
        // as cast.
        return this.GetSlot(securityWidgetId) as Font;
    }

    public Brush GetBrush(int securityWidgetId)
    {
        securityWidgetId &= securityWidgetCapacity;  // apply a modulo-like filter
        return this.GetSlot(securityWidgetId) as Brush;
    }

    public Pen GetPen(int securityWidgetId)
    {
        securityWidgetId &= securityWidgetCapacity;  // apply a modulo-like filter
        return this.GetSlot(securityWidgetId) as Pen;
    }

    /// <summary>
    /// Fonts and brushes have no typed setter; they are stored through SetSlot, which shares the
    /// same primary table.
    /// </summary>
    public void SetPen(int securityWidgetId, Pen pen)
    {
        securityWidgetId &= securityWidgetCapacity;  // apply a modulo-like filter
        this.SetSlot(securityWidgetId, pen);
    }

    public object GetSlot(int index)
    {
        object ret = null;

        index &= securityWidgetCapacity; // apply a modulo-like filter

        if (index >= 0 && index < this.cachePools.Length)
            ret = this.cachePools[index];

        return ret;
    }

    public void SetSlot(int index, object obj)
    {
        index &= securityWidgetCapacity; // apply a modulo-like filter

        // A null obj is ignored, so a slot cannot be cleared this way and its old entry stays.
        if (index >= 0 && index < this.cachePools.Length && obj != null)
        {
            // The replaced object is disposed here, so callers must not keep using a resource once
            // another is stored in its slot.
            if (this.cachePools[index] is IDisposable oldResource)
            {
                oldResource.Dispose();
                oldResource = null;
            }
            this.cachePools[index] = obj;
        }
    }

    public object GetSecondarySlot(int index)
    {
        object ret = null;

        index &= securityWidgetCapacity; // apply a modulo-like filter

        if (index >= 0 && index < this.resourcePools.Length)
            ret = this.resourcePools[index];

        return ret;
    }

    /// <summary>
    /// Works like SetSlot but on the separate secondary table, so index 5 here and index 5 in the
    /// primary table are different entries.
    /// </summary>
    public void SetSecondarySlot(int index, object obj)
    {

        index &= securityWidgetCapacity; // apply a modulo-like filter

        if (index >= 0 && index < this.resourcePools.Length && obj != null)
        {
            if (this.resourcePools[index] is IDisposable oldResource)
            {
                oldResource.Dispose();
                oldResource = null;
            }
            this.resourcePools[index] = obj;
        }
    }

    private void releaseAll()
    {
        if (cachePools != null)
        {
            for (int k = 0; k < cachePools.Length; k++)
            {
                object obj = cachePools[k];
                // Non-disposable entries are left in place, but the whole array is dropped just
                // after the loop.
                if (obj is IDisposable resource)
                {
                    resource.Dispose();
                    cachePools[k] = null;
                }
            }
            cachePools = null;
        }
        if (resourcePools != null)
        {
            for (int k = 0; k < resourcePools.Length; k++)
            {
                object obj = resourcePools[k];
                if (obj is IDisposable resource)
                {
                    resource.Dispose();
                    resourcePools[k] = null;
                }
            }
            resourcePools = null;
        }
        if (baseGraphics != null)
        {
            baseGraphics.Dispose();
            baseGraphics = null;
        }
        if (originalImage != null)
        {
            originalImage.Dispose();
            originalImage = null;
        }
    }
}
