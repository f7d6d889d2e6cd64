/*
 * Converts table row and cell formatting between model objects (RowFormat, CellFormat, TableRow,
 * Borders, Paddings) and their stored binary forms (sprm collections, TableRowProperties, cell
 * descriptors and border codes). Read methods fill the model from stored values, and Write methods
 * do the reverse, usually scaling lengths by 20, border widths by 8 and percentages by 50.
 * WriteRowProperty and WriteCellProperty write a single property chosen by an integer key, while
 * WriteRow and ReadRow handle a whole row and its cells at once. The class keeps no state: apart
 * from the empty constructor, every member is static and works only on the objects passed in.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Documents
{
	internal class RowFormatConverter
	{
		public RowFormatConverter()
		{
		}
		/// <summary>
		/// Copies the holder's sprms onto the format, then decodes header, preferred table width
		/// and grid-before/after widths from three-byte operands: a type byte followed by a
		/// little-endian 16-bit value.
		/// </summary>
		public static void LoadRowSprms(TablePropertyHolder holder, RowFormat format)
		{
			format.Sprms = holder.GetSprms();
			// The row is marked as header only when sprm 13316 exists, reads as true and the
			// format has an owner row.
			if (format.Sprms != null && format.Sprms.Contains(13316) && format.Sprms.GetSprm(13316).GetBool() && format.OwnerRow != null)
				format.OwnerRow.IsHeader = true;
			if (format.Sprms.Contains(62996))
			{
				Sprm widthSprm = format.Sprms.GetSprm(62996);
				byte[] widthOperand = widthSprm.GetOperand();
				// Bytes 1 and 2 form the width, low byte first. For example, operand [2, 0x88,
				// 0x13] gives 0x1388 = 5000.
				int width = widthOperand[1] + (widthOperand[2] << 8);
				Table table = format.OwnerRow.Owner as Table;
				// Byte 0 selects the width type. With type 2, the width is divided by 50, so 5000
				// becomes a percentage of 100. Type 3 keeps the raw value as points. Type 1 and
				// any other value reset the width to 0.
				switch (Convert.ToInt32(widthSprm.GetOperand()[0]))
				{
					case 1:
						{
							table.PreferredTableWidth.SetWidthType(FtsWidth.Auto);
							table.PreferredTableWidth.SetWidth(0f);
							break;
						}

					case 2:
						{
							table.PreferredTableWidth.SetWidthType(FtsWidth.Percentage);
							table.PreferredTableWidth.SetWidth(width / 50.0f);
							break;
						}

					case 3:
						{
							table.PreferredTableWidth.SetWidthType(FtsWidth.Point);
							table.PreferredTableWidth.SetWidth(width);
							break;
						}

					default:
						{
							table.PreferredTableWidth.SetWidthType(FtsWidth.None);
							table.PreferredTableWidth.SetWidth(0f);
							break;
						}
				}
				// The row format copies the table's resulting width settings and auto-resize flag,
				// so the row and its table report the same preferred width.
				format.IsAutoResized = table.TableFormat.IsAutoResized;
				format.TableWidthType = (WidthType)table.PreferredTableWidth.GetWidthType();
				format.TableWidth = table.PreferredTableWidth.GetWidth();
			}
			if (format.Sprms.Contains(62999))
			{
				Sprm beforeSprm = format.Sprms.GetSprm(62999);
				byte[] beforeOperand = beforeSprm.GetOperand();
				int beforeWidth = beforeOperand[1] + (beforeOperand[2] << 8);
				int beforeType = Convert.ToInt32(beforeSprm.GetOperand()[0]);
				// Only types 2 and 3 set a width type here, and both store the raw value
				// undivided. Any other type leaves GridBeforeWidth as it was.
				if (beforeType == 2)
				{
					format.GridBeforeWidth.SetWidthType(FtsWidth.Percentage);
					format.GridBeforeWidth.SetWidth(beforeWidth);
				}
				else if (beforeType == 3)
				{
					format.GridBeforeWidth.SetWidthType(FtsWidth.Point);
					format.GridBeforeWidth.SetWidth(beforeWidth);
				}
				// One grid-before column is recorded only when the resulting width is positive.
				if (format.GridBeforeWidth.GetWidth() > 0f)
					format.GridBefore = 1;
			}
			if (format.Sprms.Contains(63000))
			{
				Sprm afterSprm = format.Sprms.GetSprm(63000);
				byte[] afterOperand = afterSprm.GetOperand();
				int afterWidth = afterOperand[1] + (afterOperand[2] << 8);
				int afterType = Convert.ToInt32(afterSprm.GetOperand()[0]);
				// Same decoding as the grid-before case, applied to the columns after the row.
				if (afterType == 2)
				{
					format.GridAfterWidth.SetWidthType(FtsWidth.Percentage);
					format.GridAfterWidth.SetWidth(afterWidth);
				}
				else if (afterType == 3)
				{
					format.GridAfterWidth.SetWidthType(FtsWidth.Point);
					format.GridAfterWidth.SetWidth(afterWidth);
				}
				if (format.GridAfterWidth.GetWidth() > 0f)
					format.GridAfter = 1;
			}
		}
		/// <summary>
		/// Builds the output from a clone of the base sprms, so removing codes below never alters
		/// the format's own collection. The result is appended to the holder's existing items and
		/// does not replace them.
		/// </summary>
		public static void SaveRowSprms(TablePropertyHolder holder, RowFormat format)
		{
			// Nothing is written when the format has no loaded sprms, even though the data written
			// comes from BaseSprms.
			if (format.Sprms == null)
				return;
			SprmCollection sprms = ((FormatBase)format).BaseSprms.Clone();
			if (format.Revision != null)
			{
				// The revision writes its data into the clone first. Sprm 54803 from the base
				// collection is then added again as a separate copy.
				format.Revision.WriteTo(sprms);
				if (((FormatBase)format).BaseSprms.Contains(54803))
					sprms.Add(((FormatBase)format).BaseSprms.GetSprm(54803).Clone());
			}
			// These four codes are always dropped from the output, whether or not they were
			// present.
			sprms.Remove(25707);
			sprms.Remove(9238);
			sprms.Remove(26185);
			sprms.Remove(9239);
			holder.GetSprms().GetItems().AddRange(sprms.GetItems());
		}
		/// <summary>
		/// Fills all six row border sides from the descriptor's table border codes, in the same
		/// order as ReadRowBorders.
		/// </summary>
		internal static void ReadBorders(RowBordersDescriptor descriptor, Borders borders)
		{
			ReadBorder(descriptor.GetLeft(), borders.Left);
			ReadBorder(descriptor.GetRight(), borders.Right);
			ReadBorder(descriptor.GetTop(), borders.Top);
			ReadBorder(descriptor.GetBottom(), borders.Bottom);
			ReadBorder(descriptor.GetHorizontal(), borders.Horizontal);
			ReadBorder(descriptor.GetVertical(), borders.Vertical);
		}
		/// <summary>
		/// Writes one row property, chosen by key, into a sprm collection. Keys not listed here
		/// write nothing.
		/// </summary>
		internal static void WriteRowProperty(int key, RowFormat format, SprmCollection sprms)
		{
			switch (key)
			{
				case 2:
					{
						WriteRowHeight(format, sprms);
						break;
					}

				case 52:
					{
						WriteCellSpacing(format.CellSpacing, sprms);
						break;
					}

				case 53:
					{
						WriteLeftIndent(format.LeftIndent, sprms);
						break;
					}

				case 104:
					{
						sprms.SetBool(22027, format.Bidi);
						break;
					}

				case 105:
					{
						sprms.SetShort(21504, (short)format.HorizontalAlignment);
						break;
					}

				case 106:
					{
						// Sprm 13315 is written only when breaking across pages is off. When it is
						// on, the collection is left untouched.
						if (!format.IsBreakAcrossPages)
							sprms.SetBool(13315, true);
						break;
					}

				case 121:
					{
						// AutoFit sets the flag. Any other layout removes an existing flag, so a
						// stale value cannot survive.
						if (format.LayoutType == LayoutType.AutoFit)
							sprms.SetBool(13845, true);
						else if (sprms.Contains(13845))
							sprms.Remove(13845);
						break;
					}

				case 123:
					{
						sprms.SetInt(25701, format.DivId);
						break;
					}
			}
		}
		/// <summary>
		/// Writes one row property, chosen by key, into a TableRowProperties. Lengths are scaled by
		/// 20 and rounded, so a height of 12.3 becomes 246.
		/// </summary>
		internal static void WriteRowProperty(int key, RowFormat format, TableRowProperties props)
		{
			switch (key)
			{
				case 2:
					{
						props.SetRowHeight((short)Math.Round(format.Height * 20));
						break;
					}

				case 52:
					{
						float cellSpacing = format.CellSpacing;
						// A negative cell spacing is skipped, leaving the stored spacing as it
						// was.
						if (cellSpacing >= 0)
							props.SetCellSpacing((int)Math.Round(cellSpacing * 20));
						break;
					}

				case 53:
					{
						props.SetLeftIndent((short)Math.Round(format.LeftIndent * 20));
						break;
					}

				case 103:
					{
						props.SetAutoResized(format.IsAutoResized);
						break;
					}

				case 104:
					{
						props.SetBidi(format.Bidi);
						break;
					}

				case 108:
					{
						// When the row has its own shading, only that shading changes. Otherwise,
						// the colour goes only to cells whose back colour is empty, so colours set
						// on individual cells are kept.
						if (props.GetShading() != null)
						{
							props.GetShading().SetBackColor(format.BackColor);
						}
						else
						{
							for (int i = 0; i < props.GetCellCount(); i++)
							{
								if (props.GetCellShadings()[i].GetBackColor().IsEmpty)
									props.GetCellShadings()[i].SetBackColor(format.BackColor);
							}
						}
						break;
					}

				case 119:
					{
						props.SetWrapTextAround(format.WrapTextAround);
						break;
					}

				case 121:
					{
						props.SetLayoutType(format.LayoutType);
						break;
					}

				case 123:
					{
						props.SetDivId(format.DivId);
						break;
					}
			}
		}
		/// <summary>
		/// Writes one cell property, chosen by key, into the cell at the given index. The `cell`
		/// variable is set only by the keys that need the owning TableCell.
		/// </summary>
		internal static void WriteCellProperty(int key, CellFormat format, TableRowProperties props, int index)
		{
			TableCell cell = null;
			switch (key)
			{
				case 1:
					{
						WriteCellBorders(props.GetCell(index), format.Borders);
						break;
					}

				case 2:
					{
						props.GetCell(index).SetVerticalAlignment((byte)format.VerticalAlignment);
						break;
					}

				case 3:
					{
						WritePaddings(props.GetCellPaddings()[index], format.Paddings);
						break;
					}

				case 4:
					{
						props.GetCellShadings()[index].SetBackColor(format.BackColor);
						break;
					}

				case 5:
					{
						cell = format.OwnerBase as TableCell;
						if (cell != null)
							props.GetCellShadings()[index].SetForeColor(cell.ForeColor);
						break;
					}

				case 6:
					{
						// A vertical merge start sets both the first-merged and merged flags,
						// while a continuation sets only merged. ReadRow relies on this pairing.
						if (format.VerticalMerge == CellMerge.Start)
						{
							props.GetCell(index).SetFirstVerticalMerged(true);
							props.GetCell(index).SetVerticalMerged(true);
						}
						else if (format.VerticalMerge == CellMerge.Continue)
						{
							props.GetCell(index).SetVerticalMerged(true);
						}
						break;
					}

				case 7:
					{
						cell = format.OwnerBase as TableCell;
						if (cell != null)
							props.GetCellShadings()[index].SetTextureStyle(cell.TextureStyle);
						break;
					}

				case 8:
					{
						// A horizontal merge start sets first-merged and clears merged. A
						// continuation sets only merged.
						if (format.HorizontalMerge == CellMerge.Start)
						{
							props.GetCell(index).SetFirstMerged(true);
							props.GetCell(index).SetMerged(false);
						}
						else if (format.HorizontalMerge == CellMerge.Continue)
						{
							props.GetCell(index).SetMerged(true);
						}
						break;
					}

				case 10:
					{
						props.GetCell(index).SetFitText(format.FitText);
						break;
					}

				case 11:
					{
						props.GetCell(index).SetTextDirection(format.TextDirection);
						break;
					}

				// Key 12 rewrites every boundary in the row, not only the one at the given index.
				// A cell width of 72 gives 1440. A width that rounds to 0 keeps the existing
				// boundary.
				case 12:
					{
						cell = format.OwnerBase as TableCell;
						TableRow row = cell.OwnerRow;
						for (int i = 0; i < props.GetCellCount(); i++)
						{
							short width = (short)Math.Round(row.Cells[i].Width * 20);
							if (width == 0)
								width = props.GetBoundary(i);
							props.SetBoundary(i, width);
						}
						break;
					}

				case 13:
					{
						cell = format.OwnerBase as TableCell;
						if (cell != null)
							props.GetCell(index).SetWidthType(format.WidthUnit);
						break;
					}
			}
		}
		/// <summary>
		/// Sets each cell's boundary from its width or from the table's doc grid, then fills
		/// default offsets. gridIndex tracks the current grid column, which falls out of step with
		/// the cell index once a cell spans several columns.
		/// </summary>
		public static void WriteCellBoundaries(TableRowProperties props, TableRow row, ISection section)
		{
			short gridIndex = 0;
			bool spanned = false;
			Table table = row.OwnerTable;
			float tableWidth = table.CalculateGridWidth(table);
			for (int i = 0; i < props.GetCellCount(); i++)
			{
				TableCell cell = row.Cells[i];
				float width = cell.Width;
				float cellWidth = table.GetCellWidth(cell, tableWidth);
				// Cells that continue a vertical merge take their width from the overload that
				// also receives the row.
				if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
					cellWidth = table.GetCellWidth(row, cell, tableWidth);
				// Widths above 1638 skip the grid and are written directly as width times 20,
				// using one grid column.
				if (width > 1638f)
				{
					gridIndex++;
					props.SetBoundary(i, (short)Math.Round(cell.Width * 20));
					continue;
				}

				// The grid is used only when it has entries and the cell either has no width or
				// spans more than one column. The boundary stays 0 when the grid is too short.
				if ((width == 0f || cell.GridSpan > 1) && table.ToDocGrid.Count != 0)
				{
					short boundary = 0;
					if (cell.GridSpan != 1)
					{
						// For a span, the boundary is the distance between grid lines. With grid
						// [0, 1440, 2880, 4320], a span of 2 at gridIndex 0 gives 2880.
						if (table.ToDocGrid.Count > cell.GridSpan + gridIndex)
						{
							boundary = (short)Math.Round(table.ToDocGrid[cell.GridSpan + gridIndex] - table.ToDocGrid[gridIndex]);
							spanned = true;
						}
					}
					else if (!spanned)
					{
						if (table.ToDocGrid.Count > i + 1)
							boundary = (short)Math.Round(table.ToDocGrid[i + 1] - table.ToDocGrid[i]);
					}
					else if (table.ToDocGrid.Count > gridIndex + 1)
					{
						boundary = (short)Math.Round(table.ToDocGrid[gridIndex + 1] - table.ToDocGrid[gridIndex]);
					}

					gridIndex += cell.GridSpan;
					props.SetBoundary(i, boundary);
				}
				else
				{
					gridIndex++;
					// Outside the grid path, the table's computed cell width is rounded as
					// returned, without scaling by 20.
					props.SetBoundary(i, (short)Math.Round(cellWidth));
				}
			}

			// Default offsets are replaced by an evenly spaced sequence. Paddings take priority
			// over borders. With paddings, the sequence is -108, 114, 336 and so on. With borders
			// only, it is -5, 11, 27. With neither, it is 0, 6, 12.
			if (props.HasDefaultOffsets())
			{
				short start = 0;
				short step = 6;
				if (!row.RowFormat.Borders.NoBorder)
				{
					start = -5;
					step = 16;
				}

				if (!row.RowFormat.Paddings.IsEmpty)
				{
					start = -108;
					step = 222;
				}

				for (int i = 0; i < props.Offsets.Length; i++)
					props.Offsets[i] = (short)(start + step * i);
			}
		}
		/// <summary>
		/// Normalises the model border before encoding it, and this changes the border object
		/// itself. Cleared and Hairline become Single. None without an explicit none-style becomes
		/// Single, except on the inner vertical and horizontal lines.
		/// </summary>
		private static void WriteBorder(Border border, TableBorderCode code)
		{
			if (border.BorderType == BorderStyle.Cleared)
			{
				// Colour and line width are saved before the type change and assigned again
				// afterwards, so both keep their earlier values.
				Color color = border.Color;
				float lineWidth = border.LineWidth;
				border.BorderType = BorderStyle.Single;
				border.Color = color;
				border.LineWidth = lineWidth;
			}
			else if (border.BorderType == BorderStyle.None && !border.HasNoneStyle)
			{
				if (border.BorderPosition != Border.BorderPositions.Vertical && border.BorderPosition != Border.BorderPositions.Horizontal)
					border.BorderType = BorderStyle.Single;
			}
			else if (border.BorderType == BorderStyle.Hairline)
			{
				border.BorderType = BorderStyle.Single;
			}

			// Only a border that is still not None after normalising is encoded. Line width is
			// stored in eighths, so 0.75 becomes 6.
			if (border.BorderType != BorderStyle.None)
			{
				code.SetBorderType((byte)border.BorderType);
				code.SetColorIndex((byte)DocColorConverter.ToColorIndex(border.Color));
				code.SetColor(border.Color);
				code.SetLineWidth((byte)(border.LineWidth * 8));
				code.SetShadow(border.Shadow);
			}
		}
		/// <summary>
		/// Encodes a cell border side. Default borders and None without an explicit none-style
		/// write nothing, leaving the code untouched.
		/// </summary>
		private static void WriteBorder(Border border, CellBorderCode code)
		{
			if (border.BorderType == BorderStyle.Hairline)
				border.BorderType = BorderStyle.Single;
			if (border.IsDefault)
				return;
			if (border.BorderType == BorderStyle.Cleared)
			{
				// A cleared border is written by setting type, colour, width and space all to 255.
				code.SetBorderType((byte)255);
				code.SetColor((byte)255);
				code.SetLineWidth((byte)255);
				code.SetSpace((byte)255);
				return;
			}

			if (border.BorderType == BorderStyle.None && !border.HasNoneStyle)
				return;
			// A code previously holding the 255 cleared pattern gets its space reset to 0 before a
			// real type is written over it.
			if (code.GetBorderType() == 255 && (byte)border.BorderType != 255)
				code.SetSpace((byte)0);
			code.SetBorderType((byte)border.BorderType);
			code.SetLineWidth((byte)(border.LineWidth * 8));
			code.SetShadow(border.Shadow);
			code.SetColor((byte)DocColorConverter.ToBorderColorIndex(border.Color));
		}
		/// <summary>
		/// Decodes a table border code into the border. The width is stored in eighths, so 6
		/// becomes 0.75.
		/// </summary>
		internal static void ReadBorder(TableBorderCode code, Border border)
		{
			Color color = code.GetColor();
			float lineWidth = code.GetLineWidth() / 8.0f;
			BorderStyle borderType = (BorderStyle)code.GetBorderType();
			bool shadow = code.HasShadow();
			border.InitFormatting(color, lineWidth, borderType, shadow);
		}
		/// <summary>
		/// Decodes a cell border code. Unlike the table version, its colour is an index converted
		/// through DocColorConverter.
		/// </summary>
		private static void ReadBorder(CellBorderCode code, Border border)
		{
			// A code whose colour, width and type are all zero leaves the border exactly as it
			// was.
			if (IsEmpty(code))
				return;
			if (code.IsCleared())
			{
				border.BorderType = BorderStyle.Cleared;
				border.HasNoneStyle = false;
			}
			else
			{
				Color color = DocColorConverter.FromColorIndex((int)code.GetColor());
				float lineWidth = code.GetLineWidth() / 8.0f;
				BorderStyle borderType = (BorderStyle)code.GetBorderType();
				bool shadow = code.HasShadow();
				border.InitFormatting(color, lineWidth, borderType, shadow);
			}
		}
		private static bool IsEmpty(CellBorderCode code)
		{
			return code.GetColor() == 0 && code.GetLineWidth() == 0 && code.GetBorderType() == 0;
		}
		/// <summary>
		/// Scales each padding by 20 and rounds, so 5.4 becomes 108.
		/// </summary>
		public static void WritePaddings(CellPaddingsDescriptor descriptor, Paddings paddings)
		{
			descriptor.SetLeft((short)(Math.Round(paddings.Left * 20)));
			descriptor.SetRight((short)(Math.Round(paddings.Right * 20)));
			descriptor.SetTop((short)(Math.Round(paddings.Top * 20)));
			descriptor.SetBottom((short)(Math.Round(paddings.Bottom * 20)));
		}
		/// <summary>
		/// A null descriptor resets all four paddings to zero instead of leaving them unchanged.
		/// </summary>
		public static void ReadPaddings(CellPaddingsDescriptor descriptor, Paddings paddings)
		{
			if (descriptor != null)
			{
				paddings.Left = descriptor.GetLeft() / 20.0f;
				paddings.Right = descriptor.GetRight() / 20.0f;
				paddings.Top = descriptor.GetTop() / 20.0f;
				paddings.Bottom = descriptor.GetBottom() / 20.0f;
			}
			else
			{
				paddings.Left = 0;
				paddings.Right = 0;
				paddings.Top = 0;
				paddings.Bottom = 0;
			}
		}
		/// <summary>
		/// A descriptor colour equal to 0xFF000000 is skipped, leaving the colour that came from
		/// the border code.
		/// </summary>
		private static void ReadBorderColors(TableCellDescriptor descriptor, Borders borders)
		{
			if (descriptor.GetBottomColor() != 0xFF000000u)
				borders.Bottom.Color = DocColorConverter.FromColorRef(descriptor.GetBottomColor());
			if (descriptor.GetLeftColor() != 0xFF000000u)
				borders.Left.Color = DocColorConverter.FromColorRef(descriptor.GetLeftColor());
			if (descriptor.GetTopColor() != 0xFF000000u)
				borders.Top.Color = DocColorConverter.FromColorRef(descriptor.GetTopColor());
			if (descriptor.GetRightColor() != 0xFF000000u)
				borders.Right.Color = DocColorConverter.FromColorRef(descriptor.GetRightColor());
		}
		/// <summary>
		/// Reads left, top, right and bottom in paired order, then applies explicit colours, so
		/// those override index colours from the codes.
		/// </summary>
		internal static void ReadCellBorders(TableCellDescriptor descriptor, Borders borders, bool forceRead = false)
		{
			CellBorderCode[] codes = new CellBorderCode[4] {descriptor.GetLeftBorder(), descriptor.GetTopBorder(), descriptor.GetRightBorder(), descriptor.GetBottomBorder()};
			Border[] targets = new Border[4] {borders.Left, borders.Top, borders.Right, borders.Bottom};
			for (int i = 0; i < codes.Length; i++)
			{
				// With forceRead, each border's IsRead flag is set to true only for the duration
				// of its read and then restored to its previous value.
				if (forceRead)
				{
					bool isRead = targets[i].IsRead;
					targets[i].IsRead = true;
					ReadBorder(codes[i], targets[i]);
					targets[i].IsRead = isRead;
					continue;
				}

				ReadBorder(codes[i], targets[i]);
			}

			ReadBorderColors(descriptor, borders);
		}
		/// <summary>
		/// Reads four consecutive bytes in top, left, bottom, right order. Only the first offset is
		/// checked against the array length.
		/// </summary>
		internal static void ReadBorderTypes(byte[] data, Borders borders, int offset)
		{
			if (offset < data.Length)
			{
				borders.Top.BorderType = (BorderStyle)data[offset];
				borders.Left.BorderType = (BorderStyle)data[offset + 1];
				borders.Bottom.BorderType = (BorderStyle)data[offset + 2];
				borders.Right.BorderType = (BorderStyle)data[offset + 3];
			}
		}
		/// <summary>
		/// When all four sides are None, no border codes are written. Only sides with an explicit
		/// none-style and a colour that is neither empty nor black get white as their colour.
		/// </summary>
		private static void WriteCellBorders(TableCellDescriptor descriptor, Borders borders)
		{
			if (borders.Left.BorderType == BorderStyle.None && borders.Right.BorderType == BorderStyle.None && borders.Top.BorderType == BorderStyle.None && borders.Bottom.BorderType == BorderStyle.None)
			{
				if (borders.Left.HasNoneStyle && !borders.Left.Color.IsEmpty && borders.Left.Color != Color.Black)
					descriptor.SetLeftColor(DocColorConverter.ToColorRef(Color.White));
				if (borders.Right.HasNoneStyle && !borders.Right.Color.IsEmpty && borders.Right.Color != Color.Black)
					descriptor.SetRightColor(DocColorConverter.ToColorRef(Color.White));
				if (borders.Top.HasNoneStyle && !borders.Top.Color.IsEmpty && borders.Top.Color != Color.Black)
					descriptor.SetTopColor(DocColorConverter.ToColorRef(Color.White));
				if (borders.Bottom.HasNoneStyle && !borders.Bottom.Color.IsEmpty && borders.Bottom.Color != Color.Black)
					descriptor.SetBottomColor(DocColorConverter.ToColorRef(Color.White));
				return;
			}

			// Otherwise, only sides that are not None are encoded, followed by their explicit
			// colours.
			if (borders.Left.BorderType != BorderStyle.None)
				WriteBorder(borders.Left, descriptor.GetLeftBorder());
			if (borders.Right.BorderType != BorderStyle.None)
				WriteBorder(borders.Right, descriptor.GetRightBorder());
			if (borders.Top.BorderType != BorderStyle.None)
				WriteBorder(borders.Top, descriptor.GetTopBorder());
			if (borders.Bottom.BorderType != BorderStyle.None)
				WriteBorder(borders.Bottom, descriptor.GetBottomBorder());
			WriteBorderColors(descriptor, borders);
		}
		/// <summary>
		/// A side's colour is written only when key 1 is set on it and its type is not None.
		/// </summary>
		private static void WriteBorderColors(TableCellDescriptor descriptor, Borders borders)
		{
			if (borders.Bottom.HasKey(1) && borders.Bottom.BorderType != BorderStyle.None)
				descriptor.SetBottomColor(DocColorConverter.ToColorRef(borders.Bottom.Color));
			if (borders.Left.HasKey(1) && borders.Left.BorderType != BorderStyle.None)
				descriptor.SetLeftColor(DocColorConverter.ToColorRef(borders.Left.Color));
			if (borders.Top.HasKey(1) && borders.Top.BorderType != BorderStyle.None)
				descriptor.SetTopColor(DocColorConverter.ToColorRef(borders.Top.Color));
			if (borders.Right.HasKey(1) && borders.Right.BorderType != BorderStyle.None)
				descriptor.SetRightColor(DocColorConverter.ToColorRef(borders.Right.Color));
		}
		private static void WriteCellSpacing(float cellSpacing, SprmCollection sprms)
		{
			// Spacing is written only when it rounds to a positive value. For example, 1.5 gives
			// 30, which is copied into the last two operand bytes in BitConverter byte order.
			int spacing = (int)(Math.Round(cellSpacing * 20));
			if (spacing > 0)
			{
				byte[] operand = new byte[6] {0, 1, 15, 3, 0, 0};
				byte[] spacingBytes = BitConverter.GetBytes((ushort)spacing);
				spacingBytes.CopyTo(operand, 4);
				sprms.SetBytes(54835, operand);
			}
		}
		/// <summary>
		/// Loads the current sprms into a new TableRowProperties, changes only the left indent, and
		/// writes the properties back into the same collection.
		/// </summary>
		private static void WriteLeftIndent(float leftIndent, SprmCollection sprms)
		{
			short indent = (short)(Math.Round(leftIndent * 20));
			TableRowProperties props = new TableRowProperties();
			props.ReadFrom(sprms);
			props.SetLeftIndent(indent);
			props.WriteTo(sprms);
		}
		/// <summary>
		/// Height comes from the owning TableRow. An at-least height is stored as is, and any other
		/// type as its bitwise complement. For example, 12 becomes 240 when at least and ~240 =
		/// -241 otherwise, so the sign carries the height type.
		/// </summary>
		private static void WriteRowHeight(RowFormat format, SprmCollection sprms)
		{
			TableRow row = format.OwnerBase as TableRow;
			short height = (short)Math.Round(row.Height * 20);
			int value = row.HeightType == TableRowHeightType.AtLeast ? height : ~height;
			sprms.SetShort(37895, (short)value);
		}
		/// <summary>
		/// Returns the sprm with the given code, first creating and adding an empty one when the
		/// collection lacks it.
		/// </summary>
		private static Sprm GetOrAddSprm(int option, SprmCollection sprms)
		{
			Sprm sprm = sprms.GetSprm(option);
			if (sprm == null)
			{
				sprm = new Sprm(option);
				sprms.Add(sprm);
			}
			return sprm;
		}
		/// <summary>
		/// Convert.ToInt16 rounds each scaled distance to the nearest even value on ties and throws
		/// OverflowException outside the short range. The wrap flag is taken from the positioning's
		/// owner format.
		/// </summary>
		internal static void WritePositioning(TableRowProperties props, RowFormat.TablePositioning positioning)
		{
			props.SetWrapTextAround(positioning.OwnerFormat.WrapTextAround);
			props.SetTableOverlap(positioning.TableOverlap);
			props.SetDistanceFromTop(Convert.ToInt16(positioning.DistanceFromTop * 20));
			props.SetDistanceFromBottom(Convert.ToInt16(positioning.DistanceFromBottom * 20));
			props.SetDistanceFromLeft(Convert.ToInt16(positioning.DistanceFromLeft * 20));
			props.SetDistanceFromRight(Convert.ToInt16(positioning.DistanceFromRight * 20));
			props.SetHorizPosition(Convert.ToInt16(positioning.HorizPosition * 20));
			props.SetVertPosition(Convert.ToInt16(positioning.VertPosition * 20));
			props.SetHorizPositionAbs(positioning.HorizPositionAbs);
			props.SetVertPositionAbs(positioning.VertPositionAbs);
			props.SetHorizRelationTo(positioning.HorizRelationTo);
			props.SetVertRelationTo(positioning.VertRelationTo);
		}
		/// <summary>
		/// Inverse of WritePositioning for every field except the wrap flag, dividing stored values
		/// by 20.
		/// </summary>
		internal static void ReadPositioning(TableRowProperties props, RowFormat.TablePositioning positioning)
		{
			positioning.TableOverlap = props.GetTableOverlap();
			positioning.DistanceFromTop = props.GetDistanceFromTop() / 20.0f;
			positioning.DistanceFromBottom = props.GetDistanceFromBottom() / 20.0f;
			positioning.DistanceFromLeft = props.GetDistanceFromLeft() / 20.0f;
			positioning.DistanceFromRight = props.GetDistanceFromRight() / 20.0f;
			positioning.HorizPosition = props.GetHorizPosition() / 20.0f;
			positioning.VertPosition = props.GetVertPosition() / 20.0f;
			positioning.HorizPositionAbs = props.GetHorizPositionAbs();
			positioning.VertPositionAbs = props.GetVertPositionAbs();
			positioning.HorizRelationTo = props.GetHorizRelationTo();
			positioning.VertRelationTo = props.GetVertRelationTo();
		}
		/// <summary>
		/// Fills each row cell from the stored cell data, then fills row-level settings. It throws
		/// DLSException when the stored data holds more cells than the row, and stops early when
		/// the row has no cells.
		/// </summary>
		public static void ReadRow(TableRowProperties props, TableRow row, bool flag)
		{
			for (int i = 0; i < props.GetCellCount(); i++)
			{
				if (row.Cells.Count <= 0)
					break;
				if (i > row.Cells.Count - 1)
				{
					throw new DLSException(string.Format(ColumnCollection.DecodeString("١၃ᤑᤗຟ瑟呭慲映档敍䵬牯映牯䵭汥妭啤蹥画", 14), props.GetCellCount(), row.Cells.Count));
				}

				TableCell cell = row.Cells[i];
				CellFormat cellFormat = cell.CellFormat;
				Borders borders = cellFormat.Borders;
				TableCellDescriptor descriptor = props.GetCell(i);
				// Back colour is copied only when it is not empty. Fore colour and texture are
				// always copied.
				if (props.GetCellShadings()[i].GetBackColor() != Color.Empty)
				{
					cellFormat.BackColor = props.GetCellShadings()[i].GetBackColor();
				}

				cell.ForeColor = props.GetCellShadings()[i].GetForeColor();
				cell.TextureStyle = props.GetCellShadings()[i].GetTextureStyle();
				cellFormat.VerticalAlignment = (VerticalAlignment)descriptor.GetVerticalAlignment();
				ReadCellBorders(descriptor, borders, false);
				CellPaddingsDescriptor paddings = props.GetCellPaddings()[i];
				// Cells with their own padding data stop sharing the table's paddings.
				if (paddings != null)
				{
					ReadPaddings(paddings, cellFormat.Paddings);
					cellFormat.SamePaddingsAsTable = false;
				}

				// First-merged flags are checked after merged flags, so a cell written as a start,
				// with both flags set, reads back as Start.
				if (descriptor.IsVerticalMerged())
					cellFormat.VerticalMerge = CellMerge.Continue;
				if (descriptor.IsFirstVerticalMerged())
					cellFormat.VerticalMerge = CellMerge.Start;
				if (descriptor.IsMerged())
					cellFormat.HorizontalMerge = CellMerge.Continue;
				if (descriptor.IsFirstMerged())
					cellFormat.HorizontalMerge = CellMerge.Start;
				cell.CellFormat.TextDirection = descriptor.GetTextDirection();
				cell.CellFormat.FitText = descriptor.GetFitText();
			}

			// Positioning must be read before alignment, because ReadRowAlignment derives
			// alignment from the HorizPositionAbs just loaded.
			ReadPositioning(props, row.RowFormat.Positioning);
			ReadRowAlignment(row.RowFormat, row.RowFormat.Positioning);
			ReadPaddings(props.GetPaddings(), row.RowFormat.Paddings);
			row.RowFormat.LeftIndent = props.GetLeftIndent() / 20.0f;
			if (props.GetShading() != null)
			{
				row.RowFormat.BackColor = props.GetShading().GetBackColor();
				row.RowFormat.TextureStyle = props.GetShading().GetTextureStyle();
			}

			// A stored height of 0 leaves the row height unchanged. A positive value means at
			// least, and a negative value means exactly.
			if (props.GetRowHeight() != 0)
			{
				row.HeightType = props.GetRowHeight() > 0 ? TableRowHeightType.AtLeast : TableRowHeightType.Exactly;
				row.Height = Math.Abs(props.GetRowHeight()) / 20.0f;
			}

			row.IsHeader = props.IsHeader();
			float cellSpacing = props.GetCellSpacing() / 20.0f;
			if (cellSpacing >= 0)
				row.RowFormat.CellSpacing = cellSpacing;
			row.RowFormat.IsAutoResized = props.IsAutoResized();
			row.RowFormat.Bidi = props.IsBidi();
			row.RowFormat.LayoutType = props.GetLayoutType();
		}
		/// <summary>
		/// Only Center and Right positions change the alignment. Any other position keeps the
		/// current value.
		/// </summary>
		internal static void ReadRowAlignment(RowFormat format, RowFormat.TablePositioning positioning)
		{
			if (positioning.HorizPositionAbs == HorizontalPosition.Center)
				format.HorizontalAlignment = RowAlignment.Center;
			else if (positioning.HorizPositionAbs == HorizontalPosition.Right)
				format.HorizontalAlignment = RowAlignment.Right;
		}
		public static void ReadRowBorders(RowBordersDescriptor descriptor, RowFormat format, TableRow row)
		{
			Borders borders = format.Borders;
			ReadBorder(descriptor.GetLeft(), borders.Left);
			ReadBorder(descriptor.GetRight(), borders.Right);
			ReadBorder(descriptor.GetTop(), borders.Top);
			ReadBorder(descriptor.GetBottom(), borders.Bottom);
			ReadBorder(descriptor.GetHorizontal(), borders.Horizontal);
			ReadBorder(descriptor.GetVertical(), borders.Vertical);
		}
		/// <summary>
		/// Converts boundaries to cell widths for as many cells as both sides have. A boundary of
		/// 1440 gives 72.
		/// </summary>
		public static void ReadCellWidths(TableRowProperties props, TableRow row)
		{
			for (int i = 0; i < row.Cells.Count && i < props.GetCellCount(); i++)
			{
				row.Cells[i].Width = props.GetBoundary(i) / 20.0f;
			}
		}
		/// <summary>
		/// Writes every cell of the row and then the row-level settings into the properties.
		/// </summary>
		public static void WriteRow(TableRowProperties props, TableRow row)
		{
			for (int i = 0; i < row.Cells.Count; i++)
			{
				TableCell cell = row.Cells[i];
				CellFormat cellFormat = cell.CellFormat;
				Borders borders = cellFormat.Borders;
				TableCellDescriptor descriptor = props.GetCell(i);
				// Shading is chosen in order of priority: the cell's own colour (key 4), then the
				// row's (key 108), then the table's. When none is set, the stored shading is left
				// untouched.
				if (cellFormat.HasKey(4))
				{
					props.GetCellShadings()[i].SetBackColor(cellFormat.BackColor);
					props.GetCellShadings()[i].SetForeColor(cell.ForeColor);
					props.GetCellShadings()[i].SetTextureStyle(cell.TextureStyle);
				}
				else if (row.RowFormat.HasKey(108))
				{
					RowFormat rowFormat = row.RowFormat;
					props.GetCellShadings()[i].SetBackColor(rowFormat.BackColor);
					props.GetCellShadings()[i].SetTextureStyle(rowFormat.TextureStyle);
				}
				else if (row.OwnerTable.TableFormat.HasKey(108))
				{
					RowFormat tableFormat = row.OwnerTable.TableFormat;
					props.GetCellShadings()[i].SetBackColor(tableFormat.BackColor);
					props.GetCellShadings()[i].SetTextureStyle(tableFormat.TextureStyle);
				}

				descriptor.SetVerticalAlignment((byte)cellFormat.VerticalAlignment);
				// Padding data is written only for cells that do not share the table's paddings.
				if (!cellFormat.SamePaddingsAsTable)
				{
					WritePaddings(props.GetCellPaddings()[i], cellFormat.Paddings);
				}

				WriteCellBorders(descriptor, borders);
				if (cellFormat.VerticalMerge == CellMerge.Start)
				{
					descriptor.SetFirstVerticalMerged(true);
					descriptor.SetVerticalMerged(true);
				}
				else if (cellFormat.VerticalMerge == CellMerge.Continue)
				{
					descriptor.SetVerticalMerged(true);
				}

				if (cellFormat.HorizontalMerge == CellMerge.Start)
				{
					descriptor.SetFirstMerged(true);
					descriptor.SetMerged(false);
				}
				else if (cellFormat.HorizontalMerge == CellMerge.Continue)
				{
					descriptor.SetMerged(true);
				}

				// Text direction, fit text and width unit are written only when they differ from
				// their defaults of horizontal, false and 0.
				if (cell.CellFormat.TextDirection != TextDirection.Horizontal)
				{
					descriptor.SetTextDirection(cell.CellFormat.TextDirection);
				}

				if (cell.CellFormat.FitText)
				{
					descriptor.SetFitText(cell.CellFormat.FitText);
				}

				if (cell.WidthUnit != 0)
				{
					descriptor.SetWidthType(cell.WidthUnit);
				}

				FtsWidth widthType = cell.WidthType;
				switch (widthType)
				{
					// Point widths use type 3 and width times 20. Percentages use type 2 and
					// scaling times 50, so 50% becomes 2500.
					case FtsWidth.Point:
						{
							descriptor.SetWidthType((byte)3);
							descriptor.PreferredWidth.SetValue((ushort)Math.Round(cell.Width * 20));
							break;
						}

					case FtsWidth.Percentage:
						{
							descriptor.SetWidthType((byte)2);
							descriptor.PreferredWidth.SetValue((ushort)Math.Round(cell.Scaling * 50));
							break;
						}

					case FtsWidth.Auto:
					case FtsWidth.None:
						{
							// Auto and None widths are stored as point widths when positive.
							// Otherwise only a zero preferred width is written and the type is
							// left unchanged.
							if (cell.Width > 0)
							{
								descriptor.SetWidthType((byte)3);
								descriptor.PreferredWidth.SetValue((ushort)Math.Round(cell.Width * 20));
							}
							else
							{
								descriptor.PreferredWidth.SetValue((ushort)0);
							}

							break;
						}

					default:
						{
							// ftsDxaSys widths are rounded without scaling. Other types write no
							// preferred width.
							if (widthType == FtsWidth.ftsDxaSys)
							{
								descriptor.PreferredWidth.SetValue((ushort)Math.Round(cell.Width));
							}

							break;
						}
				}
			}

			if (props.GetShading() != null)
			{
				props.GetShading().SetBackColor(row.RowFormat.BackColor);
			}

			// Height is written only when positive, using the same sign encoding as
			// WriteRowHeight.
			if (row.Height > 0)
			{
				short height = (short)Math.Round(row.Height * 20);
				props.SetRowHeight((short)(row.HeightType == TableRowHeightType.AtLeast ? height : ~height));
			}

			// The stored indent excludes the left padding. An indent of 10 with padding 5.4 gives
			// 4.6 times 20 = 92.
			props.SetLeftIndent((short)Math.Round((row.RowFormat.LeftIndent - row.RowFormat.Paddings.Left) * 20));
			if (row.OwnerTable.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
			{
				props.SetTableWidthType(FtsWidth.Percentage);
				// For percentage widths, scaling comes from the Docx table format when present,
				// otherwise from the table format, and is multiplied by 50.
				props.SetTableWidth((short)(row.OwnerTable.DocxTableFormat.HasFormat ? row.OwnerTable.DocxTableFormat.Format.Scaling * 50 : row.OwnerTable.TableFormat.Scaling * 50));
			}
			else
			{
				// Otherwise, the last doc-grid entry is used when the grid is non-empty and a Docx
				// format exists. In all other cases, the table width times 20 is used.
				props.SetTableWidth(row.OwnerTable.ToDocGrid.Count > 0 && row.OwnerTable.DocxTableFormat.HasFormat ? (short)row.OwnerTable.ToDocGrid[row.OwnerTable.ToDocGrid.Count - 1] : (short)Math.Round(row.OwnerTable.Width * 20));
			}

			WritePaddings(props.GetPaddings(), row.RowFormat.Paddings);
			// Positioning is written only for tables that wrap text around.
			if (row.RowFormat.WrapTextAround)
			{
				WritePositioning(props, row.RowFormat.Positioning);
			}

			props.SetIsHeader(row.IsHeader);
			float cellSpacing = row.RowFormat.CellSpacing;
			if (cellSpacing >= 0)
				props.SetCellSpacing((int)Math.Round(cellSpacing * 20));
			props.SetAutoResized(row.RowFormat.IsAutoResized);
			props.SetLayoutType(row.RowFormat.LayoutType);
			props.SetBidi(row.RowFormat.Bidi);
		}
		/// <summary>
		/// Encodes all six row border sides. WriteBorder normalises each model border in place
		/// while encoding it.
		/// </summary>
		public static void WriteRowBorders(RowBordersDescriptor descriptor, RowFormat format)
		{
			Borders borders = format.Borders;
			WriteBorder(borders.Left, descriptor.GetLeft());
			WriteBorder(borders.Right, descriptor.GetRight());
			WriteBorder(borders.Top, descriptor.GetTop());
			WriteBorder(borders.Bottom, descriptor.GetBottom());
			WriteBorder(borders.Horizontal, descriptor.GetHorizontal());
			WriteBorder(borders.Vertical, descriptor.GetVertical());
		}
	}
}
