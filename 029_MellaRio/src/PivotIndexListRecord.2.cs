using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#region PivotIndexListRecord
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotIndexList)]
internal class PivotIndexListRecord : BiffRecordBase2
{
    #region Поля и свойства

    private byte[] _recordData;

    /// <summary>
    /// Получает или задает данные записи
    /// </summary>
    public byte[] Data
    {
        get { return _recordData; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            {
                _recordData = value;
            }
        }
    }

    #endregion

    #region Конструкторы

    /// <summary>
    /// Инициализирует объект класса PivotIndexListRecord
    /// </summary>
    public PivotIndexListRecord()
    { }

    /// <summary>
    /// Инициализирует объект класса PivotIndexListRecord заданным Stream
    /// </summary>
    /// <param name="stream">Stream</param>
    /// <param name="length">Длина</param>
    public PivotIndexListRecord(System.IO.Stream stream, out int length)
        : base(stream, out length)
    { }

    /// <summary>
    /// Инициализирует объект класса PivotIndexListRecord заданным индексом массива
    /// </summary>
    /// <param name="options">Индекс массива</param>
    public PivotIndexListRecord(int options)
        : base(options)
    { }

    #endregion

    #region Методы

    public override void CopyFromBuffer()
    {
        _recordData = new byte[m_iLength];
        Array.Copy(this.m_arrSpecifiedData, 0, _recordData, 0, m_iLength);
    }

    public override void WriteData(ExcelVersion version)
    {
        bool arrgrow = this.AutoGrowData;
        this.AutoGrowData = true;
        m_iLength = _recordData.Length;
        CopyTo(0, _recordData, 0, m_iLength);
        this.AutoGrowData = arrgrow;
    }
    #endregion

}
#endregion
