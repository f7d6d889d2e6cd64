using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeCollection : CollectionBase
{
	private WorkbookContext m_workbook;
	private Worksheet2 m_sheet;
	private object m_parent;
	private ushort m_firstFreeId;
	private ChartWriter m_writer;
	private ArrayList m_relations;

	internal ArrayList GetRelations()
	{
		return m_relations;
	}

	internal ArrayList Relations
	{
		get
		{
			if (m_relations == null)
			{
				m_relations = new ArrayList();
			}
			return m_relations;
		}
		set
		{
			m_relations = value;
		}
	}

	internal ShapeCollection(WorkbookContext workbook, Worksheet2 sheet, ChunkSet section, object parent, int cacheSize)
	{
		m_parent = parent;
		m_workbook = workbook;
		m_sheet = sheet;
		if (cacheSize != -1)
		{
			m_writer = new ChartWriter(this, section, cacheSize);
		}
		else
		{
			m_writer = section.ResolveEntry(this, section);
		}
		m_firstFreeId = 0;
	}

	internal static ShapeKind GetShapeKind(CellErrorValue kind)
	{
		switch (kind)
		{
		case CellErrorValue.Rectangle:
			return ShapeKind.Rectangle;
		case CellErrorValue.RoundRectangle:
			return ShapeKind.AutoShape;
		case CellErrorValue.Ellipse:
			return ShapeKind.Oval;
		case CellErrorValue.Arc:
			return ShapeKind.Arc;
		default:
			return ShapeKind.AutoShape;
		}
	}

	// called by nothing built (ClearReferences and the ReleaseSegments only it calls); the sheet list releases no references (RemoveReference()), the chart no options (ApplyOptions())
#if MELLARIO_CLEARREFERENCES_UNUSED
	internal void ClearReferences()
	{
		foreach (DrawingObject item in this)
		{
			switch (item.Mode())
			{
			case ShapeKind.Rectangle:
				ReleaseSegments(((WorksheetAccessor)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.Oval:
				ReleaseSegments(((SectionLink)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.Arc:
				ReleaseSegments(((ChartDataFormat2)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.Chart:
			{
				SheetContext chart = ((StyledCell)item).Style25();
				chart.ApplyOptions(Workbook.GetOptions());
				break;
			}
			case ShapeKind.TextBox:
				ReleaseSegments(((SheetRecord3)item).GetProps(), 0);
				break;
			case ShapeKind.Button:
				ReleaseSegments(((Link2)item).GetProps(), 0);
				break;
			case ShapeKind.CheckBox:
				ReleaseSegments(((VisibilityController)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.OptionButton:
				ReleaseSegments(((DataItem)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.Label:
				ReleaseSegments(((PageView2)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.GroupBox:
				ReleaseSegments(((ChildCollector)item).GetPropsIfCreated(), 0);
				break;
			case ShapeKind.AutoShape:
				ReleaseSegments(((ParagraphFormat)item).GetPropsIfCreated(), 0);
				break;
			}
		}
	}

	internal void ReleaseSegments(RangeSegmenter segments, int span)
	{
		if (segments == null)
		{
			return;
		}
		if (segments.CurrentRange() == null)
		{
			segments.SetSpanSilently(span);
		}
		else
		{
			m_workbook.RemoveReference(segments.Range());
		}
		if (segments.Segments() == null || segments.Segments().Count == 0)
		{
			return;
		}
		segments.MergeSegments();
		foreach (CellReference item in segments.Segments())
		{
			if (item.CurrentTarget() != null)
			{
				m_workbook.RemoveReference(item.CurrentTarget());
			}
		}
	}
#endif

	internal ChartWriter Writer
	{
		get
		{
			return m_writer;
		}
	}

	internal ChunkSet Chunks
	{
		get
		{
			return m_writer.Writer();
		}
	}

	public DrawingObject this[int index]
	{
		get
		{
			return (DrawingObject)InnerList[index];
		}
	}

	public DrawingObject this[string name]
	{
		get
		{
			for (int index = 0; index < Count; index++)
			{
				if (string.Compare(this[index].Key(), name, true) == 0)
				{
					return this[index];
				}
			}
			return null;
		}
	}

	public DrawingObject AddCopy(DrawingObject source, int row, int rowOffset, int column, int columnOffset)
	{
		if (source.IsNestedShape())
		{
			return null;
		}
		PropertyBag options = new PropertyBag(false, CopyFlag.Shapes);
		DrawingObject copy = CopyShape(source, null, options);
		ScaleMode mode = copy.State();
		copy.State(ScaleMode.OneCell);
		int size = Sheet.Context().GetRowHeightPixels(row);
		rowOffset = (int)(rowOffset * RowFormat.DefaultHeight / size + 0.5);
		size = Sheet.Context().GetColumnWidth(column);
		columnOffset = (int)(columnOffset * RowFormat.DefaultWidth / size + 0.5);
		copy.Context.Anchor().Height(row);
		copy.Context.Anchor().Level(rowOffset);
		copy.Context.Anchor().Margin(column);
		copy.Context.Anchor().Index(columnOffset);
		copy.Context.Anchor().Span(source.GetWidthPixels());
		copy.Context.Anchor().Count(source.GetHeightPixels());
		copy.State(mode);
		return copy;
	}

	public VisibilityController AddCheckBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (IsInChart)
		{
			return null;
		}
		VisibilityController shape = new VisibilityController(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		m_sheet.CheckBoxes().Add(shape);
		return shape;
	}

	public SheetRecord3 AddTextBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		SheetRecord3 shape = new SheetRecord3(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		if (!IsInChart)
		{
			m_sheet.TextBoxes().Add(shape);
		}
		return shape;
	}

	public ColumnRange2 AddSpinner(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (IsInChart)
		{
			return null;
		}
		ColumnRange2 shape = new ColumnRange2(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public ScrollBarState AddScrollBar(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (IsInChart)
		{
			return null;
		}
		ScrollBarState shape = new ScrollBarState(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public DataItem AddOptionButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		DataItem shape = new DataItem(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public FormulaRecord2 AddListBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		FormulaRecord2 shape = new FormulaRecord2(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public SharedString AddComboBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		SharedString shape = new SharedString(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public ChildCollector AddGroupBox(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		ChildCollector shape = new ChildCollector(this);
		shape.Context.Anchor().Kind(ScaleMode.OneCell);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		shape.GetProps().Range().SetIntegerSize(8);
		shape.GetProps().Range().SetName(RecordTableEnumerator.GetString("", 0));
		shape.GetProps().IsDirty = true;
		Register(shape);
		return shape;
	}

	public Link2 AddButton(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		Link2 shape = new Link2(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public PageView2 AddLabel(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		PageView2 shape = new PageView2(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public PageView2 AddChartLabel(int x, int y, int width, int height)
	{
		if (!IsInChart)
		{
			return null;
		}
		PageView2 shape = new PageView2(this);
		Register(shape);
		shape.SetSize(y, x, height, width);
		return shape;
	}

	public SheetRecord3 AddChartTextBox(int x, int y, int width, int height)
	{
		if (!IsInChart)
		{
			return null;
		}
		SheetRecord3 shape = new SheetRecord3(this);
		Register(shape);
		shape.SetSize(y, x, height, width);
		return shape;
	}

#if MELLARIO_STYLEDSHAPE_UNUSED // both AddStyledShape overloads: called by no file; their ShapeSpec is declared nowhere
	public DrawingObject AddStyledShape(ShapeSpec spec, string name, string text, int number, bool enabled, bool flag, int x, int y, int width, int height)
	{
		if (!IsInChart)
		{
			return null;
		}
		ParagraphFormat shape = new ParagraphFormat(this);
		Register(shape);
		shape.SetSize(y, x, height, width);
		ShadowSource source = new ShadowSource(shape);
		source.Apply(spec);
		source.Apply(name);
		source.ApplyText(text);
		source.Apply(number);
		source.Apply(enabled);
		source.ApplyFlag(flag);
		return shape;
	}

	public DrawingObject AddStyledShape(ShapeSpec spec, string name, string text, int number, bool enabled, bool flag, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		ParagraphFormat shape = new ParagraphFormat(this);
		shape.IsUpdating = true;
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		ShadowSource source = new ShadowSource(shape);
		source.Apply(spec);
		source.Apply(name);
		source.ApplyText(text);
		source.Apply(number);
		source.Apply(enabled);
		source.ApplyFlag(flag);
		Register(shape);
		return shape;
	}
#endif

	public WorksheetAccessor AddRectangle(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		WorksheetAccessor shape = new WorksheetAccessor(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public SectionLink AddOval(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		SectionLink shape = new SectionLink(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public CellFormatOptions AddLine(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		CellFormatOptions shape = new CellFormatOptions(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public DrawingObject AddShape(ShapeKind kind, int top, int left, int height, int width, byte[] data, bool useImageSize)
	{
		DrawingObject shape = null;
		switch (kind)
		{
		case ShapeKind.Line:
			shape = new CellFormatOptions(this);
			Register(shape);
			break;
		case ShapeKind.Picture:
		{
			PictureShape picture = new PictureShape(this);
			shape = picture;
			if (data == null)
			{
				Register(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.PartCount(RegisterWithData(picture, stream));
				stream.Close();
				Picture2 image = picture.LastImagePart();
				if (useImageSize)
				{
					width = image.GetWidth();
					height = image.GetHeight();
				}
			}
			m_sheet.PictureList().Add(picture);
			break;
		}
		}
		if (shape == null)
		{
			return shape;
		}
		shape.Context.Anchor().Kind(ScaleMode.Absolute);
		shape.Context.Anchor().Level(top);
		shape.Context.Anchor().Index(left);
		shape.Context.Anchor().Span(width);
		shape.Context.Anchor().Count(height);
		return shape;
	}

	internal DrawingObject AddShape(ShapeKind kind, ScaleMode placement, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset, byte[] data)
	{
		DrawingObject shape = null;
		switch (kind)
		{
		case ShapeKind.Line:
			shape = new CellFormatOptions(this);
			Register(shape);
			break;
		case ShapeKind.Rectangle:
			shape = new WorksheetAccessor(this);
			Register(shape);
			break;
		case ShapeKind.Oval:
			shape = new SectionLink(this);
			Register(shape);
			break;
		case ShapeKind.Arc:
			shape = new ChartDataFormat2(this);
			Register(shape);
			break;
		case ShapeKind.TextBox:
			shape = new SheetRecord3(this);
			Register(shape);
			Sheet.TextBoxes().Add((SheetRecord3)shape);
			break;
		case ShapeKind.Button:
			shape = new Link2(this);
			Register(shape);
			break;
		case ShapeKind.Picture:
		{
			PictureShape picture = new PictureShape(this);
			shape = picture;
			if (data == null)
			{
				Register(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.PartCount(RegisterWithData(picture, stream));
				stream.Close();
			}
			m_sheet.PictureList().Add(picture);
			break;
		}
		case ShapeKind.CheckBox:
			shape = new VisibilityController(this);
			Register(shape);
			Sheet.CheckBoxes().Add((VisibilityController)shape);
			break;
		case ShapeKind.OptionButton:
			shape = new DataItem(this);
			Register(shape);
			break;
		case ShapeKind.Label:
			shape = new PageView2(this);
			Register(shape);
			break;
		case ShapeKind.Spinner:
			shape = new ColumnRange2(this);
			Register(shape);
			break;
		case ShapeKind.ScrollBar:
			shape = new ScrollBarState(this);
			Register(shape);
			break;
		case ShapeKind.ListBox:
			shape = new FormulaRecord2(this);
			Register(shape);
			break;
		case ShapeKind.GroupBox:
			shape = new ChildCollector(this);
			Register(shape);
			break;
		case ShapeKind.ComboBox:
			shape = new SharedString(this);
			Register(shape);
			break;
		case ShapeKind.OleObject:
		{
			EmbeddedObject ole = new EmbeddedObject(this);
			shape = ole;
			MemoryStream stream = new MemoryStream(data);
			ole.SetEntryIndex(RegisterWithData(ole, stream));
			stream.Close();
			m_sheet.OleObjects().Add(ole);
			break;
		}
		case ShapeKind.AutoShape:
			shape = new ParagraphFormat(this);
			Register(shape);
			break;
		}
		if (shape == null)
		{
			return shape;
		}
		shape.Context.Anchor().Kind(ScaleMode.TwoCell);
		int size = Sheet.Context().GetHeightPixels(topRow);
		topOffset = (int)(topOffset * RowFormat.DefaultHeight / size + 0.5);
		if (topOffset > RowFormat.DefaultHeight)
		{
			topOffset = (int)RowFormat.DefaultHeight;
		}
		size = Sheet.Context().GetColumnWidth(leftColumn);
		leftOffset = (int)(leftOffset * RowFormat.DefaultWidth / size + 0.5);
		if (leftOffset > RowFormat.DefaultWidth)
		{
			leftOffset = (int)RowFormat.DefaultWidth;
		}
		shape.Context.Anchor().Margin(leftColumn);
		shape.Context.Anchor().Index(leftOffset);
		shape.Context.Anchor().Height(topRow);
		shape.Context.Anchor().Level(topOffset);
		size = Sheet.Context().GetHeightPixels(bottomRow);
		bottomOffset = (int)(bottomOffset * RowFormat.DefaultHeight / size + 0.5);
		if (bottomOffset > RowFormat.DefaultHeight)
		{
			bottomOffset = (int)RowFormat.DefaultHeight;
		}
		size = Sheet.Context().GetColumnWidth(rightColumn);
		rightOffset = (int)(rightOffset * RowFormat.DefaultWidth / size + 0.5);
		if (rightOffset > RowFormat.DefaultWidth)
		{
			rightOffset = (int)RowFormat.DefaultWidth;
		}
		shape.Context.Anchor().Padding(rightColumn);
		shape.Context.Anchor().Span(rightOffset);
		shape.Context.Anchor().Width(bottomRow);
		shape.Context.Anchor().Count(bottomOffset);
		shape.State(placement);
		return shape;
	}

	public DrawingObject AddShape(ShapeKind kind, ScaleMode placement, int left, int top, int width, int height, byte[] data)
	{
		DrawingObject shape = null;
		switch (kind)
		{
		case ShapeKind.Group:
		{
			ShapeGroup2 group = new ShapeGroup2(this);
			shape = group;
			Register(shape);
			break;
		}
		case ShapeKind.Line:
			shape = new CellFormatOptions(this);
			Register(shape);
			break;
		case ShapeKind.Rectangle:
			shape = new WorksheetAccessor(this);
			Register(shape);
			break;
		case ShapeKind.Oval:
			shape = new SectionLink(this);
			Register(shape);
			break;
		case ShapeKind.Arc:
			shape = new ChartDataFormat2(this);
			Register(shape);
			break;
		case ShapeKind.TextBox:
			shape = new SheetRecord3(this);
			Register(shape);
			break;
		case ShapeKind.Button:
			shape = new Link2(this);
			Register(shape);
			break;
		case ShapeKind.Picture:
		{
			PictureShape picture = new PictureShape(this);
			shape = picture;
			if (data == null)
			{
				Register(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.PartCount(RegisterWithData(picture, stream));
				stream.Close();
			}
			break;
		}
		case ShapeKind.CheckBox:
			shape = new VisibilityController(this);
			Register(shape);
			break;
		case ShapeKind.OptionButton:
			shape = new DataItem(this);
			Register(shape);
			break;
		case ShapeKind.Label:
			shape = new PageView2(this);
			Register(shape);
			break;
		case ShapeKind.Spinner:
			shape = new ColumnRange2(this);
			Register(shape);
			break;
		case ShapeKind.ScrollBar:
			shape = new ScrollBarState(this);
			Register(shape);
			break;
		case ShapeKind.ListBox:
			shape = new FormulaRecord2(this);
			Register(shape);
			break;
		case ShapeKind.GroupBox:
			shape = new ChildCollector(this);
			Register(shape);
			break;
		case ShapeKind.ComboBox:
			shape = new SharedString(this);
			Register(shape);
			break;
		case ShapeKind.OleObject:
		{
			EmbeddedObject ole = new EmbeddedObject(this);
			shape = ole;
			MemoryStream stream = new MemoryStream(data);
			ole.SetEntryIndex(RegisterWithData(shape, stream));
			stream.Close();
			break;
		}
		case ShapeKind.Other:
			shape = new DrawingObject(this, ShapeKind.Other, this);
			Register(shape);
			break;
		}
		if (shape == null)
		{
			return shape;
		}
		shape.Context.Anchor().Kind(ScaleMode.TwoCell);
		shape.Context.Anchor().Index(left);
		shape.Context.Anchor().Level(top);
		shape.Context.Anchor().Span(width);
		shape.Context.Anchor().Count(height);
		shape.State(placement);
		return shape;
	}

	public DrawingObject AddShape(ShapeKind kind, ScaleMode placement, int left, int top, int width, int height)
	{
		DrawingObject shape = null;
		switch (kind)
		{
		case ShapeKind.Group:
		{
			ShapeGroup2 group = new ShapeGroup2(this);
			shape = group;
			Register(shape);
			break;
		}
		case ShapeKind.Line:
			shape = new CellFormatOptions(this);
			Register(shape);
			break;
		case ShapeKind.Rectangle:
			shape = new WorksheetAccessor(this);
			Register(shape);
			break;
		case ShapeKind.Oval:
			shape = new SectionLink(this);
			Register(shape);
			break;
		case ShapeKind.Arc:
			shape = new ChartDataFormat2(this);
			Register(shape);
			break;
		case ShapeKind.TextBox:
			shape = new SheetRecord3(this);
			Register(shape);
			break;
		case ShapeKind.Button:
			shape = new Link2(this);
			Register(shape);
			break;
		case ShapeKind.Picture:
			shape = new PictureShape(this);
			Register(shape);
			break;
		case ShapeKind.CheckBox:
			shape = new VisibilityController(this);
			Register(shape);
			break;
		case ShapeKind.OptionButton:
			shape = new DataItem(this);
			Register(shape);
			break;
		case ShapeKind.Label:
			shape = new PageView2(this);
			Register(shape);
			break;
		case ShapeKind.Spinner:
			shape = new ColumnRange2(this);
			Register(shape);
			break;
		case ShapeKind.ScrollBar:
			shape = new ScrollBarState(this);
			Register(shape);
			break;
		case ShapeKind.ListBox:
			shape = new FormulaRecord2(this);
			Register(shape);
			break;
		case ShapeKind.GroupBox:
			shape = new ChildCollector(this);
			Register(shape);
			break;
		case ShapeKind.ComboBox:
			shape = new SharedString(this);
			Register(shape);
			break;
		case ShapeKind.Other:
			shape = new DrawingObject(this, ShapeKind.Other, this);
			Register(shape);
			break;
		}
		if (shape == null)
		{
			return shape;
		}
		shape.Context.Anchor().Kind(ScaleMode.TwoCell);
		shape.Context.Anchor().Index(left);
		shape.Context.Anchor().Level(top);
		shape.Context.Anchor().Span(width);
		shape.Context.Anchor().Count(height);
		shape.State(placement);
		return shape;
	}

	public ChartDataFormat2 AddArc(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		ChartDataFormat2 shape = new ChartDataFormat2(this);
		shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
		Register(shape);
		return shape;
	}

	public DrawingObject AddShape(ShapeKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		switch (kind)
		{
		case ShapeKind.Line:
			return AddLine(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Rectangle:
			return AddRectangle(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Oval:
			return AddOval(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Arc:
			return AddArc(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.TextBox:
			return AddTextBox(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Button:
			return AddButton(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.CheckBox:
			return AddCheckBox(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.OptionButton:
			return AddOptionButton(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Label:
			return AddLabel(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.Spinner:
			return AddSpinner(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.ScrollBar:
			return AddScrollBar(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.ListBox:
			return AddListBox(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.GroupBox:
			return AddGroupBox(row, rowOffset, column, columnOffset, height, width);
		case ShapeKind.ComboBox:
			return AddComboBox(row, rowOffset, column, columnOffset, height, width);
		default:
		{
			ParagraphFormat shape = new ParagraphFormat(this);
			shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
			Register(shape);
			return shape;
		}
		}
	}

	public DrawingObject AddAutoShape(CellErrorValue kind, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		switch (kind)
		{
		case CellErrorValue.Rectangle:
			return AddRectangle(row, rowOffset, column, columnOffset, height, width);
		case CellErrorValue.Ellipse:
			return AddOval(row, rowOffset, column, columnOffset, height, width);
		case CellErrorValue.Arc:
			return AddArc(row, rowOffset, column, columnOffset, height, width);
		default:
		{
			ParagraphFormat shape = new ParagraphFormat(this, kind);
			shape.SetCropped(row, rowOffset, column, columnOffset, height, width);
			Register(shape);
			return shape;
		}
		}
	}

	internal DrawingObject AddAutoShape(CellErrorValue kind, int top, int topOffset, int left, int leftOffset, int bottom, int bottomOffset, int right, int rightOffset)
	{
		DrawingObject shape;
		switch (kind)
		{
		case CellErrorValue.Rectangle:
			shape = new WorksheetAccessor(this);
			break;
		case CellErrorValue.Ellipse:
			shape = new SectionLink(this);
			break;
		case CellErrorValue.Arc:
			shape = new ChartDataFormat2(this);
			break;
		default:
			shape = new ParagraphFormat(this, kind);
			break;
		}
		shape.ApplyScaledBounds(top, topOffset, left, leftOffset, bottom, bottomOffset, right, rightOffset);
		Register(shape);
		return shape;
	}

	internal DrawingObject AddAutoShape(CellErrorValue kind, int top, int left, int bottom, int right)
	{
		DrawingObject shape;
		switch (kind)
		{
		case CellErrorValue.Rectangle:
			shape = new WorksheetAccessor(this);
			break;
		case CellErrorValue.Ellipse:
			shape = new SectionLink(this);
			break;
		case CellErrorValue.Arc:
			shape = new ChartDataFormat2(this);
			break;
		default:
			shape = new ParagraphFormat(this, kind);
			break;
		}
		shape.SetPlacement(top, left, bottom, right);
		Register(shape);
		return shape;
	}

	public DrawingObject AddChartAutoShape(CellErrorValue kind, int x, int y, int width, int height)
	{
		if (!IsInChart)
		{
			return null;
		}
		DrawingObject shape;
		switch (kind)
		{
		case CellErrorValue.Rectangle:
			shape = new WorksheetAccessor(this);
			break;
		case CellErrorValue.Ellipse:
			shape = new SectionLink(this);
			break;
		case CellErrorValue.Arc:
			shape = new ChartDataFormat2(this);
			break;
		default:
			shape = new ParagraphFormat(this, kind);
			break;
		}
		shape.SetSize(y, x, height, width);
		Register(shape);
		return shape;
	}

	public PictureShape AddPicture(int top, int left, int bottom, int right, Stream stream)
	{
		if (IsInChart)
		{
			return null;
		}
		SpreadsheetUtilities.ValidateRangeBounds(top, left, bottom, right);
		PictureShape shape = new PictureShape(this);
		shape.PartCount(RegisterWithData(shape, stream));
		shape.SetBounds(top, left, bottom, right);
		m_sheet.PictureList().Add(shape);
		return shape;
	}

	public PictureShape AddPicture(int row, int column, Stream stream, int widthScale, int heightScale)
	{
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new CriteriaException(StatusCode.InvalidScale, RecordTableEnumerator.GetString("", 9));
		}
		SpreadsheetUtilities.ValidateCellCoordinates(row, column);
		PictureShape shape = new PictureShape(this);
		shape.PartCount(RegisterWithData(shape, stream));
		Picture2 image = shape.LastImagePart();
		int width = (int)(image.GetWidth() * widthScale / 100f + 0.5);
		int height = (int)(image.GetHeight() * heightScale / 100f + 0.5);
		shape.SetCropped(row, 0, column, 0, height, width);
		m_sheet.PictureList().Add(shape);
		return shape;
	}

	public PictureShape AddLinkedPicture(int row, int column, int height, int width, string source)
	{
		PictureShape shape = new PictureShape(this);
		Register(shape);
		shape.AlternativeText3(source);
		shape.SetCropped(row, 0, column, 0, height, width);
		m_sheet.PictureList().Add(shape);
		return shape;
	}

	public EmbeddedObject AddOleObject(int row, int column, int height, int width, string name)
	{
		EmbeddedObject shape = new EmbeddedObject(this);
		Register(shape);
		shape.SetEntryName(name);
		shape.SetCropped(row, 0, column, 0, height, width);
		m_sheet.OleObjects().Add(shape);
		return shape;
	}

	public PictureShape AddChartPicture(int x, int y, Stream stream, int widthScale, int heightScale)
	{
		if (!IsInChart)
		{
			return null;
		}
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new CriteriaException(StatusCode.InvalidScale, RecordTableEnumerator.GetString("", 10));
		}
		PictureShape shape = new PictureShape(this);
		shape.PartCount(RegisterWithData(shape, stream));
		Picture2 image = shape.LastImagePart();
		int width = (int)(image.GetWidth() * widthScale / 100f + 0.5);
		int height = (int)(image.GetHeight() * heightScale / 100f + 0.5);
		SheetContext chart = (SheetContext)m_parent;
		width = (int)(width * 4000f / chart.ChartShape().GetWidthPixels() + 0.5);
		height = (int)(height * 4000f / chart.ChartShape().GetHeightPixels() + 0.5);
		if (width + y > 4000)
		{
			width = 4000 - y;
		}
		if (height + x > 4000)
		{
			height = 4000 - x;
		}
		shape.SetSize(y, x, width, height);
		return shape;
	}

	public EmbeddedObject AddOleObject(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] data)
	{
		if (IsInChart)
		{
			return null;
		}
		SpreadsheetUtilities.ValidateCellCoordinates(row, column);
		EmbeddedObject shape = new EmbeddedObject(this);
		if (data != null)
		{
			MemoryStream stream = new MemoryStream(data);
			shape.SetEntryIndex(RegisterWithData(shape, stream));
			shape.Context.Anchor().Kind(ScaleMode.OneCell);
			shape.SetCropped(row, 0, column, 0, height, width);
			stream.Close();
		}
		WorkbookContext workbook = Workbook;
		workbook.ObjectCounter(workbook.ObjectCounter() + 1);
		shape.SetObjectId(Workbook.ObjectCounter());
		m_sheet.OleObjects().Add(shape);
		return shape;
	}

	internal int NextId
	{
		get
		{
			return m_firstFreeId;
		}
		set
		{
			m_firstFreeId = (ushort)value;
		}
	}

	public void Remove(DrawingObject shape)
	{
		if (shape.IsNestedShape() || shape.Mode() == ShapeKind.Comment)
		{
			return;
		}
		RemoveShape(shape);
	}

	internal void CopyAnnotations(ShapeCollection source, int sourceRow, int destRow, int count)
	{
		new PropertyBag(false);
		if (sourceRow == destRow && source == this)
		{
			return;
		}
		Sheet.Rows().CopyRows(source.Sheet.Rows(), sourceRow, destRow, count);
		Sheet.Children().Reset(source.Sheet.Children(), sourceRow, destRow, count);
	}

	internal void CopyRows(ShapeCollection source, int sourceRow, int destRow, int count)
	{
		PropertyBag options = new PropertyBag(false);
		if (sourceRow == destRow && source == this)
		{
			return;
		}
		int firstRow = sourceRow;
		int lastRow = sourceRow + count - 1;
		int delta = destRow - sourceRow;
		int total = source.Count;
		for (int index = 0; index < total; index++)
		{
			DrawingObject shape = source[index];
			if (shape.GetWidthPixels() < double.Epsilon || shape.GetHeightPixels() < double.Epsilon || shape.IsNestedShape())
			{
				continue;
			}
			if (shape.Mode() == ShapeKind.Comment)
			{
				ShapeWrapper note = (ShapeWrapper)shape;
				CellEntry2 entry = note.GetTarget();
				if (entry.Span < sourceRow || entry.Span >= sourceRow + count)
				{
					continue;
				}
				int position = Sheet.Rows().AppendCell(destRow + entry.Span - sourceRow, entry.Width);
				CellEntry2 copyEntry = Sheet.Rows().GetAt(position);
				copyEntry.CopyFrom(entry);
				copyEntry.Body.SetWidthPixels(note.GetWidthPixels());
				copyEntry.Body.SetHeightPixels(note.GetHeightPixels());
				continue;
			}
			if (shape.State() == ScaleMode.Absolute)
			{
				continue;
			}
			int top = shape.Left();
			int bottom = shape.Extent();
			int startRow = (shape.Right() == RowFormat.DefaultHeight) ? (top + 1) : top;
			int endRow = (shape.Offset2() == 0) ? (bottom - 1) : bottom;
			if (startRow < firstRow && firstRow - startRow != 1)
			{
				continue;
			}
			if (endRow > lastRow && endRow - lastRow != 1)
			{
				continue;
			}
			DrawingObject copy = CopyShape(shape, null, options);
			switch (copy.State())
			{
			case ScaleMode.OneCell:
				copy.Context.Anchor().Height(top + delta);
				break;
			case ScaleMode.TwoCell:
				copy.Context.Anchor().Height(top + delta);
				copy.Context.Anchor().Width(bottom + delta);
				break;
			}
		}
	}

	internal void CopyRange(ShapeCollection source, RangeBounds sourceRange, RangeBounds destRange, PropertyBag options)
	{
		int count = source.Count;
		for (int index = 0; index < count; index++)
		{
			DrawingObject shape = source[index];
			if (shape.IsNestedShape() || shape.Mode() == ShapeKind.Other)
			{
				continue;
			}
			ScaleMode mode = shape.State();
			shape.State(ScaleMode.TwoCell);
			int top = (shape.Bottom() == RowFormat.DefaultWidth) ? (shape.Top() + 1) : shape.Top();
			int bottom = (shape.GetTopEdge() == 0) ? (shape.GetLeftEdge() - 1) : shape.GetLeftEdge();
			int left = (shape.Right() == RowFormat.DefaultHeight) ? (shape.Left() + 1) : shape.Left();
			int right = (shape.Offset2() == 0) ? (shape.Extent() - 1) : shape.Extent();
			int rowDelta = destRange.FirstX - sourceRange.FirstX;
			int columnDelta = destRange.FirstY - sourceRange.FirstY;
			if (top >= sourceRange.FirstY && bottom <= sourceRange.LastY && left >= sourceRange.FirstX && right <= sourceRange.LastX)
			{
				shape.State(ScaleMode.OneCell);
				DrawingObject copy = CopyShape(shape, null, options);
				RowFormat rowAnchor = copy.Context.Anchor();
				rowAnchor.Height(rowAnchor.Height() + rowDelta);
				RowFormat columnAnchor = copy.Context.Anchor();
				columnAnchor.Margin(columnAnchor.Margin() + columnDelta);
				copy.State(mode);
			}
			shape.State(mode);
		}
	}

	internal void CopyFrom(ShapeCollection source, PropertyBag options)
	{
		int count = Count;
		foreach (DrawingObject item in source)
		{
			if (item.IsNestedShape() || item.Mode() == ShapeKind.Other)
			{
				continue;
			}
			CopyShape(item, null, options);
		}
		if (m_workbook != source.m_workbook || IsInChart != source.IsInChart || count != 0)
		{
			return;
		}
		m_relations = source.m_relations;
		foreach (DrawingObject item in source)
		{
			if (item.Mode() != ShapeKind.Other || item.Offset == null || item.Offset.IsRemoved)
			{
				continue;
			}
			DrawingObject copy;
			if (item.IsGrouped2())
			{
				copy = AddShape(ShapeKind.Other, ScaleMode.OneCell, 0, 0, 0, 0);
			}
			else
			{
				copy = AddShape(ShapeKind.Other, 0, 0, 0, 0, 0, 0);
			}
			copy.Offset = new SheetInfo();
			copy.Offset.Path = item.Offset.Path;
			copy.Offset.Index = item.Offset.Index;
			copy.Offset.Name = item.Offset.Name;
		}
	}

	internal DrawingObject CopyShape(DrawingObject source, ShapeGroup2 group, PropertyBag options)
	{
		DrawingObject copy = null;
		switch (source.Mode())
		{
		case ShapeKind.Group:
		{
			ShapeGroup2 sourceGroup = (ShapeGroup2)source;
			ShapeGroup2 newGroup = new ShapeGroup2(this);
			copy = newGroup;
			newGroup.CopyGroupFrom(sourceGroup, options);
			Register(newGroup);
			DrawingObject[] children = sourceGroup.GetChildArray();
			if (children == null || children.Length == 0)
			{
				newGroup.ClearChildren();
			}
			else
			{
				foreach (DrawingObject child in children)
				{
					CopyShape(child, newGroup, options);
				}
			}
			break;
		}
		case ShapeKind.Line:
		{
			CellFormatOptions shape = new CellFormatOptions(this);
			copy = shape;
			shape.CopyFrom((CellFormatOptions)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Rectangle:
		{
			WorksheetAccessor shape = new WorksheetAccessor(this);
			copy = shape;
			shape.CopyFrom((WorksheetAccessor)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Oval:
		{
			SectionLink shape = new SectionLink(this);
			copy = shape;
			shape.LinkTo((SectionLink)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Arc:
		{
			ChartDataFormat2 shape = new ChartDataFormat2(this);
			copy = shape;
			shape.CopyFormatFrom((ChartDataFormat2)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Chart:
		{
			SheetContext chart = new SheetContext(m_sheet);
			chart.ChartShape().MergeFrom((StyledCell)source, options);
			copy = chart.ChartShape();
			Register(chart.ChartShape());
			if (!IsInChart)
			{
				m_workbook.GetSheet(m_sheet.Count()).Children().Add(chart);
			}
			break;
		}
		case ShapeKind.TextBox:
		{
			SheetRecord3 shape = new SheetRecord3(this);
			copy = shape;
			shape.CopyFrom((SheetRecord3)source, options);
			Register(shape);
			if (!IsInChart)
			{
				m_workbook.GetSheet(m_sheet.Count()).TextBoxes().Add(shape);
			}
			break;
		}
		case ShapeKind.Button:
		{
			Link2 shape = new Link2(this);
			copy = shape;
			shape.Forward((Link2)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Picture:
		{
			PictureShape shape = new PictureShape(this);
			copy = shape;
			shape.CopyFrom((PictureShape)source, options);
			Register(shape);
			if (!IsInChart)
			{
				m_workbook.GetSheet(m_sheet.Count()).PictureList().Add(shape);
			}
			break;
		}
		case ShapeKind.Polygon:
		{
			CodedRecord shape = new CodedRecord(this);
			copy = shape;
			shape.CopyFrom(source, options);
			Register(shape);
			break;
		}
		case ShapeKind.CheckBox:
		{
			VisibilityController shape = new VisibilityController(this);
			copy = shape;
			shape.CopyFrom((VisibilityController)source, options);
			Register(shape);
			m_workbook.GetSheet(m_sheet.Count()).CheckBoxes().Add(shape);
			break;
		}
		case ShapeKind.OptionButton:
		{
			DataItem shape = new DataItem(this);
			copy = shape;
			shape.CopyFrom((DataItem)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Label:
		{
			PageView2 shape = new PageView2(this);
			copy = shape;
			shape.CopyFrom((PageView2)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.Spinner:
		{
			ColumnRange2 shape = new ColumnRange2(this);
			copy = shape;
			shape.CopyFrom((ColumnRange2)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.ScrollBar:
		{
			ScrollBarState shape = new ScrollBarState(this);
			copy = shape;
			shape.CopyFrom((ScrollBarState)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.ListBox:
		{
			FormulaRecord2 shape = new FormulaRecord2(this);
			copy = shape;
			shape.CopyFrom((FormulaRecord2)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.GroupBox:
		{
			ChildCollector shape = new ChildCollector(this);
			copy = shape;
			shape.CopyFrom((ChildCollector)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.ComboBox:
		{
			SharedString shape = new SharedString(this);
			copy = shape;
			shape.CopyFrom((SharedString)source, options);
			Register(shape);
			break;
		}
		case ShapeKind.OleObject:
		{
			EmbeddedObject shape = new EmbeddedObject(this);
			copy = shape;
			shape.CopyFrom((EmbeddedObject)source, options);
			Register(shape);
			if (!IsInChart)
			{
				m_workbook.GetSheet(m_sheet.Count()).OleObjects().Add(shape);
			}
			break;
		}
		case ShapeKind.Comment:
		{
			CellEntry2 target = ((ShapeWrapper)source).GetTarget();
			CellEntry2 entry = new CellEntry2(Sheet.Rows(), (int)(ushort)target.Span, (int)(byte)target.Width);
			entry.Body.CopyFrom((ShapeWrapper)source, options);
			copy = entry.Body;
			Register(entry.Body);
			if (!IsInChart)
			{
				m_workbook.GetSheet(m_sheet.Count()).Rows().AppendCellRecord(entry);
			}
			break;
		}
		case ShapeKind.AutoShape:
		{
			ParagraphFormat shape = new ParagraphFormat(this);
			copy = shape;
			shape.Dispatch((ParagraphFormat)source, options);
			Register(shape);
			break;
		}
		default:
			copy = new DrawingObject(this, source.Mode(), this);
			copy.CopyFrom(source, options);
			Register(copy);
			break;
		}
		if ((object)Workbook != (object)source.GetColumnInfo() && copy.Link != null && !options.IsDetached)
		{
			copy.Link.Records = null;
		}
		if ((object)Workbook != (object)source.GetColumnInfo() && options.IsDetached && source.ZOrder != copy.ZOrder)
		{
			copy.ZOrder = source.ZOrder;
			if (m_firstFreeId < copy.ZOrder)
			{
				m_firstFreeId = copy.ZOrder;
			}
		}
		if (group != null)
		{
			group.AddChild(copy);
		}
		return copy;
	}

	public ShapeGroup2 CreateGroup(DrawingObject[] shapes)
	{
		if (IsInPageSetup)
		{
			return null;
		}
		ShapeGroup2 group = new ShapeGroup2(this);
		Register(group);
		int[][] bounds = new int[shapes.Length][];
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		for (int i = 0; i < shapes.Length; i++)
		{
			if (shapes[i].Sheet != this)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.GetString("", 7));
			}
			if (shapes[i].HasHyperlink())
			{
				throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.GetString("", 7));
			}
			if (shapes[i].Link.Locked)
			{
				throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.GetString("", 7));
			}
			shapes[i].Context.Buffer().SetChild(true);
			int first = 0;
			int second = 0;
			int[] box = new int[4];
			RowFormat anchor = shapes[i].Context.Anchor();
			if (!IsInChart)
			{
				switch (shapes[i].State())
				{
				case ScaleMode.Absolute:
					box[0] = anchor.Index();
					box[1] = anchor.Level();
					box[2] = anchor.Span();
					box[3] = anchor.Count();
					break;
				case ScaleMode.OneCell:
					first = anchor.Margin();
					second = anchor.Index();
					box[0] = shapes[i].SumSpanHeight(0, 0, first, second);
					first = anchor.Height();
					second = anchor.Level();
					box[1] = shapes[i].ComputeSpanLength(0, 0, first, second);
					box[2] = anchor.Span();
					box[3] = anchor.Count();
					break;
				case ScaleMode.TwoCell:
				{
					int startColumn = anchor.Margin();
					int startOffset = anchor.Index();
					box[0] = shapes[i].SumSpanHeight(0, 0, startColumn, startOffset);
					first = anchor.Padding();
					second = anchor.Span();
					box[2] = shapes[i].SumSpanHeight(startColumn, startOffset, first, second);
					int startRow = anchor.Height();
					int startRowOffset = anchor.Level();
					box[1] = shapes[i].ComputeSpanLength(0, 0, startRow, startRowOffset);
					first = anchor.Width();
					second = anchor.Count();
					box[3] = shapes[i].ComputeSpanLength(startRow, startRowOffset, first, second);
					break;
				}
				}
			}
			else
			{
				switch (shapes[0].State())
				{
				case ScaleMode.OneCell:
				{
					box[0] = anchor.Index();
					box[1] = anchor.Level();
					SheetContext chart = (SheetContext)shapes[i].Sheet.Parent;
					box[2] = (int)(anchor.Span() * 4000f / chart.ChartShape().GetWidthPixels() + 0.5);
					box[3] = (int)(anchor.Count() * 4000f / chart.ChartShape().GetHeightPixels() + 0.5);
					break;
				}
				case ScaleMode.TwoCell:
					box[0] = anchor.Index();
					box[1] = anchor.Level();
					box[2] = anchor.Span();
					box[3] = anchor.Count();
					break;
				}
			}
			bounds[i] = box;
			if (i == 0)
			{
				left = box[0];
				top = box[1];
				right = box[2] + box[0];
				bottom = box[3] + box[1];
			}
			else
			{
				if (left > box[0])
				{
					left = box[0];
				}
				if (top > box[1])
				{
					top = box[1];
				}
				if (right < box[0] + box[2])
				{
					right = box[0] + box[2];
				}
				if (bottom < box[1] + box[3])
				{
					bottom = box[1] + box[3];
				}
			}
		}
		int width = right - left;
		int height = bottom - top;
		group.Context.Anchor().Index(left);
		group.Context.Anchor().Level(top);
		group.Context.Anchor().Span(width);
		group.Context.Anchor().Count(height);
		// Insets2 holds the group's child box as RecordReader reads it: Left = x, Right = y, Top = width, Bottom = height.
		group.GroupStyle().Left = left;
		group.GroupStyle().Right = top;
		group.GroupStyle().Top = width;
		group.GroupStyle().Bottom = height;
		group.Context.Anchor().Kind(ScaleMode.Absolute);
		if (!IsInChart)
		{
			group.State(ScaleMode.TwoCell);
		}
		for (int j = 0; j < shapes.Length; j++)
		{
			int[] box = bounds[j];
			shapes[j].Context.Anchor().Index((int)((box[0] - left) * 4000f / width + 0.5));
			shapes[j].Context.Anchor().Level((int)((box[1] - top) * 4000f / height + 0.5));
			shapes[j].Context.Anchor().Span((int)(box[2] * 4000f / width + 0.5));
			shapes[j].Context.Anchor().Count((int)(box[3] * 4000f / height + 0.5));
			group.AddChild(shapes[j]);
		}
		return group;
	}

	internal void AddToGroup(ShapeGroup2 group, DrawingObject[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].Context.Buffer().SetChild(true);
		}
		int left = group.GroupStyle().Left;
		int top = group.GroupStyle().Right;
		int width = group.GroupStyle().Top;
		int height = group.GroupStyle().Bottom;
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].Context.Anchor().Index((int)((shapes[i].Context.Anchor().Index() - left) * 4000f / width + 0.5));
			shapes[i].Context.Anchor().Level((int)((shapes[i].Context.Anchor().Level() - top) * 4000f / height + 0.5));
			shapes[i].Context.Anchor().Span((int)(shapes[i].Context.Anchor().Span() * 4000f / width + 0.5));
			shapes[i].Context.Anchor().Count((int)(shapes[i].Context.Anchor().Count() * 4000f / height + 0.5));
			group.AddChild(shapes[i]);
		}
	}

	internal void AddToGroupRelative(ShapeGroup2 group, DrawingObject[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].Context.Buffer().SetChild(true);
		}
		int width = group.GroupStyle().Top;
		int height = group.GroupStyle().Bottom;
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].Context.Anchor().Index((int)(shapes[i].Context.Anchor().Index() * 4000f / width + 0.5));
			shapes[i].Context.Anchor().Level((int)(shapes[i].Context.Anchor().Level() * 4000f / height + 0.5));
			shapes[i].Context.Anchor().Span((int)(shapes[i].Context.Anchor().Span() * 4000f / width + 0.5));
			shapes[i].Context.Anchor().Count((int)(shapes[i].Context.Anchor().Count() * 4000f / height + 0.5));
			group.AddChild(shapes[i]);
		}
	}

	public void Ungroup(ShapeGroup2 group)
	{
		if (!group.HasHyperlink() || group.IsNestedShape())
		{
			return;
		}
		DrawingObject[] children = group.GetChildArray();
		if (IsInChart)
		{
			group.State(ScaleMode.TwoCell);
			int left = group.Context.Anchor().Index();
			int top = group.Context.Anchor().Level();
			int width = group.Context.Anchor().Span();
			int height = group.Context.Anchor().Count();
			for (int i = 0; i < children.Length; i++)
			{
				DrawingObject child = children[i];
				child.Owner = group.Owner;
				child.Context.Buffer().SetChild(false);
				child.Context.Anchor().Kind(ScaleMode.TwoCell);
				child.Context.Anchor().Index((int)(width * child.Context.Anchor().Index() / 4000f + 0.5 + left));
				child.Context.Anchor().Level((int)(height * child.Context.Anchor().Level() / 4000f + 0.5 + top));
				int value = (int)(width * child.Context.Anchor().Span() / 4000f + 0.5 + child.Context.Anchor().Index());
				child.Context.Anchor().Span(value);
				value = (int)(height * child.Context.Anchor().Count() / 4000f + 0.5 + child.Context.Anchor().Level());
				child.Context.Anchor().Count(value);
			}
		}
		else
		{
			group.State(ScaleMode.OneCell);
			int leftColumn = group.Context.Anchor().Margin();
			int leftOffset = group.Context.Anchor().Index();
			int topRow = group.Context.Anchor().Height();
			int topOffset = group.Context.Anchor().Level();
			int width = group.Context.Anchor().Span();
			int height = group.Context.Anchor().Count();
			for (int i = 0; i < children.Length; i++)
			{
				DrawingObject child = children[i];
				child.Context.Buffer().SetChild(false);
				child.Owner = group.Owner;
				child.Context.Anchor().Kind(ScaleMode.TwoCell);
				int size = (int)(width * child.Context.Anchor().Index() / 4000f + 0.5);
				int[] columns = child.ComputeBounds(leftColumn, leftOffset, size);
				child.Context.Anchor().Margin(columns[0]);
				child.Context.Anchor().Index(columns[1]);
				size = (int)(height * child.Context.Anchor().Level() / 4000f + 0.5);
				int[] rows = child.ComputeRowSpan(topRow, topOffset, size);
				child.Context.Anchor().Height(rows[0]);
				child.Context.Anchor().Level(rows[1]);
				size = (int)(width * child.Context.Anchor().Span() / 4000f + 0.5);
				columns = child.ComputeBounds(columns[0], columns[1], size);
				child.Context.Anchor().Padding(columns[0]);
				child.Context.Anchor().Span(columns[1]);
				size = (int)(height * child.Context.Anchor().Count() / 4000f + 0.5);
				rows = child.ComputeRowSpan(rows[0], rows[1], size);
				child.Context.Anchor().Width(rows[0]);
				child.Context.Anchor().Count(rows[1]);
			}
		}
		group.ResetChildren();
		RemoveShape(group);
	}

	public void DeleteAt(int index)
	{
		RemoveShape(this[index]);
	}

	public void Delete(DrawingObject shape)
	{
		Remove(shape);
	}

	public void RefreshAll()
	{
		for (int index = 0; index < Count; index++)
		{
			this[index].RefreshLayout();
		}
	}

	internal void RemoveShapeAt(int index)
	{
		RemoveShape(this[index]);
	}

	internal void RemoveEntryAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	internal void InsertShape(int index, DrawingObject shape)
	{
		if (index >= Count)
		{
			InnerList.Add(shape);
			return;
		}
		InnerList.Insert(index, shape);
	}

	internal void RemoveEntry(DrawingObject shape)
	{
		InnerList.Remove(shape);
	}

	internal void RemoveById(int id)
	{
		foreach (DrawingObject item in this)
		{
			if (item.ZOrder == id)
			{
				RemoveShape(item);
				break;
			}
		}
	}

	internal void InsertRows(int row, int count, Worksheet2 sheet, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (Sheet.Rows().Count != 0)
		{
			Sheet.Rows().ShiftRows(row, count);
		}
		if (Sheet.Children().Count != 0)
		{
			Sheet.Children().ExportImages(row, count, sheet, flag);
		}
		foreach (DrawingObject shape in this)
		{
			if (shape.GetImageData2() != null)
			{
				byte[] imageData = shape.GetImageData2();
				SerializerDispatch.WriteHeader(sheet, flag, row, count, 0, 0, 0, imageData.Length - 1, imageData);
			}
			switch (shape.Mode())
			{
			case ShapeKind.ListBox:
			{
				FormulaRecord2 listBox = (FormulaRecord2)shape;
				if (listBox.GetEncodedFormula() != null)
				{
					byte[] formula = listBox.GetEncodedFormula();
					SerializerDispatch.WriteHeader(sheet, flag, row, count, 0, 0, 0, formula.Length - 1, formula);
				}
				break;
			}
			case ShapeKind.ComboBox:
			{
				SharedString comboBox = (SharedString)shape;
				if (comboBox.BinaryData() != null)
				{
					byte[] binary = comboBox.BinaryData();
					SerializerDispatch.WriteHeader(sheet, flag, row, count, 0, 0, 0, binary.Length - 1, binary);
				}
				break;
			}
			}
			if (shape.IsNestedShape())
			{
				continue;
			}
			switch (shape.State())
			{
			case ScaleMode.OneCell:
			{
				int top = shape.Left();
				if (row > top)
				{
					break;
				}
				if (count >= 0 || row - count <= top)
				{
					top += count;
				}
				else
				{
					shape.Right(0);
					top = row;
				}
				if (top > 1048575)
				{
					throw new CriteriaException(StatusCode.RowLimitExceeded, RecordTableEnumerator.GetString("", 2));
				}
				shape.Left(top);
				break;
			}
			case ScaleMode.TwoCell:
			{
				int top = shape.Left();
				int bottom = shape.Extent();
				int bottomOffset = shape.Offset2();
				if (count > 0)
				{
					if (row > top)
					{
						if (bottomOffset == 0)
						{
							bottom--;
						}
						if (row > bottom)
						{
							break;
						}
						bottom += count;
						if (bottomOffset == 0)
						{
							bottom++;
						}
						shape.Context.Anchor().Width(bottom);
					}
					else
					{
						top += count;
						bottom += count;
						if (top > 1048575 || bottom > 1048575)
						{
							throw new CriteriaException(StatusCode.RowLimitExceeded, RecordTableEnumerator.GetString("", 2));
						}
						shape.Context.Anchor().Height(top);
						shape.Context.Anchor().Width(bottom);
					}
				}
				else
				{
					int lastRow = (bottomOffset == 0) ? (bottom - 1) : bottom;
					int lastDeleted = row - count - 1;
					if (row >= top)
					{
						if (row > lastRow)
						{
							break;
						}
						if (lastDeleted >= lastRow)
						{
							shape.Context.Anchor().Width(row);
							shape.Context.Anchor().Count(0);
						}
						else
						{
							shape.Context.Anchor().Width(bottom + count);
						}
					}
					else if (lastDeleted >= top)
					{
						if (lastDeleted >= lastRow)
						{
							shape.Context.Anchor().Height(row);
							shape.Context.Anchor().Level(0);
							shape.Context.Anchor().Width(row);
							shape.Context.Anchor().Count(0);
						}
						else
						{
							top = row;
							shape.Context.Anchor().Level(0);
							bottom += count;
							shape.Context.Anchor().Height(top);
							shape.Context.Anchor().Width(bottom);
						}
					}
					else
					{
						top += count;
						bottom += count;
						shape.Context.Anchor().Height(top);
						shape.Context.Anchor().Width(bottom);
					}
				}
				break;
			}
			}
		}
	}

	internal void InsertColumns(int column, int count, Worksheet2 sheet, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (Sheet.Rows().Count != 0)
		{
			Sheet.Rows().ShiftColumns(column, count);
		}
		if (Sheet.Children().Count != 0)
		{
			Sheet.Children().ExportImageBlocks(column, count, sheet, flag);
		}
		foreach (DrawingObject shape in this)
		{
			if (shape.GetImageData2() != null)
			{
				byte[] imageData = shape.GetImageData2();
				SerializerDispatch.WriteBody(sheet, flag, column, count, 0, 0, 0, imageData.Length - 1, imageData);
			}
			switch (shape.Mode())
			{
			case ShapeKind.ListBox:
			{
				FormulaRecord2 listBox = (FormulaRecord2)shape;
				if (listBox.GetEncodedFormula() != null)
				{
					byte[] formula = listBox.GetEncodedFormula();
					SerializerDispatch.WriteBody(sheet, flag, column, count, 0, 0, 0, formula.Length - 1, formula);
				}
				break;
			}
			case ShapeKind.ComboBox:
			{
				SharedString comboBox = (SharedString)shape;
				if (comboBox.BinaryData() != null)
				{
					byte[] binary = comboBox.BinaryData();
					SerializerDispatch.WriteBody(sheet, flag, column, count, 0, 0, 0, binary.Length - 1, binary);
				}
				break;
			}
			}
			if (shape.IsNestedShape())
			{
				continue;
			}
			switch (shape.State())
			{
			case ScaleMode.OneCell:
			{
				int left = shape.Top();
				if (column > left)
				{
					break;
				}
				if (count >= 0 || column - count <= left)
				{
					left += count;
				}
				else
				{
					shape.Bottom(0);
					left = column;
				}
				if (left > 16383)
				{
					throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
				}
				shape.Top(left);
				break;
			}
			case ScaleMode.TwoCell:
			{
				int left = shape.Top();
				int right = shape.GetLeftEdge();
				int rightOffset = shape.GetTopEdge();
				if (count > 0)
				{
					if (column > left)
					{
						if (rightOffset == 0)
						{
							right--;
						}
						if (column > right)
						{
							break;
						}
						right += count;
						if (rightOffset == 0)
						{
							right++;
						}
						shape.Context.Anchor().Padding(right);
					}
					else
					{
						left += count;
						right += count;
						if (left > 16383 || right > 16383)
						{
							throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
						}
						shape.Context.Anchor().Margin(left);
						shape.Context.Anchor().Padding(right);
					}
				}
				else
				{
					int lastColumn = (rightOffset == 0) ? (right - 1) : right;
					int lastDeleted = column - count - 1;
					if (column >= left)
					{
						if (column > lastColumn)
						{
							break;
						}
						if (lastDeleted >= lastColumn)
						{
							shape.Context.Anchor().Padding(column);
							shape.Context.Anchor().Span(0);
						}
						else
						{
							shape.Context.Anchor().Padding(right + count);
						}
					}
					else if (lastDeleted >= left)
					{
						if (lastDeleted >= lastColumn)
						{
							shape.Context.Anchor().Margin(column);
							shape.Context.Anchor().Index(0);
							shape.Context.Anchor().Padding(column);
							shape.Context.Anchor().Span(0);
						}
						else
						{
							left = column;
							shape.Context.Anchor().Index(0);
							right += count;
							shape.Context.Anchor().Margin(left);
							shape.Context.Anchor().Padding(right);
						}
					}
					else
					{
						left += count;
						right += count;
						shape.Context.Anchor().Margin(left);
						shape.Context.Anchor().Padding(right);
					}
				}
				break;
			}
			}
		}
	}

	internal void ShiftRange(RangeBounds range, int count, ChangeKind change, Worksheet2 sheet, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (Sheet.Rows().Count != 0)
		{
			Sheet.Rows().ShiftCells(range, count, change);
		}
		if (Sheet.Children().Count != 0)
		{
			Sheet.Children().ExportImageRange(range, count, change, sheet, flag);
		}
		if (change == ChangeKind.ShiftUp || change == ChangeKind.ShiftLeft)
		{
			return;
		}
		foreach (DrawingObject shape in this)
		{
			if (shape.GetImageData2() != null)
			{
				byte[] imageData = shape.GetImageData2();
				SerializerDispatch.WriteStage(range, count, change, sheet, flag, imageData, 0, imageData.Length - 1, 0, 0, 0, 0);
			}
			switch (shape.Mode())
			{
			case ShapeKind.ListBox:
			{
				FormulaRecord2 listBox = (FormulaRecord2)shape;
				if (listBox.GetEncodedFormula() != null)
				{
					byte[] formula = listBox.GetEncodedFormula();
					SerializerDispatch.WriteStage(range, count, change, sheet, flag, formula, 0, formula.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			case ShapeKind.ComboBox:
			{
				SharedString comboBox = (SharedString)shape;
				if (comboBox.BinaryData() != null)
				{
					byte[] binary = comboBox.BinaryData();
					SerializerDispatch.WriteStage(range, count, change, sheet, flag, binary, 0, binary.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			}
		}
		switch (change)
		{
		case ChangeKind.ShiftDown:
			ShiftCellsDown(range, count);
			break;
		case ChangeKind.ShiftUp:
			ShiftCellsUp(range, count);
			break;
		case ChangeKind.ShiftRight:
			ShiftCellsRight(range, count);
			break;
		case ChangeKind.ShiftLeft:
			ShiftCellsLeft(range, count);
			break;
		}
	}

	private void ShiftCellsRight(RangeBounds range, int count)
	{
		int left = 0;
		int top = 0;
		int extent = 0;
		foreach (DrawingObject shape in this)
		{
			if (shape.IsNestedShape())
			{
				continue;
			}
			switch (shape.State())
			{
			case ScaleMode.OneCell:
				top = shape.Top();
				left = shape.Left();
				extent = shape.Extent();
				if (top >= range.FirstY && range.FirstX <= left && range.LastX >= extent)
				{
					shape.Context.Anchor().Margin(top + count);
				}
				break;
			case ScaleMode.TwoCell:
				top = shape.Top();
				left = shape.Left();
				extent = shape.Extent();
				if (range.FirstX <= left && range.LastX >= extent)
				{
					if (top >= range.FirstY)
					{
						RowFormat anchor = shape.Context.Anchor();
						anchor.Margin(anchor.Margin() + count);
					}
					else if (top <= range.LastY)
					{
						RowFormat anchor = shape.Context.Anchor();
						anchor.Padding(anchor.Padding() + count);
					}
				}
				break;
			}
		}
	}

	private void ShiftCellsDown(RangeBounds range, int count)
	{
		int left = 0;
		int top = 0;
		int leftEdge = 0;
		foreach (DrawingObject shape in this)
		{
			if (shape.IsNestedShape())
			{
				continue;
			}
			switch (shape.State())
			{
			case ScaleMode.OneCell:
				top = shape.Top();
				leftEdge = shape.GetLeftEdge();
				left = shape.Left();
				if (range.FirstY <= top && range.LastY >= leftEdge && left <= range.FirstX)
				{
					shape.Left(left + count);
				}
				break;
			case ScaleMode.TwoCell:
				top = shape.Top();
				leftEdge = shape.GetLeftEdge();
				left = shape.Left();
				if (range.FirstY <= top && range.LastY >= leftEdge)
				{
					if (left >= range.FirstX)
					{
						RowFormat anchor = shape.Context.Anchor();
						anchor.Height(anchor.Height() + count);
					}
					else if (left <= range.LastX)
					{
						RowFormat anchor = shape.Context.Anchor();
						anchor.Width(anchor.Width() + count);
					}
				}
				break;
			}
		}
	}

	private void ShiftCellsUp(RangeBounds range, int count)
	{
	}

	private void ShiftCellsLeft(RangeBounds range, int count)
	{
	}

	internal void RemoveShape(DrawingObject shape)
	{
		if (shape.HasHyperlink())
		{
			ShapeGroup2 group = (ShapeGroup2)shape;
			DrawingObject[] children = group.GetChildArray();
			if (children != null && children.Length != 0)
			{
				foreach (DrawingObject child in children)
				{
					RemoveShape(child);
				}
			}
		}
		InnerList.Remove(shape);
		if (!(m_parent is Worksheet2))
		{
			return;
		}
		ShapeKind kind = shape.Mode();
		switch (kind)
		{
		case ShapeKind.Chart:
			m_sheet.Children().RemoveItem(((StyledCell)shape).Style25());
			break;
		case ShapeKind.TextBox:
			m_sheet.TextBoxes().Remove((SheetRecord3)shape);
			break;
		case ShapeKind.Picture:
			m_sheet.PictureList().Remove((PictureShape)shape);
			RemovePicture(((PictureShape)shape).PartCount());
			break;
		case ShapeKind.CheckBox:
			m_sheet.CheckBoxes().Remove((VisibilityController)shape);
			break;
		case ShapeKind.ComboBox:
		{
			ColumnCursor cursor = Writer.FormatInfo();
			cursor.Start = cursor.Start - 1;
			break;
		}
		case ShapeKind.OleObject:
			m_sheet.OleObjects().Remove((EmbeddedObject)shape);
			break;
		case ShapeKind.Comment:
			m_sheet.Rows().RemoveCellRecord(((ShapeWrapper)shape).GetTarget());
			break;
		}
		Worksheet2 sheet = (Worksheet2)m_parent;
		if (sheet.Pictures != null)
		{
			sheet.Pictures.DetachEntry(shape);
		}
	}

	internal void RemovePicture(int id)
	{
		if (id == 0)
		{
			return;
		}
		if (!IsPictureInUse(id))
		{
			m_writer.Writer().EnsureStore().RemoveAt(id - 1);
			ShiftPictureIdsInWorkbook(id);
		}
		else
		{
			m_writer.Writer().EnsureStore()[id - 1].MarkRevised();
		}
	}

	internal bool IsPictureInUse(int id)
	{
		for (int index = 0; index < Workbook.Count; index++)
		{
			Worksheet2 sheet = Workbook.GetSheet(index);
			if (sheet.CurrentSorting() != null && sheet.Sorting().Count > 0 && sheet.Sorting().UsesPicture(id))
			{
				return true;
			}
		}
		return false;
	}

	internal bool UsesPicture(int id)
	{
		for (int index = 0; index < Count; index++)
		{
			ShapeKind kind = this[index].Mode();
			if (kind == ShapeKind.Chart)
			{
				ShapeCollection shapes = ((StyledCell)this[index]).Style25().Shapes;
				if (shapes != null && shapes.UsesPicture(id))
				{
					return true;
				}
			}
			else if (kind == ShapeKind.Picture || kind == ShapeKind.OleObject)
			{
				int pictureId = this[index].Context.Properties().GetInt(16644, 0);
				if (pictureId != 0 && pictureId == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	internal void ShiftPictureIdsInWorkbook(int id)
	{
		for (int index = 0; index < Workbook.Count; index++)
		{
			Worksheet2 sheet = Workbook.GetSheet(index);
			if (sheet.CurrentSorting() != null && sheet.Sorting().Count > 0)
			{
				sheet.Sorting().ShiftPictureIds(id);
			}
		}
	}

	internal void ShiftPictureIds(int id)
	{
		for (int index = 0; index < Count; index++)
		{
			ShapeKind kind = this[index].Mode();
			if (kind == ShapeKind.Chart)
			{
				ShapeCollection shapes = ((StyledCell)this[index]).Style25().Shapes;
				if (shapes != null)
				{
					shapes.ShiftPictureIds(id);
				}
			}
			else if (kind == ShapeKind.Picture || kind == ShapeKind.OleObject)
			{
				int pictureId = this[index].Context.Properties().GetInt(16644, 0);
				if (pictureId != 0 && pictureId > id)
				{
					this[index].Context.Properties().SetValue(16644, PropertyKind.Integer, pictureId - 1);
				}
			}
		}
	}

	internal int RegisterWithData(DrawingObject shape, Stream stream)
	{
		int result = 0;
		if (shape.ZOrder == 0)
		{
			m_firstFreeId++;
			shape.ZOrder = m_firstFreeId;
			result = m_writer.Save(shape, stream);
		}
		InnerList.Add(shape);
		return result;
	}

	internal void Register(DrawingObject shape)
	{
		if (shape.ZOrder == 0)
		{
			m_firstFreeId++;
			shape.ZOrder = m_firstFreeId;
			m_writer.Prepare(shape);
		}
		InnerList.Add(shape);
	}

	internal void AddRaw(DrawingObject shape, Stream stream)
	{
		InnerList.Add(shape);
	}

	internal bool IsInChart
	{
		get
		{
			return m_parent is SheetContext;
		}
	}

	internal bool IsInPageSetup
	{
		get
		{
			return m_parent is PageSetup2;
		}
	}

	internal object Parent
	{
		get
		{
			return m_parent;
		}
	}

	internal ArrayList GetShapesOfKind(ShapeKind kind)
	{
		return new ArrayList();
	}

	internal WorkbookContext Workbook
	{
		get
		{
			return m_workbook;
		}
	}

	internal void RemapIds(Hashtable map)
	{
		if (m_sheet.Children().Count > 0)
		{
			m_sheet.Children().ExportImageMap(map);
		}
		foreach (DrawingObject shape in this)
		{
			if (shape.GetImageData2() != null)
			{
				SerializerDispatch.WriteItems(shape.GetImageData2(), 0, shape.GetImageData2().Length - 1, map, m_workbook);
			}
			if (shape.Link.Records == null || shape.Link.Records.Count == 0)
			{
				continue;
			}
			foreach (byte[] record in shape.Link.Records)
			{
				byte type = record[0];
				if (type == 4)
				{
					int length = BitConverter.ToUInt16(record, 4);
					int key = BitConverter.ToUInt16(record, 6 + length) - 1;
					if (map[key] != null)
					{
						int value = (int)map[key] + 1;
						Array.Copy(BitConverter.GetBytes((ushort)value), 0, record, 6 + length, 2);
					}
				}
				else if (type == 9)
				{
					int length = BitConverter.ToUInt16(record, 4);
					if (length != 0)
					{
						length = BitConverter.ToUInt16(record, 6);
						SerializerDispatch.WriteItems(record, 12, 12 + length, map, m_workbook);
					}
				}
			}
		}
	}

	internal Worksheet2 Sheet
	{
		get
		{
			return m_sheet;
		}
	}

	internal bool HasGroupBox
	{
		get
		{
			foreach (DrawingObject item in this)
			{
				if (item.Mode() == ShapeKind.GroupBox)
				{
					return true;
				}
			}
			return false;
		}
	}

	internal void EncodeShapeData()
	{
		byte[] data = null;
		for (int index = 0; index < Count; index++)
		{
			DrawingObject shape = this[index];
			if (shape.CaptionText != null && shape.CaptionText != "" && shape.Link != null)
			{
				shape.Link.WriteRecords(m_workbook, m_sheet, shape.CaptionText);
			}
			ShapeKind kind = shape.Mode();
			if (kind == ShapeKind.Chart)
			{
				SheetContext chart = ((StyledCell)shape).Style25();
				chart.EncodeBuiltData();
				continue;
			}
			switch (kind)
			{
			case ShapeKind.ListBox:
			{
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(StreamEncoder.EncodeRecords(data, 0));
				}
				FormulaRecord2 listBox = (FormulaRecord2)shape;
				data = listBox.GetEncodedFormula();
				if (data != null)
				{
					listBox.SetEncodedFormula(StreamEncoder.EncodeRecords(data, 0));
				}
				break;
			}
			case ShapeKind.ComboBox:
			{
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(StreamEncoder.EncodeRecords(data, 0));
				}
				SharedString comboBox = (SharedString)shape;
				data = comboBox.BinaryData();
				if (data != null)
				{
					comboBox.BinaryData(StreamEncoder.EncodeRecords(data, 0));
				}
				break;
			}
			default:
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(StreamEncoder.EncodeRecords(data, 0));
				}
				break;
			}
		}
	}

	internal void PrepareShapeData()
	{
		byte[] data = null;
		for (int index = 0; index < Count; index++)
		{
			DrawingObject shape = this[index];
			shape.EnsureDrawing();
			ShapeKind kind = shape.Mode();
			if (kind == ShapeKind.Chart)
			{
				SheetContext chart = ((StyledCell)shape).Style25();
				chart.EncodeParsedData();
				continue;
			}
			switch (kind)
			{
			case ShapeKind.ListBox:
			{
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(RecordSerializer2.EncodeBlock(data, 0, 0, 0, false));
				}
				FormulaRecord2 listBox = (FormulaRecord2)shape;
				data = listBox.GetEncodedFormula();
				if (data != null)
				{
					listBox.SetEncodedFormula(RecordSerializer2.EncodeBlock(data, 0, 0, 0, false));
				}
				break;
			}
			case ShapeKind.ComboBox:
			{
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(RecordSerializer2.EncodeBlock(data, 0, 0, 0, false));
				}
				SharedString comboBox = (SharedString)shape;
				data = comboBox.BinaryData();
				if (data != null)
				{
					comboBox.BinaryData(RecordSerializer2.EncodeBlock(data, 0, 0, 0, false));
				}
				break;
			}
			default:
				data = shape.GetImageData2();
				if (data != null)
				{
					shape.SetImageData(RecordSerializer2.EncodeBlock(data, 0, 0, 0, false));
				}
				break;
			}
		}
	}

	internal DrawingObject CreateShape(ShapeKind kind)
	{
		DrawingObject shape = null;
		switch (kind)
		{
		case ShapeKind.Group:
			shape = new ShapeGroup2(this);
			Register(shape);
			break;
		case ShapeKind.Line:
			shape = new CellFormatOptions(this);
			Register(shape);
			break;
		case ShapeKind.Rectangle:
			shape = new WorksheetAccessor(this);
			Register(shape);
			break;
		case ShapeKind.Oval:
			shape = new SectionLink(this);
			Register(shape);
			break;
		case ShapeKind.Arc:
			shape = new ChartDataFormat2(this);
			Register(shape);
			break;
		case ShapeKind.TextBox:
			shape = new SheetRecord3(this);
			Register(shape);
			Sheet.TextBoxes().Add((SheetRecord3)shape);
			break;
		case ShapeKind.Button:
			shape = new Link2(this);
			Register(shape);
			break;
		case ShapeKind.CheckBox:
			shape = new VisibilityController(this);
			Register(shape);
			Sheet.CheckBoxes().Add((VisibilityController)shape);
			break;
		case ShapeKind.OptionButton:
			shape = new DataItem(this);
			Register(shape);
			break;
		case ShapeKind.Label:
			shape = new PageView2(this);
			Register(shape);
			break;
		case ShapeKind.Spinner:
			shape = new ColumnRange2(this);
			Register(shape);
			break;
		case ShapeKind.ScrollBar:
			shape = new ScrollBarState(this);
			Register(shape);
			break;
		case ShapeKind.ListBox:
			shape = new FormulaRecord2(this);
			Register(shape);
			break;
		case ShapeKind.GroupBox:
			shape = new ChildCollector(this);
			Register(shape);
			break;
		case ShapeKind.ComboBox:
			shape = new SharedString(this);
			Register(shape);
			break;
		case ShapeKind.AutoShape:
			shape = new ParagraphFormat(this);
			Register(shape);
			break;
		default:
			shape = new DrawingObject(this, kind, null);
			Register(shape);
			break;
		}
		return shape;
	}
}
