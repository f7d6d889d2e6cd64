/*
 * Draws and measures a rotated text label, built from a name and page number, inside a text-box
 * viewport that this class creates and owns. Drawing and measuring both go through
 * RotatedTextHelper, using the viewport's canvas, font and colour plus the two pattern modes. Both
 * act only when Status is non-zero and IsOpen is true. Disposal releases the viewport once.
 */
using System;
using System.Drawing;

internal partial class CellRenderer : IDocumentReader
{
    private CellViewport viewport;
    private ErrorCode5 status;
	private int pageNumber;
    private PatternKind primaryMode;
    private PatternKind secondaryMode;
    private bool isOpen;
    private bool isReady;
    private bool disposed;

    internal bool IsReady
    {
        get => this.isReady;
        set => this.isReady = value;
    }

    private string sheetName = "";

    internal CellRenderer(PagePreview preview, object owner, AreaKind areaKind)
    {
        // The viewport is always built as a no-fill text box, whatever areaKind is passed in.
        this.viewport = new CellViewport(preview, owner, AreaKind.TextBox, BrushStyle.NoFill);
        this.pageNumber = 0;
        this.viewport.Fill().FillType = TextAlign.Left;
        this.primaryMode = PatternKind.Center;
        this.secondaryMode = PatternKind.Center;
        this.isReady = true;
    }

    internal CellViewport SheetContext => this.viewport;

    public ITextLayout Layout => this.viewport;

    public ErrorCode5 Status => this.status;

    public ErrorCode5 RenderState
    {
        set => this.status = value;
    }

    public string Name
    {
        get
        {
            // A non-empty sheet name takes precedence; otherwise the value from
            // RecordTableEnumerator.b is returned.
            if (this.sheetName != "")
                return this.sheetName;
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        }
    }

    public string SheetName
    {
        set => this.sheetName = value;
    }

	public int PageNumber
    {
        get => this.pageNumber;
        set
        {
            // Changing the page number clears IsReady. The flag becomes true again only in the
            // constructor or through the IsReady setter.
            this.pageNumber = value;
            this.IsReady = false;
        }
    }

    public PatternKind Primary => this.primaryMode;

    public PatternKind PrimaryMode
    {
        set => this.primaryMode = value;
    }

    public PatternKind SecondaryMode
    {
        get => this.secondaryMode;
        set => this.secondaryMode = value;
    }

    public bool IsOpen
    {
        get => this.isOpen;
        set => this.isOpen = value;
    }

    internal void Render()
    {
        // A zero status or a closed renderer draws nothing. UpdateBounds runs first so the text is
        // placed in the viewport's current bounds.
        if (this.Status != 0 && this.IsOpen)
        {
            this.viewport.UpdateBounds();
            RotatedTextHelper.DrawRotatedText(this.viewport.Preview().Canvas, this.viewport.Bounds, this.Name, this.PageNumber, this.viewport.Font(), this.viewport.Color(), this.Primary, this.SecondaryMode);
        }
    }

    internal Size MeasureSize(SizeF available)
    {
        Size size = new Size(0, 0);
        // When nothing can be drawn, the size stays 0 by 0.
        if (this.Status != 0 && this.IsOpen)
        {
            size = RotatedTextHelper.MeasureRotatedTextArea(this.viewport.Preview().Canvas, this.Name, this.PageNumber, this.viewport.Font(), available, this.Primary, this.SecondaryMode);
        }
        // The result is written back even when it is empty, so a hidden label takes up no area in
        // the viewport.
        this.viewport.OriginalBounds.Size = size;
        return size;
    }

    ~CellRenderer()
    {
        // The finalizer passes false, so the managed viewport is not touched on this path.
        this.DisposeCore(false);
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void DisposeCore(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing.
        if (this.disposed)
            return;
        if (disposing && this.viewport != null)
            this.viewport.Dispose();
        this.disposed = true;
    }
}
