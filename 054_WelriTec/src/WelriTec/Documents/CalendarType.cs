namespace WelriTec.Documents
{
    public enum CalendarType
    {
        /// <summary>
        /// Default and Gregorian both equal 0, so Enum.ToString may report either name and a switch
        /// can hold a case for only one of them. GregorianEnglish is a separate value, 3, despite
        /// the matching description.
        /// </summary>
        Default = 0,
        /// <summary>
        /// English Gregorian calendar
        /// </summary>
        Gregorian = 0,
        /// <summary>
        /// Arabic Gregorian calendar
        /// </summary>
        GregorianArabic = 1,
        /// <summary>
        /// Middle East French calendar  (introduced in Word 2003 Service Pack 1)
        /// </summary>
        GregorianMiddleEastFrench = 2,
        /// <summary>
        /// English Gregorian calendar
        /// </summary>
        GregorianEnglish = 3,
        /// <summary>
        /// Transliterated English calendar
        /// </summary>
        GregorianTransliteratedEnglish = 4,
        /// <summary>
        /// Transliterated French calendar
        /// </summary>
        GregorianTransliteratedFrench = 5,
        /// <summary>
        /// Hebrew calendar
        /// </summary>
        Hebrew = 6,
        /// <summary>
        /// Hijri calendar
        /// </summary>
        Hijri = 7,
        /// <summary>
        /// Japanese emperor calendar
        /// </summary>
        Japan = 8,
        /// <summary>
        /// Korean calendar
        /// </summary>
        Korean = 9,
        /// <summary>
        /// None
        /// </summary>
        None = 10,
        /// <summary>
        /// Saka Era calendar
        /// </summary>
        Saka = 11,
        /// <summary>
        /// Taiwanese calendar
        /// </summary>
        Taiwan = 12,
        /// <summary>
        /// Thai calendar
        /// </summary>
        Thai = 13
    }
}
