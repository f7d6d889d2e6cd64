#region Using
using System;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Rtf;
#endregion

/// <summary>
/// Applies RTF paragraph, table and font formatting to the document structure.
/// </summary>
internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
{
	#region Methods

	/// <summary>
	/// Applies the pending paragraph properties and closes the open paragraph containers.
	/// </summary>
	/// <param name="force">TRUE if a single cell level is enough to close the paragraph.</param>
	private void ApplyParagraphProperties(bool force)
	{
		if (Dirty)
		{
			// Pending properties are applied unless the row is already complete: the pending and
			// current cell counts match, a row is on top and it has a last child.
			if (PendingCellCount != CellCount
				|| TopContainer().GetContainerType() != MetaContainerType.TableRow
				|| TopContainer().GetNode().LastChild().IsNull())
			{
				ApplyProperties();
			}
		}

		// With force, one cell level is treated like no table at all, so the paragraph is closed
		// through ProcessItems.
		int minimum = force ? 1 : 0;
		if (CellCount <= minimum)
		{
			ProcessItems();
			return;
		}

		if (force || CellCount == 1)
		{
			// A Flags value of -1 marks a cell without list formatting, so only the inline
			// containers are closed, innermost first.
			if (CurrentCell.Flags != -1)
			{
				CloseListItems();
			}
			else
			{
				if (TopContainer().GetContainerType() == MetaContainerType.HyperLink)
				{
					CloseContainer();
				}
				if (TopContainer().GetContainerType() == MetaContainerType.Symbol)
				{
					CloseContainer();
				}
				if (TopContainer().GetContainerType() == MetaContainerType.Block)
				{
					CloseContainer();
				}
			}
		}
		else
		{
			// Deeper nesting is handled by writing one level at a time, not by closing list items
			// here.
			DispatchWrite(1);
		}

		if (TopContainer().GetContainerType() == MetaContainerType.Table)
		{
			EndCurrentCell();
			IncrementCellCount();
		}
		if (TopContainer().GetContainerType() == MetaContainerType.TableCell)
		{
			CloseTableCell();
		}
		LayoutRows(false);
		Dirty = true;
	}// end ApplyParagraphProperties()

	/// <summary>
	/// Moves the token stream forward.
	/// </summary>
	/// <returns>True if the stream could be advanced.</returns>
	private bool TryAdvanceStream()
	{
		if (!Stream.MoveNext())
		{
			return false;
		}
		AdvanceToken(false);
		return true;
	}// end TryAdvanceStream()

	/// <summary>
	/// Keeps the stack of table states for nested and top level tables.
	/// </summary>
	private void ManageNestedTables()
	{
		if (Properties.ResultType == RtfResultType.NestTableProps)
		{
			if (PendingNode != null)
			{
				// Pushes the nested table state onto NestingStack before a node is popped, so the
				// state that is pushed may be the same node that comes back, once Reset has run on
				// it.
				PendingNode.Next = NestingStack;
				NestingStack = PendingNode;
			}
		}
		else if (TableNode != null)
		{
			TableNode.Next = NestingStack;
			NestingStack = TableNode;
		}

		if (NestingStack == null)
		{
			// A fresh ApuState is created only when the stack is empty. In every other case a
			// stacked node is reused.
			WorkingNode = new ApuState();
		}
		else
		{
			WorkingNode = NestingStack;
			// The popped node is detached by clearing Next, so a later push cannot link it into
			// the stack twice.
			NestingStack = WorkingNode.Next;
			WorkingNode.Next = null;
			WorkingNode.Reset();
		}

		if (Properties.ResultType == RtfResultType.NestTableProps)
		{
			PendingNode = WorkingNode;
		}
		else
		{
			TableNode = WorkingNode;
		}
	}// end ManageNestedTables()

	/// <summary>
	/// Opens the next cell of the current row.
	/// </summary>
	private void IncrementCellCount()
	{
		// The cast to short is needed because short + int yields int, so the sum has to be
		// narrowed again before it is stored.
		Cells[CellCount - 1].Index = (short)(Cells[CellCount - 1].Index + 1);
		Cells[CellCount - 1].Tertiary = OpenContainer(MetaContainerType.TableCell, false);
	}// end IncrementCellCount()

	/// <summary>
	/// Closes the open inline containers and opens a new paragraph with the current formatting.
	/// </summary>
	private void ReadFormattingOperation()
	{
		if (TopContainer().GetContainerType() == MetaContainerType.HyperLink)
		{
			CloseContainer();
		}
		if (TopContainer().GetContainerType() == MetaContainerType.Symbol)
		{
			CloseContainer();
		}
		if (TopContainer().GetContainerType() == MetaContainerType.Block)
		{
			CloseContainer();
		}
		if (TopContainer().GetContainerType() == MetaContainerType.ListItem)
		{
			CloseContainer();
		}
		// A List on top after the list item has closed means no new paragraph is opened here.
		if (TopContainer().GetContainerType() == MetaContainerType.List)
		{
			return;
		}
		if (TopContainer().GetContainerType() == MetaContainerType.Table)
		{
			EndCurrentCell();
		}
		if (TopContainer().GetContainerType() == MetaContainerType.TableRow)
		{
			IncrementCellCount();
		}

		OpenContainer(MetaContainerType.Block, false);
		CurrentCell.Flags = Properties.LineSpacing;
		CurrentCell.Mode = Properties.GetListLevel();
		CurrentCell.Rate = Properties.GetOutline();
		CurrentCell.Start = Properties.FirstLineIndent;
		CurrentCell.Stop = Properties.RightIndent;
		CurrentCell.Step = Properties.Indent;
		CurrentCell.IsEnabled = Properties.IsInTable;

		// Both CellRows and Pairs are indexed with values taken from Properties, so Flags and Mode
		// have to lie within those arrays unless Flags is -1.
		if (CurrentCell.Flags != -1 && CellRows[CurrentCell.Flags].Pairs[CurrentCell.Mode].Delay != 1)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 43, new PropertyValue((byte)7, (int)CellRows[CurrentCell.Flags].Pairs[CurrentCell.Mode].Delay));
		}
		if (Properties.GetColor() != 0xFFFFFF)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 25, new PropertyValue(new PackedColor((uint)Properties.GetColor())));
		}
		// The colour is recorded even when it is the default 0xFFFFFF and so is not written,
		// allowing later runs to compare against it.
		FieldCode = Properties.GetColor();
		if (Properties.GetOutline() != 1)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 42, new PropertyValue((ListStyle)Properties.GetOutline()));
		}
		if (Properties.FirstLineIndent != 0)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 28, new PropertyValue(LengthUnits.Twips, (int)Properties.FirstLineIndent));
		}
		if (Properties.RightIndent != 0)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 29, new PropertyValue(LengthUnits.Twips, (int)Properties.RightIndent));
		}
		if (Properties.Alignment != 0 && Properties.Alignment < 4)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 23, new PropertyValue((TextAlign)Properties.Alignment));
		}
		if (Properties.IsInTable)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 11, new PropertyValue(Properties.IsInTable));
		}

		short fontCode = Properties.FontSize;
		// A missing font, the list font and symbol fonts all fall back to ListId, and in that case
		// no font property is written.
		if (Properties.FontSize == -1
			|| Properties.FontSize == ListId
			|| FontEntries[Properties.FontSize].Name == null
			|| FontEntries[Properties.FontSize].Name.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase)
			|| FontEntries[Properties.FontSize].Name.Equals("Symbol", StringComparison.OrdinalIgnoreCase))
		{
			fontCode = ListId;
		}
		else
		{
			// The font value is resolved lazily, the first time it is used.
			if (FontEntries[Properties.FontSize].Value.IsEmpty())
			{
				ResolveFont(Properties.FontSize);
			}
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 22, FontEntries[Properties.FontSize].Value);
		}
		FontCode = fontCode;

		if (Properties.Kerning != SavedLevel)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 21, new PropertyValue(LengthUnits.Twips, (int)Properties.Kerning));
		}
		IndentLevel = Properties.Kerning;
		if (Properties.ColorIndex != 0)
		{
			PropertyContainer().SetProperty(PropertyPrecedence.Normal, 20, new PropertyValue(new PackedColor((uint)Properties.ColorIndex)));
		}
		BorderColor = Properties.ColorIndex;
		IsNumbered = false;
	}// end ReadFormattingOperation()

	/// <summary>
	/// Ends the current cell and opens a new row, starting a new table level when the row layout changed.
	/// </summary>
	private void EndCurrentCell()
	{
		if (CellCount == 1
			&& !Cells[CellCount - 1].IsEnabled
			&& TableNode != null
			&& TableNode.Count != 0)
		{
			// A new table level starts only when the cell count or the derived widths of the row
			// differ from the layout stored in TableNode. Divider minus Volume is compared with
			// Period, so a row with Volume 100 and Divider 400 matches only a cell whose Period is
			// 300.
			if (TableNode.Count != Cells[CellCount - 1].Count
				|| TableNode.Volume != Cells[CellCount - 1].Timer
				|| TableNode.Divider - TableNode.Volume != Cells[CellCount - 1].Period)
			{
				FlushRowMetadata();
				AddCell();
			}
		}
		Cells[CellCount - 1].Secondary = OpenContainer(MetaContainerType.TableRow, false);
		// Index -1 means no cell is open yet, so the first IncrementCellCount on this row brings
		// it to 0.
		Cells[CellCount - 1].Index = -1;
	}// end EndCurrentCell()

	/// <summary>
	/// Adds a new cell level and opens its table.
	/// </summary>
	private void AddCell()
	{
		if (Cells == null)
		{
			Cells = new CellInfo[4];
		}
		else if (CellCount == Cells.Length)
		{
			// Doubles the capacity when every slot is in use, so a fifth nested level grows the
			// array from 4 to 8 slots. Array.Copy keeps the existing levels at the same indices.
			CellInfo[] grown = new CellInfo[CellCount * 2];
			Array.Copy(Cells, 0, grown, 0, CellCount);
			Cells = grown;
		}
		CellCount++;
		// Reset runs before Primary is set, so a slot reused from an earlier, deeper level never
		// keeps that level's row, cell or layout values.
		Cells[CellCount - 1].Reset();
		Cells[CellCount - 1].Primary = OpenContainer(MetaContainerType.Table, false);
	}// end AddCell()

	#endregion Methods
}// end DocumentStyleApplier{}
