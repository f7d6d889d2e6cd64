using System;
using System.Text;
using MellaRio.File;
using System.Drawing.Imaging;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

/// <summary>
/// Class represents general BIFF cell record.
/// </summary>
internal class BiffCell : IndexedBiffRecord
{
	#region Methods
    /// <summary>
    /// Creates new instance of the BiffCell class.
    /// </summary>
    /// <param name="parent">Parent record.</param>
    /// <param name="nCode">BIFF record code.</param>
    /// <param name="nLength">BIFF record lenght.</param>
    /// <param name="buffer">BIFF record buffer.</param>
    public BiffCell(DataSourceSession parent, ushort nCode, ushort nLength, byte[] buffer)
        : base(parent, nCode, nLength, buffer)
    {
        if (parent is SpreadsheetWriter)
        {
            file = parent as SpreadsheetWriter;
        }
        else
        {
            file = null;
        }
    }		

	#region Properties

	/// <summary>
	/// Cell type.
	/// </summary>
    protected virtual BiffCellType GetCellType()
	{
        return BiffCellType.Unknown;
	}

    /// <summary>
    /// Cell boolean flag.
    /// </summary>
    protected virtual bool GetBoolValue()
    {
        return false;
    }

	/// <summary>
	/// Cell value as string.
	/// </summary>
	protected virtual string GetStringValue()
	{
        return string.Empty;
    }

	/// <summary>
	/// Sets cell value as string.
	/// </summary>
	protected virtual void SetStringValue(string value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
			GetCellAddress(), FormatsExport.strINVALID_CELL_STRING));
	}

    /// <summary>
    /// Cell value as boolean.
    /// </summary>
    protected virtual bool GetBooleanValue()
    {
        throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
            GetCellAddress(), FormatsExport.strINVALID_CELL_BOOLEAN));
    }

    /// <summary>
    /// Sets cell value as boolean.
    /// </summary>
    protected virtual void SetBoolValue(bool value)
    {
        throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
            GetCellAddress(), FormatsExport.strINVALID_CELL_BOOLEAN));
    }

	/// <summary>
	/// Cell value as numeric.
	/// </summary>
	protected virtual double GetDoubleValue()
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
			GetCellAddress(), FormatsExport.strINVALID_CELL_NUMERIC));
	}

	/// <summary>
	/// Sets cell value as numeric.
	/// </summary>
	protected virtual void SetDoubleValue(double value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
			GetCellAddress(), FormatsExport.strINVALID_CELL_NUMERIC));
	}

	/// <summary>
	/// Cell value as datetime.
	/// </summary>
	protected virtual DateTime GetDateValue()
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
		GetCellAddress(), FormatsExport.strINVALID_CELL_DATETIME));
	}

	/// <summary>
	/// Sets cell value as datetime.
	/// </summary>
	protected virtual void SetDateValue(DateTime value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
			GetCellAddress(), FormatsExport.strINVALID_CELL_DATETIME));
	}

	/// <summary>
	/// Cell value as boxed.
	/// </summary>
	protected virtual object GetObjectValue()
	{
        return null;
    }

	/// <summary>
	/// Sets cell value as boxed.
	/// </summary>
	protected virtual void SetObjectValue(object value)
	{
		throw new Exception(string.Format(ResManager.GetResourceManager().GetString("ExcelFile_CellTypeMissmatch"),
			GetCellAddress(), FormatsExport.strINVALID_CELL_OBJECT));
	}

    /// <summary>
    /// Writer that owns the cell.
    /// </summary>
    public SpreadsheetWriter Format
    {
        get
        {
            return file;
        }
    }

	/// <summary>
	/// BIFF cell XF index in XF collection,
	/// Zero based.
	/// </summary>
	public UInt16 FormatIndex
	{
        get
        {
            return CellBinaryUtils.ReadUInt16(Data, 4);
        }

        set
        {
            CellBinaryUtils.WriteUInt16(Data, 4, value);
        }
	}

    /// <summary>
	/// Returned parsed XF index.
	/// </summary>
    public UInt16 ResolvedFormatIndex
    {
        get
        {
            return Owner.Owner.Workbook.CellXF.GetItem((int)FormatIndex).Index;
        }
    }

    /// <summary>
    /// BIFF cell type enum.
    /// </summary>
    public BiffCellType CellType
    {
        get
        {
            return GetCellType();
        }
    }

    /// <summary>
    /// Cell boolean flag.
    /// </summary>
    public bool BoolValue
    {
        get
        {
            return GetBoolValue();
        }
    }

    /// <summary>
    /// Cell value has  String value.
    /// </summary>
    public bool IsString
    {
        get
        {
            return (CellType == BiffCellType.String);
        }
    }

    /// <summary>
    /// Cell value has  Boolean value.
    /// </summary>
    public bool IsBoolean
    {
        get
        {
            return (CellType == BiffCellType.Boolean);
        }
    }

	/// <summary>
	/// Cell value has  Numeric value.
	/// </summary>
    public bool IsNumeric
	{
		get 
		{
            return (CellType == BiffCellType.Numeric);
        }
	}

	/// <summary>
	/// Cell value has  DateTime value.
	/// </summary>
    public bool IsDateTime
	{
		get 
		{
            return (CellType == BiffCellType.DateTime);
        }
	}

	/// <summary>
	/// Cell value is DateTime type and has no time part.
	/// </summary>
    public bool IsMidnight
	{
		get 
		{
			DateTime time;

            if (IsDateTime)
			{
				time = DateValue;

                if ((time.Hour == 0) && (time.Minute == 0) && (time.Second == 0) && (time.Millisecond == 0))
                    return true;

            }

            return false;
		}
	}

    /// <summary>
    /// Cell value is DateTime type and has no date part.
    /// </summary>
    public bool IsTimeOnly
    {
        get
        {
            DateTime date;

            if (IsDateTime)
            {
                date = DateValue;

                if ((date.Year == 0) 
                    && (date.Month == 0)
                    && (date.Day == 0))
                    return true;
            }

            return false;
        }
    }

	/// <summary>
	/// Cell contains not initialized data.
	/// </summary>
	public bool IsUnknown
	{
		get
		{
            return CellType == BiffCellType.Unknown;
		}
	}

	/// <summary>
	/// Cell string value, read and write only,
	/// if cell is nto string type - throws exception.
	/// </summary>
	public string StringValue
	{
		get
		{
			return GetStringValue();
		}
		set
		{
			SetStringValue(value);
		}
	}

    /// <summary>
    /// Cell boolean value, read and write only,
    /// if cell is nto boolean type - throws exception.
    /// </summary>
    public bool BooleanValue
    {
        get
        {
            return GetBooleanValue();
        }
        set
        {
            SetBoolValue(value);
        }
    }

	/// <summary>
	/// Cell numeric value, read and write only,
	/// if cell is nto numeric type - throws exception.
	/// </summary>
	public double NumericValue
	{
		get
		{
			return GetDoubleValue();
		}
		set
		{
			SetDoubleValue(value);
		}
	}

	/// <summary>
	/// Cell DateTime value, read and write only, 
	/// if cell is nto DateTime type - throws exception.
	/// </summary>
	public DateTime DateValue
	{
		get
		{
			return GetDateValue();
		}
		set
		{
			SetDateValue(value);
		}
	}

	/// <summary>
	/// Cell value as boxed object, read/write only.
	/// </summary>
	public object ObjectValue
	{
		get
		{
			return GetObjectValue();
		}
		set
		{
			SetObjectValue(value);
		}
	}

	/// <summary>
	/// Cell value as boxed object, read/write only, 
	/// </summary>
	public object Value
	{
		get
		{
			return GetObjectValue();
		}
		set
		{
			SetObjectValue(value);
		}
	}

	#endregion

	#region Address
	/// <summary>
	/// Returns cell address.
	/// </summary>
	public string GetCellAddress()
	{
        return CellBinaryUtils.ColumnIndexToName((int)LastIndex) + CellBinaryUtils.IntToString((int)FirstIndex);  
	}
	#endregion

	#endregion
}
