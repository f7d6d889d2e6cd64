/*
 * Reads table-related formatting from an element stream and maps it onto table style conditional
 * formats, cell formats and row formats. Each Read* method takes an element id and size, and most
 * also take the target format; they are handed as callbacks to method_3() readers together with a
 * size. Each one reads a scalar through method_1(), stores it on the target, or recurses through
 * another callback. They return ResultCodes.int_2, or ResultCodes.int_3 for ids they do not
 * handle. Values needed across sibling elements live in fields: revision author, date, id and
 * attribute; width type, measure and value; and height rule and height. CommitPendingFormats
 * drives ReadFormatProperty to gather pending formats and a style id, then merges them into one
 * conditional style on the table style.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using System;
using System.Collections.Generic;
using System.Linq;

internal class TableFormatHandler : ContentParserBase
{
	/// <summary>
	/// Reader that ReadFormatProperty hands the pending character format to; it must be set before
	/// a character element arrives, or the property access yields null.
	/// </summary>
	internal CharacterPropertyReader Reader
	{
		get
		{
			return this.reader;
		}
		set
		{
			this.reader = value;
		}
	}

	/// <summary>
	/// Target used for paragraph properties and for the border callback method_43 in the cell and
	/// row readers; it must be assigned before those elements are read.
	/// </summary>
	internal ContentState FormatSink
	{
		get
		{
			return this.formatSink;
		}
		set
		{
			this.formatSink = value;
		}
	}

	/// <summary>
	/// Only element id 0 is handled; any other id returns ResultCodes.int_3 and leaves the pending
	/// fields untouched. The children are read first so styleId and the pending formats are filled
	/// before the merge below.
	/// </summary>
	internal int CommitPendingFormats(byte elementId, long size, sprヸ tableStyle)
	{
		int result = ResultCodes.int_2;
		if (elementId == 0)
		{
			this.method_3().method_9<sprヸ>(size, new ElementCallback<sprヸ>(this.ReadFormatProperty), tableStyle);
			// A zero styleId means no type element produced a style id, so nothing is merged; the
			// pending formats are still dropped below. styleId is not reset here and keeps its
			// value into the next call.
			if (this.styleId != 0)
			{
				// Each pending container is imported into the matching part of the new conditional
				// style and then closed; missing ones are skipped.
				sprロ conditionalStyle = new sprロ(this.styleId, this.method_5());
				if (this.pendingCharacterFormat != null)
				{
					conditionalStyle.RunPr.ImportContainer(this.pendingCharacterFormat);
					this.pendingCharacterFormat.Close();
				}
				if (this.pendingParagraphFormat != null)
				{
					conditionalStyle.ParaPr.ImportContainer(this.pendingParagraphFormat);
					this.pendingParagraphFormat.Close();
				}
				if (this.pendingTableFormat != null)
				{
					conditionalStyle.method_57().ImportContainer(this.pendingTableFormat);
					this.pendingTableFormat.Close();
				}
				if (this.pendingCellFormat != null)
				{
					conditionalStyle.method_53().ImportContainer(this.pendingCellFormat);
					// After import the cell format and its shading are re-parented, the cell
					// format to the conditional style and the shading to the cell format.
					conditionalStyle.method_53().SetOwner(conditionalStyle);
					conditionalStyle.method_53().Shading.SetOwner(conditionalStyle.method_53());
					this.pendingCellFormat.Close();
				}
				if (this.pendingRowFormat != null)
				{
					conditionalStyle.method_55().ImportContainer(this.pendingRowFormat);
					this.pendingRowFormat.Close();
				}
				// The first conditional style stored for a key wins; a later one with the same
				// method_59() key is built but discarded.
				if (!tableStyle.method_60().ContainsKey(conditionalStyle.method_59()))
				{
					tableStyle.method_60().Add(conditionalStyle.method_59(), conditionalStyle);
				}
			}
			// Cleared on every handled call so formats from one conditional block never reach the
			// next.
			this.pendingCharacterFormat = null;
			this.pendingParagraphFormat = null;
			this.pendingTableFormat = null;
			this.pendingCellFormat = null;
			this.pendingRowFormat = null;
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	/// <summary>
	/// Fills styleId and the five pending fields that CommitPendingFormats consumes. Each format
	/// element replaces any earlier pending format of the same kind, so only the last one of a kind
	/// survives.
	/// </summary>
	internal int ReadFormatProperty(byte elementId, long size, sprヸ tableStyle)
	{
		int result = ResultCodes.int_2;
		switch ((Enum102)elementId)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case Enum102.const_1:
			// Maps the byte from method_93() onto a BuiltinStyleIds value; a byte outside the
			// thirteen listed cases leaves styleId as it was.
			switch ((Enum103)this.method_1().method_93())
			{
			case Enum103.const_0:
				this.styleId = BuiltinStyleIds.const_1;
				break;
			case Enum103.const_1:
				this.styleId = BuiltinStyleIds.const_2;
				break;
			case Enum103.const_2:
				this.styleId = BuiltinStyleIds.const_3;
				break;
			case Enum103.const_3:
				this.styleId = BuiltinStyleIds.const_4;
				break;
			case Enum103.const_4:
				this.styleId = BuiltinStyleIds.FirstColumn;
				break;
			case Enum103.const_5:
				this.styleId = BuiltinStyleIds.WholeTable;
				break;
			case Enum103.const_6:
				this.styleId = BuiltinStyleIds.LastRow;
				break;
			case Enum103.const_7:
				this.styleId = BuiltinStyleIds.HeaderRow;
				break;
			case Enum103.const_8:
				this.styleId = BuiltinStyleIds.FirstRow;
				break;
			case Enum103.const_9:
				this.styleId = BuiltinStyleIds.const_10;
				break;
			case Enum103.const_10:
				this.styleId = BuiltinStyleIds.const_11;
				break;
			case Enum103.const_11:
				this.styleId = BuiltinStyleIds.LastColumn;
				break;
			case Enum103.const_12:
				this.styleId = BuiltinStyleIds.const_13;
				break;
			}
			break;
		case Enum102.const_2:
			this.pendingCharacterFormat = new CharacterFormat(this.method_5());
			result = this.Reader.ApplyFormat(size, this.pendingCharacterFormat, null);
			break;
		case Enum102.const_3:
			this.pendingParagraphFormat = new ParagraphFormat(this.method_5());
			result = this.FormatSink.method_14(size, this.pendingParagraphFormat, null);
			break;
		case Enum102.const_4:
			this.pendingTableFormat = new sprで(this.method_5());
			// The nested table-level properties are read by ReadRowProperty into a new sprで
			// instance.
			result = this.method_3().method_9<sprで>(size, new ElementCallback<sprで>(this.ReadRowProperty), this.pendingTableFormat);
			break;
		case Enum102.const_5:
			this.pendingRowFormat = new RowFormat();
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowFormatProperty), this.pendingRowFormat);
			break;
		case Enum102.const_6:
			this.pendingCellFormat = new CellFormat();
			result = this.method_3().method_14<CellFormat>(size, new ElementCallback<CellFormat>(this.ReadCellFormatProperty), this.pendingCellFormat);
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps one child element of a cell properties block onto cellFormat; unknown ids return
	/// ResultCodes.int_3.
	/// </summary>
	internal int ReadCellFormatProperty(byte elementId, long size, CellFormat cellFormat)
	{
		int result = ResultCodes.int_2;
		Enum100 elementType = (Enum100)elementId;
		switch (elementType)
		{
		default:
			result = ResultCodes.int_3;
			break;
		case Enum100.const_0:
		{
			short span = (short)this.method_1().method_99();
			// Only a cell still at a GridSpan of 1 takes the span, so the first span element wins.
			// The width is recomputed only if IsAutoResized was set earlier by a preferred-width
			// element of kind Value1, so the order of child elements matters.
			if (cellFormat.GridSpan == 1)
			{
				cellFormat.GridSpan = span;
				if (cellFormat.IsAutoResized)
				{
					this.UpdateCellWidthFromGrid(cellFormat, this.method_1().int_0, (int)span);
					// Advances the shared grid column counter past the extra columns this cell
					// covers; for example, a span of 3 adds 2.
					this.method_1().int_0 += (int)(span - 1);
				}
			}
			break;
		}
		case Enum100.const_1:
			result = this.method_3().method_14<ShadingFormat>(size, new ElementCallback<ShadingFormat>(this.method_3().method_17), cellFormat.Shading);
			break;
		case Enum100.const_2:
			result = this.method_3().method_9<Borders>(size, new ElementCallback<Borders>(this.FormatSink.method_43), cellFormat.Borders);
			break;
		case Enum100.const_3:
		{
			// Width kind Value1 also marks the cell as auto-resized; kinds Value0 and Value1 store
			// a width of 0, while Value2 and Value3 keep the parsed amount.
			PreferredWidthInfo widthInfo = this.ReadPreferredWidth(size, out result);
			switch (widthInfo.method_68())
			{
			case LineStyle.Value0:
				cellFormat.PreferredWidth.method_75(LineStyle.Value0, 0);
				break;
			case LineStyle.Value1:
				cellFormat.IsAutoResized = true;
				cellFormat.PreferredWidth.method_75(LineStyle.Value1, 0);
				break;
			case LineStyle.Value2:
				cellFormat.PreferredWidth.method_75(LineStyle.Value2, widthInfo.method_66());
				break;
			case LineStyle.Value3:
				cellFormat.PreferredWidth.method_75(LineStyle.Value3, widthInfo.method_66());
				break;
			}
			break;
		}
		case Enum100.const_4:
			// Byte 1 gives Middle and 2 gives Bottom; any other value falls back to Top.
			switch (this.method_1().method_93())
			{
			default:
				cellFormat.SetAttr(3060, VerticalAlignment.Top);
				break;
			case 1:
				cellFormat.SetAttr(3060, VerticalAlignment.Middle);
				break;
			case 2:
				cellFormat.SetAttr(3060, VerticalAlignment.Bottom);
				break;
			}
			break;
		case Enum100.const_5:
			// Byte 1 gives Start and 2 gives Continue; anything else gives None. The same mapping
			// is used for attribute 3040 under const_15.
			switch (this.method_1().method_93())
			{
			default:
				cellFormat.SetAttr(3030, CellMerge.None);
				break;
			case 1:
				cellFormat.SetAttr(3030, CellMerge.Start);
				break;
			case 2:
				cellFormat.SetAttr(3030, CellMerge.Continue);
				break;
			}
			break;
		case Enum100.const_6:
			result = this.method_3().method_9<CellFormat>(size, new ElementCallback<CellFormat>(this.ReadCellPadding), cellFormat);
			// Reading any padding element means the cell no longer shares the table's paddings.
			cellFormat.SamePaddingsAsTable = false;
			break;
		case Enum100.const_7:
		{
			// The format counts as changed even when no revision can be built. The revision stored
			// wraps an empty CellFormat, with only the author and date taken from the element.
			cellFormat.IsChangedFormat = true;
			CellFormat revisionFormat = new CellFormat();
			EditRevision on;
			result = this.ReadEditRevision(size, out on, EditRevisionType.Deletion);
			if (on != null)
			{
				cellFormat.FormatRevision = new sprぶ(revisionFormat, on.Author, on.DateTime);
			}
			break;
		}
		case Enum100.const_8:
		{
			cellFormat.IsChangedFormat = true;
			CellFormat revisionFormat2 = new CellFormat();
			EditRevision add;
			result = this.ReadEditRevision(size, out add, EditRevisionType.Insertion);
			if (add != null)
			{
				cellFormat.FormatRevision = new sprぶ(revisionFormat2, add.Author, add.DateTime);
			}
			break;
		}
		// The revision fields are cleared before the nested read so values from an earlier
		// revision cannot leak into this one.
		case Enum100.const_9:
			this.revisionAuthor = null;
			this.revisionDate = null;
			this.revisionId = default(long?);
			this.revisionAttribute = null;
			this.method_3().method_9<CellFormat>(size, new ElementCallback<CellFormat>(this.ReadCellRevisionAttributes), cellFormat);
			break;
		case Enum100.const_10:
			this.revisionAuthor = null;
			this.revisionDate = null;
			this.revisionId = default(long?);
			this.revisionAttribute = null;
			result = this.method_3().method_9<CellFormat>(size, new ElementCallback<CellFormat>(this.ReadCellRevisionChange), cellFormat);
			break;
		case Enum100.const_11:
			// Enum101 values const_1 to const_4 select the other directions; any other value gives
			// TopToBottom.
			switch ((Enum101)this.method_1().method_93())
			{
			default:
				cellFormat.SetAttr(3050, TextDirection.TopToBottom);
				break;
			case Enum101.const_1:
				cellFormat.SetAttr(3050, TextDirection.RightToLeft);
				break;
			case Enum101.const_2:
				cellFormat.SetAttr(3050, TextDirection.LeftToRight);
				break;
			case Enum101.const_3:
				cellFormat.SetAttr(3050, TextDirection.TopToBottomRotated);
				break;
			case Enum101.const_4:
				cellFormat.SetAttr(3050, TextDirection.RightToLeftRotated);
				break;
			}
			break;
		case Enum100.const_12:
			cellFormat.SetAttr(3220, this.method_1().method_95());
			break;
		case Enum100.const_13:
			// The stored flag is the inverse of the boolean read, so true in the stream turns text
			// wrapping off.
			cellFormat.TextWrap = !this.method_1().method_95();
			break;
		case Enum100.const_14:
			cellFormat.SetAttr(3190, this.method_1().method_95());
			break;
		case Enum100.const_15:
			switch (this.method_1().method_93())
			{
			default:
				cellFormat.SetAttr(3040, CellMerge.None);
				break;
			case 1:
				cellFormat.SetAttr(3040, CellMerge.Start);
				break;
			case 2:
				cellFormat.SetAttr(3040, CellMerge.Continue);
				break;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Collects author, date, id and attribute from sibling elements. The const_12 element then
	/// builds the revision from whatever was collected before it, so those elements must come
	/// first.
	/// </summary>
	internal int ReadCellRevisionChange(byte elementId, long size, CellFormat cellFormat)
	{
		int result = ResultCodes.int_2;
		MiscElementType elementType = (MiscElementType)elementId;
		switch (elementType)
		{
		case MiscElementType.const_12:
		{
			cellFormat.IsChangedFormat = true;
			CellFormat revisionFormat = new CellFormat();
			// A revision is recorded only when both author and date are non-empty; the date string
			// is converted through DateFormatter.smethod_4.
			if (!string.IsNullOrEmpty(this.revisionAuthor) && !string.IsNullOrEmpty(this.revisionDate))
			{
				cellFormat.FormatRevision = new sprぶ(revisionFormat, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
			}
			// method_1().bool_2 is held true only while the nested cell properties are read and
			// then reset.
			this.method_1().bool_2 = true;
			this.method_3().method_14<CellFormat>(size, new ElementCallback<CellFormat>(this.ReadCellFormatProperty), cellFormat);
			this.method_1().bool_2 = false;
			break;
		}
		case MiscElementType.const_0:
			this.revisionAuthor = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_1:
			this.revisionDate = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_2:
			this.revisionId = new long?((long)this.method_1().method_99());
			break;
		case MiscElementType.const_3:
			this.revisionAttribute = this.method_1().method_109((int)size);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same attribute collection as ReadCellRevisionChange, without building a revision. Elements
	/// const_5 and const_6 are read and their values dropped, which moves the reader past them.
	/// </summary>
	internal int ReadCellRevisionAttributes(byte elementId, long size, CellFormat cellFormat)
	{
		int result = ResultCodes.int_2;
		MiscElementType elementType = (MiscElementType)elementId;
		switch (elementType)
		{
		case MiscElementType.const_0:
			this.revisionAuthor = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_1:
			this.revisionDate = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_2:
			this.revisionId = new long?((long)this.method_1().method_99());
			break;
		case MiscElementType.const_3:
			this.revisionAttribute = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_5:
			this.method_1().method_99();
			break;
		case MiscElementType.const_6:
			this.method_1().method_99();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Element id Value0 sets the left padding and Value1 to Value3 set top, right and bottom; each
	/// value is multiplied by UnitConverter.PointsPerTwip.
	/// </summary>
	internal int ReadCellPadding(byte elementId, long size, CellFormat cellFormat)
	{
		int result = ResultCodes.int_2;
		Paddings paddings = cellFormat.Paddings;
		SectionBreak side = (SectionBreak)elementId;
		if (side != SectionBreak.Value0)
		{
			switch (side)
			{
			case SectionBreak.Value1:
				paddings.Top = this.ReadCellPaddingValue(size, cellFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			case SectionBreak.Value2:
				paddings.Right = this.ReadCellPaddingValue(size, cellFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			case SectionBreak.Value3:
				paddings.Bottom = this.ReadCellPaddingValue(size, cellFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			default:
				result = ResultCodes.int_3;
				break;
			}
		}
		else
		{
			paddings.Left = this.ReadCellPaddingValue(size, cellFormat, out result) * UnitConverter.PointsPerTwip;
		}
		return result;
	}

	/// <summary>
	/// Reads the numeric child elements into the width fields and turns them into text. A measure
	/// is scaled by UnitConverter.TwipsPerCentimeter and rounded; otherwise the raw value is used,
	/// and widthType is ignored.
	/// </summary>
	private float ReadCellPaddingValue(long size, CellFormat cellFormat, out int result)
	{
		string text = string.Empty;
		result = this.method_3().method_11(size, new BodyReadCallback(this.ReadNumericValue));
		if (this.widthMeasure != null)
		{
			text = Math.Round((double)(this.widthMeasure.Value * UnitConverter.TwipsPerCentimeter)).ToString();
		}
		else if (this.widthValue != null)
		{
			text = this.widthValue.Value.ToString();
		}
		// Measure and value are cleared after use. If neither was present the text stays empty and
		// float.Parse throws a FormatException.
		this.widthMeasure = null;
		this.widthValue = null;
		return float.Parse(text);
	}

	/// <summary>
	/// Shared callback for width and padding blocks. Id Value0 stores the type byte, Value1 stores
	/// a float measure, and Value2 stores an integer value. These fields stay set until a consumer
	/// clears them.
	/// </summary>
	internal int ReadNumericValue(byte elementId, long size)
	{
		int result = ResultCodes.int_2;
		ViewKind valueKind = (ViewKind)elementId;
		if (valueKind != ViewKind.Value0)
		{
			switch (valueKind)
			{
			case ViewKind.Value1:
				this.widthMeasure = new float?((float)this.method_1().method_100());
				break;
			case ViewKind.Value2:
				this.widthValue = new long?((long)System.Convert.ToInt32(this.method_1().method_99()));
				break;
			default:
				result = ResultCodes.int_3;
				break;
			}
		}
		else
		{
			this.widthType = new byte?(this.method_1().method_93());
		}
		return result;
	}

	/// <summary>
	/// Sets CellWidthTempData only when the cell sits in a row of a table with a non-empty grid and
	/// a non-negative gridIndex. The width is the difference between the grid entries at gridIndex
	/// + span and gridIndex, divided by 20. For example, a grid of [0, 1440, 2880, 4320] with
	/// gridIndex 1 and span 2 gives (4320 - 1440) / 20 = 144. When gridIndex + span equals the grid
	/// count, nothing is set.
	/// </summary>
	private void UpdateCellWidthFromGrid(CellFormat cellFormat, int gridIndex, int span)
	{
		if (cellFormat.OwnerBase as TableCell != null)
		{
			TableCell tableCell = cellFormat.OwnerBase as TableCell;
			if (tableCell.OwnerRow != null)
			{
				Table ownerTable = tableCell.OwnerRow.OwnerTable;
				if (ownerTable != null)
				{
					List<float> tableGrid = ownerTable.TableGrid;
					if (tableGrid != null)
					{
						if (tableGrid.Count != 0 && gridIndex >= 0)
						{
							float width = 0f;
							if (gridIndex + span < tableGrid.Count)
							{
								width = tableGrid[gridIndex + span] - tableGrid[gridIndex];
								cellFormat.CellWidthTempData = width / 20f;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps row-level property elements onto rowFormat; unknown ids return ResultCodes.int_3.
	/// </summary>
	internal int ReadRowFormatProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		Enum99 elementType = (Enum99)elementId;
		switch (elementType)
		{
		case Enum99.const_0:
			rowFormat.SetAttr(4360, this.method_1().method_95());
			break;
		case Enum99.const_3:
			// Byte 0 maps to Right and 2 to Center; every other value maps to Left. The same table
			// appears in ReadRowProperty.
			switch (this.method_1().method_93())
			{
			case 0:
				rowFormat.HorizontalAlignment = RowAlignment.Right;
				break;
			case 2:
				rowFormat.HorizontalAlignment = RowAlignment.Center;
				break;
			default:
				rowFormat.HorizontalAlignment = RowAlignment.Left;
				break;
			}
			break;
		case Enum99.const_4:
		{
			// The read measure is halved, then scaled by UnitConverter.TwipsPerCentimeter and
			// rounded; for example, 0.5 becomes the rounded value of 0.25 times that factor.
			long spacing = UnitConverter.RoundToLong(this.method_1().method_100() / 2.0 * UnitConverter.TwipsPerCentimeter);
			rowFormat.HasCellSpacing = true;
			if (spacing != float.MaxValue)
			{
				rowFormat.CellSpacingEx = spacing;
			}
			break;
		}
		case Enum99.const_5:
		{
			// Both fields are cleared first so a height block without one of them does not reuse
			// the previous row's value.
			this.heightRule = null;
			this.rowHeight = null;
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowHeightProperty), rowFormat);
			bool hasHeightRule = false;
			bool hasHeight = false;
			// The default is Auto. Rule 0 gives AtLeast, 1 gives Auto and 2 gives Exactly. A
			// height with no recognised rule becomes AtLeast; for example, height 300 with no rule
			// gives AtLeast 300, while rule 2 with height 300 gives Exactly 300.
			rowFormat.HeightType = TableRowHeightType.Auto;
			if (this.heightRule != null)
			{
				switch (this.heightRule.Value)
				{
				case 0:
					rowFormat.HeightType = TableRowHeightType.AtLeast;
					hasHeightRule = true;
					break;
				case 1:
					rowFormat.HeightType = TableRowHeightType.Auto;
					hasHeightRule = true;
					break;
				case 2:
					rowFormat.HeightType = TableRowHeightType.Exactly;
					hasHeightRule = true;
					break;
				}
			}
			if (this.rowHeight != null)
			{
				rowFormat.Height = this.rowHeight.Value;
				hasHeight = true;
			}
			if (hasHeight && !hasHeightRule)
			{
				rowFormat.HeightType = TableRowHeightType.AtLeast;
			}
			break;
		}
		case Enum99.const_12:
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadGridAfterProperty), rowFormat);
			break;
		case Enum99.const_13:
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadGridBeforeProperty), rowFormat);
			break;
		case Enum99.const_14:
			rowFormat.SetAttr(4040, this.method_1().method_95());
			break;
		case Enum99.const_15:
		{
			// The deletion revision is null when the element lacks an author or a date.
			rowFormat.IsDeleteRevision = true;
			EditRevision editRevision;
			result = this.ReadEditRevision(size, out editRevision, EditRevisionType.Deletion);
			rowFormat.DeleteRevision = editRevision;
			break;
		}
		case Enum99.const_16:
		{
			rowFormat.IsDeleteRevision = true;
			EditRevision editRevision2;
			result = this.ReadEditRevision(size, out editRevision2, EditRevisionType.Insertion);
			rowFormat.InsertRevision = editRevision2;
			break;
		}
		// The revision fields are reset so ReadRowRevisionProperty starts with no author or date
		// from earlier elements.
		case Enum99.const_17:
			this.revisionAuthor = null;
			this.revisionDate = null;
			this.revisionId = default(long?);
			this.revisionAttribute = null;
			result = this.method_3().method_9<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowRevisionProperty), rowFormat);
			break;
		case Enum99.const_18:
		{
			// Spacing here is a raw value converted by UnitConverter.PointsPerTwip, unlike
			// const_4, which converts a measure.
			long spacingValue = this.method_1().method_99();
			rowFormat.HasCellSpacing = true;
			if (spacingValue != float.MaxValue)
			{
				rowFormat.CellSpacingEx = spacingValue * UnitConverter.PointsPerTwip;
			}
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// As in the cell version, the author and date siblings must come before const_13 to produce a
	/// revision. After the nested row properties are read, method_1().bool_0 is set to false.
	/// </summary>
	internal int ReadRowRevisionProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		MiscElementType elementType = (MiscElementType)elementId;
		switch (elementType)
		{
		case MiscElementType.const_13:
		{
			// The revision snapshot is a fresh RowFormat for the same document; only the author
			// and date come from the collected fields.
			RowFormat revisionFormat = new RowFormat(rowFormat.Document);
			if (!string.IsNullOrEmpty(this.revisionAuthor) && !string.IsNullOrEmpty(this.revisionDate))
			{
				rowFormat.FormatRevision = new sprぶ(revisionFormat, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
			}
			this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowFormatProperty), rowFormat);
			this.method_1().bool_0 = false;
			break;
		}
		case MiscElementType.const_0:
			this.revisionAuthor = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_1:
			this.revisionDate = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_2:
			this.revisionId = new long?((long)this.method_1().method_99());
			break;
		case MiscElementType.const_3:
			this.revisionAttribute = this.method_1().method_109((int)size);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Clears the revision fields, reads the attribute children through method_6, and builds an
	/// EditRevision only when both author and date are non-empty. Otherwise revision stays null
	/// while result still reports the read. Only Insertion and Deletion produce a revision.
	/// </summary>
	private int ReadEditRevision(long size, out EditRevision revision, EditRevisionType revisionType)
	{
		this.revisionAuthor = null;
		this.revisionDate = null;
		this.revisionId = default(long?);
		this.revisionAttribute = null;
		revision = null;
		int result = this.method_3().method_6(size, new BodyReadCallback(this.ReadRevisionAttributes));
		if (!string.IsNullOrEmpty(this.revisionAuthor) && !string.IsNullOrEmpty(this.revisionDate))
		{
			if (revisionType == EditRevisionType.Insertion)
			{
				revision = new EditRevision(revisionType, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
			}
			else if (revisionType == EditRevisionType.Deletion)
			{
				revision = new EditRevision(revisionType, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
			}
		}
		return result;
	}

	/// <summary>
	/// Callback without a target object; it only fills the four revision fields for
	/// ReadEditRevision.
	/// </summary>
	internal int ReadRevisionAttributes(byte elementId, long size)
	{
		int result = ResultCodes.int_2;
		switch ((MiscElementType)elementId)
		{
		case MiscElementType.const_0:
			this.revisionAuthor = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_1:
			this.revisionDate = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_2:
			this.revisionId = new long?((long)this.method_1().method_99());
			break;
		case MiscElementType.const_3:
			this.revisionAttribute = this.method_1().method_109((int)size);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Fills rowHeight and heightRule for the const_5 case of ReadRowFormatProperty. The height is
	/// converted with UnitConverter.PointsPerTwip and truncated to int; the measured form is scaled
	/// by UnitConverter.TwipsPerCentimeter and rounded.
	/// </summary>
	internal int ReadRowHeightProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		Enum99 elementType = (Enum99)elementId;
		switch (elementType)
		{
		case Enum99.const_19:
			this.rowHeight = new long?((int)(this.method_1().method_99() * UnitConverter.PointsPerTwip));
			break;
		case Enum99.const_7:
			this.measuredHeight = new double?((double)UnitConverter.RoundToLong(this.method_1().method_100() * UnitConverter.TwipsPerCentimeter));
			break;
		case Enum99.const_6:
			this.heightRule = new byte?(this.method_1().method_93());
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// The width fields are cleared first so ReadPreferredWidth sees only this element's children.
	/// Only width kinds Value2 and Value3 overwrite GridBeforeWidth; Value1 leaves it as it was.
	/// </summary>
	internal int ReadGridBeforeProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		Enum99 elementType = (Enum99)elementId;
		switch (elementType)
		{
		case Enum99.const_9:
		{
			this.widthType = null;
			this.widthMeasure = null;
			this.widthValue = null;
			PreferredWidthInfo widthInfo = this.ReadPreferredWidth(size, out result);
			LineStyle widthStyle = widthInfo.method_65();
			if (widthStyle == LineStyle.Value2 || widthStyle == LineStyle.Value3)
			{
				rowFormat.GridBeforeWidth.method_75(widthInfo.method_65(), widthInfo.method_66());
			}
			break;
		}
		case Enum99.const_2:
			rowFormat.GridBefore = this.method_1().method_99();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirror of ReadGridBeforeProperty for the trailing grid: it uses element ids const_8 and
	/// const_1 and writes GridAfterWidth and GridAfter.
	/// </summary>
	internal int ReadGridAfterProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		Enum99 elementType = (Enum99)elementId;
		switch (elementType)
		{
		case Enum99.const_8:
		{
			this.widthType = null;
			this.widthMeasure = null;
			this.widthValue = null;
			PreferredWidthInfo widthInfo = this.ReadPreferredWidth(size, out result);
			LineStyle widthStyle = widthInfo.method_65();
			if (widthStyle == LineStyle.Value2 || widthStyle == LineStyle.Value3)
			{
				rowFormat.GridAfterWidth.method_75(widthInfo.method_65(), widthInfo.method_66());
			}
			break;
		}
		case Enum99.const_1:
			rowFormat.GridAfter = this.method_1().method_99();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps table-level property elements onto rowFormat. ReadRowChangeProperty also calls it for
	/// the changed-format copy, where const_10 behaves differently.
	/// </summary>
	internal int ReadRowProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		RowElementType elementType = (RowElementType)elementId;
		switch (elementType)
		{
		case RowElementType.const_2:
		{
			switch (this.method_1().method_93())
			{
			case 0:
				rowFormat.HorizontalAlignment = RowAlignment.Right;
				break;
			case 2:
				rowFormat.HorizontalAlignment = RowAlignment.Center;
				break;
			default:
				rowFormat.HorizontalAlignment = RowAlignment.Left;
				break;
			}
			break;
		}
		case RowElementType.const_3:
		{
			double indentValue = this.method_1().method_100();
			// The measure is scaled by UnitConverter.TwipsPerCentimeter and rounded before it is
			// stored as the row indent; const_19 stores a raw value instead.
			float indent = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * indentValue);
			if (indent != float.MaxValue)
			{
				rowFormat.RowIndent = indent;
			}
			break;
		}
		case RowElementType.const_4:
		{
			PreferredWidthInfo widthInfo = this.ReadPreferredWidth(size, out result);
			rowFormat.TablePreferredWidthInfo = widthInfo;
			break;
		}
		case RowElementType.const_5:
			result = this.method_3().method_9<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowPadding), rowFormat);
			break;
		case RowElementType.const_6:
			result = this.method_3().method_9<Borders>(size, new ElementCallback<Borders>(this.FormatSink.method_43), rowFormat.Borders);
			break;
		case RowElementType.const_7:
			result = this.method_3().method_14<ShadingFormat>(size, new ElementCallback<ShadingFormat>(this.method_3().method_17), rowFormat.Shading);
			// The shading is re-parented to the row format after being read.
			rowFormat.Shading.SetOwner(rowFormat);
			break;
		case RowElementType.const_8:
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadTablePositioning), rowFormat);
			break;
		case RowElementType.const_9:
		{
			// Bits 32, 64, 128 and 256 set the first-row, last-row, first-column and last-column
			// flags when present. Bits 512 and 1024 work the other way: the band flags are true
			// when those bits are clear. For example, look = 160 sets bits 128 and 32, so first
			// column, first row and both band flags are true while the last-row and last-column
			// flags are false.
			long look = this.method_1().method_99();
			bool applyFirstColumn = (look & 128L) != 0L;
			bool applyFirstRow = (look & 32L) != 0L;
			bool applyLastColumn = (look & 256L) != 0L;
			bool applyLastRow = (look & 64L) != 0L;
			bool applyRowBands = (look & 512L) == 0L;
			bool applyColumnBands = (look & 1024L) == 0L;
			// Starts from akp.smethod_2 of the whole value, then passes each flag with its bit to
			// qz.smethod_5 in turn; the final value is stored as attribute 4140.
			Features features = akp.smethod_2((int)look);
			features = (Features)qz.smethod_5((int)features, 32, applyFirstRow);
			features = (Features)qz.smethod_5((int)features, 128, applyFirstColumn);
			features = (Features)qz.smethod_5((int)features, 256, applyLastColumn);
			features = (Features)qz.smethod_5((int)features, 64, applyLastRow);
			features = (Features)qz.smethod_5((int)features, 512, applyRowBands);
			features = (Features)qz.smethod_5((int)features, 1024, applyColumnBands);
			rowFormat.SetAttr(4140, features);
			break;
		}
		case RowElementType.const_10:
		{
			// The style name is mapped to a key through StyleNameIds; an unknown name leaves the
			// key empty, so no style is attached, but the name is still stored.
			string styleName = this.method_1().method_109((int)size);
			string styleKey = string.Empty;
			if (this.method_5().StyleNameIds.ContainsKey(styleName))
			{
				styleKey = this.method_5().StyleNameIds[styleName];
			}
			Table table = rowFormat.OwnerBase as Table;
			if (table != null)
			{
				// Inside a format change the name goes only onto the revision's RowFormat.
				// Otherwise a style found under the key is attached to the table when it is an
				// sprヸ, and the name is stored on rowFormat.
				if (rowFormat.IsChangedFormat)
				{
					if (rowFormat.FormatRevision != null)
					{
						RowFormat revisionFormat = rowFormat.FormatRevision.method_0() as RowFormat;
						revisionFormat.SetAttr(4006, styleName);
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(styleKey))
					{
						Style style = this.method_5().Styles.FindByName(styleKey);
						if (style is sprヸ)
						{
							table.method_76(style as sprヸ);
						}
					}
					rowFormat.SetAttr(4006, styleName);
				}
			}
			break;
		}
		case RowElementType.const_11:
			result = this.method_3().method_14<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadTablePositionProperty), rowFormat);
			break;
		case RowElementType.const_12:
			// Byte 2 gives Fixed and 1 gives AutoFit; any other value leaves LayoutType unchanged.
			switch (this.method_1().method_93())
			{
			case 2:
				rowFormat.LayoutType = LayoutType.Fixed;
				break;
			case 1:
				rowFormat.LayoutType = LayoutType.AutoFit;
				break;
			}
			break;
		case RowElementType.const_13:
		{
			// Set before the nested read so a style name element inside the change block is routed
			// to the revision format.
			rowFormat.IsChangedFormat = true;
			result = this.method_3().method_9<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowChangeProperty), rowFormat);
			break;
		}
		case RowElementType.const_14:
		{
			// Same halving and scaling as const_4 of ReadRowFormatProperty, but stored in
			// CellSpacing rather than CellSpacingEx.
			long spacing = UnitConverter.RoundToLong(this.method_1().method_100() / 2.0 * UnitConverter.TwipsPerCentimeter);
			rowFormat.HasCellSpacing = true;
			if (spacing != float.MaxValue)
			{
				rowFormat.CellSpacing = spacing;
			}
			break;
		}
		case RowElementType.const_15:
			rowFormat.SetAttr(4500, (long)this.method_1().method_99());
			break;
		case RowElementType.const_16:
			rowFormat.SetAttr(4510, (long)this.method_1().method_99());
			break;
		case RowElementType.const_17:
			rowFormat.SetAttr(5000, this.method_1().method_109((int)size));
			break;
		case RowElementType.const_18:
			rowFormat.SetAttr(5010, this.method_1().method_109((int)size));
			break;
		case RowElementType.const_19:
			rowFormat.RowIndent = this.method_1().method_99();
			break;
		case RowElementType.const_20:
		{
			long spacingValue = this.method_1().method_99();
			rowFormat.HasCellSpacing = true;
			if (spacingValue != float.MaxValue)
			{
				rowFormat.CellSpacingEx = spacingValue * UnitConverter.PointsPerTwip;
			}
			break;
		}
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads the width children, then maps widthType onto a kind: 1 gives Value3, 3 gives Value2,
	/// and 0, 2, a missing type or any other byte give Value1 with width 0. For Value2, text "2500"
	/// is stored as 2500. For Value3 the text goes through UnitConverter.ParseLengthToTwips and is
	/// clamped to 0 through 31680, so 40000 becomes 31680. With Value2 or Value3 and no measure or
	/// value, the text is empty and float.Parse throws.
	/// </summary>
	internal PreferredWidthInfo ReadPreferredWidth(long size, out int result)
	{
		result = this.method_3().method_11(size, new BodyReadCallback(this.ReadNumericValue));
		PreferredWidthInfo widthInfo = new PreferredWidthInfo();
		LineStyle widthStyle = LineStyle.Value1;
		byte? type = this.widthType;
		if (type != null)
		{
			switch (type.Value)
			{
			case 0:
				widthStyle = LineStyle.Value1;
				break;
			case 1:
				widthStyle = LineStyle.Value3;
				break;
			case 2:
				widthStyle = LineStyle.Value1;
				break;
			case 3:
				widthStyle = LineStyle.Value2;
				break;
			}
		}
		string text = string.Empty;
		if (this.widthMeasure != null)
		{
			text = Math.Round((double)(this.widthMeasure.Value * UnitConverter.TwipsPerCentimeter)).ToString();
		}
		else if (this.widthValue != null)
		{
			text = this.widthValue.Value.ToString();
		}
		if (widthStyle == LineStyle.Value1)
		{
			widthInfo.method_75(LineStyle.Value1, 0);
		}
		else if (widthStyle == LineStyle.Value2)
		{
			widthInfo.method_75(LineStyle.Value2, (int)float.Parse(text));
		}
		else if (widthStyle == LineStyle.Value3)
		{
			float twips = UnitConverter.ParseLengthToTwips(text);
			if (twips < 0f)
			{
				twips = 0f;
			}
			else if (twips > 31680f)
			{
				twips = 31680f;
			}
			widthInfo.method_75(LineStyle.Value3, Convert.ToInt32(Convert.ToDecimal(twips)));
		}
		// All three width fields are cleared so the next width or padding read starts empty.
		this.widthType = null;
		this.widthMeasure = null;
		this.widthValue = null;
		return widthInfo;
	}

	/// <summary>
	/// Element id Value1 sets the horizontal offset and Value2 the vertical one; both are measures
	/// scaled by UnitConverter.TwipsPerCentimeter and rounded. Value3 reads distance-from-text
	/// children.
	/// </summary>
	internal int ReadTablePositioning(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		RowFormat.TablePositioning positioning = rowFormat.Positioning;
		CompatKind elementType = (CompatKind)elementId;
		if (elementType != CompatKind.Value1)
		{
			switch (elementType)
			{
			case CompatKind.Value2:
				positioning.VertPositionEx = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
				break;
			case CompatKind.Value3:
				result = this.method_3().method_14<RowFormat.TablePositioning>(size, new ElementCallback<RowFormat.TablePositioning>(this.ReadDistanceFromTextProperty), positioning);
				break;
			default:
				result = ResultCodes.int_3;
				break;
			}
		}
		else
		{
			positioning.HorizPositionEx = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
		}
		return result;
	}

	internal int ReadTablePositionProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		RowFormat.TablePositioning positioning = rowFormat.Positioning;
		Enum96 elementType = (Enum96)elementId;
		switch (elementType)
		{
		case Enum96.const_0:
			// Byte 0 gives Margin and 1 gives Page; 2 and any other value give Column.
			switch (this.method_1().method_93())
			{
			case 0:
				positioning.HorizRelationTo = HorizontalRelation.Margin;
				break;
			case 1:
				positioning.HorizRelationTo = HorizontalRelation.Page;
				break;
			case 2:
				positioning.HorizRelationTo = HorizontalRelation.Column;
				break;
			default:
				positioning.HorizRelationTo = HorizontalRelation.Column;
				break;
			}
			break;
		case Enum96.const_1:
			positioning.HorizPositionEx = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case Enum96.const_2:
			// Bytes 0 to 4 select a position; any other value gives None.
			switch (this.method_1().method_93())
			{
			case 0:
				positioning.HorizPositionAbs = HorizontalPosition.Center;
				break;
			case 1:
				positioning.HorizPositionAbs = HorizontalPosition.Inside;
				break;
			case 2:
				positioning.HorizPositionAbs = HorizontalPosition.Left;
				break;
			case 3:
				positioning.HorizPositionAbs = HorizontalPosition.Outside;
				break;
			case 4:
				positioning.HorizPositionAbs = HorizontalPosition.Right;
				break;
			default:
				positioning.HorizPositionAbs = HorizontalPosition.None;
				break;
			}
			break;
		case Enum96.const_3:
			// Byte 0 gives Margin and 1 gives Page; 2 and any other value give Paragraph.
			switch (this.method_1().method_93())
			{
			case 0:
				positioning.VertRelationTo = VerticalRelation.Margin;
				break;
			case 1:
				positioning.VertRelationTo = VerticalRelation.Page;
				break;
			case 2:
				positioning.VertRelationTo = VerticalRelation.Paragraph;
				break;
			default:
				positioning.VertRelationTo = VerticalRelation.Paragraph;
				break;
			}
			break;
		case Enum96.const_4:
			positioning.VertPositionEx = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case Enum96.const_5:
			switch (this.method_1().method_93())
			{
			case 0:
				positioning.VertPositionAbs = VerticalPosition.Bottom;
				break;
			case 1:
				positioning.VertPositionAbs = VerticalPosition.Center;
				break;
			case 2:
				positioning.VertPositionAbs = VerticalPosition.Inline;
				break;
			case 3:
				positioning.VertPositionAbs = VerticalPosition.Inside;
				break;
			case 4:
				positioning.VertPositionAbs = VerticalPosition.Outside;
				break;
			case 5:
				positioning.VertPositionAbs = VerticalPosition.Top;
				break;
			default:
				positioning.VertPositionAbs = VerticalPosition.None;
				break;
			}
			break;
		case Enum96.const_6:
			result = this.method_3().method_14<RowFormat.TablePositioning>(size, new ElementCallback<RowFormat.TablePositioning>(this.ReadDistanceProperty), positioning);
			break;
		case Enum96.const_7:
			// const_7 and const_8 carry raw values converted by UnitConverter.PointsPerTwip, while
			// const_1 and const_4 carry measures scaled by UnitConverter.TwipsPerCentimeter.
			positioning.HorizPositionEx = this.method_1().method_99() * UnitConverter.PointsPerTwip;
			break;
		case Enum96.const_8:
			positioning.VertPositionEx = this.method_1().method_99() * UnitConverter.PointsPerTwip;
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Ids const_0 to const_3 set each side from a scaled and rounded measure. Ids const_4 to
	/// const_7 assign the raw value from method_99() to the same sides without conversion.
	/// </summary>
	internal int ReadDistanceProperty(byte elementId, long size, RowFormat.TablePositioning positioning)
	{
		int result = ResultCodes.int_2;
		CropElementType elementType = (CropElementType)elementId;
		switch (elementType)
		{
		case CropElementType.const_0:
			positioning.DistanceFromLeft = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_1:
			positioning.DistanceFromTop = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_2:
			positioning.DistanceFromRight = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_3:
			positioning.DistanceFromBottom = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_4:
			positioning.DistanceFromLeft = this.method_1().method_99();
			break;
		case CropElementType.const_5:
			positioning.DistanceFromTop = this.method_1().method_99();
			break;
		case CropElementType.const_6:
			positioning.DistanceFromRight = this.method_1().method_99();
			break;
		case CropElementType.const_7:
			positioning.DistanceFromBottom = this.method_1().method_99();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Accepts only the measure forms, const_0 to const_3; the raw forms return ResultCodes.int_3.
	/// </summary>
	internal int ReadDistanceFromTextProperty(byte elementId, long size, RowFormat.TablePositioning positioning)
	{
		int result = ResultCodes.int_2;
		CropElementType elementType = (CropElementType)elementId;
		switch (elementType)
		{
		case CropElementType.const_0:
			positioning.DistanceFromLeft = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_1:
			positioning.DistanceFromTop = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_2:
			positioning.DistanceFromRight = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		case CropElementType.const_3:
			positioning.DistanceFromBottom = UnitConverter.RoundToLong(UnitConverter.TwipsPerCentimeter * this.method_1().method_100());
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same side mapping as ReadCellPadding, writing to the row's paddings.
	/// </summary>
	internal int ReadRowPadding(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		Paddings paddings = rowFormat.Paddings;
		SectionBreak side = (SectionBreak)elementId;
		if (side != SectionBreak.Value0)
		{
			switch (side)
			{
			case SectionBreak.Value1:
				paddings.Top = this.ReadRowPaddingValue(size, rowFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			case SectionBreak.Value2:
				paddings.Right = this.ReadRowPaddingValue(size, rowFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			case SectionBreak.Value3:
				paddings.Bottom = this.ReadRowPaddingValue(size, rowFormat, out result) * UnitConverter.PointsPerTwip;
				break;
			default:
				result = ResultCodes.int_3;
				break;
			}
		}
		else
		{
			paddings.Left = this.ReadRowPaddingValue(size, rowFormat, out result) * UnitConverter.PointsPerTwip;
		}
		return result;
	}

	/// <summary>
	/// Unlike the cell version, the raw value depends on widthType: type 1 uses it as is, type 3
	/// divides it by 100 and doubles it (50 becomes 1), and type 0 gives 0. For any other type with
	/// a value present, the text stays empty and float.Parse throws. widthType is not cleared here
	/// and keeps its value until another read sets or clears it.
	/// </summary>
	private float ReadRowPaddingValue(long size, RowFormat rowFormat, out int result)
	{
		string text = string.Empty;
		result = this.method_3().method_11(size, new BodyReadCallback(this.ReadNumericValue));
		if (this.widthMeasure != null)
		{
			text = Math.Round((double)(this.widthMeasure.Value * UnitConverter.TwipsPerCentimeter)).ToString();
		}
		else if (this.widthValue != null)
		{
			if (this.widthType == 1)
			{
				text = this.widthValue.Value.ToString();
			}
			else if (this.widthType == 3)
			{
				text = (this.widthValue.Value / 100f * 2f).ToString();
			}
			else if (this.widthType == 0)
			{
				text = "0";
			}
		}
		this.widthMeasure = null;
		this.widthValue = null;
		return float.Parse(text);
	}

	/// <summary>
	/// As in ReadRowRevisionProperty, the author and date elements must come before const_11 for a
	/// revision to be built. The nested properties are read by ReadRowProperty, where
	/// IsChangedFormat routes the style name to the revision.
	/// </summary>
	internal int ReadRowChangeProperty(byte elementId, long size, RowFormat rowFormat)
	{
		int result = ResultCodes.int_2;
		MiscElementType elementType = (MiscElementType)elementId;
		switch (elementType)
		{
		case MiscElementType.const_11:
		{
			RowFormat revisionFormat = new RowFormat(rowFormat.Document);
			if (!string.IsNullOrEmpty(this.revisionAuthor) && !string.IsNullOrEmpty(this.revisionDate))
			{
				rowFormat.FormatRevision = new sprぶ(revisionFormat, this.revisionAuthor, DateFormatter.smethod_4(this.revisionDate));
			}
			this.method_3().method_9<RowFormat>(size, new ElementCallback<RowFormat>(this.ReadRowProperty), rowFormat);
			this.method_1().bool_0 = false;
			break;
		}
		case MiscElementType.const_0:
			this.revisionAuthor = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_1:
			this.revisionDate = this.method_1().method_109((int)size);
			break;
		case MiscElementType.const_2:
			this.revisionId = new long?((long)this.method_1().method_99());
			break;
		case MiscElementType.const_3:
			this.revisionAttribute = this.method_1().method_109((int)size);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	private CharacterPropertyReader reader;

	private ContentState formatSink;

	/// <summary>
	/// Set by the type element in ReadFormatProperty and read by CommitPendingFormats; zero means
	/// no conditional style is built.
	/// </summary>
	private BuiltinStyleIds styleId;

	/// <summary>
	/// Pending conditional formats built by ReadFormatProperty. CommitPendingFormats imports them,
	/// closes them and sets them back to null.
	/// </summary>
	private CharacterFormat pendingCharacterFormat = null;

	private ParagraphFormat pendingParagraphFormat = null;

	private sprで pendingTableFormat = null;

	private CellFormat pendingCellFormat = null;

	private RowFormat pendingRowFormat = null;

	/// <summary>
	/// Revision attributes collected from sibling elements. They are reset before each revision
	/// block and required to be non-empty before a revision is created.
	/// </summary>
	private string revisionAuthor = string.Empty;

	private string revisionDate = string.Empty;

	private string revisionAttribute = string.Empty;

	/// <summary>
	/// Filled by ReadRowHeightProperty and cleared before each row height block.
	/// </summary>
	private byte? heightRule = null;

	private long? rowHeight;

	private double? measuredHeight;

	/// <summary>
	/// Width type, measure and value written by ReadNumericValue and consumed by the
	/// preferred-width and padding readers.
	/// </summary>
	private byte? widthType = null;

	private float? widthMeasure;

	private long? widthValue;

	private long? revisionId;
}
