/*
 * Ties a drawing object to worksheet data: the link formula bytes kept in Data are set by
 * SetReference, read back as text by GetFormulaText, and resolved to one cell by ResolveImage.
 * RefreshLayout takes that cell's value and pushes it into the control matching the object's kind;
 * for option buttons it calls GetParentGroup to find which siblings share the selection. Export
 * and GetBounds pick ImageRecordFactory or ShapeConverter from the same pending flag, and
 * GetBounds caches its result. GetProps creates the text body on first use, while
 * GetPropsIfCreated, GetIndent and GetOptionsIfSet read it without creating it.
 */
using MellaRio.Base;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Converter.Drawing;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Drawing.PCT;
using System.IO;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Drawing.EMF;
using MellaRio.Core.Converter.Drawing.Metafile;

internal partial class DrawingObject
{
	internal ChildCollector GetParentGroup()
	{
		// Anchor values are read with the mode switched to TwoCell, so they are comparable with
		// the group values read the same way below; the saved mode is put back afterwards.
		ScaleMode savedMode = State();
		State(ScaleMode.TwoCell);
		int left = Left();
		int right = Right();
		int top = Top();
		int bottom = Bottom();
		int extent = Extent();
		int offset = Offset2();
		int leftEdge = GetLeftEdge();
		int topEdge = GetTopEdge();
		State(savedMode);
		// The -1 sentinel defers the pixel rectangle of this shape until the first Absolute group
		// box is met, so it is computed at most once per call.
		int frozenExtent = -1;
		int width = -1;
		int widthEnd = -1;
		int heightEnd = -1;
		foreach (DrawingObject shape in Sheet)
		{
			if (shape.Mode() != ShapeKind.GroupBox)
			{
				continue;
			}
			ScaleMode groupMode = shape.State();
			if (groupMode == ScaleMode.Absolute)
			{
				if (frozenExtent == -1)
				{
					frozenExtent = GetFrozenExtent();
					width = ResolveWidth();
					widthEnd = width + GetWidthPixels();
					heightEnd = frozenExtent + GetHeightPixels();
				}
				int groupTop = shape.GetFrozenExtent();
				int groupLeft = shape.ResolveWidth();
				int groupRight = groupLeft + shape.GetWidthPixels();
				int groupBottom = groupTop + shape.GetHeightPixels();
				// Containment with inclusive edges: a shape spanning 10..50 fits a group spanning
				// 0..100 and also one spanning exactly 10..50.
				if (frozenExtent >= groupTop && heightEnd <= groupBottom && width >= groupLeft && widthEnd <= groupRight)
				{
					// The first group box in Sheet order that passes wins, even if a smaller group
					// also contains the shape.
					return (ChildCollector)(object)shape;
				}
			}
			else if (groupMode == ScaleMode.OneCell || groupMode == ScaleMode.TwoCell)
			{
				int groupLeft = shape.Left();
				int groupRight = shape.Right();
				int groupTop = shape.Top();
				int groupBottom = shape.Bottom();
				// The start is compared on left first, with right only breaking a tie: left 3
				// against group left 3 passes only when right is at least the group's right.
				bool startsInside = left > groupLeft || (left == groupLeft && right >= groupRight);
				if (!startsInside)
				{
					continue;
				}
				bool startsInsideVertically = top > groupTop || (top == groupTop && bottom >= groupBottom);
				if (!startsInsideVertically)
				{
					continue;
				}
				ScaleMode shapeMode = shape.State();
				shape.State(ScaleMode.TwoCell);
				int groupExtent = shape.Extent();
				int groupOffset = shape.Offset2();
				int groupLeftEdge = shape.GetLeftEdge();
				int groupTopEdge = shape.GetTopEdge();
				shape.State(shapeMode);
				// The end is compared the same way on (extent, offset), with offset deciding only
				// when extents are equal.
				bool endsInside = extent < groupExtent || (extent == groupExtent && offset <= groupOffset);
				if (!endsInside)
				{
					continue;
				}
				if (leftEdge < groupLeftEdge || (leftEdge == groupLeftEdge && topEdge <= groupTopEdge))
				{
					return (ChildCollector)(object)shape;
				}
			}
		}
		// Null when no group box encloses the shape, including when Sheet holds none.
		return null;
	}

	public void Export(Stream stream, ImageFormat format)
	{
		// A pending flag sends output through ImageRecordFactory; otherwise ShapeConverter draws
		// the shape. The other two overloads and GetBounds branch the same way.
		if (GetColumnInfo().rgl().IsPending)
		{
			ImageRecordFactory.Convert(stream, format, this);
		}
		else
		{
			ShapeConverter.SaveShapeToStream(stream, format, this);
		}
	}

	public void Export(Stream stream, ConverterSetting setting)
	{
		if (GetColumnInfo().rgl().IsPending)
		{
			ImageRecordFactory.Convert(stream, setting, this);
		}
		else
		{
			ShapeConverter.WriteShapeToStream(stream, setting, this);
		}
	}

	internal void Export(string fileName, ConverterSetting setting)
	{
		if (GetColumnInfo().rgl().IsPending)
		{
			ImageRecordFactory.Convert(fileName, setting, this);
		}
		else
		{
			ShapeConverter.SaveShapeToFile(fileName, setting, this);
		}
	}

	internal RectangleF GetBounds()
	{
		// IsLocked marks Bounds as cached: after the first call, later calls return the stored
		// rectangle without recomputing it.
		if (!IsLocked)
		{
			if (!GetColumnInfo().rgl().IsPending)
			{
				Bounds = ShapeConverter.GetBounds(this);
			}
			else
			{
				Bounds = ImageRecordFactory.GetBounds(this);
			}
			IsLocked = true;
		}
		return Bounds;
	}

	/// <summary>
	/// Getter and setter address the same key pair (831, 4) on the same option store.
	/// </summary>
	public bool GetFlagEnabled()
	{
		return get_Context().aubf().axqi(831, 4, true);
	}

	public void SetFlagEnabled(bool value)
	{
		get_Context().aubf().axqh(831, 4, value);
	}

	internal byte[] GetImageData2()
	{
		return Data;
	}

	internal void SetImageData(byte[] value)
	{
		Data = value;
	}

	internal Cell ResolveImage()
	{
		if (GetImageData2() == null)
		{
			return null;
		}
		byte[] formula = Data;
		byte tag = formula[0];
		if (tag == 35 || tag == 67 || tag == 99)
		{
			// The two bytes after the tag hold a one-based name index, the form SetReference
			// writes as nameIndex + 1. A stored 3 selects name record 2.
			int nameIndex = BitConverter.ToInt16(formula, 1) - 1;
			CellRecord record = GetColumnInfo().rft().ouq(nameIndex);
			byte[] nameData = record.Data();
			// The name's formula is cut out of its record: one layout drops a 2-byte prefix, the
			// other drops 4 leading and 4 trailing bytes.
			if (!GetColumnInfo().rgl().adcb())
			{
				formula = new byte[nameData.Length - 2];
				Array.Copy(nameData, 2, formula, 0, formula.Length);
			}
			else
			{
				formula = new byte[nameData.Length - 8];
				Array.Copy(nameData, 4, formula, 0, formula.Length);
			}
		}
		// Cells default to this shape's own sheet and are replaced only when the formula carries a
		// sheet reference.
		Allocator cells = GetSheetLayout().jvi();
		int sheetReference = SerializerDispatch.ReadTypeCode(GetColumnInfo(), formula, 0);
		if (sheetReference != -1)
		{
			int sheetIndex = GetColumnInfo().rgr().kma(sheetReference);
			// A sheet reference resolving outside the sheet list yields null instead of throwing.
			if (sheetIndex < 0 || sheetIndex >= GetColumnInfo().Count)
			{
				return null;
			}
			cells = GetColumnInfo().rgm(sheetIndex).jvi();
		}
		bool parsed = false;
		RangeBounds bounds = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), formula, 0, 0, 0, out parsed);
		if (!parsed)
		{
			return null;
		}
		// Only the top-left cell of the parsed range is returned.
		return cells.GetCellFlagged(bounds.FirstX, bounds.FirstY, false);
	}

	public virtual string GetFormulaText()
	{
		if (Data == null)
		{
			return null;
		}
		string text = GetColumnInfo().rfp().EncodeSegment(0, Data.Length, Data, 0, 0, false);
		// A leading '=' is stripped, so "=A1" comes back as "A1"; null, empty or unprefixed text
		// is returned as is.
		if (text == null || text == "" || text[0] != '=')
		{
			return text;
		}
		return text.Substring(1);
	}

	public virtual void SetFormulaText(string formula)
	{
		SetReference(formula);
	}

	internal void SetReference(string reference)
	{
		// The TextLink flag is set even when the link is being cleared.
		Bind(CellFlags.TextLink);
		if (reference == null || reference == "")
		{
			Data = null;
			return;
		}
		bool parsed = false;
		// The text is first encoded as a formula; if that fails, it is looked up as a defined
		// name, and an unknown name clears Data.
		byte[] encoded = CodecSelector.ReadSecurePayload(GetColumnInfo(), GetSheetLayout().jxq(), reference, false, true, false, out parsed);
		if (parsed)
		{
			Data = encoded;
		}
		else
		{
			int[] nameInfo = GetColumnInfo().rft().ouo(GetSheetLayout().jxq(), reference, false, false);
			int nameIndex = nameInfo[1];
			if (nameIndex == -1)
			{
				Data = null;
			}
			else
			{
				// Builds the five-byte name token that ResolveImage reads: tag 35, then the two
				// low bytes of index + 1 (on a little-endian machine, index 4 gives 35, 5, 0, 0,
				// 0).
				byte[] nameReference = new byte[5];
				nameReference[0] = 35;
				Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, nameReference, 1, 2);
				Data = nameReference;
			}
		}
		// A drop-down's items list is set to null whenever its link changes.
		if (Mode() == ShapeKind.DropDown)
		{
			SharedString dropDown = (SharedString)(object)this;
			dropDown.items = null;
		}
	}

	public void RefreshLayout()
	{
		// For pictures, the label is tried as a defined name, then as an address on this sheet or
		// on the sheet named before the last '!'. Parse exceptions are swallowed, and no control
		// state is changed.
		if (Mode() == ShapeKind.Picture)
		{
			if (label == null || label == "")
			{
				return;
			}
			CellRange6 range = GetColumnInfo().FindNamedRange(label);
			if (range != null)
			{
				return;
			}
			try
			{
				int separator = label.LastIndexOf('!');
				if (separator == -1)
				{
					range = GetSheetLayout().jvi().ResolveAddress(label);
				}
				else
				{
					string sheetName = label.Substring(0, separator);
					int[] sheetReference = FormulaHelper.ParseReference(GetColumnInfo(), sheetName);
					// The parsed reference counts only when element 1 equals rgu() and element 2
					// is a valid sheet index.
					if (sheetReference[1] == GetColumnInfo().rgu() && sheetReference[2] < GetColumnInfo().Count && sheetReference[2] >= 0)
					{
						range = GetColumnInfo().rgm(sheetReference[2]).jvi().ResolveAddress(label.Substring(separator + 1));
					}
				}
			}
			catch
			{
			}
			return;
		}
		Cell cell = ResolveImage();
		if (cell == null)
		{
			return;
		}
		// Booleans map to 1 or 0, numbers and dates are floored and clamped at 0 (2.7 gives 2, -3
		// gives 0), and other kinds leave 0.
		double value = 0d;
		string text = cell.DisplayText();
		switch (cell.ValueKind())
		{
		case ValueKind8.Boolean:
			value = cell.ToBoolean() ? 1 : 0;
			break;
		case ValueKind8.Number:
		case ValueKind8.DateTime:
			value = Math.Floor(cell.ToDouble());
			if (value < 0d)
			{
				value = 0d;
			}
			break;
		}
		ShapeKind kind = Mode();
		if (kind == ShapeKind.TextBox)
		{
			((SheetRecord3)(object)this).GetProps().UpdateText(text);
			return;
		}
		switch (kind)
		{
		case ShapeKind.CheckBox:
			switch (cell.ValueKind())
			{
			case ValueKind8.Boolean:
				((VisibilityController)(object)this).SetState(cell.ToBoolean() ? PriorityKind.Checked : PriorityKind.Unchecked);
				break;
			case ValueKind8.Number:
			case ValueKind8.DateTime:
				// Check boxes use the ceiling of the raw number instead: 0.2 becomes 1 and checks
				// the box, while -0.5 becomes 0 and unchecks it.
				value = Math.Ceiling(cell.ToDouble());
				((VisibilityController)(object)this).SetState((value != 0d) ? PriorityKind.Checked : PriorityKind.Unchecked);
				break;
			case ValueKind8.String:
				// Only a string equal to the constant from RecordTableEnumerator.b sets the mixed
				// state; any other string leaves the state unchanged.
				if (cell.DisplayText() == RecordTableEnumerator.b("", 8))
				{
					((VisibilityController)(object)this).SetState(PriorityKind.Mixed);
				}
				break;
			}
			break;
		case ShapeKind.OptionButton:
		{
			// The cell value is one-based: 2 selects the second option button, and 0 gives -1,
			// which clears every button.
			int selected = (int)(value - 1d);
			ChildCollector group = GetParentGroup();
			int position = 0;
			if (group != null)
			{
				// Positions count only option buttons among the group's children, in child order.
				ArrayList children = group.CollectChildren();
				for (int i = 0; i < children.Count; i++)
				{
					if (((DrawingObject)children[i]).Mode() != ShapeKind.OptionButton)
					{
						continue;
					}
					((DataItem)children[i]).SetDirtyFlag(position == selected);
					position++;
				}
			}
			else
			{
				// Without a group, the selection spans only the option buttons in Shapes that
				// belong to no group.
				for (int i = 0; i < Shapes.Count; i++)
				{
					if (Shapes.trj(i).Mode() != ShapeKind.OptionButton)
					{
						continue;
					}
					if (Shapes.trj(i).GetParentGroup() != null)
					{
						continue;
					}
					((DataItem)(object)Shapes.trj(i)).SetDirtyFlag(position == selected);
					position++;
				}
			}
			break;
		}
		case ShapeKind.Spinner:
			((ColumnRange2)(object)this).ForceCurrent((int)value);
			break;
		case ShapeKind.ScrollBar:
		{
			ScrollBarState scrollBar = (ScrollBarState)(object)this;
			// The position is clamped into [Minimum, Maximum].
			int position = (int)value;
			if (position > scrollBar.Maximum())
			{
				position = scrollBar.Maximum();
			}
			else if (position < scrollBar.Minimum())
			{
				position = scrollBar.Minimum();
			}
			((ScrollBarState)(object)this).SetValue(position);
			break;
		}
		case ShapeKind.ListBox:
		{
			FormulaRecord2 listBox = (FormulaRecord2)(object)this;
			int count = listBox.GetSpanLength();
			// The index is converted from one-based and capped at the last item: a value of 10
			// with 4 items gives 3. There is no lower clamp, so a value of 0 gives -1.
			int index = (int)(value - 1d);
			if (index >= count)
			{
				index = count - 1;
			}
			((FormulaRecord2)(object)this).SetColumnIndex(index);
			break;
		}
		case ShapeKind.DropDown:
		{
			SharedString dropDown = (SharedString)(object)this;
			int itemCount = dropDown.Count();
			// Same conversion as the list box: one-based to zero-based, capped at itemCount - 1.
			int index = (int)(value - 1d);
			if (index >= itemCount)
			{
				index = itemCount - 1;
			}
			dropDown.SetIndex(index);
			break;
		}
		}
	}

	internal void Bind(CellFlags flags)
	{
		// Does nothing when Offset or its Options is absent.
		if (Offset == null || Offset.Options == null)
		{
			return;
		}
		Offset.Options.SetFlag(flags);
	}

	/// <summary>
	/// Creates Body on first use; the getters below read Body directly so that reading does not
	/// create it.
	/// </summary>
	internal RangeSegmenter GetProps()
	{
		if (Body == null)
		{
			Body = new RangeSegmenter(this);
		}
		return Body;
	}

	internal RangeSegmenter GetPropsIfCreated()
	{
		return Body;
	}

	public FontInfo2 GetOptions()
	{
		return GetProps().Range();
	}

	public void SetOptions(FontInfo2 options)
	{
		GetProps().Range(options);
	}

	internal int GetIndent()
	{
		// Returns 0 when there is no body or no current range.
		if (Body == null)
		{
			return 0;
		}
		if (Body.CurrentRange() == null)
		{
			return 0;
		}
		return Body.Span();
	}

	internal void SetIndent(int indent)
	{
		// Requires Body to exist already, for example after a call to GetProps.
		Body.Span(indent);
	}

	internal FontInfo2 GetOptionsIfSet()
	{
		if (Body == null)
		{
			return null;
		}
		return GetProps().CurrentRange();
	}
}
