/*
 * Writes worksheet column settings, data validations and auto filters as XML elements through a
 * caller-supplied XmlWriter. WriteColumnInfo emits one element for a run of neighbouring columns
 * that share their settings. It returns the last column of that run, which FindLastSameColumn
 * finds by scanning the sheet's column records. Data validations are written as a table of groups,
 * and each group holds its individual validations. The Get*Name helpers turn enum values into
 * attribute text, and WriteAutoFilters writes only the filters that are active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5 
{
	#region Methods
		#region Protected

		/// <summary>  
		/// Serializes the individual <see cref="ColumnInfoRecord"></see>
		/// </summary>
		/// <param name="writer">XmlWriter object that should be used to serialize</param>
		/// <param name="column">ColumnInfoRecord object to serialize</param>
		/// <param name="xfIndexes">Used Extended Formatings collection</param>
		/// <param name="normalWidth">Normal width of cell in characters.</param>
		/// <param name="sheet">Worksheet.</param>
		/// <returns>Index of the last column with the same settings</returns>
		private int WriteColumnInfo(XmlWriter writer, ColumnInfoRecord column, 
			Dictionary<int, int> xfIndexes, 
			double normalWidth, XlsWorksheet sheet)
		{
			// A null column writes nothing and returns int.MaxValue instead of a column index,
			// before the writer and xfIndexes are even checked.
			if(column == null)
			{
				return int.MaxValue;
			}
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 10));
			}
			if(xfIndexes == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 10));
			}
			// The run search starts at the record's first column plus one, and that same value is
			// written as the start attribute. The result is reused as both the end attribute and
			// the return value.
			int iResult = FindLastSameColumn( sheet, column.GetFirstColumn()+1 );

			writer.WriteStartElement(RecordTableEnumerator .b("", 10));

			writer.WriteAttributeString(RecordTableEnumerator .b("", 10), 
				(column.GetFirstColumn()+1).ToString() );
			writer.WriteAttributeString(RecordTableEnumerator .b("", 10), 
				iResult.ToString());

			// width of the column in characters
			double dWidth = column.GetWidth() / 256.0;

			// Invariant formatting keeps the decimal separator a period whatever the thread
			// culture is. For example, a raw width of 2560 is written as "10".
			writer.WriteAttributeString(RecordTableEnumerator .b("", 10), 
				dWidth.ToString(NumberFormatInfo.InvariantInfo));

			int iXFId = 0;

			// Columns that use the workbook's default format get no style attribute at all.
			if(column.GetFormatIndex() != 
				sheet.ParentWorkbook.DefaultXFIndex)
			{
				int iOldXF = column.GetFormatIndex();
				// xfIndexes maps old format indexes to renumbered ones. An index missing from the
				// map is written unchanged, so it passes through as is.
				if(!xfIndexes.TryGetValue(iOldXF, out iXFId))
				{
					iXFId = iOldXF;
				}

				writer.WriteAttributeString(RecordTableEnumerator .b("", 10), 
					iXFId.ToString());
			}

			// write the flag values 
			WriteAttribute( writer, RecordTableEnumerator .b("", 10), 
				column.GetHidden(), false );
			WriteAttribute( writer, RecordTableEnumerator .b("", 10), 
				column.GetBestFit(), false );
			WriteAttribute( writer, RecordTableEnumerator .b("", 10), 
				column.GetStyle(), false );

			// The width counts as user-set when the record says so or when it differs from the
			// sheet's normal width. With normalWidth 8.43 and a raw width of 2560 (10 characters),
			// the flag is true even if GetUserSet is false. The comparison is exact, with no
			// tolerance.
			bool bVal = column.GetUserSet() || (normalWidth != dWidth);
			WriteAttribute( writer, RecordTableEnumerator .b("", 10), 
				bVal , false  );
			WriteAttribute( writer, RecordTableEnumerator .b("", 10), 
				column.GetCollapsed() , false  );

			WriteIntAttribute(writer, RecordTableEnumerator .b("", 10), 
				column.GetOutlineLevel(), 0);

			writer.WriteEndElement();

			return iResult;
		}

		/// <summary>
		/// Walks forward from columnIndex while each next record exists and matches the current one
		/// on format index, width, collapsed, hidden and outline level, then returns the last
		/// matching index. Best fit, style and the user-set flag are not compared. For example, if
		/// columns 3 to 5 match and 6 has another width, a start of 3 returns 5.
		/// </summary>
		private int FindLastSameColumn(XlsWorksheet sheet, int columnIndex)
		{
			ColumnInfoRecord[] columns = sheet.ColumnInformation;
			
			// Every later column is compared with this starting record rather than with its
			// neighbour. A run is therefore a group of columns all equal to the first one.
			ColumnInfoRecord curCol = columns[ columnIndex ];

			while( columnIndex < workbook.MaxColumnCount )
			{	
				int index = columnIndex + 1;
				ColumnInfoRecord nextCol = columns[ index ];

				// A null record is a column with no stored settings, and it ends the run.
				if(nextCol == null)
				{
					return columnIndex;
				}
				if(curCol.GetFormatIndex() != nextCol.GetFormatIndex())
				{
					return columnIndex;
				}
				if(curCol.GetWidth() != nextCol.GetWidth())
				{
					return columnIndex;
				}
				if(curCol.GetCollapsed() != nextCol.GetCollapsed())
				{
					return columnIndex;
				}
				if(curCol.GetHidden() != nextCol.GetHidden())
				{
					return columnIndex;
				}
				if(curCol.GetOutlineLevel() != nextCol.GetOutlineLevel())
				{
					return columnIndex;
				}

				++columnIndex;
			}

			// Reached only when the index reaches the workbook's column limit without a mismatch.
			return columnIndex;
		}
		/// <summary>
		/// Writes one group element per collection in the table, in table order. A null or empty
		/// table writes nothing, but a null writer still throws first.
		/// </summary>
		private void WriteDataValidations(XmlWriter writer, 
			XlsDataValidationTable table)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 18));
			}

			if(table == null || table.Count == 0)
			{
				return;
			}

			int iCount = 0;
			int iIndex = table.Count;

			for(; iCount < iIndex; ++iCount)
			{
				XlsDataValidationCollection iDVC = table[ iCount ];
				WriteDataValidationGroup( writer, iDVC );
			}
		}
		private void WriteDataValidationGroup(XmlWriter writer, 
			XlsDataValidationCollection validations)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 11));
			}

			// An empty collection writes no element, so no group ever appears without validations.
			if(validations == null || validations.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(RecordTableEnumerator .b("", 11));
			{
				int iCount = validations.Count;

				WriteIntAttribute( writer, RecordTableEnumerator .b("", 11), iCount, 0);
				WriteAttribute( writer, RecordTableEnumerator .b("", 11), validations.IsPromptBoxVisible, false);

				// Prompt box coordinates are written only when the position is fixed; otherwise
				// both are left out.
				if(validations.IsPromptBoxPositionFixed)
				{
					WriteIntAttribute( writer, RecordTableEnumerator .b("", 11), validations.PromptBoxVPosition, 0);
					WriteIntAttribute( writer, RecordTableEnumerator .b("", 11), validations.PromptBoxHPosition, 0);
				}

				int i = 0;
				for(; i < iCount; ++i)
				{
					WriteDataValidation( writer, validations[ i ] );
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one validation element. Its attributes come first, then up to two child elements
		/// for the formulas, so no attribute is written after a child.
		/// </summary>
		private void WriteDataValidation(XmlWriter writer, XlsValidation validation)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 14));
			}

			if(validation == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 14));
			}

			writer.WriteStartElement(RecordTableEnumerator .b("", 14));
			{
				CellDataType iDataType = validation.AllowType;
				// The data type, alert style and operator are each written only when they differ
				// from Any, Stop and Between respectively, so those values are implied when the
				// attribute is absent.
				if(iDataType != CellDataType.Any)
				{
					writer.WriteAttributeString(RecordTableEnumerator .b("", 14), this.GetDataTypeName(iDataType));
				}

				AlertStyleType eType = validation.AlertStyle;

				if(eType != AlertStyleType.Stop)
				{
					writer.WriteAttributeString(RecordTableEnumerator .b("", 14), 
						this.GetAlertStyleName(eType));
				}

				ValidationComparisonOperator iOperator = validation.CompareOperator;
				if(iOperator != ValidationComparisonOperator.Between)
				{
					writer.WriteAttributeString(RecordTableEnumerator .b("", 14), 
						this.GetOperatorName(iOperator));
				}

				WriteAttribute( writer, RecordTableEnumerator .b("", 14), 
					validation.IgnoreBlank, false  );
				WriteAttribute( writer, RecordTableEnumerator .b("", 14), 
					validation.IsSuppressDropDownArrow, false  );
				WriteAttribute( writer, RecordTableEnumerator .b("", 14), 
					validation.ShowInput, false  );
				WriteAttribute( writer, RecordTableEnumerator .b("", 14), 
					validation.ShowError, false  );

				WriteStringAttribute(writer, RecordTableEnumerator .b("", 14), 
					validation.ErrorTitle, string.Empty);
				WriteStringAttribute(writer, RecordTableEnumerator .b("", 14), 
					validation.ErrorMessage, string.Empty);
				WriteStringAttribute(writer, RecordTableEnumerator .b("", 14), 
					validation.InputTitle, string.Empty);
				WriteStringAttribute(writer, RecordTableEnumerator .b("", 14), 
					validation.InputMessage, string.Empty);

				// All of the validation's ranges are joined into one attribute value with a fixed
				// separator.
				string strText = string.Join(RecordTableEnumerator .b("", 14), validation.DVRanges);

				WriteStringAttribute(writer, RecordTableEnumerator .b("", 14), 
					strText, null );

				// The boolean picks the first formula when true and the second when false. Both
				// use this instance's formulaUtil.
				string first = validation.GetFirstSecondFormula( this.formulaUtil, true );
				string second = validation.GetFirstSecondFormula( this.formulaUtil, false );

				// A null or empty formula writes no child element. A second formula can therefore
				// appear without a first one.
				if(first != null && first != string.Empty)
				{
					// Null characters inside the formula text are turned into commas before it is
					// written.
					first = first.Replace('\0', ',');
					writer.WriteElementString(RecordTableEnumerator .b("", 14), first);
				}

				if(second != null && second != string.Empty)
				{
					second = second.Replace('\0', ',');
					writer.WriteElementString(RecordTableEnumerator .b("", 14), second);
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Maps each known data type to its attribute text. Any other value throws
		/// ArgumentOutOfRangeException. Any is handled here even though WriteDataValidation never
		/// passes it.
		/// </summary>
		private string GetDataTypeName(CellDataType dataType)
		{
			switch(dataType)
			{
				case CellDataType.Any: return RecordTableEnumerator .b("", 17);
				case CellDataType.Integer: return RecordTableEnumerator .b("", 17);
				case CellDataType.Decimal: return RecordTableEnumerator .b("", 17);
				case CellDataType.User: return RecordTableEnumerator .b("", 17);
				case CellDataType.Date: return RecordTableEnumerator .b("", 17);
				case CellDataType.Time: return RecordTableEnumerator .b("", 17);
				case CellDataType.TextLength: return RecordTableEnumerator .b("", 17);
				case CellDataType.Formula: return RecordTableEnumerator .b("", 17);
			}

			throw new ArgumentOutOfRangeException(RecordTableEnumerator .b("", 17));
		}
		/// <summary>
		/// Maps each alert style to its text; any unlisted value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string GetAlertStyleName(AlertStyleType alertStyle)
		{
			switch(alertStyle)
			{
				case AlertStyleType.Stop: return RecordTableEnumerator .b("", 8);
				case AlertStyleType.Warning: return RecordTableEnumerator .b("", 8);
				case AlertStyleType.Info: return RecordTableEnumerator .b("", 8);
			}

			throw new ArgumentOutOfRangeException(RecordTableEnumerator .b("", 8));
		}
		/// <summary>
		/// Maps each of the eight comparison operators to its text; any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string GetOperatorName(
			ValidationComparisonOperator comparisonOperator)
		{
			switch(comparisonOperator)
			{
				case ValidationComparisonOperator.Between: 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.NotBetween : 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.Equal : 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.NotEqual : 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.Greater : 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.Less : 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.GreaterOrEqual: 
					return RecordTableEnumerator .b("", 4);
				case ValidationComparisonOperator.LessOrEqual: 
					return RecordTableEnumerator .b("", 4);
			}

			throw new ArgumentOutOfRangeException(RecordTableEnumerator .b("", 4));
		}
		#endregion
		#region Public
		/// <summary>
		/// Serializes auto filters of the worksheet.
		/// </summary>
		/// <param name="writer">XmlWriter.</param>
		/// <param name="filters">AutoFilters.</param>
		public void WriteAutoFilters(XmlWriter writer, 
			IAutoFilters filters)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator .b("", 7));
			}

			// No element is written for a null or empty filter collection. An element is still
			// written, possibly empty, when filters exist but none is filtered.
			if(filters == null || filters.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(RecordTableEnumerator .b("", 7));
			{
				// The range attribute is the local address of the filter range, read after casting
				// it to XlsRange.
				writer.WriteAttributeString(RecordTableEnumerator .b("", 7), 
					(filters.Range as XlsRange).RangeAddressLocal);

				int iCount = 0;
				int iIndex = filters.Count;

				for( ; iCount < iIndex; ++iCount)
				{
					XlsAutoFilter iFilter = (XlsAutoFilter)filters[ iCount ];

					// Only filters that are actually filtering are written; the others are skipped
					// while the loop keeps its position.
					if(iFilter.IsFiltered)
					{
						this.WriteAutoFilter(writer, iFilter);		
					}
				}
			}
			writer.WriteEndElement();
		}
		#endregion
	#endregion
}
