using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class CellNumberFormat : XlsObject, INumberFormat, ICloneParent
{
    /// <summary>
    /// Format record
    /// </summary>
    private FormatRecord2 formatRecord;

    /// <summary>
    /// Parsed format sections.
    /// </summary>
    private NumberFormatCollection formats;

    /// <summary>
    /// Format parser.
    /// </summary>
    private FormatParser3 parser;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="application"></param>
    /// <param name="parent"></param>
    protected CellNumberFormat(IApplicationContext application, object parent)
        : base(application, parent)
    {
        FindParents();
    }

    /// <summary>
    /// Initializes class.
    /// </summary>
    /// <param name="application">Application object.</param>
    /// <param name="parent">Parent object.</param>
    /// <param name="record">Format record.</param>
    public CellNumberFormat(IApplicationContext application, object parent, FormatRecord2 record)
        : this(application, parent)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        formatRecord = (FormatRecord2)record.Clone();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="application"></param>
    /// <param name="parent"></param>
    /// <param name="index"></param>
    /// <param name="formatText"></param>
    public CellNumberFormat(IApplicationContext application, object parent, int index, string formatText)
        : this(application, parent)
    {
        if (formatText == null)
        {
            throw new ArgumentNullException("formatText");
        }

        if (formatText.Length == 0)
        {
            throw new ArgumentException("Parameter can not be empty.");
        }

        formatRecord = (FormatRecord2)RecordFactory.CreateRecord(TBIFFRecord.Format);
        formatRecord.Index = index;
        formatRecord.FormatText = formatText;
    }

    #region Properties

    /// <summary>
    /// Finds the parent collection and buffers the format parser.
    /// </summary>
    private void FindParents()
    {
        DefinedNameCollection book = FindParent(typeof(DefinedNameCollection)) as DefinedNameCollection;
        if (book == null)
        {
            throw new ArgumentNullException("Parent workbook not found.", "book");
        }

        parser = book.GetRecordWriter();
    }

    // The format's number and code, as the format table and the cell formats read them.
    internal int FormatIndex()
    {
        return formatRecord.Index;
    }

    internal string FormatString()
    {
        return formatRecord.FormatText;
    }

    int INumberFormat.Index
    {
        get
        {
            return formatRecord.Index;
        }
    }

    string INumberFormat.FormatString
    {
        get
        {
            return formatRecord.FormatText;
        }
    }

    public FormatRecord2 Record
    {
        get
        {
            return formatRecord;
        }
    }

    CellFormatType INumberFormat.FormatType
    {
        get
        {
            PrepareFormat();

            return formats[0].FormatType;
        }
    }

    bool INumberFormat.IsFraction
    {
        get
        {
            PrepareFormat();

            return formats[0].IsMinuteMode;
        }
    }

    bool INumberFormat.IsScientific
    {
        get
        {
            PrepareFormat();

            return formats[0].HasDecimalPart;
        }
    }

    bool INumberFormat.IsThousandSeparator
    {
        get
        {
            PrepareFormat();

            return formats[0].HasThousandsSeparator;
        }
    }


    int INumberFormat.DecimalPlaces
    {
        get
        {
            PrepareFormat();

            return formats[0].DecimalPlaces;
        }
    }

    #endregion

    #region Methods

    internal void SetFormatString(string formatString)
    {
        formatRecord.FormatText = formatString;
    }

    /// <summary>
    /// Serializes record into it's binary representation.
    /// </summary>
    /// <param name="records">Record array list to serialize into.</param>
    public void WriteTo(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (formatRecord == null)
        {
            throw new ApplicationException("Internal error.");
        }

        records.AddRecord(formatRecord);
    }

    private void PrepareFormat()
    {
        if (formats == null)
        {
            formats = parser.ParseSections(formatRecord.FormatText);
        }
    }

    /// <summary>
    /// Gets format type of specified rounded value.
    /// </summary>
    /// <param name="dValue">Value to return format for.</param>
    /// <returns>Format for <b>dValue</b>.</returns>
    public CellFormatType GetFormatType(double dValue)
    {
        PrepareFormat();
        return formats.FormatTypeOf(dValue);
    }

    /// <summary>
    /// Returns format type of specified string value.
    /// </summary>
    /// <param name="strValue">Value to return format for.</param>
    /// <returns>Format for <b>strValue</b>.</returns>
    public CellFormatType GetFormatTypeFromString(string strValue)
    {
        PrepareFormat();
        return formats.GetStringFormatType(strValue);
    }

    /// <summary>
    /// Returns readble value.
    /// </summary>
    /// <param name="dValue">Value to convert.</param>
    /// <returns>Formatted value.</returns>
    public string FormatValue(double dValue)
    {
        return FormatValue(dValue, false);
    }

    /// <summary>
    /// Returns readble value.
    /// </summary>
    /// <param name="dValue">Value to convert.</param>
    /// <param name="fThousandSeparator">Indicates if thousand separator should be used.</param>
    /// <returns>Formatted value.</returns>
    public string FormatValue(double dValue, bool fThousandSeparator)
    {
        PrepareFormat();

        return formats.FormatNumber(dValue, fThousandSeparator);
    }

    public string FormatValue(string strValue)
    {
        return FormatValue(strValue, false);
    }

    /// <summary>
    /// Returns readable single number.
    /// </summary>
    /// <param name="strValue">Value to convert.</param>
    /// <param name="fThousandSeparator">Indicates if thousand separator should be used.</param>
    /// <returns>Returns readable single number.</returns>
    public string FormatValue(string strValue, bool fThousandSeparator)
    {
        PrepareFormat();

        return formats.FormatText(strValue, fThousandSeparator);
    }

    /// <summary>
    /// Gets date indicator.
    /// </summary>
    /// <param name="dValue">Value to check.</param>
    /// <returns>True if value is displayed as a date.</returns>
    internal bool IsDateFormat(double dValue)
    {
        PrepareFormat();
        return formats.IsDateValue(dValue);
    }
    #endregion //Methods

    #region ICloneParent members

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public object Clone(object parent)
    {
        CellNumberFormat clone = (CellNumberFormat)MemberwiseClone();

        clone.SetParent(parent);
        clone.FindParents();

        clone.formatRecord = (FormatRecord2)ArrayCloner.CloneObject(formatRecord);

        if (formats != null)
            clone.formats = (NumberFormatCollection)formats.Clone(clone);

        return clone;
    }

    #endregion
}
