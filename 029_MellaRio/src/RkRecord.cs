using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the RK record.
/// </summary>
[RecordType(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : ChartCoordinateRecordBase, IRecordValue, IValueHolder2
{
	#region Fields

	private int m_iValue;
	private bool m_bDivideBy100;
	private bool m_bIsInteger;

	#endregion

	#region Constructors

	public RkRecord()
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the RK value of the record.
	/// </summary>
	public int RawValue
	{
		get { return m_iValue; }
	}

	/// <summary>
	/// Gets the number value.
	/// </summary>
	public double DecodedValue
	{
		get 
		{
			long iResult = m_iValue >> 2;
			double iDoubleResult;

			if (!IsScaled)
				iDoubleResult = DoubleBitsConverter.BitsToDouble(iResult << 34);
			else
				iDoubleResult = iResult;

			if (IsInteger)
				iDoubleResult /= 100;

			return iDoubleResult;
		}
	}

	/// <summary>
	/// Gets the number value.
	/// </summary>
	public double Value
	{
		get { return DecodedValue; }
	}

	/// <summary>
	/// Gets the number value as an object.
	/// </summary>
	public object BoxedValue
	{
		get { return DecodedValue; }
	}

	/// <summary>
	/// Minimum size of the record, in bytes.
	/// </summary>
	public override int MinimumRecordSize
	{
		get { return 10; }
	}

	/// <summary>
	/// Stored size of the record, in bytes.
	/// </summary>
	public override int MaximumRecordSize
	{
		get { return 10; }
	}

	/// <summary>
	/// Size of the value data, in bytes.
	/// </summary>
	public int ValueSize
	{
		get { return 10; }
	}

	/// <summary>
	/// Gets the flag held in bit 1 of the RK value.
	/// </summary>
	public bool IsScaled
	{
		get { return m_bIsInteger; }
	}

	/// <summary>
	/// Gets the flag held in bit 0 of the RK value.
	/// </summary>
	public bool IsInteger
	{
		get { return m_bDivideBy100; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Sets the RK value and updates both flags from it.
	/// </summary>
	/// <param name="value">RK value.</param>
	public void SetRawValue(int value)
	{
		m_iValue = value; 
		m_bDivideBy100 = (value & 1) != 0;
		m_bIsInteger = (value & 2) != 0;
	}

	/// <summary>
	/// Sets numeric value.
	/// </summary>
	/// <param name="value">Value</param>
	public void SetDecodedValue(double value)
	{
		StoreAmount(value);
	}

	/// <summary>
	/// Sets the flag held in bit 1 of the RK value.
	/// </summary>
	/// <param name="value">Flag value.</param>
	public void SetScaled(bool value)
	{
		m_bIsInteger = value;
	}

	/// <summary>
	/// Sets the flag held in bit 0 of the RK value.
	/// </summary>
	/// <param name="value">Flag value.</param>
	public void SetInteger(bool value)
	{
		m_bDivideBy100 = value;
	}

	/// <summary>
	/// Sets the number value from an object.
	/// </summary>
	/// <param name="value">Boxed double value.</param>
	public void SetBoxedValue(object value)
	{
		SetDecodedValue((double)value);
	}

	object IValueHolder2.Value
	{
		get { return BoxedValue; }
		set { SetBoxedValue(value); }
	}

	protected override void ReadExtraData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_iValue = provider.ReadInt32(offset);
		m_bIsInteger = provider.ReadBit(offset, 1);
		m_bDivideBy100 = provider.ReadBit(offset, 0);
	}

	protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteInt32(offset, m_iValue);
		provider.WriteBit(offset, m_bIsInteger, 1);
		provider.WriteBit(offset, m_bDivideBy100, 0);
	}

	/// <summary>
	/// Gets the size of the record for the specified Excel version.
	/// </summary>
	/// <param name="version">Excel version.</param>
	/// <returns>Size in bytes.</returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		int iSize = 10;

		if (version != ExcelVersion.Version97to2003)
			iSize += 4;

		return iSize;
	}

	/// <summary>
	/// Sets value to RK field.
	/// </summary>
	/// <param name="value">Value</param>
	public void SetFromText(string value)
	{
		double dValue;

		if (double.TryParse(value, NumberStyles.Any, null, out dValue))
			StoreAmount(dValue);
	}

	/// <summary>
	/// Converts the number to RK and stores it.
	/// </summary>
	/// <param name="value">Value</param>
	public void StoreAmount(double value)
	{
		m_iValue = EncodeRk(value);
		m_bDivideBy100 = (m_iValue & 1) != 0;
		m_bIsInteger = (m_iValue & 2) != 0;
	}

	/// <summary>
	/// Sets the RK value and updates both flags from it.
	/// </summary>
	/// <param name="value">RK value.</param>
	public void LoadRaw(int value)
	{
		m_iValue = value;
		m_bDivideBy100 = (m_iValue & 1) != 0;
		m_bIsInteger = (m_iValue & 2) != 0;
	}

	/// <summary>
	/// Reads extended format index and RK value from an entry of a MulRk record.
	/// </summary>
	/// <param name="entry">Entry to read.</param>
	public void ReadFrom(MulRkRecord.RkEntry entry)
	{
		shortValue = entry.XfIndex;
		m_iValue = entry.RkValue;
		m_bIsInteger = (m_iValue & 2) == 2;
		m_bDivideBy100 = (m_iValue & 1) == 1;
	}

	/// <summary>
	/// Writes the flags into the RK value and creates an entry of a MulRk record.
	/// </summary>
	/// <returns>Created entry.</returns>
	public MulRkRecord.RkEntry ToFlags()
	{
		if (m_bDivideBy100)
			m_iValue |= 1;

		if (m_bIsInteger)
			m_iValue |= 2;

		return new MulRkRecord.RkEntry(shortValue, m_iValue);
	}

	/// <summary>
	/// Converts string to RK.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>Converts string value to RK.</returns>
	public static int ParseRk(string value)
	{
		double dValue;
		if (value == null)
			throw new ArgumentNullException("value");
		
		if (double.TryParse(value, NumberStyles.Any, null, out dValue))
			return EncodeRk(dValue);
		else
			return Int32.MaxValue;
	}

	/// <summary>
	/// Converts double to RK.
	/// </summary>
	/// <param name="value">Value to convert.</param>
	/// <returns>RK value, or Int32.MaxValue if the value can't be stored as RK.</returns>
	public static int EncodeRk(double value)
	{
		if (value > 536870912.0 || value < -536870912.0)
			return Int32.MaxValue;

		long lBits = DoubleBitsConverter.DoubleToBits(value);
		int iResult = 0;
		bool bNotConverted = true;

		if ((lBits & 0x3FFFFFFFFL) == 0)
		{
			iResult = ToRkBits(lBits, false);
			bNotConverted = false;
		}

		if (bNotConverted)
		{
			int iInteger = (int)Math.Round(value, 0);

			if (value - iInteger == 0 && iInteger > 0 && iInteger <= 0x3FFFFFFF)
			{
				iResult = (iInteger << 2) | 2;
				bNotConverted = false;
			}
		}

		if (bNotConverted)
		{
			value *= 100;
			lBits = DoubleBitsConverter.DoubleToBits(value);

			if ((lBits & 0x3FFFFFFFFL) == 0)
			{
				iResult = ToRkBits(lBits, true);
				bNotConverted = false;
			}
		}

		if (bNotConverted)
		{
			int iInteger = (int)Math.Round(value, 0);

			if (value - iInteger == 0 && iInteger > 0 && iInteger <= 0x3FFFFFFF)
			{
				iResult = (iInteger << 2) | 3;
				bNotConverted = false;
			}
		}

		return bNotConverted ? Int32.MaxValue : iResult;
	}

	/// <summary>
	/// Converts RK to double.
	/// </summary>
	/// <param name="rkValue">RK value.</param>
	/// <returns>Number value.</returns>
	public static double DecodeRk(int rkValue)
	{
		bool bDivideBy100 = (rkValue & 1) != 0;
		bool bIsInteger = (rkValue & 2) != 0;
		long iResult = rkValue >> 2;

		if (bIsInteger)
		{
			double dInteger = iResult;
			return bDivideBy100 ? dInteger / 100 : dInteger;
		}

		double dDouble = DoubleBitsConverter.BitsToDouble(iResult << 34);
		return bDivideBy100 ? dDouble / 100 : dDouble;
	}

	private static int ToRkBits(long bits, bool divideBy100)
	{
		int iResult = (int)(bits >> 32);

		if (divideBy100)
			iResult |= 1;

		return iResult;
	}

	/// <summary>
	/// Converts RK to double.
	/// </summary>
	/// <param name="rkValue">RK value.</param>
	/// <returns>Number value.</returns>
	public static double RkToDouble(int rkValue)
	{
		double dResult;

		if ((rkValue & 2) > 0)
			dResult = rkValue >> 2;
		else if (UnitConverter.tew())
			dResult = HighWordToDoubleUnsafe(rkValue);
		else
			dResult = HighWordToDouble(rkValue);

		if ((rkValue & 1) > 0)
			dResult /= 100;

		return dResult;
	}

	private static unsafe double HighWordToDoubleUnsafe(int rkValue)
	{
		double dResult = 0;
		int* parts = (int*)&dResult;
		parts[1] = (int)(rkValue & 4294967292L);
		parts[0] = 0;
		return dResult;
	}

	private static double HighWordToDouble(int rkValue)
	{
		byte[] arrResult = new byte[8];
		byte[] arrHigh = BitConverter.GetBytes(rkValue & 4294967292L);
		Buffer.BlockCopy(arrHigh, 0, arrResult, 4, 4);
		return BitConverter.ToDouble(arrResult, 0);
	}

	/// <summary>
	/// Reads the RK value of a record stored at the specified offset.
	/// </summary>
	/// <param name="provider">Data provider.</param>
	/// <param name="offset">Offset of the record.</param>
	/// <param name="version">Excel version.</param>
	/// <returns>RK value.</returns>
	public static int ReadPayload(DataProvider provider, int offset, ExcelVersion version)
	{
		offset += 10;

		if (version != ExcelVersion.Version97to2003)
			offset += 4;

		return provider.ReadInt32(offset);
	}

	#endregion
}
