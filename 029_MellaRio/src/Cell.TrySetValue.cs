/*
 * Stores, reads and reshapes what a Cell keeps in Value, which holds one of several kinds of
 * object: an Entry2 whose Value is a cached formula result and whose Content and Handle carry
 * encoded formula bytes, a PayloadResource of text with formatting runs registered in
 * context.Host, or a RecordKey whose Name is the text. Results arrive through TrySetValue or
 * ApplyValue. ComputedValue reads them back, turning numbers into dates when the record's
 * IsAutoWrap is set. The run methods edit or split rich text. The last group writes array formulas
 * and copies shared formula bytes into each cell of a block.
 */
using System;
using System.Collections;

internal partial class Cell
{
	/// <summary>
	/// Stores a value as the cached result of the cell's formula entry
	/// </summary>
	private bool TrySetValue(object value)
	{
		// Value must already hold an Entry2, or this cast throws; the method returns true only
		// when the stored result did not change.
		Entry2 entry = (Entry2)Value;
		bool unchanged = false;
		// Null counts as zero: an empty cache becomes 0d and a cached double within 1e-05 of zero
		// is kept, both reported unchanged; any other cached value is replaced by null and
		// reported changed.
		if (value == null)
		{
			if (entry.Value == null)
			{
				entry.Value = 0d;
				return true;
			}
			if (entry.Value is double && Math.Abs((double)entry.Value) < 1e-05)
				return true;
			entry.Value = value;
			return false;
		}

		// Error values are stored as their formatted token, so the comparison below sees that
		// form.
		if (value is ErrorValue2)
			value = CodeConverter.FormatToken((ErrorValue2)value);
		else if (value is Array)
		{
			// An array-formula cell spreads the whole result over its range and reports a change;
			// otherwise only rows[0][0] of the jagged object[][] is kept.
			if (IsArray())
			{
				CellFormulaCodec.FillRangeValues(value, this);
				return false;
			}
			object[][] rows = (object[][])value;
			value = rows[0][0];
		}

		// object.Equals compares boxed values by content, so a cached 2.0 and a new 2.0 report
		// unchanged.
		if (object.Equals(value, entry.Value))
			unchanged = true;
		entry.Value = value;
		return unchanged;
	}

	/// <summary>
	/// Sets the mode and stores a value as the cached result of the cell's formula entry
	/// </summary>
	internal void ApplyValue(object value, byte mode)
	{
		// There is no change detection here, and the mode is set before any value is stored.
		SetMode(mode);
		Entry2 entry = (Entry2)Value;
		if (value == null)
		{
			// Null, and a null top-left element further down, both become the shared zero double
			// constant.
			entry.Value = ExcelConstants.ZeroDoubleValue;
			return;
		}
		if (value is ErrorValue2)
		{
			entry.Value = CodeConverter.FormatToken((ErrorValue2)value);
			return;
		}
		if (value is Array)
		{
			if (IsArray())
			{
				CellFormulaCodec.FillRangeValues(value, this);
				return;
			}
			object[][] rows = (object[][])value;
			if (rows[0][0] == null)
			{
				entry.Value = ExcelConstants.ZeroDoubleValue;
				return;
			}
			if (rows[0][0] is ErrorValue2)
			{
				entry.Value = CodeConverter.FormatToken((ErrorValue2)rows[0][0]);
				return;
			}
			entry.Value = rows[0][0];
			return;
		}

		// Only non-array, non-error values get here; doubles go through ApplyScaling while
		// IsRecalcPending is true, and other types are stored as they are.
		WorkbookOptions2 options = context.Context().rgl().adat();
		if (options.IsRecalcPending() && value is double)
			value = ApplyScaling((double)value);
		entry.Value = value;
	}

	/// <summary>
	/// Gets the cell value; numbers of a date-formatted cell are returned as dates
	/// </summary>
	public object ComputedValue()
	{
			// A RecordKey yields its text, an Entry2 is unwrapped to its cached result, and
			// anything else passes on to the date check.
			if (Value == null)
				return null;
			if (Value is RecordKey)
				return ((RecordKey)Value).Name;

			object value = Value;
			if (value is Entry2)
			{
				value = ((Entry2)Value).Value;
				if (value == null)
					return null;
			}

			// Int32 values are converted whenever IsAutoWrap is set, whatever their sign, but
			// doubles only when zero or more, so -1.5 comes back as a double.
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Int32)
			{
				if (GetRecord2().IsAutoWrap())
					return FormatDetector.ToDateTimeValue((int)value, context.Context().rgl().adat().IsReadOnly());
				return value;
			}
			if (typeCode == TypeCode.Double && GetRecord2().IsAutoWrap())
			{
				double number = (double)value;
				if (number >= 0d)
					return FormatDetector.ToDateTimeValue((double)value, context.Context().rgl().adat().IsReadOnly());
			}
			return value;
	}

	public void SetComputedValue(object value)
	{
	}

	public bool NeedsRecalculation
	{
		get
		{
			return IsValidState();
		}
	}

	/// <summary>
	/// Sets the text of the cell together with its formatting runs
	/// </summary>
	internal void SetFormula(string text, ArrayList runs)
	{
		// Two or more runs go into a new resource registered with the host; one run means plain
		// parsed text whose cloned format takes that run's font; zero runs leave only the parsed
		// text.
		if (runs.Count > 1)
		{
			PayloadResource resource = new PayloadResource(text, null);
			resource.SetEntries(runs);
			context.Host.Attach(resource);
			Value = resource;
			return;
		}

		ParseAndSetText(text);
		if (runs.Count == 1)
		{
			CellReference reference = (CellReference)runs[0];
			CellFormat7 format = CloneRange();
			format.Rules().CopyFrom(reference.Target());
			CompareKey(format);
		}
	}

	/// <summary>
	/// Finds the formatting run that starts at the given position, adding it when missing
	/// </summary>
	internal CellReference FindOrAddToken(int row, int column)
	{
		if (ValueKind2() != FillMode3.RichText)
			throw new CriteriaException(StatusCode.InvalidOperation, "The cell does not hold rich text.");

		PayloadResource resource = null;
		if (Value is PayloadResource)
		{
			resource = (PayloadResource)Value;
			if (resource.HasPayload())
			{
				// With Tag above 1 the cell switches to its own copy with Tag 1 and the original's
				// Tag drops by one, so edits to the returned run reach only the copy.
				if (resource.Tag > 1)
				{
					PayloadResource copy = new PayloadResource(resource.Name, null, 1);
					copy.CopyEntriesFrom(resource, this);
					resource.Tag--;
					Value = copy;
					resource = copy;
					context.Host.Attach(resource);
				}
				else
				{
					resource.ExtractEntries(this);
				}
			}
		}
		else if (Value is RecordKey)
		{
			// A RecordKey is removed from the host and replaced by a resource holding the same
			// text and an empty run list.
			context.Host.RemoveWithWriter(Value, this);
			resource = new PayloadResource(((RecordKey)Value).Name, null, 1);
			resource.SetEntries(new ArrayList());
			Value = resource;
			context.Host.Attach(resource);
		}

		ArrayList entries = resource.GetEntries();
		CellReference reference;
		// A run matches only when both coordinates are equal; a missing one is appended unsorted
		// with the cell's current font and its extra flags reset.
		for (int i = 0; i < entries.Count; i++)
		{
			reference = (CellReference)entries[i];
			if (reference.Column() == column && reference.Row() == row)
				return reference;
		}

		reference = new CellReference(row, column, context.Context(), false);
		reference.Target().CopyFrom(GetRecord2().Rules());
		reference.Target().ResetExtraFlags();
		entries.Add(reference);
		return reference;
	}

	/// <summary>
	/// Moves the cell's rich text into the shared entry table
	/// </summary>
	internal void InternFormula()
	{
		// Only a resource whose HasPayload is false is moved; DetachEntry gives an index into
		// table.slots, and that slot's object becomes the new Value.
		if (Value != null && Value is PayloadResource)
		{
			PayloadResource resource = (PayloadResource)Value;
			if (!resource.HasPayload())
			{
				EntryTable2 table = context.Host;
				int index = table.DetachEntry(resource, GetRecord2().Rules().Index(), context.Context());
				Value = table.slots[index];
			}
		}
	}

	public bool IsFormula()
	{
		if (Value != null)
			return Value is PayloadResource;
		return false;
	}

	public CellReference[] GetFormulaTokens()
	{
		if (!IsFormula())
			return null;

		PayloadResource resource = (PayloadResource)Value;
		// Runs come from BuildEntries and are copied into a typed array in the same order.
		ArrayList entries = resource.BuildEntries(context.Context(), this);
		CellReference[] tokens = new CellReference[entries.Count];
		for (int i = 0; i < tokens.Length; i++)
			tokens[i] = (CellReference)entries[i];
		return tokens;
	}

	/// <summary>
	/// Splits the cell text into segments with their fonts
	/// </summary>
	internal ArrayList GetReferenceList()
	{
		// A cell without runs gives one segment of its display text and its existing font, which
		// may be null.
		ArrayList segments = new ArrayList();
		CellFormat7 format = CloneRange();
		if (!IsFormula())
		{
			Segment2 segment = new Segment2();
			segment.Text = DisplayText();
			segment.Token = format.ExistingRules();
			segments.Add(segment);
			return segments;
		}

		PayloadResource resource = (PayloadResource)Value;
		ArrayList entries = resource.BuildEntries(context.Context(), this);
		for (int i = 0; i < entries.Count; i++)
		{
			CellReference reference = (CellReference)entries[i];
			Segment2 segment = new Segment2();
			// Row() serves as the start and Column() as the length, so a run (3, 4) over "Hello
			// World" gives "lo W"; a run without a font of its own takes the format's rules, and
			// the font objects are shared, not copied.
			segment.Text = resource.Name.Substring(reference.Row(), reference.Column());
			segment.Token = reference.CurrentTarget() != null ? reference.Target() : format.Rules();
			segments.Add(segment);
		}
		return segments;
	}

	/// <summary>
	/// Splits the cell text into segments with copies of their fonts
	/// </summary>
	internal ArrayList GetAreaReferences()
	{
		// Unlike GetReferenceList, this reads GetRecord2 directly, uses FormatWithPadding, and
		// gives every segment a new FontInfo2 copy that the caller can change; a segment with no
		// font at all keeps a null Token.
		ArrayList segments = new ArrayList();
		CellFormat7 format = GetRecord2();
		if (!IsFormula())
		{
			Segment2 segment = new Segment2();
			segment.Text = FormatWithPadding();
			FontInfo2 font = format.ExistingRules();
			if (font != null)
			{
				segment.Token = new FontInfo2(context.Context(), null, false);
				segment.Token.CopyFrom(font);
			}
			segments.Add(segment);
			return segments;
		}

		PayloadResource resource = (PayloadResource)Value;
		ArrayList entries = resource.BuildEntries(context.Context(), this);
		FontInfo2 defaultFont = format.ExistingRules();
		for (int i = 0; i < entries.Count; i++)
		{
			CellReference reference = (CellReference)entries[i];
			Segment2 segment = new Segment2();
			segment.Text = resource.Name.Substring(reference.Row(), reference.Column());
			FontInfo2 font = reference.CurrentTarget();
			if (font == null)
				font = defaultFont;
			if (font != null)
			{
				segment.Token = new FontInfo2(context.Context(), null, false);
				segment.Token.CopyFrom(font);
			}
			segments.Add(segment);
		}
		return segments;
	}

	internal void ApplyAttributes(Hashtable attributes)
	{
		// The attributes are written into the entry's content and, when a handle exists, into the
		// handle's data as well.
		Entry2 entry = (Entry2)Value;
		SerializerDispatch.WriteItems(entry.Content, -1, -1, attributes, context.Context());
		if (entry.Handle != null)
			SerializerDispatch.WriteItems(entry.Handle.Data, -1, -1, attributes, context.Context());
	}

	internal bool IsProtected
	{
		get
		{
			// Both lookups pass this cell's row and column to context.Notifier.
			return context.Notifier().ContainsCell(rowIndex, columnIndex);
		}
	}

	internal CellRange6 GetCellStyle()
	{
		return context.Notifier().GetIntersection(context, rowIndex, columnIndex);
	}

	internal CellEntry2 Cell2
	{
		get
		{
			// A linear search that matches Span to the row index and Width to the column index,
			// returning null when nothing matches.
			CellRangeCollection2 entries = context.Document().CellEntries();
			for (int i = 0; i < entries.Count; i++)
			{
				CellEntry2 entry = entries.ItemAt(i);
				if (entry.Span == rowIndex && entry.Width == columnIndex)
					return entry;
			}
			return null;
		}
	}

	internal string DisplayText2
	{
		get
		{
			return string.Empty;
		}
	}

	internal void SetDisplayText(string text)
	{
	}

	/// <summary>
	/// Gives every cell of the shared formula area that refers to this cell its own formula
	/// </summary>
	internal void RefreshSharedFormulas()
	{
		if (!IsLocked())
			return;

		Entry2 entry = (Entry2)Value;
		// The bytes and bounds are copied out before Handle is cleared, because this method keeps
		// no other route to them.
		byte[] data = new byte[entry.Handle.Data.Length];
		Array.Copy(entry.Handle.Data, data, data.Length);
		RangeBounds bounds = entry.Handle.Range;
		int firstX = bounds.FirstX;
		int lastX = bounds.LastX;
		int firstY = bounds.FirstY;
		int lastY = bounds.LastY;
		entry.Handle = null;

		for (int x = firstX; x <= lastX; x++)
		{
			for (int y = firstY; y <= lastY; y++)
			{
				Cell cell = context.GetCellOrCreate(x, y);
				if (cell == null || !cell.IsRecord())
					continue;

				entry = (Entry2)cell.Value;
				// Only cells whose content carries marker 1 and points back to this cell's row and
				// column get their own copy of the bytes, rebased to their position by WriteSpan;
				// all other cells are left as they are.
				if (!context.Context().rhn().CheckRecordMarker(1, entry.Content))
					continue;

				int row = 0;
				int column = 0;
				context.Context().rhn().ReadRowAndColumn(entry.Content, out row, out column);
				if (row != rowIndex || column != columnIndex)
					continue;

				byte[] content = new byte[data.Length];
				Array.Copy(data, content, data.Length);
				SerializerDispatch.WriteSpan(content, -1, -1, cell.rowIndex, cell.columnIndex, context.Context());
				entry.Content = content;
			}
		}
	}

	/// <summary>
	/// Writes an array formula and spreads it over the given number of rows and columns
	/// </summary>
	internal void ExpandRange(string formula, int rows, int columns)
	{
		// Sizes of zero or less are rejected before anything is detached or written.
		if (rows <= 0 || columns <= 0)
			throw new ArgumentOutOfRangeException();

		DetachFromSheet();
		string text = formula.Trim();
		context.Context().rhn().WriteArrayFormula(this, text, rows, columns);
		if (context.Context().rgl().adaa)
			context.Context().rgl().adab.yqd(this);

		// The anchor's encoded data is copied into each other cell of the block, each in a fresh
		// Entry2 with its own array, so rows 2 and columns 3 fill five cells beside the anchor.
		byte[] data = RawData();
		for (int row = rowIndex; row < rowIndex + rows; row++)
		{
			for (int column = columnIndex; column < columnIndex + columns; column++)
			{
				if (row == rowIndex && column == columnIndex)
					continue;

				Cell cell = context.GetCellFlagged(row, column, false);
				cell.DetachFromSheet();
				byte[] content = new byte[data.Length];
				Array.Copy(data, content, data.Length);
				cell.Value = new Entry2(null, content, null);
				if (cell.context.Context().rgl().adaa)
					cell.context.Context().rgl().adab.yqd(cell);
			}
		}
	}

	/// <summary>
	/// Writes an array formula for the given bounds and returns its data
	/// </summary>
	internal byte[] ReadRangeBytes(string formula, RangeBounds bounds)
	{
		// Bounds are inclusive, so FirstX 2 and LastX 4 give a width of 3; the array returned is
		// the entry's own content, not a copy.
		int width = bounds.LastX - bounds.FirstX + 1;
		int height = bounds.LastY - bounds.FirstY + 1;
		if (width <= 0 || height <= 0)
			throw new ArgumentOutOfRangeException();

		DetachFromSheet();
		context.Context().rhn().WriteArrayFormula(this, formula.Trim(), width, height);
		Entry2 entry = (Entry2)Value;
		entry.Handle.Range = bounds;
		return entry.Content;
	}

	internal void SetData(byte[] data)
	{
		// The caller's array is copied, so later changes to it leave the cell's bytes untouched.
		byte[] copy = new byte[data.Length];
		Array.Copy(data, copy, data.Length);
		Value = new Entry2(null, copy, null);
	}
}
