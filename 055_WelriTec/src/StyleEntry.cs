/*
 * Holds one style: its name, the style sheet it belongs to, its type, raw bytes, index, tag,
 * limits and flags, plus a paragraph property object and a character property object. The
 * parameterless constructor leaves the sheet and both property objects null. The constructors that
 * take a sheet pass it to the paragraph property object they create. Every field other than the
 * sheet can be replaced later through a property or a Set method.
 */
using System;
using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
internal class StyleEntry
{
    /// <summary>
    /// One shared instance built by the parameterless constructor, so its name, sheet and both
    /// property objects are null; a change made through its setters is seen by every user of
    /// Default.
    /// </summary>
    internal static readonly StyleEntry Default = new StyleEntry();

    private string m_styleName;
    /// <summary>
    /// Assigned only in the constructors that take a sheet, so no setter can move the entry to
    /// another sheet.
    /// </summary>
    private readonly WordStyleSheet m_styleSheet;
    private int m_index;
    private bool m_isUserDefined;
    private CharacterFormat2 m_paragraphProps;
    private ContentProperties m_characterProps;
    private bool m_isHidden;
    private bool m_isQuickFormat;
    private bool m_isPersonal;
    private bool m_isAutoRedefined;
    private WordStyleType m_styleType;
    private byte[] m_rawData;
    /// <summary>
    /// Both limits start at 4095 and the tag at -1. An entry whose limits or tag are never assigned
    /// keeps these values, not zero.
    /// </summary>
    private int m_lowerLimit = 4095;
    private int m_upperLimit = 4095;
    private int m_tag = -1;

    internal StyleEntry()
    {
    }

    /// <summary>
    /// Creates both property objects, so neither is null after this constructor.
    /// </summary>
    internal StyleEntry(WordStyleSheet styleSheet, string styleName)
    {
        m_styleName = styleName;
        m_styleSheet = styleSheet;
        m_paragraphProps = new CharacterFormat2(m_styleSheet);
        m_characterProps = new ContentProperties();
    }

    internal StyleEntry(WordStyleSheet styleSheet, string styleName, bool isUserDefined)
    {
        m_styleName = styleName;
        m_styleSheet = styleSheet;
        m_isUserDefined = isUserDefined;
        m_paragraphProps = new CharacterFormat2(m_styleSheet);
        // A user-defined entry gets no character property object here, so CharacterProps stays
        // null until SetCharacterProps or its setter supplies one.
        if (!m_isUserDefined)
        {
            m_characterProps = new ContentProperties();
        }
    }

    internal byte[] RawData
    {
        get { return m_rawData; }
        set { m_rawData = value; }
    }

    internal WordStyleType StyleType
    {
        get { return m_styleType; }
        set { m_styleType = value; }
    }

    internal int LowerLimit
    {
        get { return m_lowerLimit; }
        set { m_lowerLimit = value; }
    }

    internal int Tag
    {
        get { return m_tag; }
        set { m_tag = value; }
    }

    internal bool IsUserDefined
    {
        get { return m_isUserDefined; }
        set { m_isUserDefined = value; }
    }

    internal string StyleName
    {
        get { return m_styleName; }
        set { m_styleName = value; }
    }

    internal CharacterFormat2 ParagraphProps
    {
        get { return m_paragraphProps; }
        set { m_paragraphProps = value; }
    }

    internal ContentProperties CharacterProps
    {
        get { return m_characterProps; }
        set { m_characterProps = value; }
    }

    internal bool IsHidden
    {
        get { return m_isHidden; }
        set { m_isHidden = value; }
    }

    internal int UpperLimit
    {
        get { return m_upperLimit; }
        set { m_upperLimit = value; }
    }

    internal int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    internal bool IsQuickFormat
    {
        get { return m_isQuickFormat; }
        set { m_isQuickFormat = value; }
    }

    internal bool IsPersonal
    {
        get { return m_isPersonal; }
        set { m_isPersonal = value; }
    }

    internal bool IsAutoRedefined
    {
        get { return m_isAutoRedefined; }
        set { m_isAutoRedefined = value; }
    }

    /// <summary>
    /// Same effect as the ParagraphProps setter: the object is stored as given.
    /// </summary>
    internal void SetParagraphProps(CharacterFormat2 paragraphProps)
    {
        m_paragraphProps = paragraphProps;
    }

    internal void SetCharacterProps(ContentProperties characterProps)
    {
        m_characterProps = characterProps;
    }

    internal void SetStyleName(string styleName)
    {
        m_styleName = styleName;
    }
}
