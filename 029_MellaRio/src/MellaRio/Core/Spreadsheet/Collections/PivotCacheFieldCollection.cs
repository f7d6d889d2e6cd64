/*
 * Holds a pivot cache's fields in order, with each field storing its own position in the list.
 * Fields arrive either by parsing a run of PivotField records from a BIFF reader or by creating
 * named plain or formula fields. Every path goes through AddField, which assigns the index.
 * SerializeFields writes the fields back in list order, and CountDataFields counts the fields that
 * are neither formula fields nor discrete groups.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class PivotCacheFieldCollection : CollectionExtended<XlsPivotCacheField>
	{
		public XlsPivotCacheField this[int index]
		{
			get
			{
				return InnerList[index];
			}
		}

		/// <summary>
		/// Does a linear, case-sensitive search and returns the first match, so a later field with
		/// a duplicate name cannot be reached by name; returns null when nothing matches.
		/// </summary>
		public XlsPivotCacheField this[string name]
		{
			get
			{
				foreach (XlsPivotCacheField item in InnerList)
				{
					if (item.Name == name)
					{
						return item;
					}
				}
				return null;
			}
		}

		internal PivotCacheFieldCollection()
		{
		}

		internal PivotCacheFieldCollection(IApplicationContext application, object parent)
			: base(application, parent)
		{
		}

		internal void ReadPivotFields(BiffRecordReader2 reader, int count)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}
			int num = 0;
			// Before each of the count fields is built, the next record must be a PivotField,
			// otherwise RecordFormatException is thrown; a count of zero or less reads nothing.
			while (num < count)
			{
				TBIFFRecord tBIFFRecord = reader.PeekRecordType();
				if (tBIFFRecord != TBIFFRecord.PivotField)
				{
					throw new RecordFormatException();
				}
				XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField(reader);
				AddField(xlsPivotCacheField);
				num++;
			}
		}

		public void SerializeFields(RecordArrayList records)
		{
			if (records == null)
			{
				throw new ArgumentNullException(nameof(records));
			}
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				this[i].SerializeDataToList(records);
			}
		}

		public int AddField(XlsPivotCacheField field)
		{
			if (field == null)
			{
				throw new ArgumentNullException(nameof(field));
			}
			base.Add(field);
			// The index is the position just appended, so the third field added gets 2.
			int num = Count - 1;
			field.Index = num;
			return num;
		}

		public XlsPivotCacheField CreateField(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}
			if (name.Length == 0)
			{
				throw new ArgumentException("Value cannot be empty.", nameof(name));
			}
			XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField();
			xlsPivotCacheField.Name = name;
			AddField(xlsPivotCacheField);
			return xlsPivotCacheField;
		}

		public XlsPivotCacheField CreateFormulaField(string name, string formula)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}
			if (name.Length == 0)
			{
				throw new ArgumentException("Value cannot be empty.");
			}
			XlsPivotCacheField xlsPivotCacheField = new XlsPivotCacheField();
			xlsPivotCacheField.Name = name;
			xlsPivotCacheField.Formula = formula;
			AddField(xlsPivotCacheField);
			return xlsPivotCacheField;
		}

		internal int CountDataFields()
		{
			int num = 0;
			foreach (XlsPivotCacheField inner in InnerList)
			{
				bool flag = true;
				if (inner.IsFieldGroup)
				{
					// A grouped field counts only when its group is not discrete.
					flag = !inner.FieldGroup.IsDiscrete();
				}
				if (!inner.IsFormulaField && flag)
				{
					num++;
				}
			}
			return num;
		}
	}
}
