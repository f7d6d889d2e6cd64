/*
 * Holds selection, hover, bounds and four stacks for a table row layout on LayoutBase2, plus a
 * node lookup built on first use. The public constructor passes a model and region to the base.
 * The parameterless one passes nulls and builds its own graphics context over a one-pixel EMF+
 * metafile. ParentControl and Renderer both reach the model through host cast to TableModel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class TableRowLayout : LayoutBase2
{
	internal BodyLayoutPass Marker { get; set; }

	/// <summary>
	/// Built on first read, so lookupTable stays null until then.
	/// </summary>
	private Dictionary<IHasIdentity, LayoutNode> Lookup
	{
		get
		{
			if (this.lookupTable == null)
			{
				this.lookupTable = new Dictionary<IHasIdentity, LayoutNode>();
			}
			return this.lookupTable;
		}
	}

	public ITableLayout Renderer
	{
		get
		{
			return this.ParentControl.GetTableLayout();
		}
	}

	public TableModel ParentControl
	{
		get
		{
			// Null when host is not a TableModel, and Renderer then throws on the call.
			return this.host as TableModel;
		}
	}

	public int SelectedIndex
	{
		get
		{
			// useIndex picks which selection is reported; both start at -1.
			if (this.useIndex)
			{
				return this.selectedRow;
			}
			return this.selectedColumn;
		}
	}

	internal float CellSpan
	{
		get
		{
			// Adds the first cell's bottom and top values, e.g. 4 + 6 gives 10; needs at least one
			// row with one cell.
			return (float)(((IHasIdentity)this.grid.Rows[0].Cells[0]).Identity().Bottom().Value() + ((IHasIdentity)this.grid.Rows[0].Cells[0]).Identity().Top().Value());
		}
	}

	public TableRowLayout(TableModel model, IRegion region) : base(model, region)
	{
		// -1 means nothing selected or hovered.
		this.selectedRow = -1;
		this.selectedColumn = -1;
		this.hoverIndex = -1;
		this.bounds = default(RectangleF);
		this.clipBounds = default(RectangleF);
		this.undoStack = new Stack();
		this.redoStack = new Stack();
		this.stateStack = new Stack();
		this.pendingStack = new Stack();
	}

	internal TableRowLayout() : base(null, null)
	{
		this.selectedRow = -1;
		this.selectedColumn = -1;
		this.hoverIndex = -1;
		this.bounds = default(RectangleF);
		this.clipBounds = default(RectangleF);
		this.undoStack = new Stack();
		this.redoStack = new Stack();
		this.stateStack = new Stack();
		this.pendingStack = new Stack();
		Image image;
		// The bitmap's graphics only supplies the device context for the metafile and is disposed
		// once the metafile exists.
		using (Bitmap bmp = new Bitmap(1, 1))
		using (Graphics graphics = Graphics.FromImage(bmp))
		{
			image = new Metafile(new MemoryStream(), graphics.GetHdc(), new RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
		}
		// Graphics over the metafile, in points with an empty size, becomes the stored context.
		FontResolver fontResolver = new FontResolver(Graphics.FromImage(image), GraphicsUnit.Point, default(SizeF));
		this.initialized = true;
		this.graphicsContext = fontResolver;
	}

	private int selectedRow;

	private int selectedColumn;

	private int hoverIndex;

	private RectangleF bounds;

	private RectangleF clipBounds;

	private Stack undoStack;

	private Stack redoStack;

	private Stack stateStack;

	private Stack pendingStack;

	private Dictionary<IHasIdentity, LayoutNode> lookupTable;
}
