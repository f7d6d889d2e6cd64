using System.IO;

/// <summary>
/// Базовый класс для таблицы строк с дополнительными данными.
/// </summary>
internal abstract class BinaryRecordBase
{
    protected abstract void ProcessString( string value, BinaryReader reader );

    protected abstract int GetSize();

    protected abstract int GetCode();

    protected abstract void WriteData( BinaryWriter writer );

    /// <summary>
    /// Читает записи из указанного участка потока.
    /// </summary>
    /// <param name="reader">BinaryReader, откуда черпать данные.</param>
    /// <param name="offset">Смещение участка.</param>
    /// <param name="length">Длина участка.</param>
    internal void ReadEntries( BinaryReader reader, int offset, int length )
    {
        if (length == 0)
        {
            return;
        }

        reader.BaseStream.Position = offset;
        int marker = reader.ReadUInt16();
        bool extended = marker == 65535;
        int count = extended ? reader.ReadInt16() : marker;
        int extraLength = reader.ReadInt16();

        if (count == 0 && extraLength > 0)
        {
            count = 1;
        }

        int end = offset + length;
        for (int i = 0; i < count; i++)
        {
            if (reader.BaseStream.Position >= end)
            {
                return;
            }
            ReadEntry(reader, extended);
        }
    }

    /// <summary>
    /// Читает записи с текущей позиции потока.
    /// </summary>
    /// <param name="reader">BinaryReader, откуда черпать данные.</param>
    internal void ReadItems( BinaryReader reader )
    {
        int marker = reader.ReadUInt16();
        bool extended = marker == 65535;
        int count = extended ? reader.ReadInt32() : marker;
        reader.ReadInt16();

        for (int i = 0; i < count; i++)
        {
            ReadEntry(reader, extended);
        }
    }

    private void ReadEntry( BinaryReader reader, bool extended )
    {
        short length = extended ? reader.ReadInt16() : reader.ReadByte();
        string value = new string(StringCodec.ReadChars(reader, extended, length));
        ProcessString(value, reader);
    }

    internal int WriteRecord( BinaryWriter writer )
    {
        return WriteEntry(writer, false);
    }

    /// <summary>
    /// Записывает таблицу в поток.
    /// </summary>
    /// <param name="writer">BinaryWriter</param>
    /// <param name="extended">Записывать ли число элементов как 4-байтовое.</param>
    /// <returns>Число записанных байтов.</returns>
    internal int WriteEntry( BinaryWriter writer, bool extended )
    {
        int size = GetSize();
        if (size == 0 && !extended)
        {
            return 0;
        }

        long start = writer.BaseStream.Position;
        writer.Write((ushort)65535);
        if (extended)
        {
            writer.Write(size);
        }
        else
        {
            writer.Write((short)size);
        }

        writer.Write((short)GetCode());
        WriteData(writer);
        return (int)(writer.BaseStream.Position - start);
    }

    protected static void WriteString( string value, BinaryWriter writer )
    {
        StringCodec.WriteString(value, int.MaxValue, writer, true, false);
    }

    protected BinaryRecordBase()
    {
    }
}
