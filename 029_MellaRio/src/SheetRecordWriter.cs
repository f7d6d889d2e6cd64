using System.Collections;

internal partial class SheetRecordWriter
{
	#region Fields & Properties
	private CellRangeScanner context;
	private Allocator allocator;
	private ReceiveState primaryState;
	private ReceiveState secondaryState;
	internal ArrayList entries;
	private int[][] cellRanges;
	private bool[] processedFlags;
	private MellaRio.AxisTypes mode;
	private int recordIndex;
	private bool isDirty;
	private bool[] rowSkipped;
	private bool[] columnSkipped;
	private bool isRowOpen;
	private bool hasHeaderRow;
	internal bool IsMerged;
	internal bool IsCompact;
	internal bool IsVisible;
	private int indexStep = 1;
	private int loopCount;
	private int keyCounter;
	private Hashtable rowLabels = new Hashtable();
	private ArrayList excludedIndexes = new ArrayList();
	private Hashtable columnLabels = new Hashtable();
	internal static int DefaultStyleIndex;
	internal bool IsRebuilding;
	internal int CurrentIndex;
	private int leftOffset;
	private bool flushPending;
	private int columnCount;
	private int columnCount2;
	private Hashtable[,] cellTables;
	private Hashtable[,] borderNeighbourLinks;
	private ArrayList pendingAnnotations;
	private ArrayList completedItems;
	private ArrayList errorList;
	private ArrayList bindings;
	private ArrayList cellObjects;
	private ArrayList columnViews;
	private ArrayList cellViews;
	private int[][] rowIndexes;
	private int[][] colMap;
	#endregion
	internal SheetRecordWriter(CellRangeScanner scanner, Worksheet2 worksheet)
	{
		this.context = scanner;
		this.allocator = worksheet.Context();
		this.Run();
		return;
	}

	internal SheetRecordWriter(CellRangeScanner scanner)
	{
		this.context = scanner;
		this.allocator = scanner.Book.rob.Context();
		this.Run();
		return;
	}

	/// <summary>
	/// Sets the layout flags once, at construction. If there are no row, column or value fields,
	/// the table is treated as compact and merged and no further flags are set.
	/// </summary>
	private void Run()
	{
		if (this.context.Rows().anyp() == 0 && this.context.Columns().anyp() == 0 && this.context.Values().anyp() == 0)
		{
			this.IsCompact = true;
			this.IsMerged = true;
			return;
		}

		this.IsVisible = true;
		if (this.context.Values().anyp() == 0 && !this.context.ExpandedState())
		{
			this.IsVisible = false;
		}

		// Labels stay unmerged only when there is exactly one row field, more than one value
		// field, the kind is not Integer, and the current anchor is that row field. Any other
		// shape merges labels.
		if (this.context.GetKind() == NumberFormatId.Integer
			|| this.context.Rows().anyp() != 1
			|| this.context.Values().anyp() <= 1
			|| this.context.CurrentAnchor() != this.context.Rows().anyq(0))
		{
			this.IsMerged = true;
		}
		else
		{
			this.IsMerged = false;
		}

		if (this.context.Anchor != null)
		{
			this.mode = this.context.Anchor.kind;
			this.recordIndex = this.context.Anchor.GetRecordIndex();
		}

		// A calculated item on a column field opens an extra row, and one on a row field adds a
		// header row. Each break only leaves the item loop for that field, so every field is still
		// scanned.
		if (this.context.Data != null && this.context.Data.Items != null && this.context.Data.Items.Count != 0)
		{
			for (int i = 0; i < this.context.Columns().anyp(); i++)
			{
				PivotField2 field = this.context.Columns().anyq(i);
				for (int j = 0; j < field.GetItems().oqv(); j++)
				{
					CellRecord4 item = field.GetItems().oqu(j);
					if (item.IsCalculated())
					{
						this.isDirty = true;
						this.isRowOpen = true;
						break;
					}
				}
			}

			for (int i = 0; i < this.context.Rows().anyp(); i++)
			{
				PivotField2 field = this.context.Rows().anyq(i);
				for (int j = 0; j < field.GetItems().oqv(); j++)
				{
					CellRecord4 item = field.GetItems().oqu(j);
					if (item.IsCalculated())
					{
						this.isDirty = true;
						this.hasHeaderRow = true;
						break;
					}
				}
			}

			// Any non-empty Items collection marks the layout dirty, even when no calculated item
			// was found.
			this.isDirty = true;
		}

		// Each column field except the last adds one to the step, unless it has option 32 set and
		// is frozen. For example, three unfrozen column fields give a step of 3.
		for (int n = 0; n < this.context.Columns().anyp(); n++)
		{
			PivotField2 column = this.context.Columns().anyq(n);
			if (column.IsOption32Set() && column.GetIsFrozen())
			{
				continue;
			}

			if (n != this.context.Columns().anyp() - 1)
			{
				this.indexStep++;
			}
		}

		// A step of 1 drops to 0 only when the table is unlocked, not in Outline form, and has no
		// value fields.
		// the workbook's pivot layout adby (compact, outline or tabular) is held nowhere
#if MELLARIO_UNSETTLED_WORKBOOK_PIVOTLAYOUT
		if (!this.context.IsLocked2()
			&& this.context.Book.rob.Document().adby() != Session.Outline
			&& this.indexStep == 1
			&& this.context.Values().anyp() == 0)
		{
			this.indexStep = 0;
		}
#endif
	}

	internal void EmitAnnotation(CellFormat7 format)
	{
		var cursor = new SheetCursor(this.context.Items);
		this.context.Items.AddItem(cursor);
		cursor.index = this.context.Book.rob.Records().rgy().adrw(format);
		RecordFlags2 flags = new RecordFlags2();
		cursor.flags = flags;
		// The annotation row is written unsealed and visible, in group 3.
		flags.SetSealed(false);
		flags.SetHidden(false);
		flags.SetGroup(3);
		this.WriteRow(cursor);
	}
}
