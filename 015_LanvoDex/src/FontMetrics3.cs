/// <summary>
/// Holds one set of named values (five strings, two doubles for underline position and thickness,
/// one more double and a bool) behind paired getter and setter methods. The setters store their
/// argument as given: nothing checks ranges, nulls or order of calls, and no value depends on
/// another. Until a setter runs, the strings read as null, the doubles as 0 and the bool as false.
/// Reading a value never changes state.
/// </summary>
internal class FontMetrics3
{
    private string m_fontName;
    private string m_fullName;
    private string m_familyName;
    private string m_notice;
    private string m_version;
    private double m_italicAngle;
    private bool m_isFixedPitch;
    private double m_underlinePosition;
    private double m_underlineThickness;

    public string GetFontName()
    {
        return m_fontName;
    }

    public void SetFontName(string value)
    {
        m_fontName = value;
    }

    public string GetFullName()
    {
        return m_fullName;
    }

    public void SetFullName(string value)
    {
        m_fullName = value;
    }

    public string GetFamilyName()
    {
        return m_familyName;
    }

    public void SetFamilyName(string value)
    {
        m_familyName = value;
    }

    public string GetNotice()
    {
        return m_notice;
    }

    public void SetNotice(string value)
    {
        m_notice = value;
    }

    public string GetVersion()
    {
        return m_version;
    }

    public void SetVersion(string value)
    {
        m_version = value;
    }

    public double GetItalicAngle()
    {
        return m_italicAngle;
    }

    public void SetItalicAngle(double value)
    {
        m_italicAngle = value;
    }

    public bool GetIsFixedPitch()
    {
        return m_isFixedPitch;
    }

    public void SetIsFixedPitch(bool value)
    {
        m_isFixedPitch = value;
    }

    public double GetUnderlinePosition()
    {
        return m_underlinePosition;
    }

    public void SetUnderlinePosition(double value)
    {
        m_underlinePosition = value;
    }

    public double GetUnderlineThickness()
    {
        return m_underlineThickness;
    }

    public void SetUnderlineThickness(double value)
    {
        m_underlineThickness = value;
    }
}
