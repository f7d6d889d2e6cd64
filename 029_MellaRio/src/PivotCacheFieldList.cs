/*
 * Keeps an ordered list of pivot cache fields, in which AddField sets each field's Index to the
 * position it was added at. ReadFields fills the list from a record reader, and SerializeFields
 * writes the fields back to a record list in the same order. The named and formula helpers create
 * fields and append them through AddField.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

[DefaultMember("Item")]
internal class PivotCacheFieldList : CollectionBase<XlsPivotCacheField>
{
	/// <summary>
	/// Linear search that returns the first field whose Name equals name by ordinal, case-sensitive
	/// comparison, or null when none does.
	/// </summary>
	[SpecialName]
	public XlsPivotCacheField FindByName(string name)
	{
		using (List<XlsPivotCacheField>.Enumerator enumerator = InnerList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				XlsPivotCacheField xlsPivotCacheField = enumerator.Current;
				if (xlsPivotCacheField.Name == name)
				{
					return xlsPivotCacheField;
				}
			}
		}
		return null;
	}

	public PivotCacheFieldList()
	{
	}

	[CLSCompliant(false)]
	public void ReadFields(BiffRecordReader2 reader, int count)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("i", 7));
		}
		int num = 0;
		while (num < count)
		{
			TBIFFRecord tBIFFRecord = reader.PeekRecordType();
			if (tBIFFRecord != TBIFFRecord.PivotField)
			{
				throw new ConversionException();
			}
			XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField(reader);
			AddField(xlsPivotCacheField);
			num++;
		}
	}

	[CLSCompliant(false)]
	public void SerializeFields(RecordArrayList records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("akW", 16));
		}
		int num2 = 0;
		int num = Count;
		while (num2 < num)
		{
			XlsPivotCacheField xlsPivotCacheField = this[num2];
			xlsPivotCacheField.SerializeDataToList(records);
			num2++;
		}
	}

	/// <summary>
	/// Index is assigned once, here: adding to a list of 3 fields gives Index 3 and returns 3.
	/// </summary>
	public int AddField(XlsPivotCacheField field)
	{
		if (field == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("akW", 4));
		}
		base.Add(field);
		int num = Count - 1;
		field.Index = num;
		return num;
	}

	public XlsPivotCacheField AddNamedField(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(",", 10));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("corquaZajfe", 10));
		}
		XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField();
		xlsPivotCacheField.Name = name;
		AddField(xlsPivotCacheField);
		return xlsPivotCacheField;
	}

	/// <summary>
	/// Only the name is checked; formula is stored as given.
	/// </summary>
	public XlsPivotCacheField AddFormulaField(string name, string formula)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("corquaZajfe", 15));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("BaVaAcaVe", 15));
		}
		XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField();
		xlsPivotCacheField.Name = name;
		xlsPivotCacheField.Formula = formula;
		AddField(xlsPivotCacheField);
		return xlsPivotCacheField;
	}

	/// <summary>
	/// Counts fields that are not formula fields, leaving out field groups whose FieldGroup.atrg()
	/// returns true. For example, one plain field, one formula field and one such group give 1.
	/// </summary>
	public int CountStandardFields()
	{
		int num = 0;
		List<XlsPivotCacheField>.Enumerator enumerator = InnerList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				XlsPivotCacheField xlsPivotCacheField = enumerator.Current;
				bool result = true;
				if (xlsPivotCacheField.IsFieldGroup)
				{
					result = !xlsPivotCacheField.FieldGroup.atrg();
				}
				if (!xlsPivotCacheField.IsFormulaField && result)
				{
					num++;
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return num;
	}
}
