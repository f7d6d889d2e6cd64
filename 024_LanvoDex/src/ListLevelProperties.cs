/*
 * Holds the settings of one list level and converts them from a source list-level record into
 * alignment, paragraph and character formatting. ApplyListLevel is the step that fills the fields
 * from a ListItemSpec and the document context, creating new Justification, ParagraphPropertySet
 * and CharacterFormatter objects. ApplyToTarget later writes only those three objects to an
 * ElementWriter. GetPropertyNodes and GetChildren report the fields in two separate groupings,
 * with Level appearing in both, while Prefix, TextIndent, ExtraData, FontFormat, Style and
 * LeftIndent are set only through their properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using LanvoDex.Actions;

internal class ListLevelProperties : ActionBase4
{
    internal enum WlistLevelSuffixValues
    {
        [Description("Tab")]
        Tab,

        [Description("Space")]
        Space,

        [Description("Nothing")]
        Nothing,

        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// Starts as NullValue and stays so unless ApplyListLevel sees a suffix code of 0, 1 or 2.
    /// </summary>
    WlistLevelSuffixValues mWlistLevelSuffixValue = WlistLevelSuffixValues.NullValue;

    #region Private Properties

    /// <summary>
    /// Backing fields stay null until ApplyListLevel or a property setter assigns them.
    /// ApplyToTarget skips null ones, while GetPropertyNodes and GetChildren pass them along as
    /// they are.
    /// </summary>
    private NumberValue mStartValue;
    private NumberValue mRestartLevel;
    private NumberValue mPrefix;
    private ShadingInfo mNumberFormat;
    private ActionSource mTextIndent;
    private UriActionSet mTabStops;
    private NumberValue mExtraData;
    private NamedActionProvider mFontFormat;
    private Justification mAlignment;
    private ParagraphPropertySet mParagraphFormat;
    private CharacterFormatter mCharacterFormat;
    private NumberValue mLevel;
    private BorderSpec mStyle;
    private ActionSource mLeftIndent;

    #region Property Accessors

    public NumberValue Level
    {
        get
        {
            return mLevel;
        }
        set
        {
            mLevel = value;
        }
    }

    public BorderSpec Style
    {
        get
        {
            return mStyle;
        }
        set
        {
            mStyle = value;
        }
    }

    public ActionSource LeftIndent
    {
        get
        {
            return mLeftIndent;
        }
        set
        {
            mLeftIndent = value;
        }
    }

    public NumberValue StartValue
    {
        get
        {
            return mStartValue;
        }
        set
        {
            mStartValue = value;
        }
    }

    public NumberValue RestartLevel
    {
        get
        {
            return mRestartLevel;
        }
        set
        {
            mRestartLevel = value;
        }
    }

    public NumberValue Prefix
    {
        get
        {
            return mPrefix;
        }
        set
        {
            mPrefix = value;
        }
    }

    public ShadingInfo NumberFormat
    {
        get
        {
            return mNumberFormat;
        }
        set
        {
            mNumberFormat = value;
        }
    }

    public ActionSource TextIndent
    {
        get
        {
            return mTextIndent;
        }
        set
        {
            mTextIndent = value;
        }
    }

    public WlistLevelSuffixValues Suffix
    {
        get
        {
            return mWlistLevelSuffixValue;
        }
        set
        {
            mWlistLevelSuffixValue = value;
        }
    }

    public UriActionSet TabStops
    {
        get
        {
            return mTabStops;
        }
        set
        {
            mTabStops = value;
        }
    }

    public NumberValue ExtraData
    {
        get
        {
            return mExtraData;
        }
        set
        {
            mExtraData = value;
        }
    }

    public NamedActionProvider FontFormat
    {
        get
        {
            return mFontFormat;
        }
        set
        {
            mFontFormat = value;
        }
    }

    public Justification Alignment
    {
        get
        {
            return mAlignment;
        }
        set
        {
            mAlignment = value;
        }
    }

    public ParagraphPropertySet ParagraphFormat
    {
        get
        {
            return mParagraphFormat;
        }
        set
        {
            mParagraphFormat = value;
        }
    }

    public CharacterFormatter CharacterFormat
    {
        get
        {
            return mCharacterFormat;
        }
        set
        {
            mCharacterFormat = value;
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Replaces each of the characters U+0000 through U+0008 with the two-character text "92", one
    /// call per code. For example, U+0000 followed by '.' becomes "92.", while U+0009 and higher
    /// characters pass through unchanged.
    /// </summary>
    private static string ConvertNumbersForLowMode2000(string source)
    {
        source = source.Replace(((char)0).ToString(), 92.ToString());
        source = source.Replace(((char)1).ToString(), 92.ToString());
        source = source.Replace(((char)2).ToString(), 92.ToString());
        source = source.Replace(((char)3).ToString(), 92.ToString());
        source = source.Replace(((char)4).ToString(), 92.ToString());
        source = source.Replace(((char)5).ToString(), 92.ToString());
        source = source.Replace(((char)6).ToString(), 92.ToString());
        source = source.Replace(((char)7).ToString(), 92.ToString());
        source = source.Replace(((char)8).ToString(), 92.ToString());
        return source;
    }

    /// <summary>
    /// Fills this level from sourceLevel. Level comes from writingLevel rather than from the
    /// record, start and restart come from wfp, and the number format is looked up by index only
    /// when shortLvlTextLevel is not 4095. Suffix keeps its prior value for codes outside 0 to 2,
    /// and NumberFormat keeps its prior value when the index is 4095.
    /// </summary>
    internal void ApplyListLevel(DocumentContext5 document, ListItemSpec sourceLevel, int writingLevel, short shortLvlTextLevel)
    {
        Level = new NumberValue(writingLevel);
        StartValue = new NumberValue(sourceLevel.wfp().aojh());
        RestartLevel = new NumberValue((int)sourceLevel.wfp().aojj());
        switch (sourceLevel.wfp().aojl())
        {
            case 0:
                Suffix = WlistLevelSuffixValues.Tab;
                break;
            case 1:
                Suffix = WlistLevelSuffixValues.Space;
                break;
            case 2:
                Suffix = WlistLevelSuffixValues.Nothing;
                break;
        }

        if (shortLvlTextLevel != 4095)
        {
            // shortLvlTextLevel indexes the array from aeql on the document's agvv, so it must lie
            // within that array. The element is cast to DocumentElement and passed to
            // PropertyFactory.aogf, and its result is wrapped in a ShadingInfo.
            NumberFormat = new ShadingInfo(PropertyFactory.aogf((DocumentElement)document.agvv().aeql()[shortLvlTextLevel]));
        }

        TabStops = new UriActionSet();
        // The bytes from wft().asto() are decoded as UTF-16 little-endian, run through
        // ConvertNumbersForLowMode2000, and stored through SetUri on a new UriActionSet held in
        // TabStops.
        TabStops.SetUri(ConvertNumbersForLowMode2000(Encoding.Unicode.GetString(sourceLevel.wft().asto())));
        // A fresh Justification is created on every call, so codes other than 0, 1 and 2 leave its
        // Value at NullValue, which Justification.Apply handles in its default branch.
        Alignment = new Justification();
        switch (sourceLevel.wfp().aojk())
        {
            case 0:
                Alignment.Value = Justification.WjcValue.Left;
                break;
            case 1:
                Alignment.Value = Justification.WjcValue.Center;
                break;
            case 2:
                Alignment.Value = Justification.WjcValue.Right;
                break;
        }

        ParagraphFormat = new ParagraphPropertySet();
        // Paragraph properties come from wfq and character properties from wfr. Both objects are
        // created anew here, so earlier formatting on this level is replaced, not merged.
        ParagraphFormat.ApplySprms(document, sourceLevel.wfq(), 0, null, null, -1);
        CharacterFormat = new CharacterFormatter();
        CharacterFormat.ApplyCharacterProperties(document, sourceLevel.wfr(), false, 0);
    }

    /// <summary>
    /// Lists Level, Style and LeftIndent in that order. ApplyListLevel never sets Style or
    /// LeftIndent, so they are null unless assigned through their properties.
    /// </summary>
    public ChildNode[] GetPropertyNodes()
    {
        ArrayList nodeList = new ArrayList();
        nodeList.Add(new ChildNode(PdfNamedAction.b("", 3), mLevel));
        nodeList.Add(new ChildNode(PdfNamedAction.b("", 3), mStyle));
        nodeList.Add(new ChildNode(PdfNamedAction.b("", 3), mLeftIndent));

        return (ChildNode[])nodeList.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Returns thirteen fields in a fixed order ending with Level, which GetPropertyNodes also
    /// reports. The suffix goes in as its enum value, and null fields are included as they are.
    /// </summary>
    public FormField[] GetChildren()
    {
        ArrayList elements = new ArrayList();
        elements.Add(new FormField(PdfNamedAction.b("", 2), mStartValue));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mRestartLevel));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mPrefix));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mNumberFormat));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mTextIndent));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mWlistLevelSuffixValue));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mTabStops));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mExtraData));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mFontFormat));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mAlignment));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mParagraphFormat));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mCharacterFormat));
        elements.Add(new FormField(PdfNamedAction.b("", 2), mLevel));
        return (FormField[])elements.ToArray(typeof(FormField));
    }

    /// <summary>
    /// Writes alignment first, then paragraph and then character formatting, skipping any that is
    /// null, so before ApplyListLevel has run nothing is written. NumberFormat, TabStops, Suffix
    /// and the numeric fields are not written here.
    /// </summary>
    internal void ApplyToTarget(ElementWriter writer, RenderContext2 context)
    {
        if (mAlignment != null)
        {
            mAlignment.Apply(writer);
        }

        if (mParagraphFormat != null)
        {
            mParagraphFormat.WriteActions(writer, context);
        }

        if (mCharacterFormat != null)
        {
            mCharacterFormat.WriteActions(writer, context);
        }
    }
}
