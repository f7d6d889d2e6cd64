/*
 * Writes tables, rows and cells into an OpenDocument output as a visitor, with each Visit/Leave
 * pair returning a VisitorAction that tells the traversal whether to enter children. What it
 * writes depends on the writer's stage: the MathML stage writes nothing, style stages emit table,
 * column, row and cell styles, and the content stage emits the elements that refer to those styles
 * by counter-based names. Nested tables share a stack of per-table TableState objects, cached by
 * table so later passes reuse them. A separate stack saves the outer row's cell count around a
 * nested table, so Visit and Leave calls must arrive in strict nesting order.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

/// <summary>
/// Table visitor.
/// </summary>
internal class TableVisitor
{
	/// <summary>
	/// Number of cells written in the current row.
	/// </summary>
	private int cellCount;

	/// <summary>
	/// OpenDocument writer.
	/// </summary>
	private readonly OdtWriter writer;

	/// <summary>
	/// Writer.
	/// </summary>
	private readonly StyleNameGenerator styleWriter;

	/// <summary>
	/// Stack with cell counts of outer rows.
	/// </summary>
	private readonly Stack cellCounts;

	/// <summary>
	/// Stack with table states.
	/// </summary>
	private readonly Stack states;

	/// <summary>
	/// Table states by table.
	/// </summary>
	private Hashtable tableStates;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:TableVisitor"/> class.
	/// </summary>
	/// <param name="writer">ODT writer.</param>
	internal TableVisitor(OdtWriter writer)
	{
		// The stacks track nesting within one traversal, while tableStates keeps one TableState
		// per table across every pass made with this visitor.
		cellCounts = new Stack();
		states = new Stack();
		tableStates = new Hashtable();
		this.writer = writer;
		styleWriter = new StyleNameGenerator(this.writer);
	}

	/// <summary>
	/// Visits the specified table.
	/// </summary>
	/// <param name="table">The table.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction VisitTable(Table table)
	{
		// Structure is validated before the stage check, so it runs in every pass, MathML
		// included.
		table.ValidateStructure();
		// In the MathML stage nothing is written, but Continue still lets the traversal reach the
		// children.
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		AttributeBuilder builder = writer.GetContentWriter();
		// A table without children is only recorded as the current object, and its children are
		// skipped before any state is pushed.
		if (!table.HasChildElements)
		{
			writer.SetCurrentObject(table, null);
			return VisitorAction.SkipThisElement;
		}
		TableState state = null;
		// The first pass creates the table's state and later passes fetch the same instance, so
		// state gathered earlier is kept.
		if (!tableStates.ContainsKey(table))
		{
			state = new TableState(table, true, false, false);
			tableStates.Add(table, state);
		}
		else
		{
			state = tableStates[table] as TableState;
		}
		// The state is pushed before the skip test because LeaveTable pops unconditionally;
		// pushing later would unbalance the stack for skipped tables.
		states.Push(state);
		if (ShouldSkip(table))
		{
			return VisitorAction.Continue;
		}
		// Initialize runs before the column widths are read; the same widths drive both the column
		// styles and the column elements, giving one of each per entry.
		CurrentState.Initialize();
		int[] columnWidths = CurrentState.GetColumnWidths();
		if (writer.IsWritingStyles())
		{
			styleWriter.WriteStyleStart(NextTableStyleName(), BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			styleWriter.WriteStyleOptions(false, true);
			builder.StartElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), AlignmentFormatter.Format((TableAlignment)table.TableFormat.GetPropertyValue(4010)));
			// Point widths are converted to a length. Percentage widths are formatted from the raw
			// value divided by 100, so a raw 5000 becomes 50. Any other width type writes a fixed
			// string.
			if (CurrentState.GetTable().PreferredTableWidth.GetWidthType() == FtsWidth.Point)
			{
				builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), ValueConverter.ToLengthString((double)CurrentState.GetTable().PreferredTableWidth.GetPointValue()));
			}
			else if (CurrentState.GetTable().PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
			{
				builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), string.Format(BookmarkStart.b("ײΟऱಬಞᵒ乮愴簄㢖㰈ꐊힲﺔ【ᾘ⇚│㙜䉞⭠⽢社甤≦⩨㡪", 18), (object)(CurrentState.GetTable().PreferredTableWidth.GetRawValue() / 100f)));
			}
			else
			{
				builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			}
			builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), GetTableIndent());
			// Only a value set directly on the first row is read; when it is absent no attribute
			// is written, and when present the bool picks one of two strings.
			object rowProperty = table.FirstRow.RowFormat.GetDirectProperty(4380);
			if (rowProperty != null)
			{
				string attributeName = BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18);
				string attributeValue = (bool)rowProperty ? BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18) : BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18);
				builder.AddAttribute(attributeName, attributeValue);
			}
			builder.EndElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			builder.EndElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			for (int i = 0; i < columnWidths.Length; i++)
			{
				styleWriter.WriteStyleStart(NextColumnStyleName(), BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
				builder.StartElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
				// Each width is divided by 20 before conversion, so an entry of 1440 is written as
				// a length of 72.
				builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), ValueConverter.ToLengthString((double)(columnWidths[i] / 20f)));
				// Fixed layout adds one extra attribute to every column style.
				if (table.TableFormat.LayoutType == LayoutType.Fixed)
				{
					builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
				}
				builder.EndElement();
				builder.EndElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
			}
		}
		// Everything below runs only in the content pass.
		if (!writer.IsWritingContent())
		{
			return VisitorAction.Continue;
		}
		// The current row's cell count is saved here and restored in LeaveTable under the same
		// condition, because the nested table's rows reset cellCount to zero.
		if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
		{
			cellCounts.Push(cellCount);
		}
		// The table element stays open for its rows and is closed in LeaveTable; one column
		// element per width follows, each taking a fresh column style name.
		builder.StartElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18));
		builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), NextTableStyleName());
		for (int i = 0; i < columnWidths.Length; i++)
		{
			builder.Write(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18), new object[]
			{
				BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 18),
				NextColumnStyleName()
			});
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Ends the visit.
	/// </summary>
	/// <param name="table">The table.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction LeaveTable(Table table)
	{
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		// The element is closed only under the same skip and content conditions that let
		// VisitTable open it.
		if (!ShouldSkip(table) && writer.IsWritingContent())
		{
			writer.GetContentWriter().EndElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 4));
			if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
			{
				cellCount = (int)cellCounts.Pop();
			}
		}
		// Popping and clearing the current object happen in every stage except MathML, which
		// matches the push in VisitTable.
		states.Pop();
		writer.SetCurrentObject(table, null);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified row.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction VisitTableRow(TableRow row)
	{
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		// The count is reset before the skip test, so every row starts from zero even when its
		// table is skipped.
		cellCount = 0;
		AttributeBuilder builder = writer.GetContentWriter();
		if (ShouldSkip(row.OwnerTable))
		{
			return VisitorAction.Continue;
		}
		CurrentState.StartRow();
		if (writer.IsWritingStyles())
		{
			styleWriter.WriteStyleStart(NextRowStyleName(), BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
			// A row properties element is written only if a direct height with a non-Auto type
			// exists or the row may not break across pages. Exactly and AtLeast each add the
			// height, and any other height type adds none.
			bool hasHeight = row.RowFormat.GetDirectProperty(4120) != null && row.RowFormat.HeightType != TableRowHeightType.Auto;
			if (hasHeight || !row.RowFormat.IsBreakAcrossPages)
			{
				builder.StartElement(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
				if (row.RowFormat.GetDirectProperty(4120) != null)
				{
					if (row.RowFormat.HeightType == TableRowHeightType.Exactly)
					{
						builder.AddAttribute(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10), ValueConverter.ToLengthString((double)row.RowFormat.Height));
					}
					else if (row.RowFormat.HeightType == TableRowHeightType.AtLeast)
					{
						builder.AddAttribute(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10), ValueConverter.ToLengthString((double)row.RowFormat.Height));
					}
				}
				if (!row.RowFormat.IsBreakAcrossPages)
				{
					builder.AddAttribute(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10), BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
				}
				builder.EndElement(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
			}
			// This closes the row style opened by WriteStyleStart.
			builder.EndElement(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
		}
		if (!writer.IsWritingContent())
		{
			return VisitorAction.Continue;
		}
		// Rows whose owner is not a Table get no element. Header rows are first wrapped in an
		// extra element, which LeaveTableRow closes when the row is a header.
		if (!(row.Owner is Table))
		{
			return VisitorAction.Continue;
		}
		if (row.RowFormat.IsHeader)
		{
			builder.StartElement(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
		}
		builder.StartElement(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10));
		builder.AddAttribute(BookmarkStart.b("שΣ॔ಘᴞ乀愂箄㌆㰈ꔊퟌ", 10), NextRowStyleName());
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Ends the visit.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction LeaveTableRow(TableRow row)
	{
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		AttributeBuilder builder = writer.GetContentWriter();
		if (!ShouldSkip(row.OwnerTable) && writer.IsWritingContent())
		{
			// If no cell was written in this row, it is padded with as many empty elements as the
			// state reports missing.
			if (cellCount == 0)
			{
				for (int i = 0; i < CurrentState.GetMissingCellCount(); i++)
				{
					builder.AddEmptyElement(BookmarkStart.b("ತώ哖ཊ㑌㭒㵐", 11));
				}
			}
			// The row element is closed, followed by the header wrapper opened in VisitTableRow.
			if (row.OwnerBase is Table)
			{
				builder.EndElement(BookmarkStart.b("ತώ哖ཊ㑌㭒㵐", 11));
				if (row.IsHeader)
				{
					builder.EndElement(BookmarkStart.b("ತώ哖ཊ㑌㭒㵐", 11));
				}
			}
		}
		// The state's row tracking ends in every non-MathML stage, even when output was skipped.
		CurrentState.EndRow();
		writer.SetCurrentObject(row, null);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Visits the specified cell.
	/// </summary>
	/// <param name="cell">The cell.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction VisitTableCell(TableCell cell)
	{
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		if (ShouldSkip(cell.OwnerRow.OwnerTable))
		{
			return VisitorAction.Continue;
		}
		AttributeBuilder builder = writer.GetContentWriter();
		// A cell continuing a horizontal or vertical merge becomes empty placeholders: one, plus
		// one for each extra grid column, each counted in cellCount, so GridSpan 3 writes three.
		// No placeholders are written in the ContentAutomaticStyles stage, and the cell's children
		// are always skipped.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Continue || cell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			if (writer.GetWritingStage() != OpenDocumentWritingStage.ContentAutomaticStyles)
			{
				builder.AddEmptyElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14));
				cellCount++;
				if (cell.GridSpan > 1)
				{
					for (int i = 1; i < cell.GridSpan; i++)
					{
						builder.AddEmptyElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14));
						cellCount++;
					}
				}
			}
			return VisitorAction.SkipThisElement;
		}
		if (writer.IsWritingStyles())
		{
			styleWriter.WriteStyleStart(NextCellStyleName(), BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14));
			// A new CellWriter writes the cell's properties inside the style opened just above.
			CellWriter cellWriter = new CellWriter(writer);
			cellWriter.WriteProperties(cell);
			builder.EndElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14));
		}
		if (!writer.IsWritingContent())
		{
			return VisitorAction.Continue;
		}
		// Without a current span no cell element is opened, though the children are still visited;
		// LeaveTableCell checks the same span before closing.
		if (CurrentState.GetCurrentSpan() == null)
		{
			return VisitorAction.Continue;
		}
		builder.StartElement(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14));
		cellCount++;
		string text = NextCellStyleName();
		builder.AddAttribute(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14), text);
		// Span attributes are written only when above 1, so a single-column, single-row cell
		// carries only its style name.
		if (CurrentState.GetCurrentSpan().GetColumnSpan() > 1)
		{
			builder.Write(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14), CurrentState.GetCurrentSpan().GetColumnSpan());
		}
		if (CurrentState.GetCurrentSpan().GetRowSpan() > 1)
		{
			builder.Write(BookmarkStart.b("עΗऴஞᵜ丠恂簄㈆㴈ꅊ폌", 14), CurrentState.GetCurrentSpan().GetRowSpan());
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Ends the visit.
	/// </summary>
	/// <param name="cell">The cell.</param>
	/// <returns>
	/// Action to perform.
	/// </returns>
	internal VisitorAction LeaveTableCell(TableCell cell)
	{
		if (writer.GetWritingStage() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		AttributeBuilder builder = writer.GetContentWriter();
		if (!ShouldSkip(cell.OwnerRow.OwnerTable) && writer.IsWritingContent())
		{
			if (CurrentState.GetCurrentSpan() != null)
			{
				builder.EndElement(BookmarkStart.b("ײΟऱಬಞᵒ偎怐嵒ㄔㄖ尘縚㚜嵞渠㱢甤", 9));
			}
			// After the cell closes, GridSpanEx minus one empty elements fill the extra columns,
			// so a value of 3 adds two.
			if (cell.GridSpanEx > 1)
			{
				for (int i = 1; i < cell.GridSpanEx; i++)
				{
					builder.AddEmptyElement(BookmarkStart.b("ײΟऱಬಞᵒ偎怐嵒ㄔㄖ尘縚㚜嵞渠㱢甤", 9));
				}
			}
		}
		// The state's cell tracking ends whether or not anything was written.
		CurrentState.EndCell();
		writer.SetCurrentObject(cell, null);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Gets the next table style name.
	/// </summary>
	/// <returns></returns>
	internal string NextTableStyleName()
	{
		OdtWriter obj = writer;
		// The writer's counter is raised before formatting, so the first name uses 1. Because the
		// counter lives on the writer, every call anywhere advances the same sequence.
		obj.SetTableStyleCount(obj.GetTableStyleCount() + 1);
		return string.Format(BookmarkStart.b("שΣॡಁ੺䜼䠮㐠㶢殤𡦨Ꜫ퀬ퟮﬤ㷶㽸哚", 3), writer.GetTableStyleCount());
	}

	/// <summary>
	/// Gets the next column style name.
	/// </summary>
	/// <returns></returns>
	internal string NextColumnStyleName()
	{
		OdtWriter obj = writer;
		obj.SetColumnStyleCount(obj.GetColumnStyleCount() + 1);
		return string.Format(BookmarkStart.b("שΣॡಁ੺䜼䠮㐠㶢殤𡦨Ꜫ퀬ퟮﬤ㷶㽸哚", 19), writer.GetColumnStyleCount());
	}

	/// <summary>
	/// Gets the next row style name.
	/// </summary>
	/// <returns></returns>
	internal string NextRowStyleName()
	{
		OdtWriter obj = writer;
		obj.SetRowStyleCount(obj.GetRowStyleCount() + 1);
		return string.Format(BookmarkStart.b("שΣॡಁ੺䜼䠮㐠㶢殤𡦨Ꜫ퀬ퟮﬤ㷶㽸哚", 0), writer.GetRowStyleCount());
	}

	/// <summary>
	/// Gets the next cell style name.
	/// </summary>
	/// <returns></returns>
	internal string NextCellStyleName()
	{
		OdtWriter obj = writer;
		obj.SetCellStyleCount(obj.GetCellStyleCount() + 1);
		return string.Format(BookmarkStart.b("שΣॡಁ੺䜼䠮㐠㶢殤𡦨Ꜫ퀬ퟮﬤ㷶㽸哚", 8), writer.GetCellStyleCount());
	}

	/// <summary>
	/// Returns the left indent of the current table.
	/// </summary>
	/// <returns>Indent value.</returns>
	private string GetTableIndent()
	{
		// The alignment is the table's property value for key 4010 cast to TableAlignment. Center
		// gives half the spare width: with an available width of 500 and a table width of 300, the
		// indent is 100. Right gives all of it, 200.
		TableAlignment alignment = (TableAlignment)CurrentState.GetTable().TableFormat.GetPropertyValue(4010);
		switch (alignment)
		{
		case TableAlignment.Center:
			return ValueConverter.FormatLength((UnitConverter.ConvertLength(GetAvailableWidth()) - CurrentState.GetWidth()) / 2);
		case TableAlignment.Right:
			return ValueConverter.FormatLength(UnitConverter.ConvertLength(GetAvailableWidth()) - CurrentState.GetWidth());
		}
		// For other alignments the indent is the smallest row left indent, scanning rows from the
		// first until a null row is met.
		Table table = CurrentState.GetTable();
		float minIndent = int.MaxValue;
		for (int i = 0; i < table.Rows.Count; i++)
		{
			TableRow row = table.Rows[i];
			if (row == null)
			{
				break;
			}
			minIndent = Math.Min(row.RowFormat.LeftIndent, minIndent);
		}
		return ValueConverter.ToLengthString((double)minIndent);
	}

	/// <summary>
	/// Returns the width available to the current table.
	/// </summary>
	/// <returns>Available width.</returns>
	private double GetAvailableWidth()
	{
		Table table = CurrentState.GetTable();
		// For a table whose first non-markup descendant is a cell, the available width is that
		// cell's width minus its left and right padding, so 200 minus 5 and 5 gives 190.
		if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
		{
			TableCell cell = (TableCell)CurrentState.GetTable().FirstNonMarkupDescendant;
			CellFormat format = cell.CellFormat;
			return format.CellWidth - format.Paddings.Left - format.Paddings.Right;
		}
		// Otherwise the search walks back through earlier sibling sections until one breaks with
		// NewPage or has no previous sibling, and that section's page setup is used.
		Section section = (Section)table.GetAncestor(DocumentObjectType.Section);
		while (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
		{
			DocumentObject previous = (DocumentObject)section.PreviousSibling;
			if (previous is Section)
			{
				section = (Section)previous;
			}
		}
		PageSetup pageSetup = section.PageSetup;
		// Default margins of 3 cm left and 1.499 cm right are used unless the section properties
		// hold their own values, which are then read from the page margins.
		double left = ValueConverter.CentimetersToPoints(3d);
		if (section.SectPr.HasValue(2280))
		{
			left = pageSetup.Margins.Left;
		}
		double right = ValueConverter.CentimetersToPoints(1.499);
		if (section.SectPr.HasValue(2290))
		{
			right = pageSetup.Margins.Right;
		}
		return pageSetup.PageSize.Width - left - right;
	}

	/// <summary>
	/// Determines whether the specified table is skipped in the current writing stage.
	/// </summary>
	/// <param name="table">The table.</param>
	/// <returns>
	/// 	<c>true</c> if the specified table is skipped; otherwise, <c>false</c>.
	/// </returns>
	private bool ShouldSkip(Table table)
	{
		// A table is skipped whenever the writer ignores tables. If it is not both nested and
		// inside a shape, it is skipped outside the two styles stages, and also when nested. What
		// remains is written unless its parent is a shape, in which case it is skipped only for a
		// text box shape.
		bool nested = OdtWriter.IsNested(table);
		if (writer.IgnoresTables())
		{
			return true;
		}
		if (!writer.IsInsideShape() || !nested)
		{
			if (writer.GetWritingStage() != OpenDocumentWritingStage.StylesAutomaticStyles && writer.GetWritingStage() != OpenDocumentWritingStage.StylesMasterPage)
			{
				return true;
			}
			if (nested)
			{
				return true;
			}
		}
		if (!(table.ParentObject is ShapeObject))
		{
			return false;
		}
		return ShapeHelper.IsTextBoxShape(table.ParentObject as ShapeObject);
	}

	private TableState CurrentState
	{
		get
		{
			// Stack.Peek throws on an empty stack, so this is only valid between a VisitTable push
			// and its matching LeaveTable pop.
			return states.Peek() as TableState;
		}
	}
}
