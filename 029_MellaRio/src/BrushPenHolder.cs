/*
 * Holds a line format and a fill factory built for one page preview, both set up with the Parent
 * kind and an empty colour. Each is handed out either as its own type or through an interface
 * view. Dispose releases the fill factory once.
 */
using System;
using System.Drawing;

internal class BrushPenHolder : IWorkbookPart
{
    internal BrushPenHolder(PagePreview preview)
    {
        this.innerBrush = new LineFormat(preview, BrushStyle.Line);
        // Unlike the line format, the fill factory is also given this holder.
        this.outerPen = new BrushFactory(preview, this, AreaKind.Fill);
        this.outerPen.FillType = TextAlign.Parent;
        this.outerPen.SetSolidColor(Color.Empty);
        this.innerBrush.Kind(TextAlign.Parent);
        this.innerBrush.SetColor(Color.Empty);
    }

    internal LineFormat InnerBrush()
    {
        return this.innerBrush;
    }

    /// <summary>
    /// Returns the same object as InnerBrush, typed as the public BorderWriter view.
    /// </summary>
    public BorderWriter GetPrimaryPenView()
    {
        return this.innerBrush;
    }

    internal BrushFactory OuterPen()
    {
        return this.outerPen;
    }

    public BrushHost GetSecondaryPenView()
    {
        return this.outerPen;
    }

    ~BrushPenHolder()
    {
        this.ReleaseResources(false);
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls return early through the disposed flag. From the finalizer only the flag is
    /// set.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing && this.outerPen != null)
        {
            this.outerPen.Dispose();
        }
        this.disposed = true;
    }

    private BrushFactory outerPen;

    private LineFormat innerBrush;

    private bool disposed;
}
