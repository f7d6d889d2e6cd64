using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Collection of shape entries
/// </summary>
internal class CellEntryList : CollectionBase
{
	private CellEntry _parent;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="parent"></param>
	internal CellEntryList(CellEntry parent)
	{
		this._parent = parent;
	}

	/// <summary>
	/// Adding an entry
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public int AppendCell(DataType2 obj)
	{
		SpreadsheetShape _minValue = new SpreadsheetShape(_parent, obj);
		InnerList.Add(_minValue);

		return Count - 1;
	}

	internal int AddCounted(DataType2 obj)
	{
		SpreadsheetShape _minValue = new SpreadsheetShape(_parent, obj);
		_minValue.SetIndex(_parent.SheetRows().Context.ShapeCounter++);
		InnerList.Add(_minValue);

		return Count - 1;
	}

	public int AddNamed(DataType2 obj, string caption)
	{
		if (caption == null || caption == "")
		{
			return AppendCell(obj);
		}
		if (caption.Length > 255)
			throw new ArgumentException(RecordTableEnumerator.b("仁焹訐ꔺㆼ☾㪀঄敆皈殊䬌揎屐灒硔斖ⲘꞚ䲜焞䊲ꖤ給割൨᭪㙬﹮", 14));
		SpreadsheetShape _minValue = new SpreadsheetShape(_parent, obj, caption);
		_minValue.SetIndex(_parent.SheetRows().Context.ShapeCounter++);
		InnerList.Add(_minValue);

		return Count - 1;
	}

	/// <summary>
	/// Get the entry by index
	/// </summary>
	public SpreadsheetShape this[int index]
	{
		get
		{
			return (SpreadsheetShape)InnerList[index];
		}
	}

	/// <summary>
	/// Adding an existing entry
	/// </summary>
	/// <param name="obj"></param>
	internal void AddEntry(SpreadsheetShape obj)
	{
		InnerList.Add(obj);
	}

	/// <summary>
	/// Copy helpers
	/// </summary>
	/// <param name="_iarr"></param>
	internal void CopyFrom(CellEntryList _iarr)
	{
		for (int i = 0; i < _iarr.Count; i++)
		{
			SpreadsheetShape _iCFVal = new SpreadsheetShape(_parent, _iarr[i].Style(), _iarr[i].Caption());
			InnerList.Add(_iCFVal);
			_iCFVal.CopyFrom(_iarr[i]);
		}
	}
}
