using System;
using System.Collections.Generic;
using System.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Defines collection of <see cref="XlsPivotCacheField"/> elements and its maintenance logic.
/// </summary>
internal partial class PivotCacheFieldCollection : CollectionExtended<XlsPivotCacheField>
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of <see cref="PivotCacheFieldCollection"/> class.
	/// </summary>
	internal PivotCacheFieldCollection()
	{
	}


	/// <summary>
	/// Initializes a new instance of <see cref="PivotCacheFieldCollection"/> class.
	/// </summary>
	/// <param name="application">Parent application.</param>
	/// <param name="owner">Parent object. </param>
	internal PivotCacheFieldCollection(IApplicationContext application, object owner)
		: base(application, owner)
	{
	}
	#endregion

	#region Properties
	#region IList<XlsPivotCacheField> Members

	/// <summary>
	/// Gets individual <see cref="XlsPivotCacheField"/> element by its index.
	/// </summary>
	public XlsPivotCacheField this[int index]
	{
		get { return InnerList[index]; }
	}

	#endregion

	#region IList<XlsPivotCacheField> Members

	/// <summary>
	/// Gets individual <see cref="XlsPivotCacheField"/> element by its name.
	/// </summary>
	public XlsPivotCacheField this[string key]
	{
		get
		{
			foreach (XlsPivotCacheField item in InnerList)
			{
				if (item.Name == key) return item;
			}

			return null;
		}
	}

	#endregion

	#endregion

	#region Methods
	#region Serialization / parsing (private)
	internal void ReadFields(BiffRecordReader2 storage, int count)
	{
		if (storage == null)
			throw new System.ArgumentNullException("storage");

		int i = 0;

		while (i < count)
		{
			TBIFFRecord id = storage.PeekRecordType();

			if (id != TBIFFRecord.PivotField)
				throw new RecordFormatException();

			XlsPivotCacheField field = new XlsPivotCacheField(storage);
			AddField(field);

			i++;
		}
	}

	/// <summary>
	/// Serializes all items into provided list of records.
	/// </summary>
	/// <param name="records">List of records, that will receive serialized data.</param>
	/// <seealso cref="ReadFields"/>
	public void SerializeFields( RecordArrayList records)
	{
		if (records == null)
			throw new System.ArgumentNullException("records");

		int i = 0;
		int count = Count;

		while (i < count)
		{
			XlsPivotCacheField field = this[i];
			field.SerializeDataToList(records);
			i++;
		}
	}
	#endregion

	#region Add
	/// <summary>
	/// Adds specified <paramref name="item"/> to collection.
	/// </summary>
	/// <param name="item"><see cref="XlsPivotCacheField"/> element to add to collection.</param>
	/// <returns>Position of an item in collection.</returns>
	public int AddField(XlsPivotCacheField item)
	{
		if (item == null)
			throw new ArgumentNullException("item");

		base.Add(item);
		int index = Count - 1;
		item.Index = index;
		return index;
	}

	/// <summary>
	/// Adds new field into collection.
	/// </summary>
	/// <param name="name">Fields name.</param>
	/// <returns>Newly created field.</returns>
	public XlsPivotCacheField CreateNamedField(string name)
	{
		if (name == null)
			throw new System.ArgumentNullException("name");

		if (name.Length == 0)
			throw new System.ArgumentException("name shouldn't be empty", "name");

		XlsPivotCacheField field = new XlsPivotCacheField();
		field.Name = name;

		AddField(field);

		return field;
	}

	/// <summary>
	/// Adds new formula field into collection.
	/// </summary>
	/// <param name="name">Fields name.</param>
	/// <param name="formula">Field formula.</param>
	/// <returns>Newly created formula field.</returns>
	public XlsPivotCacheField CreateFormulaField(string name, string formula)
	{
		if (name == null)
			throw new System.ArgumentNullException("name");

		if (name.Length == 0)
			throw new System.ArgumentException("name shouldn't be empty");

		XlsPivotCacheField field = new XlsPivotCacheField();
		field.Name = name;
		field.Formula = formula;

		AddField(field);

		return field;
	}
	#endregion

	/// <summary>
	/// Counts the amount of not formula fields, skipping range grouping fields.
	/// </summary>
	/// <returns>Not formula field's amount.</returns>
	internal int CountCalculatedFields()
	{
		int starNum = 0;

		foreach (XlsPivotCacheField field in this.InnerList)
		{
			if (!field.IsFormulaField )
			{
				if (field.IsFieldGroup && field.FieldGroup.IsDateRange())
					continue;
				else
					starNum += 1;
			}
		}

		return starNum;
	}
	#endregion
}
