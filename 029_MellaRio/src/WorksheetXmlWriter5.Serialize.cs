/*
 * Writes parsed worksheet cell records as XML cell elements, one element per cell. The main
 * overload opens the element, writes the cell reference, an optional remapped style index and a
 * type attribute, then writes the formula child and cached value for formula records. It always
 * finishes with the value overload. Blank, multi-blank and multi-RK records are expanded into one
 * element per column through their own overloads. Every overload that takes a style dictionary
 * uses it to map a record's XF index to the index written to output, and formula text longer than
 * 8192 characters raises an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
#region serialize cell record

	private void Serialize(XmlWriter writer, BiffRecordRaw record, RowStorageEnumerator rowEnumerator, XlsCellRecordCollection cells, Dictionary<int, int> dic, string elementName)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");
		if (cells == null)
			throw new ArgumentNullException("cells");
		if (rowEnumerator == null)
			throw new ArgumentNullException("rowEnumerator");

		writer.WriteStartElement(elementName);
		ChartCoordinateRecordBase cell = record as ChartCoordinateRecordBase;
		// The record's zero-based coordinates are shifted by one before the reference name is
		// built, and that name is also the key for the inline-string lookup below.
		string cellName = CellKeyHelper.GetCellName(cell.Priority + 1, cell.FirstValue + 1);
		WriteStringAttribute(writer, CellReferenceAttr, cellName, null);
		// The style attribute is written only when the record's XF index has an entry in the
		// dictionary, and the mapped value is what gets written.
		if (dic != null && dic.ContainsKey(cell.ShortValue))
		{
			int xfIndex = cell.ShortValue;
			xfIndex = dic[xfIndex];
			WriteIntAttribute(writer, StyleIndex, xfIndex, 0);
		}

		string typeName;
		CellType cellType = this.GetCellType(record, out typeName);
		string inlineText = null;
		// An inline string stored under this cell's name overrides whatever type was detected from
		// the record, so the value overload later writes an "is" element instead of a "v" index.
		if (GetCurrentWorksheet().InlineStrings.TryGetValue(cellName, out inlineText))
		{
			cellType = CellType.inlineStr;
			typeName = "inlineStr";
		}
		WriteStringAttribute(writer, "t", typeName, "");

		if (record.TypeCode == TBIFFRecord.Formula)
		{
			FormulaRecord formula = (FormulaRecord)record;
			// The row enumerator decides between the two formula forms: a non-null result means
			// the cell belongs to an array formula, so the array overload is used instead of the
			// ordinary formula overload.
			ArrayFormulaRecord arrayFormula = rowEnumerator.GetFormulaCell();
			if (arrayFormula == null)
				this.Serialize(writer, formula, cells);
			else
				this.Serialize(writer, arrayFormula);
			this.WriteCellValue(writer, formula, cellType, rowEnumerator);
		}
		// For formula records no branch of the value overload matches, so the cached value comes
		// only from WriteCellValue above.
		this.Serialize(writer, record, cellType, inlineText);
		writer.WriteEndElement();
	}
#endregion
#region serialize blank

	private void Serialize(XmlWriter writer, int row, int column, int xfIndex, Dictionary<int, int> dic)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (dic == null)
			throw new ArgumentNullException("dic");

		writer.WriteStartElement(Cell);
		WriteStringAttribute(writer, CellReferenceAttr, CellKeyHelper.GetCellName(column, row), string.Empty);
		int dicIndex;
		// An unmapped XF index falls back by checking its predecessor. With a dictionary of {0:0,
		// 1:5}, index 2 is missing but 1 is present, so the workbook's default XF is used. Index 7
		// with 6 absent writes 6.
		if (!dic.TryGetValue(xfIndex, out dicIndex))
		{
			if (dic.ContainsKey(xfIndex - 1))
				dicIndex = workbook.DefaultXFIndex;
			else
				dicIndex = xfIndex - 1;
		}
		WriteIntAttribute(writer, StyleIndex, dicIndex, 0);
		writer.WriteEndElement();
	}
#endregion
#region serialize mulblank

	private void Serialize(XmlWriter writer, MulBlankRecord record, Dictionary<int, int> dic)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");
		if (dic == null)
			throw new ArgumentNullException("dic");

		// Columns run consecutively from the first column, and each list entry is that column's XF
		// index. A first column of 2 and entries [15, 16] yield one-based columns 3 and 4.
		int row = record.FirstValue + 1, firstCol = record.GetFirstColumn() + 1;
		List<ushort> colList = record.GetIndexes();
		int count = colList.Count, i;
		for (i = 0; i < count; i++)
		{
			this.Serialize(writer, row, firstCol + i, Convert.ToInt32(colList[i]), dic);
		}
	}
#endregion
#region serialize mulrk

	private void Serialize(XmlWriter writer, MulRkRecord record, Dictionary<int, int> dic)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");
		if (dic == null)
			throw new ArgumentNullException("dic");

		// The first column comes from the FirstRow property. Every entry's XF index is looked up
		// directly, so an index missing from the dictionary throws KeyNotFoundException here,
		// unlike the blank overload.
		int row = record.FirstValue + 1, firstCol = record.FirstRow + 1;
		List<MulRkRecord.RkEntry> colList = record.Cells;
		int count = colList.Count, i;
		for (i = 0; i < count; i++)
		{
			writer.WriteStartElement(Cell);
			MulRkRecord.RkEntry rec = colList[i];
			WriteStringAttribute(writer, CellReferenceAttr, CellKeyHelper.GetCellName(firstCol + i, row), string.Empty);
			int xfIndex = rec.XfIndex;
			int dicIndex = dic[xfIndex];
			WriteIntAttribute(writer, StyleIndex, dicIndex, 0);
			// XmlConvert formats the number independently of the current culture.
			writer.WriteElementString(CellValue, XmlConvert.ToString(rec.Number));
			writer.WriteEndElement();
		}
	}
#endregion
#region serialize array formula

	private void Serialize(XmlWriter writer, ArrayFormulaRecord record)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");

		writer.WriteStartElement("");
		writer.WriteAttributeString("t", FormulaType.array.ToString());
		writer.WriteAttributeString("", "");
		string strValue = formulaUtil.ToFormulaString(record.GetFormulaTokens());
		// The length limit is checked on the converted text, before any attribute for the range is
		// written.
		if (strValue.Length > 8192)
			throw new ApplicationException("More than " + 8192 + " characters are found in this formula, which is more than Excel can accept.");
		// The array's bounds are stored zero-based and are shifted to one-based for the ref
		// attribute.
		string range = CellKeyHelper.GetAddressLocal(record.GetFirstRow() + 1, record.GetFirstColumn() + 1, record.GetLastRow() + 1, record.GetLastColumn() + 1);
		writer.WriteAttributeString("ref", range);
		writer.WriteString(strValue);
		writer.WriteEndElement();
	}
#endregion
#region serialize formula

	private void Serialize(XmlWriter writer, FormulaRecord record, XlsCellRecordCollection collection)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");
		if (collection == null)
			throw new ArgumentNullException("collection");

		// This assumes the token list is non-empty. A leading tExp token points at an anchor cell,
		// and when that anchor's row marks the column as an array formula nothing is written,
		// because the array overload covers that cell.
		Ptg ptg = record.Ptgs[0];
		if (ptg.TokenCode == FormulaToken.tExp)
		{
			SharedAreaPtg exp = ptg as SharedAreaPtg;
			RecordTableWriter row = collection.Table.GetCells().GetRecord(exp.Row);
			if (row.IsArrayFormula(exp.Column))
				return;
		}

		formulaUtil.ValidateTokens(record.Ptgs);
		string strValue = formulaUtil.ToFormulaString(record.Ptgs, 0, 0, false, null, false, true, collection.sheet);
		// Any leading equals sign is stripped, so the written text starts with the expression
		// itself.
		if (strValue[0] == '=')
			strValue = UtilityMethods.RemoveEqualSign(strValue);
		if (strValue.Length > 8192)
			throw new ApplicationException("More than " + 8192 + " characters are found in this formula, which is more than Excel can accept.");

		writer.WriteStartElement("");
		WriteAttribute(writer, "", record.Bit1Flag, false);
		// A non-negative shared index marks the cell as part of a shared formula. The ref range is
		// added only when the state is 1 and the shared formula is found in the table.
		if (record.SharedFormulaIndex >= 0)
		{
			WriteStringAttribute(writer, "t", "", "");
			WriteIntAttribute(writer, "si", record.SharedFormulaIndex, -1);
			if (record.SharedFormulaState == 1 && collection.Table.GetSharedFormulas().ContainsKey(record.SharedFormulaIndex))
			{
				SharedFormulaRecord2 shared = collection.Table.GetSharedFormulas()[record.SharedFormulaIndex];
				string range = CellKeyHelper.GetAddressLocal(shared.GetFirstRow(), shared.GetFirstCol(), shared.GetLastRow(), shared.GetLastCol());
				WriteStringAttribute(writer, "ref", range, "");
			}
		}
		writer.WriteString(strValue);
		writer.WriteEndElement();
	}
#endregion
#region serialize value

	private void Serialize(XmlWriter writer, BiffRecordRaw record, CellType cellType, string inlineText)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (record == null)
			throw new ArgumentNullException("record");

		TBIFFRecord typeCode = record.TypeCode;
		if (typeCode == TBIFFRecord.LabelSST)
		{
			if (cellType == CellType.inlineStr)
			{
				writer.WriteStartElement("is");
				writer.WriteStartElement("t");
				writer.WriteAttributeString("space", null, "preserve");
				writer.WriteString(inlineText);
				writer.WriteEndElement();
				writer.WriteEndElement();
				return;
			}
			int sstIndex = ((LabelSstRecord)record).GetSstIndex();
			// The SST remap is applied only when the index has an entry and is greater than the
			// table's count. Otherwise the record's own index is written unchanged.
			if (workbook.InnerSST.IndexMap.ContainsKey(sstIndex) && sstIndex > workbook.InnerSST.Count)
			{
				int index = workbook.InnerSST.IndexMap[sstIndex];
				writer.WriteElementString("v", index.ToString());
				return;
			}
			writer.WriteElementString("v", sstIndex.ToString());
			return;
		}

		switch (typeCode)
		{
			case TBIFFRecord.Number:
			case TBIFFRecord.RK:
				// Number and RK records both expose their value through IRecordValue, so they
				// share one branch.
				writer.WriteElementString("v", XmlConvert.ToString(((IRecordValue)record).Value));
				return;
			case TBIFFRecord.Label:
				writer.WriteElementString("v", ((LabelRecord2)record).Value);
				return;
			case TBIFFRecord.BoolErr:
				{
					BoolErrRecord cell = (BoolErrRecord)record;
					string value;
					// Error cells are written by name through the error-code table, while boolean
					// cells write the numeric ErrorValue as text.
					if (cell.IsError)
						value = FormulaUtil.ErrorCodeToName[cell.ErrorValue];
					else
						value = cell.ErrorValue.ToString();
					writer.WriteElementString("v", value);
					return;
				}
		}
	}
#endregion
}
