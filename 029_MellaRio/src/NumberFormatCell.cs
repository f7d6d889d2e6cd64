using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Wrapps FormatRecord
/// </summary>
internal partial class NumberFormatCell: XlsObject, INumberFormat, ICloneParent
{
	#region Declarations

	private FormatRecord m_formatRecord;

	private NumberFormatCollection m_colorFormats;

	private FormatParser3 m_formatCollection;

	#endregion
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="T:NumberFormatCell"/> class.
	/// </summary>
	/// <param name="book">The book.</param>
	/// <param name="parent">The parent.</param>
	protected NumberFormatCell(IApplicationContext book, object parent)
		: base(book, parent)
	{
		FindParents();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:NumberFormatCell"/> class.
	/// </summary>
	/// <param name="book">The book.</param>
	/// <param name="parent">The parent.</param>
	/// <param name="format">The format.</param>
	/// <exception cref="T:ArgumentNullException"><c>format</c> is null.</exception>
	public NumberFormatCell(IApplicationContext book, object parent, FormatRecord format)
		: this(book, parent)
	{
		if (format == null)
		{
			throw new ArgumentNullException("format");
		}

		m_formatRecord = (FormatRecord)format.Clone();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:NumberFormatCell"/> class.
	/// </summary>
	/// <param name="book">The book.</param>
	/// <param name="parent">The parent.</param>
	/// <param name="index">The index.</param>
	/// <param name="formatString">The format string.</param>
	/// <exception cref="T:ArgumentException"><paramref name="formatString"/> is an empty string ("").</exception>
	/// <exception cref="T:ArgumentNullException"><paramref name="formatString"/> is null.</exception>
	public NumberFormatCell(IApplicationContext book, object parent, int index, string formatString)
		: this(book, parent)
	{

		if (formatString == null)
			throw new ArgumentNullException("formatString");

		if (formatString.Length == 0)
			throw new ArgumentException("formatString");

		m_formatRecord = (FormatRecord)RecordFactory.GetRecord(TBIFFRecord.Format);

		m_formatRecord.Code(index);
		m_formatRecord.Text(formatString);
	}
	#endregion 
	#region Properties

	private void FindParents()
	{
		FormatTable table = this.FindParent(typeof(FormatTable)) as FormatTable;

		if (table == null)
			throw new ArgumentNullException("parent");

		m_formatCollection = table.Collection();
	}
	#endregion
	#region INumberFormat Members


	int INumberFormat.Index
	{
		get
		{
			return m_formatRecord.Code();
		}
	}

	string INumberFormat.FormatString
	{
		get
		{
			return m_formatRecord.Text();
		}
	}

	public FormatRecord GetFormatRecord()
	{
		return m_formatRecord;
	}


	CellFormatType	INumberFormat.FormatType
	{
		get
		{
			this.Update();
			return m_colorFormats[0].FormatType;
		}
	}

	bool	INumberFormat.IsFraction
	{
		get
		{
			this.Update();
			return m_colorFormats[0].IsMinuteMode;
		}
	}

	bool	INumberFormat.IsScientific
	{
		get
		{
			this.Update();
			return m_colorFormats[0].HasDecimalPart;
		}
	}

	bool	INumberFormat.IsThousandSeparator
	{
		get
		{
			this.Update();
			return m_colorFormats[0].HasThousandsSeparator;
		}
	}

	int		INumberFormat.DecimalPlaces
	{
		get
		{
			this.Update();
			return m_colorFormats[0].DecimalPlaces;
		}
	}
	#endregion

	#region  Methods
	/// <summary>
	/// Appends the format record.
	/// </summary>
	/// <param name="records">The records.</param>
	/// <exception cref="T:ApplicationException">
	/// </exception>
	public void AppendRecords(RecordArrayList records)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		if (m_formatRecord == null)
			throw new ApplicationException("Format record is not initialized.");

		records.AddWithoutClone(m_formatRecord);
	}

	// Update the formats cache.
	private void Update()
	{
		if (m_colorFormats != null)
			return;

		m_colorFormats = m_formatCollection.ParseSections(GetFormatRecord().Text());
	}

	public CellFormatType FindFormatType(double val)
	{
		this.Update();
		return m_colorFormats.FormatTypeOf(val);
	}

	public CellFormatType FindFormatType(string val)
	{
		this.Update();
		return m_colorFormats.GetStringFormatType(val);
	}


	/// <summary>
	/// Formats the specified double.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns></returns>
	public string FormatNumber(double value)
	{
		return FormatNumber(value, false);
	}

	/// <summary>
	/// Formats the specified double.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="use1904">if set to <c>true</c> use 1904 year.</param>
	/// <returns></returns>
	public string FormatNumber(double value, bool use1904)
	{
		this.Update();
		return m_colorFormats.FormatNumber(value, use1904);
	}

	/// <summary>
	/// Formats the specified string.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns></returns>
	public string FormatText(string value)
	{
		return FormatText(value, false);
	}

	/// <summary>
	/// Formats the specified string.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="preserveAllSpaces">if set to <c>true</c> [preserve all spaces].</param>
	/// <returns></returns>
	public string FormatText(string value, bool preserveAllSpaces)
	{
		this.Update();
		return m_colorFormats.FormatText(value, preserveAllSpaces);
	}

	internal bool IsDateValue(double val)
	{
		this.Update();
		return m_colorFormats.IsDateValue(val);
	}


	public object Clone(object parent)
	{
		NumberFormatCell clone = (NumberFormatCell)MemberwiseClone();
		clone.SetParent(parent);

		clone.FindParents();
		clone.m_formatRecord = (FormatRecord)ArrayCloner.CloneObject(m_formatRecord);

		if (m_colorFormats != null)
			clone.m_colorFormats = (NumberFormatCollection)m_colorFormats.Clone(clone);

		return clone;
	}

	#endregion
}
