/*
 * Holds a picture's shape, size, scale, raw image bytes and display flags, filled in by
 * constructors that chain: each richer overload calls a simpler one and then overrides fields. The
 * scale comes from the shape and is replaced only by a positive argument, and the other methods
 * read or write single fields.
 */
using System;
using System.Drawing;

internal partial class PictureShape2 : IPageLayout
{
    private float scale;
    private Byte[] imageData;

    private bool compressed;
    private bool mirrored;
    private bool locked;
    private bool hidden;
    private bool selected;

    private PolygonPath shapeTag;
     /// <summary>
     /// Rejects a null shape first, so every overload that chains here also throws on null.
     /// </summary>
     internal PictureShape2(ShapeObject2 shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b ("", 6));
        }

        container = shape;
        
        scale = (float) shape.GetScale ();
    }

    internal PictureShape2(ShapeObject2 shape, SizeF size) : this(shape)
    {
        this.size = size; 
    }

    internal PictureShape2(ShapeObject2 shape, SizeF size, float scale) : this(shape, size)
    {
        // A scale of zero or below keeps the shape's value, e.g. passing -1 leaves GetScale()
        // equal to shape.GetScale().
        if (scale > 0)
            this.scale = scale; 
    }

    private SizeF size = SizeF.Empty;

    private RectangleF bounds = RectangleF.Empty;

    /// <summary>
    /// Builds a picture with no shape, so a scale of zero or below leaves the field at its default
    /// 0.
    /// </summary>
    internal PictureShape2(SizeF size, float scale)
    {
        this.size = size;
        if (scale > 0)
            this.scale = scale; 
    }

    internal PictureShape2(ShapeObject2 shape, SizeF size, float scale, Byte[] imageData, bool locked, bool compressed, bool hidden, bool mirrored) : this (shape, size, scale)
    {
        this.imageData = imageData; this.locked = locked; this.compressed = compressed; this.hidden = hidden; this.mirrored = mirrored;
    }

    /// <summary>
    /// Shallow copy: the clone shares the same imageData array and shapeTag object with the
    /// original, so changing their contents affects both.
    /// </summary>
    internal PictureShape2 Clone ()
    {
        return (PictureShape2) this.MemberwiseClone ();
    }

    internal float GetScale ()
    {
        return scale;
    }

    public RectangleF GetBounds ()
    {
        return this.bounds;
    }

    public void SetBounds (RectangleF value)
    {
        this.bounds = value;
    }

    internal ShapeObject2 GetContainer ()
    {
        return container;
    }

    internal SizeF GetSize ()
    {
        return size;
    }

    internal void SetSize (SizeF value)
    {
        size = value;
    }

    internal bool IsSelected ()
    {
        return this.selected;
    }

    internal bool IsHidden ()
    {
        return this.hidden;
    }

    internal bool IsLocked ()
    {
        return this.locked;
    }

    internal bool IsMirrored ()
    {
        return this.mirrored;
    }

    internal bool IsCompressed ()
    {
        return this.compressed;
    }

    /// <summary>
    /// Returns the stored array itself, so writing into it changes this picture's data.
    /// </summary>
    internal Byte[] GetImageData ()
    {
        return this.imageData;
    }

    internal PolygonPath GetShapeTag ()
    {
        return this.shapeTag;
    }

    internal void SetShapeTag (PolygonPath value)
    {
        this.shapeTag = value;
    }

    /// <summary>
    /// Returns false for every instance, whatever shapeTag holds.
    /// </summary>
    internal bool HasNoTag ()
    {
        return false;
    }

    internal bool IsDefault ()
    {
        return false;
    }
}
