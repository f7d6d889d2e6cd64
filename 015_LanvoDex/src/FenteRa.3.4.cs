using System;
using System.Windows.Forms;

internal class StockObjectCache
{
    /// <summary>
    /// Fills the shared stock table once per process with clones of system brushes, pens and the
    /// default control font, keyed 0–8 and 0xA–0x13; key 9 has no entry, so looking it up yields
    /// null from the Hashtable indexer.
    /// </summary>
    static StockObjectCache()
    {
        stockObjects = new System.Collections.Hashtable();
        stockObjects.Add(0, System.Drawing.Brushes.White.Clone() as System.Drawing.Brush);
        stockObjects.Add(1, System.Drawing.Brushes.LightGray.Clone() as System.Drawing.Brush);
        stockObjects.Add(2, System.Drawing.Brushes.Gray.Clone() as System.Drawing.Brush);
        stockObjects.Add(3, System.Drawing.Brushes.DarkGray.Clone() as System.Drawing.Brush);
        stockObjects.Add(4, System.Drawing.Brushes.Black.Clone() as System.Drawing.Brush);
        stockObjects.Add(5, System.Drawing.Brushes.Transparent.Clone() as System.Drawing.Brush);
        stockObjects.Add(6, System.Drawing.Pens.White.Clone() as System.Drawing.Pen);
        stockObjects.Add(7, System.Drawing.Pens.Black.Clone() as System.Drawing.Pen);
        stockObjects.Add(8, System.Drawing.Pens.Transparent.Clone() as System.Drawing.Pen);
        stockObjects.Add(0xA, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0xB, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0xC, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0xD, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0xE, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0xF, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0x10, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0x11, Control.DefaultFont.Clone() as System.Drawing.Font);
        stockObjects.Add(0x12, System.Drawing.Brushes.White.Clone() as System.Drawing.Brush);
        stockObjects.Add(0x13, System.Drawing.Pens.Black.Clone() as System.Drawing.Pen);
    }
    const uint StockFlag = 0x80000000;
    const int IndexMask = 0x7fffffff;
    static System.Collections.Hashtable stockObjects;

    System.Collections.Hashtable userObjects;
    /// <summary>
    /// Creates the per-instance user table on first use, so callers never see it null.
    /// </summary>
    protected internal System.Collections.Hashtable GetUserObjects()
    {
        if (userObjects == null)
            userObjects = new System.Collections.Hashtable();
        return userObjects;
    }

    System.Collections.ArrayList freeIndices;
    private System.Collections.ArrayList FreeIndices()
    {
        if (freeIndices == null)
            freeIndices = new System.Collections.ArrayList();
        return freeIndices;
    }

    /// <summary>
    /// Overwrites any object already stored at index; only a null value is rejected.
    /// </summary>
    public void SetAt(object value, int index)
    {
        if (value == null)
            throw new System.ArgumentNullException("{86B195A6-B7FC-4161-AA47-B838629CAED2}");
        GetUserObjects()[index] = value;
    }

    public void Add2(object value)
    {
        if (value == null)
            throw new System.ArgumentNullException("EA3A30E7-2271-4DD8-966E-C0192AE6CCFB");
        // Reuses the oldest released index first, else the table's Count. Released keys stay in
        // the table holding null, so Count never shrinks: add A→0, add B→1, release 0, then the
        // next two adds get 0 and then 2.
        int num = FreeIndices().Count > 0 ? (int)FreeIndices()[0] : GetUserObjects().Count;
        if (FreeIndices().Count > 0)
            FreeIndices().RemoveAt(0);
        SetAt(value, num);
    }

    public object GetItem(int index)
    {
        object obj = null;
        if (IsStockIndex(index))
            obj = GetStockItem(index);
        else
        {
            // Reading a released user index takes it back out of the free list, so Add2 will not
            // hand it out again; the read itself returns null for that slot.
            if (FreeIndices().Contains(index))
                FreeIndices().Remove(index);
            obj = GetUserObjects()[index];
        }
        return obj;
    }

    public object Release(int index)
    {
        // Returns the previous object and keeps the key with a null value; the Contains check
        // stops a repeated release from queuing the same index twice.
        object obj = GetUserObjects()[index];
        GetUserObjects()[index] = null;
        if (!FreeIndices().Contains(index))
            FreeIndices().Add(index);
        return obj;
    }

    public void ClearAll()
    {
        // Clears only the collections that already exist instead of creating them.
        if (userObjects != null)
            userObjects.Clear();
        if (freeIndices != null)
            freeIndices.Clear();
    }

    public bool IsStockValue(object value)
    {
        if (value == null)
            throw new System.ArgumentNullException("{902C24FF-2F56-4CF9-AB04-29D98493F47C}");
        // Compares against the table's own clones, so an object obtained from GetStockObject
        // matches.
        return stockObjects.ContainsValue(value);
    }

    public object GetStockObject(LanvoDex.Native.STOCK stock)
    {
        // Looks the enum value up directly, without the high bit that GetItem expects.
        return stockObjects[(int)stock];
    }

    private bool IsStockIndex(int index)
    {
        // A set bit 31 marks a stock handle: 0x80000004 as an int is negative and tests true here.
        return (index & 0x80000000) != 0;
    }

    private object GetStockItem(int index)
    {
        // Strips the marker bit, turning 0x80000004 into key 4, the black brush.
        index &= 0x7fffffff;
        return stockObjects[index];
    }
}

internal class PdfImage2 : IBitmapSurface
{
    private readonly RenderTarget renderTarget;

    private Brush2 brush;
    public PdfImage2(RenderTarget target, double alpha)
    {
        renderTarget = target;
        // Only Graphics2 targets are supported; any other target throws NotSupportedException.
        if (target is Graphics2)
            brush = new ColorBrush(DrawingConverter.ConvertColor(target, alpha));
        else
            throw new System.NotSupportedException();
    }

    public PdfImage2(RenderTarget target, double alpha, FontFile fontFile)
    {
        renderTarget = target;
        if (target is Graphics2)
            brush = new ColorBrush(DrawingConverter.ConvertColor(target, alpha));
        else
            throw new System.NotSupportedException();
    }

    /// <summary>
    /// Builds a texture brush from the image bytes and applies the matrix to it; renderTarget stays
    /// null here, so Surface returns null for such instances.
    /// </summary>
    public PdfImage2(byte[] imageData, TransformMatrix matrix)
    {
        brush = new TextureBrush2(imageData);
        (brush as TextureBrush2).Transform(matrix);
    }
    public object GetImplementation()
    {
        return brush;
    }

    public void SetImplementation(object value)
    {
        // The cast throws InvalidCastException for a non-Brush2 value; null is stored as is.
        brush = (Brush2)value;
    }

    private PathPainter pathPainter;
    public RenderTarget Surface()
    {
        return renderTarget;
    }

    public void Draw(IGraphicsContext context, float x, float y)
    {
        // Drawing through a context is not supported; every call throws.
        throw new System.NotSupportedException();
    }

    public void Dispose()
    {
    }
}
