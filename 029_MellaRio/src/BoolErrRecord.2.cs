using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using DataProvider = MellaRio.Core.Parser.Biff_Records.DataProvider;

/// <summary>
/// Работает с записью <see cref="TBIFFRecord.BoolErr">BOOLERR</see>.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.BoolErr)]
internal class BoolErrRecord : BiffCellRecordBase, IBoolErrValue
{
    #region Поля и свойства

    private byte _value;

    private byte _flag;

    /// <summary>
    /// Получает или задает значение записи
    /// </summary>
    public byte Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// Получает или задает флаг записи
    /// </summary>
    public bool IsBoolean
    {
        get { return _flag == 1; }
        set { _flag = value ? (byte)1 : (byte)0; }
    }

    /// <summary>
    /// Получает размер записи
    /// </summary>
    /// <value></value>
    public override int RecordSize
    {
        get { return 8; }
    }

    /// <summary>
    /// Получает длину данных записи
    /// </summary>
    public override int DataLength
    {
        get { return 8; }
    }

    #endregion

    #region Конструкторы

    /// <summary>
    /// Инициализирует объект класса BoolErrRecord
    /// </summary>
    public BoolErrRecord()
    { }

    #endregion

    #region Методы

    /// <summary>
    /// Считывает данные записи
    /// </summary>
    protected override void ReadData(DataProvider provider, int position, ExcelVersion version)
    {
        _value = provider.ReadByte(position);
        _flag = provider.ReadByte(position + 1);
    }

    /// <summary>
    /// Записывает данные записи во внутренний буффер данных
    /// </summary>
    protected override void WriteData(DataProvider provider, int position, ExcelVersion version)
    {
        provider.WriteByte(position, _value);
        provider.WriteByte((position + 1), _flag);
    }

    /// <summary>
    /// Получает размер записи
    /// </summary>
    /// <param name="version">Excelверсия</param>
    /// <returns>Размер записи</returns>
    public override int GetRecordSize(MellaRio.ExcelVersion version)
    {
        int size = 8;
        if (version != MellaRio.ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    /// <summary>
    /// Получает значение флага записи
    /// </summary>
    /// <param name="provider">DataProvider</param>
    /// <param name="position">Позиция</param>
    /// <param name="version">Excelверсия</param>
    /// <returns>Значение записи</returns>
    public static int ReadFlagValue(DataProvider provider, int position, ExcelVersion version)
    {
        position += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            position += 4;
        }
        return provider.ReadInt16(position);
    }

    /// <summary>
    /// Получает или задает значение объекта
    /// </summary>
    public object ObjectValue
    {
        get
        {
            if (IsBoolean)
            {
                return Value;
            }

            return Value != 0;
        }
        set
        {
            if (value is bool)
            {
                IsBoolean = false;
                Value = (bool)value ? (byte)1 : (byte)0;
                return;
            }

            IsBoolean = true;
            Value = (byte)value;
        }
    }
    #endregion
}
