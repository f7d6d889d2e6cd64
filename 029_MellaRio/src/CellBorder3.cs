/*
 * Presents one border line type, taken across all borders of an enclosing BordersCollection2, as a
 * single IBorder. The constructor finds that parent, and the indexer reads the line of this
 * object's type from each of its entries. Every getter returns the shared value, or a neutral
 * value (None, Transparent or false) when the entries differ or there are none. Every setter
 * writes to each entry, and OColor is not supported.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal class CellBorder3 : XlsObject, IBorder
{
	private BordersLineType _type;
	private BordersCollection2 m_parentRecord;

	internal CellBorder3(IApplicationContext application,object parent,BordersLineType type)
		:base(application,parent)
	{
		_type = type;
		UpdateIndex();
	}

	private void UpdateIndex()
	{
		// A missing BordersCollection2 ancestor makes the constructor throw, so Count and the
		// indexer can use m_parentRecord without a null check.
		m_parentRecord = FindParent(typeof(BordersCollection2)) as BordersCollection2;
		if (m_parentRecord == null)
			throw new ArgumentOutOfRangeException();
	}

	#region IBorder Members

	public IBorder this[int index]
	{
		get 
		{			    
            // Takes the index-th entry from the parent, then the line of this object's type within
            // it.
            return m_parentRecord.GetBorder(index)[_type];
		}
	}

    public int Count
	{
		get { return m_parentRecord.GetCount(); }
	}

	OColor IBorder.OColor
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	ExcelColors IBorder.KnownColor
	{
		get
		{
			int count = Count;

			if (count == 0)
				return ExcelColors.None;

			ExcelColors color = this[0].KnownColor;

			// Entry 0 is the reference, so the loop starts at 1: colors A, A, B give None, while
			// A, A, A give A.
			for(int i = 1; i < count; i++)
				if (color != this[i].KnownColor)
					return ExcelColors.None;

			return color;
		}
		set
		{
			int count = Count;

			for(int i = 0; i < count; i++)
				this[i].KnownColor = value;
		}
	}

	Color IBorder.Color
	{
		get
		{
			int count = Count;

			if (count == 0)
				return PresetColors.Transparent;

			Color color = this[0].Color;

			for(int i = 1; i < count; i++)
				if (color != this[i].Color)
					return PresetColors.Transparent;

			return color;
		}
		set
		{
			int count = Count;

			for(int i = 0; i < count; i++)
				this[i].Color = value;
		}
	}

	LineStyleType IBorder.LineStyle
	{
		get
		{
			int count = Count;

			if (count == 0)
				return LineStyleType.None;

			LineStyleType lineStyle = this[0].LineStyle;

			for(int i = 1; i < count; i++)
				if (lineStyle != this[i].LineStyle)
					return LineStyleType.None;

			return lineStyle;
		}
		set
		{
			int count = Count;

			for(int i = 0; i < count; i++)
				this[i].LineStyle = value;
		}
	}

	bool IBorder.ShowDiagonalLine
	{
		get
		{
			int count = Count;

			if (count == 0)
				return false;

			// False stands for both a mixed result and a real value, so all-false and mixed look
			// the same to callers.
			bool result = this[0].ShowDiagonalLine;

			for(int i = 1; i < count; i++)
				if (result != this[i].ShowDiagonalLine)
					return false;

			return result;
		}
		set
		{
			int count = Count;

			for(int i = 0; i < count; i++)
				this[i].ShowDiagonalLine = value;
		}
	}

	#endregion
}
