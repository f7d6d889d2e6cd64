/*
 * Holds a Graphics made from a 1x1 bitmap, plus two 256-slot object tables for fonts, brushes,
 * pens and other values. Both tables are addressed by an index masked to 0-255. Setting a slot
 * disposes the disposable value it replaces. Dispose releases every disposable in both tables,
 * then the Graphics, then the bitmap.
 */
using System;
using System.Drawing;

internal class GraphicsCache : IDisposable
{
    public GraphicsCache()
    {
        // The bitmap only serves as the surface for graphics, so DisposeObjects releases graphics
        // before it.
        this.image = new Bitmap(1, 1);
        this.graphics = System.Drawing.Graphics.FromImage(this.image);
        this.objects = new object[256];
        this.secondaryObjects = new object[256];
    }

    public void Dispose()
    {
        this.DisposeObjects();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Graphics Graphics()
    {
        return this.graphics;
    }

    public Font GetFont(int index)
    {
        // Masking maps any int into 0-255, so -1 becomes 255 and 300 becomes 44; the as cast
        // yields null for an empty slot or one holding another type.
        index &= 255;
        return this.GetSlot(index) as Font;
    }

    public Brush GetBrush(int index)
    {
        index &= 255;
        return this.GetSlot(index) as Brush;
    }

    public Pen GetPen(int index)
    {
        index &= 255;
        return this.GetSlot(index) as Pen;
    }

    public void SetPen(int index, Pen pen)
    {
        index &= 255;
        this.SetSlot(index, pen);
    }

    public object GetSlot(int index)
    {
        object result = null;
        index &= 255;
        // After masking, the index is in 0-255, which fits the 256-slot table.
        if (index >= 0 && index < this.objects.Length)
        {
            result = this.objects[index];
        }
        return result;
    }

    public void SetSlot(int index, object value)
    {
        index &= 255;
        if (index >= 0 && index < this.objects.Length)
        {
            // A null value is ignored, so SetSlot cannot clear a slot. The old value is disposed
            // unless the same object is being stored again, which keeps a re-set pen usable.
            if (value != null)
            {
                IDisposable disposable = this.objects[index] as IDisposable;
                if (disposable != null && !ReferenceEquals(disposable, value))
                {
                    disposable.Dispose();
                }
                this.objects[index] = value;
            }
        }
    }

    public object GetSecondarySlot(int index)
    {
        object result = null;
        index &= 255;
        if (index >= 0 && index < this.secondaryObjects.Length)
        {
            result = this.secondaryObjects[index];
        }
        return result;
    }

    public void SetSecondarySlot(int index, object value)
    {
        index &= 255;
        if (index >= 0 && index < this.secondaryObjects.Length)
        {
            if (value != null)
            {
                // Unlike SetSlot, there is no same-object check here: the previous disposable is
                // disposed whatever value replaces it.
                IDisposable disposable = this.secondaryObjects[index] as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                this.secondaryObjects[index] = value;
            }
        }
    }

    void DisposeObjects()
    {
        if (this.objects != null)
        {
            for (int i = 0; i < this.objects.Length; i++)
            {
                IDisposable disposable = this.objects[i] as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                    this.objects[i] = null;
                }
            }
            // Nulling the table makes a second Dispose call skip this block.
            this.objects = null;
        }
        if (this.secondaryObjects != null)
        {
            for (int j = 0; j < this.secondaryObjects.Length; j++)
            {
                IDisposable disposable2 = this.secondaryObjects[j] as IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                    this.secondaryObjects[j] = null;
                }
            }
            this.secondaryObjects = null;
        }
        // Graphics is released before the bitmap it was created from.
        if (this.graphics != null)
        {
            this.graphics.Dispose();
            this.graphics = null;
        }
        if (this.image != null)
        {
            this.image.Dispose();
            this.image = null;
        }
    }

    const int IndexMask = 255;

    object[] objects;

    object[] secondaryObjects;

    Graphics graphics;

    Image image;
}
