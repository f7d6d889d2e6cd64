/*
 * Works out the cell format for a position inside a table range, and clones a range's layout onto
 * a new row or column origin. Lookup rejects positions outside the range bounds, starts from the
 * whole-table style element, then applies header, stripe, subheading, grand-total and
 * first-header-cell elements in a fixed order through ApplyStyleElement. CopyRows and CopyColumns
 * follow the same pattern: a source holding blobs yields only a deep copy of those blobs;
 * otherwise the bounds are shifted by the new origin, the field arrays are deep-copied when
 * locked, and the component objects are rebuilt from the source. Bind registers a copy of the
 * source's named style in the workbook styles.
 */
using System;
using System.Collections;

internal partial class CellRangeScanner
{
	internal CellFormat7 Lookup(int row, int column)
	{
		// Any position outside BaseIndex..FirstRow or BaseColumn..ColumnSpan yields null rather
		// than a format.
		if (row < BaseIndex)
		{
			return null;
		}
		if (row > FirstRow)
		{
			return null;
		}
		if (column < BaseColumn)
		{
			return null;
		}
		if (column > ColumnSpan)
		{
			return null;
		}
		NamedStyle style = Value();
		CellFormat7 format = null;
		CellReference2 reference = null;
		// The whole-table element is the base format; when the style has none, format stays null
		// and the later calls receive null.
		reference = style.Entries().FindByKey(CommentKind.WholeTable);
		if (reference != null)
		{
			format = reference.ResolveValue();
		}
		// The header test includes its upper end, so a range with 3 rows starting at BaseIndex 5
		// covers rows 5 through 8.
		if (row >= BaseIndex && row <= BaseIndex + Rows().GetCount())
		{
			ApplyStyleElement(format, CommentKind.RowHeader);
		}
		if (column >= BaseColumn && column <= BaseColumn + Columns().GetCount())
		{
			ApplyStyleElement(format, CommentKind.ColumnHeader);
		}
		// Stripes depend only on the anchors. With AnchorRight 7, row 7 gets the first row stripe
		// and row 8 gets the second.
		if (row == AnchorRight)
		{
			ApplyStyleElement(format, CommentKind.FirstRowStripe);
		}
		if (row == AnchorRight + 1)
		{
			ApplyStyleElement(format, CommentKind.SecondRowStripe);
		}
		if (column == AnchorBottom)
		{
			ApplyStyleElement(format, CommentKind.FirstColumnStripe);
		}
		if (column == AnchorBottom + 1)
		{
			ApplyStyleElement(format, CommentKind.SecondColumnStripe);
		}
		// These subheading blocks run in sequence and are not exclusive. With four or more
		// columns, a cell on row AnchorRight+1 gets the second column subheading here, again in
		// the three-column block, and then the first column subheading in the two-column check.
		if (Columns().GetCount() >= 4)
		{
			if (row == AnchorRight && column >= BaseColumn + 2)
			{
				ApplyStyleElement(format, CommentKind.ThirdColumnSubheading);
			}
			if (row == AnchorRight + 1 && column >= BaseColumn + 1)
			{
				ApplyStyleElement(format, CommentKind.SecondColumnSubheading);
			}
			if (row == AnchorRight + 2)
			{
				ApplyStyleElement(format, CommentKind.FirstColumnSubheading);
			}
		}
		if (Columns().GetCount() >= 3)
		{
			if (row == AnchorRight + 1 && column >= BaseColumn + 1)
			{
				ApplyStyleElement(format, CommentKind.SecondColumnSubheading);
			}
			if (row == AnchorRight + 2)
			{
				ApplyStyleElement(format, CommentKind.FirstColumnSubheading);
			}
		}
		if (Columns().GetCount() >= 2 && row == AnchorRight + 1 && column >= BaseColumn + 1)
		{
			ApplyStyleElement(format, CommentKind.FirstColumnSubheading);
		}
		// Mirrors the column subheading blocks, keyed on AnchorBottom offsets and the row count.
		if (Rows().GetCount() >= 4)
		{
			if (column == AnchorBottom && row >= BaseIndex + 2)
			{
				ApplyStyleElement(format, CommentKind.ThirdRowSubheading);
			}
			if (column == AnchorBottom + 1 && row >= BaseIndex + 1)
			{
				ApplyStyleElement(format, CommentKind.SecondRowSubheading);
			}
			if (column == AnchorBottom + 2)
			{
				ApplyStyleElement(format, CommentKind.FirstRowSubheading);
			}
		}
		if (Rows().GetCount() >= 3)
		{
			if (column == AnchorBottom + 1 && row >= BaseIndex + 1)
			{
				ApplyStyleElement(format, CommentKind.SecondRowSubheading);
			}
			if (column == AnchorBottom + 2)
			{
				ApplyStyleElement(format, CommentKind.FirstRowSubheading);
			}
		}
		if (Rows().GetCount() >= 2 && column == AnchorBottom + 1 && row >= BaseIndex + 1)
		{
			ApplyStyleElement(format, CommentKind.FirstRowSubheading);
		}
		if (column == ColumnSpan)
		{
			// Each column field whose second element is 13 applies the grand-total column element
			// once, so several matches apply it several times.
			for (int i = 0; i < ColumnFields.Count; i++)
			{
				int[] field = (int[])ColumnFields[i];
				if (field[1] == 13)
				{
					ApplyStyleElement(format, CommentKind.GrandTotalColumn);
				}
			}
		}
		if (row == FirstRow)
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				int[] line = (int[])Lines[i];
				if (line[1] == 13)
				{
					ApplyStyleElement(format, CommentKind.GrandTotalRow);
				}
			}
		}
		// The first header cell is applied last, so it comes after every other element for the
		// top-left corner.
		if (row == BaseIndex && column == BaseColumn)
		{
			ApplyStyleElement(format, CommentKind.FirstHeaderCell);
		}
		return format;
	}

	internal void CopyRows(CellRangeScanner source, int row)
	{
		// A source with a blob list only gives up a deep copy of its blobs, and the method returns
		// without copying bounds or components.
		if (source.BlobList != null)
		{
			BlobList = new ArrayList();
			foreach (byte[] blob in source.BlobList)
			{
				byte[] copy = new byte[blob.Length];
				Array.Copy(blob, copy, copy.Length);
				BlobList.Add(copy);
			}
			return;
		}
		BaseIndex = row;
		BaseColumn = source.BaseColumn;
		// Row bounds move by the distance from the old origin to the new one. With source
		// BaseIndex 5, FirstRow 20, AnchorRight 7 and row 10, this gives FirstRow 25 and
		// AnchorRight 12.
		FirstRow = source.FirstRow + row - source.BaseIndex;
		ColumnSpan = source.ColumnSpan;
		AnchorBottom = source.AnchorBottom;
		AnchorRight = source.AnchorRight + row - source.BaseIndex;
		AnchorLeft = source.AnchorLeft + row - source.BaseIndex;
		IsLocked = source.IsLocked;
		// Line and column field arrays are deep-copied only for locked sources; otherwise this
		// instance keeps whatever lists it already had.
		if (IsLocked)
		{
			if (source.Lines != null)
			{
				Lines = new ArrayList(source.Lines.Count);
				foreach (int[] line in source.Lines)
				{
					int[] copy = new int[line.Length];
					Array.Copy(line, copy, copy.Length);
					Lines.Add(copy);
				}
			}
			if (source.ColumnFields != null)
			{
				ColumnFields = new ArrayList(source.ColumnFields.Count);
				foreach (int[] field in source.ColumnFields)
				{
					int[] copy = new int[field.Length];
					Array.Copy(field, copy, copy.Length);
					ColumnFields.Add(copy);
				}
			}
		}
		CellStyles = new CellFormat5(this);
		CellStyles.CopyFrom(source.CellStyles);
		Worksheet2 sheet = Book.Worksheet;
		// The data entry comes from the current worksheet's pivot cache collection, keyed by the
		// source's data.
		Data = sheet.Records().PivotCaches().AcquireEntry(source.Data, sheet);
		CacheFields = new SheetTableRecord(this, source.GetOptionText());
		CacheFields.CopyFrom(source.CacheFields);
		Charts = new PropertyRecord5(this);
		Charts.CopyFrom(source.Charts);
		Attributes = new FormatSpec();
		Attributes.CopyFrom(source.Attributes);
		BinaryBlockStore.CopyFrom(source.BinaryBlockStore);
	}

	internal void CopyColumns(CellRangeScanner source, int column)
	{
		if (source.BlobList != null)
		{
			BlobList = new ArrayList();
			foreach (byte[] blob in source.BlobList)
			{
				byte[] copy = new byte[blob.Length];
				Array.Copy(blob, copy, copy.Length);
				BlobList.Add(copy);
			}
			return;
		}
		BaseIndex = source.BaseIndex;
		BaseColumn = column;
		FirstRow = source.FirstRow;
		// Column bounds shift by the column offset. With source BaseColumn 2, ColumnSpan 9 and
		// column 6, ColumnSpan becomes 13.
		ColumnSpan = source.ColumnSpan + column - source.BaseColumn;
		AnchorBottom = source.AnchorBottom + column - source.BaseColumn;
		AnchorRight = source.AnchorRight;
		AnchorLeft = source.AnchorLeft;
		IsLocked = source.IsLocked;
		if (IsLocked)
		{
			if (source.Lines != null)
			{
				Lines = new ArrayList(source.Lines.Count);
				foreach (int[] line in source.Lines)
				{
					int[] copy = new int[line.Length];
					Array.Copy(line, copy, copy.Length);
					Lines.Add(copy);
				}
			}
			if (source.ColumnFields != null)
			{
				ColumnFields = new ArrayList(source.ColumnFields.Count);
				foreach (int[] field in source.ColumnFields)
				{
					int[] copy = new int[field.Length];
					Array.Copy(field, copy, copy.Length);
					ColumnFields.Add(copy);
				}
			}
		}
		CellStyles = new CellFormat5(this);
		CellStyles.CopyFrom(source.CellStyles);
		Worksheet2 sheet = Book.Worksheet;
		Data = sheet.Records().PivotCaches().AcquireEntry(source.Data, sheet);
		CacheFields = new SheetTableRecord(this, source.GetOptionText());
		CacheFields.CopyFrom(source.CacheFields);
		Charts = new PropertyRecord5(this);
		Charts.CopyFrom(source.Charts);
		Attributes = new FormatSpec();
		Attributes.CopyFrom(source.Attributes);
		BinaryBlockStore.CopyFrom(source.BinaryBlockStore);
	}

	public void Bind(CellRangeScanner source)
	{
		WorkbookContext context = Book.Worksheet.Document().GetContext();
		// A new style entry is registered only when the source has no items or already has a
		// result; in every other case this instance's Text and Result stay as they were.
		if (source.Items.Count == 0 || source.Result != null)
		{
			// The new entry takes the source style's name, and its index is used to fetch it
			// before the source style's settings are copied onto it.
			int index = context.GetStyles().AddEntryPlain(source.Value().Name());
			NamedStyle style = context.GetStyles().Item(index);
			style.CopyFrom(source.Value());
			Text = style.Name();
			Result = style;
		}
	}
}
