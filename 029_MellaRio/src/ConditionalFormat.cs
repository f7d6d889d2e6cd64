internal partial class ConditionalFormat : MellaRio.Core.Spreadsheet.XlsObject, MellaRio.Core.IConditionalFormat
{
    #region Constructor

    /// <summary>
    /// The base constructor runs first with the parent context and the wrapped object.
    /// InitialiseFields runs next, and then the differential format index is stored. Nothing here
    /// checks that index against the size of the collection that GetFormatsAt(0) returns, so a bad
    /// index only surfaces when a delegating property is first read.
    /// </summary>
    internal ConditionalFormat(IApplicationContext parent, object o, int DifferentialFormatIndex)
        : base(parent, o)
    {
        // This call comes before the index is assigned, so nothing set up inside InitialiseFields
        // can rely on m_DifferentialFormatIndex yet.
        InitialiseFields();
        m_DifferentialFormatIndex = DifferentialFormatIndex;
    }

    #endregion

    #region IConditional Format Implementation
    /// <summary>
    /// The position of this object's entry in the collection returned by
    /// m_WorkSheet.GetFormatsAt(0). Every delegating getter and the two R1C1 setters index with it.
    /// </summary>
    private int m_DifferentialFormatIndex;
    /// <summary>
    /// The source of nearly every value this class exposes. Each delegating property dereferences
    /// it on every access, so it must be non-null before any of them is used.
    /// </summary>
    private SheetConditionalFormats m_WorkSheet;
    /// <summary>
    /// Priority is the only state kept on this object rather than in the shared format entry. It
    /// stays -1 until a caller assigns it, and any int is accepted because the setter does no range
    /// check.
    /// </summary>
    private int m_Priority = -1;
    #endregion

    #region Common overrides

    /// <summary>
    /// Called once, from the constructor, before m_DifferentialFormatIndex is set.
    /// </summary>
    private void InitialiseFields()
    {


    }

    #endregion

    #region IConditionalFormat Members

    /// <summary>
    /// This getter and the others below share one pattern: they fetch GetFormatsAt(0) on every read
    /// and take the entry at m_DifferentialFormatIndex. Nothing is cached, so each read reflects
    /// that entry's state at that moment, including changes made through other objects that point
    /// at the same entry.
    /// </summary>
    MellaRio.ConditionalFormatType MellaRio.Core.IConditionalFormat.FormatType
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FormatType;
        }
        set
        {
        }
    }

    /// <summary>
    /// Unlike the neighbouring properties, Priority reads and writes m_Priority only, and it is
    /// never passed to or taken from the shared format entry.
    /// </summary>
    int MellaRio.Core.IConditionalFormat.Priority
    {
        get
        {
            return m_Priority;
        }
        set
        {
            m_Priority = value;
        }
    }

    /// <summary>
    /// The comparison operator is read from the same shared entry as FirstFormula and SecondFormula
    /// below, so all three describe one rule.
    /// </summary>
    MellaRio.ComparisonOperatorType MellaRio.Core.IConditionalFormat.Operator
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].Operator;
        }
        set
        {

        }
    }


    /// <summary>
    /// The font style flags (bold, italic, strike-through, super- and subscript) each read one
    /// field of the shared entry directly.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsBold
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsBold;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsItalic
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsItalic;
        }
        set
        {

        }
    }

    /// <summary>
    /// Font colour is exposed twice, as a named palette value and as a System.Drawing.Color. Both
    /// are read from the shared entry independently, and this class does not convert one into the
    /// other.
    /// </summary>
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.FontKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FontKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.FontColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FontColor;
        }
        set
        {

        }
    }

    MellaRio.FontUnderlineType MellaRio.Core.IConditionalFormat.Underline
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].Underline;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsStrikeThrough
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsStrikeThrough;
        }
        set
        {

        }
    }

    /// <summary>
    /// Each of the four borders exposes a palette colour, an RGB colour and a line style. All
    /// twelve follow the same read-through pattern, taken from the same entry.
    /// </summary>
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.LeftBorderKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].LeftBorderKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.LeftBorderColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].LeftBorderColor;
        }
        set
        {

        }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.LeftBorderStyle
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].LeftBorderStyle;
        }
        set
        {

        }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.RightBorderKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].RightBorderKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.RightBorderColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].RightBorderColor;
        }
        set
        {

        }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.RightBorderStyle
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].RightBorderStyle;
        }
        set
        {
            
        }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.TopBorderKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].TopBorderKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.TopBorderColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].TopBorderColor;
        }
        set
        {

        }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.TopBorderStyle
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].TopBorderStyle;
        }
        set
        {

        }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BottomBorderKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].BottomBorderKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.BottomBorderColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].BottomBorderColor;
        }
        set
        {

        }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.BottomBorderStyle
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].BottomBorderStyle;
        }
        set
        {

        }
    }

    /// <summary>
    /// FirstFormula and FirstFormulaR1C1 are separate fields on the shared entry, so any agreement
    /// between the two depends on that entry and not on this class.
    /// </summary>
    string MellaRio.Core.IConditionalFormat.FirstFormula
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FirstFormula;
        }
        set
        {

        }
    }

    /// <summary>
    /// The setter writes straight into the shared entry. Other readers of GetFormatsAt(0) at this
    /// index therefore see the new formula at once, and this object's own getter returns it on the
    /// next read.
    /// </summary>
    string MellaRio.Core.IConditionalFormat.FirstFormulaR1C1
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FirstFormulaR1C1;
        }
        set
        {
            m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FirstFormulaR1C1 = value;
        }
    }

    string MellaRio.Core.IConditionalFormat.SecondFormula
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].SecondFormula;
        }
        set
        {

        }
    }

    string MellaRio.Core.IConditionalFormat.SecondFormulaR1C1
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].SecondFormulaR1C1;
        }
        // Like FirstFormulaR1C1, this writes into the shared entry rather than into a field of
        // this object.
        set
        {
            m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].SecondFormulaR1C1 = value;
        }
    }

    /// <summary>
    /// KnownColor and Color read a pair of fields on the shared entry that is distinct from the
    /// font, border and background pairs.
    /// </summary>
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.KnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].KnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.Color
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].Color;
        }
        set
        {

        }
    }

    /// <summary>
    /// The background fill is described by BackKnownColor, BackColor and FillPattern, each read
    /// separately from the shared entry.
    /// </summary>
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BackKnownColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].BackKnownColor;
        }
        set
        {

        }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.BackColor
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].BackColor;
        }
        set
        {

        }
    }

    MellaRio.ExcelPatternType MellaRio.Core.IConditionalFormat.FillPattern
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].FillPattern;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsSuperScript
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsSuperScript;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsSubScript
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsSubScript;
        }
        set
        {
            
        }
    }
    /// <summary>
    /// The ...Present flags read from the shared entry whether each group of formatting applies:
    /// font, border, pattern, font colour and background colour.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsFontFormatPresent
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsFontFormatPresent;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsBorderFormatPresent
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsBorderFormatPresent;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsPatternFormatPresent
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsPatternFormatPresent;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsFontColorPresent
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsFontColorPresent;
        }
        set
        {

        }
    }

    /// <summary>
    /// This returns the same value as the IsBackgroundColorPresent interface property below. That
    /// property is an explicit interface implementation, reachable only through an
    /// IConditionalFormat reference, so this public method lets code holding a ConditionalFormat
    /// read the flag without a cast.
    /// </summary>
    public bool GetBackgroundColorPresent()
    {
        return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsBackgroundColorPresent;
    }

    public void SetBackgroundColorPresent(bool value)
    {

    }

    bool MellaRio.Core.IConditionalFormat.IsBackgroundColorPresent
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsBackgroundColorPresent;
        }
        set
        {

        }
    }

    /// <summary>
    /// The four ...BorderModified flags are read per side from the shared entry.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsLeftBorderModified
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsLeftBorderModified;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsRightBorderModified
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsRightBorderModified;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsTopBorderModified
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsTopBorderModified;
        }
        set
        {

        }
    }

    bool MellaRio.Core.IConditionalFormat.IsBottomBorderModified
    {
        get
        {
            return m_WorkSheet.GetFormatsAt(0)[m_DifferentialFormatIndex].IsBottomBorderModified;
        }
        set
        {

        }
    }

    /// <summary>
    /// These three properties are get-only, and each returns null here, so callers must check for
    /// null before using the result.
    /// </summary>
    MellaRio.DataBar MellaRio.Core.IConditionalFormat.DataBar
    {
        get { return null; }
    }

    MellaRio.IconSet MellaRio.Core.IConditionalFormat.IconSet
    {
        get { return null; }
    }

    MellaRio.ColorScale MellaRio.Core.IConditionalFormat.ColorScale
    {
        get { return null; }
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    #endregion
}
