using System;
using System.Text;

internal class RandomNameGenerator
{
    static RandomNameGenerator()
    {
        //Инициализируем генератор чисел 
        mRandom = new Random();
    }

    /// <summary>
    /// Generate random font name and subset spec
    /// </summary>
    /// <param name="fontName">Name of the font</param>
    /// <returns>Random font name</returns>
    public static string CreatePrefixedName(string fontName)
    {
        return CreateRandomName() + fontName;
    }

    /// <summary>
    /// Возвращает случайную последовательность заглавных букв
    /// </summary>
    /// <returns>Последовательность заглавных букв</returns>
    public static string CreateRandomName()
    {
        StringBuilder sb = new StringBuilder();
        for (int index = 0; index < 6; index++)
        {
            sb.Append((char)(mRandom.NextDouble() * 26 + 'A'));
        }
        sb.Append('+');
        return sb.ToString();
    }

    #region Fields

    private static Random mRandom;

    #endregion
}
