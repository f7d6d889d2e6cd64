using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PackedColor
{
    private readonly int packedValue;

    internal PackedColor(int value)
    {
        packedValue = value;
    }

    /// <summary>Получает палитровый индекс красного цвета этой структуры.</summary>
    /// <returns>Числовое значение от 0 до 255.</returns>
    public int Red()
    {
        return packedValue & 0xFF;
    }

    /// <summary>Получает палитровый индекс зеленого цвета этой структуры.</summary>
    /// <returns>Числовое значение от 0 до 255.</returns>
    public int Green()
    {
        return (packedValue >> 8) & 0xFF;
    }

    /// <summary>Получает палитровый индекс синего цвета этой структуры.</summary>
    /// <returns>Числовое значение от 0 до 255.</returns>
    public int Blue()
    {
        return (packedValue >> 16) & 0xFF;
    }

    /// <summary>Получает флаги, связанные с записью палитры.</summary>
    /// <returns>Флаги записи палитры, хранящиеся в старшем байте.</returns>
    internal PeFlags Flags()
    {
        return (PeFlags)((packedValue >> 24) & 0xFF);
    }
}
