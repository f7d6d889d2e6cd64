/*
 * Turns a worksheet's auto-filter column criteria and conditional-format groups into XLSX
 * worksheet XML through an XmlWriter. WriteAutoFilter opens a filterColumn element and fills it
 * with exactly one body: a top10 element, a filters value list, or a customFilters block built
 * from the record's one or two conditions. The conversion helpers turn filter operators and
 * condition values into attribute text. WriteConditionalFormatting wraps each rule group in
 * conditionalFormatting elements and threads dataCnt and row by reference through
 * SerializeConditionalFormat, so those counters accumulate across every rule written.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

/// <summary>工作表XLSX写入器</summary>
internal partial class WorksheetXmlWriter5
{   // Methods
	#region Methods 方法
	#region AddCommonElements 添加通用元素
	/// <summary>
	/// 自动筛选
	/// </summary>
	/// <param name="writer">XML writer</param>
	/// <param name="record">XlsAutoFilter record</param>
	/// <exception cref="ArgumentNullException">writer or record is null.</exception>
	private void WriteAutoFilter(XmlWriter writer, XlsAutoFilter record)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (record == null)
			throw new ArgumentNullException("record");

		string criteria1 = null, criteria2 = null;

		writer.WriteStartElement("filterColumn");

		// The record's column index is one-based, while colId is zero-based: Index 3 is written as
		// colId 2.
		WriteIntAttribute(writer, "colId", record.Index - 1, -1);

		// Top 10 is tested first, so a record flagged as both top 10 and simple is written as
		// top10 and its value list is ignored.
		if (record.IsTop10Items)
		{   // 前10项
			WriteTop10Filter(writer, record);
		} // END IF
		else if (record.IsSimple1 || record.IsSimple2)
		{   // 值列表
			// Only the string form of each condition is used here; a missing condition stays null
			// and is skipped by WriteFilters.
			if (record.HasFirstCondition)
				criteria1 = record.FirstCondition.String;

			if (record.HasSecondCondition)
				criteria2 = record.SecondCondition.String;

			WriteFilters(writer, criteria1, criteria2);
		} // END ELSEIF
		else
		{   // 自定义筛选
			WriteCustomFilters(writer, record);
		} // END ELSE

		writer.WriteEndElement();
	} // End Sub WriteAutoFilter


	/// <summary>
	/// 值列表筛选
	/// </summary>
	/// <param name="writer">XML writer</param>
	/// <param name="val1">First value</param>
	/// <param name="val2">Second value</param>
	/// <exception cref="ArgumentNullException">writer is null.</exception>
	private void WriteFilters(XmlWriter writer, string val1, string val2)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		// With neither value present no filters element is opened, so filterColumn is left holding
		// only colId.
		if (val1 == null && val2 == null)
			return;

		writer.WriteStartElement("filters");

		if (val1 != null)
			WriteValueElement(writer, val1);

		if (val2 != null)
			WriteValueElement(writer, val2);

		writer.WriteEndElement();
	} // End Sub WriteFilters

	private void WriteValueElement(XmlWriter writer, string val1)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// Each value becomes a separate filter child carrying it in the val attribute.
		writer.WriteStartElement("filter");
		writer.WriteAttributeString("val", val1);
		writer.WriteEndElement();
	}
	private void WriteTop10Filter(XmlWriter writer, XlsAutoFilter record)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (record == null)
			throw new ArgumentNullException("record");

		writer.WriteStartElement("top10");
		WriteAttribute(writer, "top", record.ShowTopItem, true);
		WriteAttribute(writer, "percent", record.IsTop10Percent, false);
		WriteIntAttribute(writer, "val", record.Top10Items, -1);
		// The numeric threshold comes from the first condition's Double value.
		WriteAttribute(writer, "filterVal", record.FirstCondition.Double, -1d);

		writer.WriteEndElement();
	} // End Sub WriteTop10Filter
	private void WriteCustomFilters(XmlWriter writer, XlsAutoFilter record)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (record == null)
			throw new ArgumentNullException("record");

		writer.WriteStartElement("customFilters");

		// The and flag tells how the two conditions combine; the conditions follow as children in
		// first-then-second order.
		WriteAttribute(writer, "and", record.IsAnd, false);

		if (record.HasFirstCondition)
			WriteCustomFilter(writer, record.FirstCondition);

		if (record.HasSecondCondition)
			WriteCustomFilter(writer, record.SecondCondition);

		writer.WriteEndElement();
	} // End Sub WriteCustomFilters
	private void WriteCustomFilter(XmlWriter writer, IAutoFilterCondition condition)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (condition == null)
			throw new ArgumentNullException("condition");

		writer.WriteStartElement("customFilter");

		// An operator type with no mapping throws here, after customFilter has already been
		// opened.
		string opValue = this.GetOperatorName(condition.ConditionOperator);
		WriteStringAttribute(writer, "operator", opValue, "");

		// GetConditionValue picks the value's text form from the condition's data type.
		string value = this.GetConditionValue(condition);

		WriteStringAttribute(writer, "val", value, string.Empty);

		writer.WriteEndElement();
	} // End Sub WriteCustomFilter
	#endregion

	#region Convert
	private string GetOperatorName(FilterConditionType filterType)
	{   // Methods
		// Maps each supported comparison type to the operator string written into the customFilter
		// element; any other type throws ArgumentOutOfRangeException.
		switch (filterType)
		{   // Templates FilterConditionType
			case FilterConditionType.Less:
				return "lessThan";
			case FilterConditionType.Equal:
				return "equal";
			case FilterConditionType.LessOrEqual:
				return "lessThenOrEqual";
			case FilterConditionType.Greater:
				return "greaterThen";
			case FilterConditionType.NotEqual:
				return "notEqual";
			case FilterConditionType.GreaterOrEqual:
				return "greaterThenOrEqel";
			default:
				throw new ArgumentOutOfRangeException("filterType");
		};
	} // End Function GetOperatorName
	private ushort UpdateActivePane(PaneRecord3 pane)
	{   // Methods
		if (pane != null)
		{   // 根据拆分位置确定活动窗格
			// No split in either direction gives pane 3, only a vertical split gives 2 and only a
			// horizontal split gives 1; when both splits are set, the existing ActivePane is kept
			// and returned.
			if (pane.XSplit == 0 && pane.YSplit == 0)
				pane.ActivePane = 3;
			else if (pane.XSplit == 0)
				pane.ActivePane = 2;
			else if (pane.YSplit == 0)
				pane.ActivePane = 1;
		} // End IF

		return pane.ActivePane;
	} // End Function UpdateActivePane
	private string GetConditionValue(IAutoFilterCondition autoFilter)
	{   // Methods
		switch (autoFilter.DataType)
		{   // Templates FilterDataType 
			case FilterDataType.FloatingPoint:
				double num = autoFilter.Double;
				// The parameterless ToString formats the number with the current culture.
				return num.ToString();

			case FilterDataType.String:
				return autoFilter.String;
			case FilterDataType.Boolean:
				// Booleans are written as "1" for true and "0" for false.
				if (autoFilter.Boolean)
					return "1";
				return "0";

			case FilterDataType.ErrorCode:
				// The error code is used as the key into FormulaUtil.ErrorCodeToName to get its
				// display name.
				return FormulaUtil.ErrorCodeToName[autoFilter.ErrorCode];
			default:
				throw new ArgumentOutOfRangeException("autoFilter");
		};
	} // End Function GetConditionValue
	#endregion

	#region AddConditionalFormatting 添加条件格式
	/// <summary>
	/// 写入条件格式
	/// </summary>
	/// <param name="writer">XML writer</param>
	/// <param name="extWriter">Second XML writer</param>
	/// <param name="header">Conditional formats</param>
	/// <exception cref="ArgumentNullException">writer, extWriter or header is null.</exception>
	private void WriteConditionalFormatting(XmlWriter writer, XmlWriter extWriter, XlsConditionalFormats header, ref int dataCnt, ref int row)
	{   // Methods
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (extWriter == null)
			throw new ArgumentNullException("extWriter");

		if (header == null)
			throw new ArgumentNullException("header");

		int count = header.Count;
		// An empty rule collection produces no conditionalFormatting element at all.
		if (count == 0)
			return;

		// For a pivot group, each rule gets its own element with pivot="1" and the same sqref:
		// three rules over cells "A1:B2" and "D4" yield three elements, each with sqref "A1:B2
		// D4".
		if (header.IsPivot)
		{   // 数据透视表：每个规则单独输出
			for (int cnt = 0; cnt < count; cnt++)
			{
				writer.WriteStartElement("conditionalFormatting");
				writer.WriteAttributeString("pivot", "1");

				String pivotCells = String.Join(" ", header.CellsList);
				WriteStringAttribute(writer, "sqref", pivotCells, null);

				ConditionalFormatRule di = header[cnt] as ConditionalFormatRule;
				// dataCnt and row are passed by reference, so values changed while serializing one
				// rule are seen by the next rule and by the caller.
				this.SerializeConditionalFormat(writer, extWriter, di, ref dataCnt, ref row);

				writer.WriteEndElement();
			} // End For
		}
		else
		{   // 所有规则输出到同一节点
			// A non-pivot group shares one element whose sqref lists every cell range, with the
			// rules nested inside in index order.
			writer.WriteStartElement("conditionalFormatting");

			String strCells = String.Join(" ", header.CellsList);
			WriteStringAttribute(writer, "sqref", strCells, null);

			for (int cnt = 0; cnt < count; cnt++)
			{   // 获取输出
				ConditionalFormatRule di = header[cnt] as ConditionalFormatRule;
				this.SerializeConditionalFormat(writer, extWriter, di, ref dataCnt, ref row);
			} // End For

			writer.WriteEndElement();
		}
	} // End Sub WriteConditionalFormatting
	#endregion
	#endregion
} // End Class WorksheetXmlWriter5
