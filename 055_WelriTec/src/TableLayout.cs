/*
 * Holds the state for laying out a table: column widths and offsets, row heights, cell indexes,
 * saved layout stacks and a cache of laid-out boxes keyed by LayoutKey. The constructors either
 * wrap a cell sequence, take a layout context directly, or set up a stand-alone point-based text
 * measure.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Collections;
using WelriTec;
using Spire.Layouting;

internal partial class TableLayout : LayoutBase
{
	private const float DefaultSpacing = 16f;

	private const string DefaultUnit = "W";

	private bool rowsPending;

	private int firstIndex = -1;

	private int lastIndex = -1;

	private int cellIndex = -1;

	private double[] columnWidths;

	private double[] ColumnOffsets;

	private LayoutBox ContentContainer;

	private LayoutBox RowLayout;

	private double[] rowHeights;

	private int[] cellIndexes;

	protected bool allowRowBreak;

	private CellLayout[] cellLayouts;

	private LayoutState layoutState;

	private CellSequence cellSequence;

	private System.Drawing.RectangleF cellBounds = default(System.Drawing.RectangleF);

	private System.Drawing.RectangleF pageBounds = default(System.Drawing.RectangleF);

	private Stack saveStack = new Stack();

	private Stack layoutStack = new Stack();

	private Stack pendingStack = new Stack();

	private Dictionary<LayoutKey, LayoutBox> layoutCache;

	private Table table;

	private int startRow;

	private int endRow;

	private bool allowAutoFit;

	private int lastRowIndex;

	private bool heightsLocked;

	/// <summary>
	/// Created on first read, so a layout that never caches anything never allocates the
	/// dictionary.
	/// </summary>
	private Dictionary<LayoutKey, LayoutBox> LayoutCache
	{
		get
		{
			if (layoutCache == null)
			{
				layoutCache = new Dictionary<LayoutKey, LayoutBox>();
			}
			return layoutCache;
		}
	}

	public BoxSize LayoutResult
	{
		get
		{
			return ParentContext.GetSize();
		}
	}

	public LayoutContext ParentContext
	{
		get
		{
			return base.Parent as LayoutContext;
		}
	}

	/// <summary>
	/// Reports firstIndex while rows are still pending and lastIndex afterwards; right after the
	/// sequence constructor, that means -1 rather than the count-based last index.
	/// </summary>
	public int CellIndex
	{
		get
		{
			if (rowsPending)
			{
				return firstIndex;
			}
			return lastIndex;
		}
	}

	internal float LeftPadding
	{
		get
		{
			return table.TableFormat.Paddings.Left;
		}
	}

	public TableLayout(CellSequence sequence, LayoutOptions options)
		: base(sequence.GetContext(), options)
	{
		rowsPending = true;
		// Index of the last cell, so a sequence of 5 cells gives 4; an empty sequence gives -1,
		// matching the field's default.
		lastIndex = sequence.GetCount() - 1;
		cellSequence = sequence;
		allowAutoFit = true;
	}

	public TableLayout(LayoutContext context, LayoutOptions options)
		: base(context, options)
	{
	}

	internal TableLayout()
		: base(null, null)
	{
		// A 1x1 bitmap supplies a device context for an in-memory EMF+ dual metafile, whose
		// graphics then measures in points; OwnsMeasure marks this measure as owned by the layout.
		Bitmap bitmap = new Bitmap(1, 1);
		Image im;
		using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
		{
			im = new Metafile(new System.IO.MemoryStream(), graphics.GetHdc(), new System.Drawing.RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
		}
		GraphicsMeasure measure = new GraphicsMeasure(System.Drawing.Graphics.FromImage(im), GraphicsUnit.Point, SizeF.Empty);
		OwnsMeasure = true;
		Measure = measure;
	}
}
