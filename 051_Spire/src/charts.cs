/*
 * Supports the export code with small helper types. CellRangeCollection grows a row and column
 * bound per name and copies it, one-based, into a DataRange. EntryCollection finds entries by
 * Value, ignoring case, and sums their display lengths. RgbColor stores three colour bytes and
 * formats them as text. ExportStreamWriter pairs the text writer with a PdfContentWriter on the
 * same stream.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Spire.DataExport.Common;
using Spire.DataExport.XLS;

internal class CellRangeCollection : IEnumerable
{
	private ArrayList _list = new ArrayList();

	public CellRangeCollection()
	{
	}

	public IEnumerator GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	public int Add( CellStyle style )
	{
		return _list.Add( style );
	}

	public void RemoveAt( int index )
	{
		_list.RemoveAt( index );
	}

	public void Clear()
	{
		_list.Clear();
	}

	/// <summary>
	/// Widens the bounds for the name, adding a CellStyle if none exists. Length holds the smallest
	/// row, Padding the largest row, Start the smallest column and Spacing the largest column, and
	/// -1 counts as unset. For example, rows 3 then 5 leave Length 3 and Padding 5.
	/// </summary>
	public void SetRange( string name, int row, int col )
	{
		int i = IndexOfName( name );
		if (i == -1)
		{
			i = Add( new CellStyle( name ) );
		}
		if (row < this[i].GetLength() || this[i].GetLength() == -1) this[i].SetLength( row );
		if (row > this[i].GetPadding() || this[i].GetPadding() == -1) this[i].SetPadding( row );
		if (col < this[i].GetStart() || this[i].GetStart() == -1) this[i].SetStart( col );
		if (col > this[i].GetSpacing() || this[i].GetSpacing() == -1) this[i].SetSpacing( col );
	}

	public int IndexOfName( string name )
	{
		for ( int i = 0; i < Count; i++ )
		{
			// The match ignores case, so names differing only in case share one entry.
			if (String.Compare( this[i].GetName(), name, true ) == 0) return i;
		}
		return -1;
	}

	/// <summary>
	/// Does nothing for a null range or an unknown name. Otherwise it adds one to each bound, so
	/// row 0 becomes RowX 1.
	/// </summary>
	public void FillDataRange( string name, DataRange range )
	{
		if (range == null) return;
		int i = IndexOfName( name );
		if (i == -1) return;
		range.ColX = (byte)(this[i].GetStart() + 1);
		range.RowX = (byte)(this[i].GetLength() + 1);
		range.ColY = (byte)(this[i].GetSpacing() + 1);
		range.RowY = (byte)(this[i].GetPadding() + 1);
	}

	public CellStyle this[int index]
	{
		get
		{
			return _list[index] as CellStyle;
		}
		set
		{
			_list[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return _list.Count;
		}
	}
}

internal class EntryCollection : IEnumerable
{
	private const string HeaderText = "[Header]";

	private ArrayList _list = new ArrayList();

	public EntryCollection()
	{
	}

	public IEnumerator GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	public int Add( IniEntry entry )
	{
		return _list.Add( entry );
	}

	public int IndexOfName( string name )
	{
		for ( int i = 0; i < _list.Count; i++ )
		{
			// The name is compared with each entry's Value, ignoring case.
			if (String.Compare( name, this[i].Value, true ) == 0) return i;
		}
		return -1;
	}

	/// <summary>
	/// Returns one more than the largest Index, so indices 0 and 4 give 5. It returns -1 when the
	/// list is empty or no Index exceeds -1.
	/// </summary>
	public int FindMaxValue()
	{
		int max = -1;
		for ( int i = 0; i < _list.Count; i++ )
		{
			if (this[i].Index > max) max = this[i].Index;
		}
		if (max != -1) max++;
		return max;
	}

	public IniEntry this[int index]
	{
		get
		{
			return _list[index] as IniEntry;
		}
		set
		{
			_list[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return _list.Count;
		}
	}

	public int TotalLength
	{
		get
		{
			// Starts from the header text's 8 characters plus 2, so two entries of length 5 total
			// 20.
			int length = HeaderText.Length + 2;
			for ( int i = 0; i < _list.Count; i++ )
			{
				length += this[i].DisplayLength;
			}
			return length;
		}
	}
}

internal class RgbColor : System.ICloneable
{
	private const string COLOR_FUNC_ = "{0} {1} {2}";

	private byte _clr_r;
	private byte _clr_g;
	private byte _clr_b;

	public RgbColor( System.Drawing.Color color )
	{
		_clr_r = color.R;
		_clr_g = color.G;
		_clr_b = color.B;
	}

	public RgbColor( byte red, byte green, byte blue )
	{
		_clr_r = red;
		_clr_g = green;
		_clr_b = blue;
	}

	public object Clone()
	{
		return new RgbColor( Red, Green, Blue );
	}

	public byte Red
	{
		get
		{
			return _clr_r;
		}
		set
		{
			_clr_r = value;
		}
	}

	public byte Green
	{
		get
		{
			return _clr_g;
		}
		set
		{
			_clr_g = value;
		}
	}

	public byte Blue
	{
		get
		{
			return _clr_b;
		}
		set
		{
			_clr_b = value;
		}
	}

	public Color AsColor
	{
		get
		{
			return Color.FromArgb(_clr_r, _clr_g, _clr_b);
		}
	}

	public string Description
	{
		get
		{
			// Writes the bytes separated by spaces, so 255, 0, 128 gives "255 0 128", a
			// DescriptionLength of 9.
			return string.Format( COLOR_FUNC_, _clr_r, _clr_g, _clr_b );
		}
	}

	public int DescriptionLength
	{
		get
		{
			return Description.Length;
		}
	}
}

internal class ExportStreamWriter : TextExportWriter
{
	private PdfContentWriter contentWriter;

	public ExportStreamWriter( ExportBase exporter, Stream stream, TextWriter writer )
		: base( exporter, stream, writer )
	{
		// The content writer gets the same exporter and stream as the base writer.
		contentWriter = new PdfContentWriter( exporter, stream );
	}

	public PdfContentWriter ContentWriter
	{
		get
		{
			return contentWriter;
		}
	}
}
