using System;
using System.IO;

/// <summary>
/// Статически хэлпит некоторым сложностям в спецификации WD.
/// </summary>
internal class DosDateTime
{
    #region Constants

    private const Int32 BaseYear = 1900;

    #endregion Constants

    /// <summary>
    /// Получает время из 4-байтного числа.
    /// </summary>
    /// <param name="value">Значение, из которого нужно получить время.</param>
    ///<returns>
    /// Время из представления 4-байтовой структуры spec. Если число равно
    /// 0 или не задаёт допустимую дату, то возвращает DateTime.MinValue.
    ///</returns>
    internal static DateTime FromDosDateTime( Int32 value )
    {
        if (value == 0)
        {
            return DateTime.MinValue;
        }

        int timeMinute = value & 63;
        int timeHour = (value & 1984) >> 6;
        int dateDay = (value & 63488) >> 11;
        int dateMonth = (value & 983040) >> 16;
        int dateYear = ((value & 535822336) >> 20) + BaseYear;

        try
        {
            return new DateTime(dateYear, dateMonth, dateDay, timeHour, timeMinute, 0, 0);
        }
        catch (Exception)
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// Кодирует время в 4-байтное число, которое использует
    /// спецификация WD.
    /// </summary>
    /// <param name="value">Время для кодирования.</param>
    ///<returns>
    /// Значение DateTime в виде четырёхбайтового числа. Если год меньше 1900,
    /// то возвращает 0.
    ///</returns>
    internal static Int32 ToDosDateTime( DateTime value )
    {
        if (value.Year < BaseYear)
        {
            return 0;
        }

        int result = 0;

        result |= value.Minute;
        result |= (value.Hour << 6);
        result |= (value.Day << 11);
        result |= (value.Month << 16);
        result |= ((value.Year - BaseYear) << 20);
        result |= ((int)value.DayOfWeek << 29);

        return result;
    }

    /// <summary>
    /// Читает 4-байтное число из потока, декодирует его в правильное значение
    /// DateTime, и возвращает это значение.
    /// </summary>
    /// <param name="reader">BinaryReader для чтения.</param>
    internal static DateTime ReadDosDateTime( BinaryReader reader )
    {
        return FromDosDateTime(reader.ReadInt32());
    }

    /// <summary>
    /// Кодирует DateTime в 4-байтное число, используя специальный формат WD.
    /// Затем записывает это значение в BinaryWriter.
    /// </summary>
    /// <param name="dateTime">Значение DateTime для кодирования.</param>
    /// <param name="writer">BinaryWriter</param>
    internal static void WriteDosDateTime( DateTime dateTime, BinaryWriter writer )
    {
        int encoded = ToDosDateTime(dateTime);
        writer.Write(encoded);
    }

    /// <summary>
    /// Кодирует DateTime в 4-байтное число в локальном времени и записывает его
    /// в BinaryWriter. Если DateTime равен MinValue, то слово записывается как ноль.
    /// </summary>
    /// <param name="dateTime">Значение DateTime для кодирования.</param>
    /// <param name="writer">BinaryWriter</param>
    internal static void WriteDateTime( DateTime dateTime, BinaryWriter writer )
    {
        if (dateTime == DateTime.MinValue)
        {
            WriteDosDateTime(DateTime.MinValue, writer);
            return;
        }

        WriteDosDateTime(dateTime.ToLocalTime(), writer);
    }

    public DosDateTime()
    { }
}
