using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAreaErr3d2)]
[FormulaTokenAttribute(FormulaToken.tAreaErr3d3)]
[FormulaTokenAttribute(FormulaToken.tAreaErr3d1)]
internal class AreaErr3dPtg : Area3DPtg, IRangeResolver
{
    public AreaErr3dPtg()
    {
    }

    public AreaErr3dPtg(DataProvider arrData, int iOffset, ExcelVersion version)
      : base(arrData, iOffset, version)
    {
    }

    public AreaErr3dPtg(Area3DPtg arrayPtg)
      : base(arrayPtg)
    {
      this.TokenCode = (FormulaToken) ((int) arrayPtg.TokenCode - 59 + 61);
    }

    public AreaErr3dPtg(string strValue, IWorkbook workbook)
      : base(strValue, workbook)
    {
      this.TokenCode = FormulaToken.tAreaErr3d1;
    }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool bR1C1, NumberFormatInfo nfi, bool bRaiseExceptions)
    {
      IWorkbook workbook = formulaUtil == null ? null : formulaUtil.ParentWorkbook;
      string arFullAddress = Reference3dToken.GetSheetNameReference(workbook, this.Identifier);
      return workbook == null ? "#REF!" : string.Format("{0}!#REF!", (object) arFullAddress, (object) "#REF!");
    }

#if MELLARIO_AREAERR3D_GETSIZE_UNUSED // called by no file; no base declares GetSize() (the size class 1-3, not Ptg.GetSize(version)'s byte count)
    public override int GetSize()
    {
      return FormulaToken2PtgSize(this.TokenCode);
    }
#endif

    public override Ptg Offset(int row1, int row2, int col1, int col2, Rectangle rectDestination, int iSheetIndex, Rectangle rectSource, out bool actionTaken, XlsWorkbook book)
    {
      actionTaken = false;
      return (Ptg) this.Clone();
    }

    public static FormulaToken ptgSize2FormulaToken(int iSize)
    {
      switch (iSize)
      {
        case 1:
          return FormulaToken.tAreaErr3d1;
        case 2:
          return FormulaToken.tAreaErr3d2;
        case 3:
          return FormulaToken.tAreaErr3d3;
        default:
          throw new ArgumentOutOfRangeException("iSize", "Incorrect size value.");
      }
    }

    public static int FormulaToken2PtgSize(FormulaToken token)
    {
      switch (token)
      {
        case FormulaToken.tAreaErr3d1:
          return 1;
        case FormulaToken.tAreaErr3d2:
          return 2;
        case FormulaToken.tAreaErr3d3:
          return 3;
        default:
          throw new ArgumentOutOfRangeException("token");
      }
    }

    public IXLSRange GetRange(IWorkbook workbook, IWorksheet sheet)
    {
      return null;
    }
}

[RecordType(TBIFFRecord.PrintedChartSize)]
[CLSCompliant(false)]
internal class PrintedChartSizeRecord : BiffRecordRaw, IRecordStorage
{
    public const int DataSize = 2;
    [FieldLayout(0, 2)]
    private ushort usPrintSize = 3;

    public PrintedChartSizeType PrintedChartSize
    {
      get
      {
        return (PrintedChartSizeType) this.usPrintSize;
      }
      set
      {
        this.usPrintSize = (ushort) value;
      }
    }

    public override int MinimumRecordSize => GetDataLength;
    public int GetDataLength
    {
      get
      {
        return 2;
      }
    }

    public override int MaximumRecordSize => GetRecordSize;
    public int GetRecordSize
    {
      get
      {
        return 2;
      }
    }

    public PrintedChartSizeRecord()
    {
    }

    public PrintedChartSizeRecord(Stream stream, out int iLength)
      : base(stream, out iLength)
    {
    }

    public PrintedChartSizeRecord(int anyInt)
      : base(anyInt)
    {
    }

    public override void ParseStructure(DataProvider arrData, int iOffset, int iLength, ExcelVersion version)
    {
      this.usPrintSize = arrData.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
      arrData.WriteUInt16(iOffset, this.usPrintSize);
      this.m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
      return 2;
    }
}

[RecordType(TBIFFRecord.ChartValueRange)]
[CLSCompliant(false)]
internal class ChartValueRangeRecord : BiffRecordRaw, IChartRangeRecord, IRecordStorage
{
    public const int DataSize = 42;
    [FieldLayout(0, 8, TFieldType.Float)]
    private double dblMin;
    [FieldLayout(8, 8, TFieldType.Float)]
    private double dblMax;
    [FieldLayout(16, 8, TFieldType.Float)]
    private double dblMajorTickValue;
    [FieldLayout(24, 8, TFieldType.Float)]
    private double dblMinorTickValue;
    [FieldLayout(32, 8, TFieldType.Float)]
    private double dblCrossesAt;
    [FieldLayout(40, 2)]
    private ushort usFlags;
    [FieldLayout(40, 5, TFieldType.Bit)]
    private bool blnFlag5;
    [FieldLayout(40, 6, TFieldType.Bit)]
    private bool blnFlag6;
    [FieldLayout(40, 7, TFieldType.Bit)]
    private bool blnFlag7;
    [FieldLayout(40, 0, TFieldType.Bit)]
    private bool blnFlag0 = true;
    [FieldLayout(40, 1, TFieldType.Bit)]
    private bool blnFlag1 = true;
    [FieldLayout(40, 2, TFieldType.Bit)]
    private bool blnFlag2 = true;
    [FieldLayout(40, 3, TFieldType.Bit)]
    private bool blnFlag3 = true;
    [FieldLayout(40, 4, TFieldType.Bit)]
    private bool blnFlag4 = true;

    public double ValueMinimum
    {
      get
      {
        return this.dblMin;
      }
      set
      {
        this.dblMin = value;
      }
    }

    public double ValueMaximum
    {
      get
      {
        return this.dblMax;
      }
      set
      {
        this.dblMax = value;
      }
    }

    public double MajorUnit
    {
      get
      {
        return this.dblMajorTickValue;
      }
      set
      {
        this.dblMajorTickValue = value;
      }
    }

    public double MinorUnit
    {
      get
      {
        return this.dblMinorTickValue;
      }
      set
      {
        this.dblMinorTickValue = value;
      }
    }

    public double CrossesAt
    {
      get
      {
        return this.dblCrossesAt;
      }
      set
      {
        this.dblCrossesAt = value;
      }
    }

    public ushort Flags
    {
      get
      {
        return this.usFlags;
      }
    }

    public bool Flag0
    {
      get
      {
        return this.blnFlag0;
      }
      set
      {
        this.blnFlag0 = value;
      }
    }

    public bool Flag1
    {
      get
      {
        return this.blnFlag1;
      }
      set
      {
        this.blnFlag1 = value;
      }
    }

    public bool Flag2
    {
      get
      {
        return this.blnFlag2;
      }
      set
      {
        this.blnFlag2 = value;
      }
    }

    public bool Flag3
    {
      get
      {
        return this.blnFlag3;
      }
      set
      {
        this.blnFlag3 = value;
      }
    }

    public bool Flag4
    {
      get
      {
        return this.blnFlag4;
      }
      set
      {
        this.blnFlag4 = value;
      }
    }

    public bool Flag5
    {
      get
      {
        return this.blnFlag5;
      }
      set
      {
        this.blnFlag5 = value;
      }
    }

    public bool Flag6
    {
      get
      {
        return this.blnFlag6;
      }
      set
      {
        this.blnFlag6 = value;
      }
    }

    public bool Flag7
    {
      get
      {
        return this.blnFlag7;
      }
      set
      {
        this.blnFlag7 = value;
      }
    }

    public override int MinimumRecordSize => GetRecordSize;
    public int GetRecordSize
    {
      get
      {
        return 42;
      }
    }

    public override int MaximumRecordSize => GetDataSize;
    public int GetDataSize
    {
      get
      {
        return 42;
      }
    }

    public ChartValueRangeRecord()
    {
    }

    public ChartValueRangeRecord(Stream stream, out int iLength)
      : base(stream, out iLength)
    {
    }

    public ChartValueRangeRecord(int anyInt)
      : base(anyInt)
    {
    }

    public override void ParseStructure(DataProvider arrData, int iOffset, int iLength, ExcelVersion version)
    {
      this.dblMin = arrData.ReadDouble(iOffset);
      iOffset += 8;
      this.dblMax = arrData.ReadDouble(iOffset);
      iOffset += 8;
      this.dblMajorTickValue = arrData.ReadDouble(iOffset);
      iOffset += 8;
      this.dblMinorTickValue = arrData.ReadDouble(iOffset);
      iOffset += 8;
      this.dblCrossesAt = arrData.ReadDouble(iOffset);
      iOffset += 8;
      this.usFlags = arrData.ReadUInt16(iOffset);
      this.blnFlag0 = arrData.ReadBit(iOffset, 0);
      this.blnFlag1 = arrData.ReadBit(iOffset, 1);
      this.blnFlag2 = arrData.ReadBit(iOffset, 2);
      this.blnFlag3 = arrData.ReadBit(iOffset, 3);
      this.blnFlag4 = arrData.ReadBit(iOffset, 4);
      this.blnFlag5 = arrData.ReadBit(iOffset, 5);
      this.blnFlag6 = arrData.ReadBit(iOffset, 6);
      this.blnFlag7 = arrData.ReadBit(iOffset, 7);
    }

    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
      this.m_iLength = this.GetStoreSize(version);
      arrData.WriteDouble(iOffset, this.dblMin);
      iOffset += 8;
      arrData.WriteDouble(iOffset, this.dblMax);
      iOffset += 8;
      arrData.WriteDouble(iOffset, this.dblMajorTickValue);
      iOffset += 8;
      arrData.WriteDouble(iOffset, this.dblMinorTickValue);
      iOffset += 8;
      arrData.WriteDouble(iOffset, this.dblCrossesAt);
      iOffset += 8;
      arrData.WriteUInt16(iOffset, this.usFlags);
      arrData.WriteBit(iOffset, this.blnFlag0, 0);
      arrData.WriteBit(iOffset, this.blnFlag1, 1);
      arrData.WriteBit(iOffset, this.blnFlag2, 2);
      arrData.WriteBit(iOffset, this.blnFlag3, 3);
      arrData.WriteBit(iOffset, this.blnFlag4, 4);
      arrData.WriteBit(iOffset, this.blnFlag5, 5);
      arrData.WriteBit(iOffset, this.blnFlag6, 6);
      arrData.WriteBit(iOffset, this.blnFlag7, 7);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
      return 42;
    }
}

[RecordType(TBIFFRecord.ChartPie)]
[CLSCompliant(false)]
internal class ChartPieRecord2 : BiffRecordRaw
{
    public const int DataSize = 6;
    [FieldLayout(0, 2)]
    private ushort usPieType;
    [FieldLayout(2, 2)]
    private ushort usExplosion;
    [FieldLayout(4, 2)]
    private ushort usAngleOfFirstSlice;
    [FieldLayout(4, 0, TFieldType.Bit)]
    private bool blnPieExploded;
    [FieldLayout(4, 1, TFieldType.Bit)]
    private bool blnHasLeaderLines = true;

    public ushort PieType
    {
      get
      {
        return this.usPieType;
      }
      set
      {
        this.usPieType = value;
      }
    }

    public ushort Explosion
    {
      get
      {
        return this.usExplosion;
      }
      set
      {
        this.usExplosion = value;
      }
    }

    public ushort AngleOfFirstSlice
    {
      get
      {
        return this.usAngleOfFirstSlice;
      }
      set
      {
        this.usAngleOfFirstSlice = value;
      }
    }

    public bool IsPieExploded
    {
      get
      {
        return this.blnPieExploded;
      }
      set
      {
        this.blnPieExploded = value;
      }
    }

    public bool HasLeaderLines
    {
      get
      {
        return this.blnHasLeaderLines;
      }
      set
      {
        this.blnHasLeaderLines = value;
      }
    }

    public override int MinimumRecordSize => GetDataSize;
    public int GetDataSize
    {
      get
      {
        return 6;
      }
    }

    public override int MaximumRecordSize => GetRecordSize;
    public int GetRecordSize
    {
      get
      {
        return 6;
      }
    }

    public ChartPieRecord2()
    {
    }

    public ChartPieRecord2(Stream stream, out int iLength)
      : base(stream, out iLength)
    {
    }

    public ChartPieRecord2(int anyInt)
      : base(anyInt)
    {
    }

    public override void ParseStructure(DataProvider arrData, int iOffset, int iLength, ExcelVersion version)
    {
      this.usPieType = arrData.ReadUInt16(iOffset);
      this.usExplosion = arrData.ReadUInt16(iOffset + 2);
      this.usAngleOfFirstSlice = arrData.ReadUInt16(iOffset + 4);
      this.blnPieExploded = arrData.ReadBit(iOffset + 4, 0);
      this.blnHasLeaderLines = arrData.ReadBit(iOffset + 4, 1);
    }

    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
      arrData.WriteUInt16(iOffset, this.usPieType);
      arrData.WriteUInt16(iOffset + 2, this.usExplosion);
      arrData.WriteUInt16(iOffset + 4, this.usAngleOfFirstSlice);
      arrData.WriteBit(iOffset + 4, this.blnPieExploded, 0);
      arrData.WriteBit(iOffset + 4, this.blnHasLeaderLines, 1);
      this.m_iLength = 6;
    }
}
