/*
 * Formats date values as text through a .NET culture and pattern chosen when the object is built.
 * For two special locale codes the pattern is the culture's long time or long date pattern, and
 * UpdateCulture can refresh these from a new formatter. For any other code the number-format
 * string is converted by ConvertFormat, and a Japanese or Korean calendar may be attached.
 * FormatValue lets the base class format first, then replaces date results with text built from
 * the stored pattern and culture.
 */
using System;
using System.Globalization;
using System.Text;

internal class LocaleDateFormatter : DateFormatBase
{
    /// <summary>
    /// Holds the latest instant to which 500 ms can still be added without DateTime overflowing.
    /// </summary>
    private static readonly DateTime s_maxRoundedDate;
    private CultureInfo m_culture;
    private string m_format;

    #region Constructors

    internal LocaleDateFormatter(ColorTagParser parser, string format, bool dateTime)
        : base(parser, format)
    {
        switch (CultureSource.GetLocaleCode())
        {
            case -3072:
                this.m_culture = CultureSource.GetFormatter().GetCulture();
                this.m_format = this.m_culture.DateTimeFormat.LongTimePattern;
                break;
            case -2048:
                this.m_culture = CultureSource.GetFormatter().GetCulture();
                this.m_format = this.m_culture.DateTimeFormat.LongDatePattern;
                break;
            case 0:
                this.m_culture = CultureSource.GetFormatter().GetCulture();
                this.m_format = this.ConvertFormat(format, dateTime);
                break;
            // For other locale codes the culture comes from the code itself. When option 256 is
            // set and the code's language matches one of the two tested languages, that language's
            // calendar replaces the culture's default calendar.
            default:
                this.m_format = this.ConvertFormat(format, dateTime);
                this.m_culture = LocaleCodes.ToCultureInfo(CultureSource.GetLocaleCode());
                if (this.IsOptionSet((short)256))
                {
                    if (LocaleCodes.AreLanguagesEqual((short)17, CultureSource.GetLocaleCode()))
                    {
                        this.m_culture.DateTimeFormat.Calendar = new JapaneseCalendar();
                    }
                    else if (LocaleCodes.AreLanguagesEqual((short)18, CultureSource.GetLocaleCode()))
                    {
                        this.m_culture.DateTimeFormat.Calendar = new KoreanCalendar();
                    }
                }
                break;
        }
    }
    #endregion Constructors

    /// <summary>
    /// Does no work, because the pattern is already converted in the constructor.
    /// </summary>
    protected override void PrepareFormat(char[] source, int index, int count)
    {
        return;
    }

    #region Methods

    private string ConvertFormat(string format, bool dateTime)
    {
        char[] array = format.ToCharArray();
        StringBuilder val = new StringBuilder(array.Length);
        if (dateTime)
        {
            this.ConvertAll(array, 0, array.Length, val);
        }
        else
        {
            // ConvertToken returns the index where the next token starts, so this loop ends only
            // if each call moves past the index it received.
            int num = 0;
            while (num < array.Length)
            {
                num = this.ConvertToken(array, num, array.Length, val);
            }
        }
        return val.ToString();
    }

    internal override StyledText FormatValue(ParseSettings oleData, DateTime dtValue, double doubleValue, bool stringOnly)
    {
        // For string output, 500 ms is added so that patterns showing whole seconds round instead
        // of truncating; for example, 10:00:00.600 becomes 10:00:01.100 and prints as 10:00:01.
        // Dates too close to DateTime.MaxValue skip this, because AddMilliseconds would throw.
        // They return the base result with only its color copied and keep the DateTime kind.
        if (stringOnly)
        {
            if (dtValue.CompareTo(s_maxRoundedDate) > 0)
            {
                StyledText val = base.FormatValue(oleData, dtValue, doubleValue, stringOnly);
                if (val.Kind() == ValueKind4.DateTime)
                {
                    val.SetColor(oleData.GetColor());
                }
                return val;
            }
            dtValue = dtValue.AddMilliseconds(500.0);
        }
        StyledText text = base.FormatValue(oleData, dtValue, doubleValue, stringOnly);
        if (text.Kind() == ValueKind4.DateTime)
        {
            // Date results become plain text produced by the stored pattern and culture.
            text.SetKindAndText(ValueKind4.Text, dtValue.ToString(this.m_format, this.m_culture));
        }
        return text;
    }

    /// <summary>
    /// Only the two special locale codes follow the new formatter's culture. The culture and
    /// pattern for any other code stay as they were set in the constructor.
    /// </summary>
    public override void UpdateCulture(LocaleFormatter oleData)
    {
        short num2 = CultureSource.GetLocaleCode();
        if (num2 == -3072)
        {
            this.m_culture = oleData.GetCulture();
            this.m_format = this.m_culture.DateTimeFormat.LongTimePattern;
        }
        else if (num2 == -2048)
        {
            this.m_culture = oleData.GetCulture();
            this.m_format = this.m_culture.DateTimeFormat.LongDatePattern;
        }
    }

    #endregion Methods

    static LocaleDateFormatter()
    {
        DateTime value = DateTime.MaxValue;
        s_maxRoundedDate = value.AddMilliseconds(-500.0);
    }
}
