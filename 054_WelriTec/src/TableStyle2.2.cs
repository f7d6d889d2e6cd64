/*
 * Holds a table style made of paragraph, cell, frame and border formats, each bound to the style
 * through aok, plus a list format created on first use and a dictionary of FormatRule objects
 * keyed by BorderStyle5. ApplyBaseStyle links the four formats to those of a TableStyle2 base
 * style. Apply copies another style's formats over this one after dropping five properties.
 * GetParagraphProperties reads one property collection of a rule and creates the rule on first
 * request. CloneImpl rebuilds every format and rule for the copy, and Close releases them all and
 * leaves the fields null.
 */
using System;
using System.Collections.Generic;

internal class TableStyle2 : WelriTec.Documents.Style, IStyleCore
{
    private WelriTec.Formatting.ListFormat m_listFormat;
    private CellFormatSettings m_cellSettings;
    private FrameFormat2 m_frameFormat;
    private CellBorders m_cellBorders;
    /// <summary>
    /// Holds one FormatRule per BorderStyle5 key. Entries are added by AddEntry, which throws on a
    /// duplicate key, or by GetProperties, which creates a missing entry on demand.
    /// </summary>
    private Dictionary<BorderStyle5, FormatRule> m_conditions;

    #region Properties
    internal override WelriTec.Formatting.ParagraphFormat ParagraphFormat
    {
        get { return this.m_ParaPr; }
    }
    internal override WelriTec.Formatting.CharacterFormat GetCharacterFormat()
    {
        return this.m_chFormat;
    }
    public WelriTec.Formatting.ParagraphFormat GetParagraphFormat()
    {
        return this.m_ParaPr;
    }
    /// <summary>
    /// The list format is created on the first call and then cached. Close sets the field back to
    /// null, so a later call builds a new one.
    /// </summary>
    public WelriTec.Formatting.ListFormat GetListFormat()
    {
        if (this.m_listFormat == null)
        {
            this.m_listFormat = new WelriTec.Formatting.ListFormat(this.Document, this);
        }
        return this.m_listFormat;
    }
    public CellFormatSettings GetBorders()
    {
        return this.m_cellSettings;
    }
    public FrameFormat2 GetFrameFormat()
    {
        return this.m_frameFormat;
    }
    public CellBorders GetTableBorders()
    {
        return this.m_cellBorders;
    }
    /// <summary>
    /// Returns null when there is no base style or when the base is not a TableStyle2.
    /// </summary>
    internal TableStyle2 GetBaseParagraphStyle()
    {
        return BaseStyle as TableStyle2;
    }
    public override WelriTec.Documents.StyleType StyleType
    {
        get { return WelriTec.Documents.StyleType.TableStyle; }
    }
    internal Dictionary<BorderStyle5, FormatRule> GetEntries()
    {
        return m_conditions;
    }
    #endregion

    /// <summary>
    /// Each format is built for this style's document and then given this style through aok before
    /// use. The list format is not built here but in GetListFormat.
    /// </summary>
    internal TableStyle2(WelriTec.Interface.IDocument doc)
        : base((WelriTec.Document)doc)
    {
        m_conditions = new Dictionary<BorderStyle5, FormatRule>();
        this.m_ParaPr = new WelriTec.Formatting.ParagraphFormat(this.Document);
        this.m_ParaPr.aok(this);
        this.m_cellSettings = new CellFormatSettings(this.Document);
        this.m_cellSettings.aok(this);
        this.m_frameFormat = new FrameFormat2(this.Document);
        this.m_frameFormat.aok(this);
        this.m_cellBorders = new CellBorders(this.Document);
        this.m_cellBorders.aok(this);
    }

    #region Methods

    /// <summary>
    /// Returns null for a missing key instead of throwing, as the dictionary indexer would.
    /// </summary>
    internal FormatRule FindEntry(BorderStyle5 look)
    {
        if (m_conditions.ContainsKey(look))
        {
            return m_conditions[look];
        }
        return null;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if paraType already has a rule. A caller that may
    /// repeat a key should check FindEntry first or use GetProperties.
    /// </summary>
    internal FormatRule AddEntry(BorderStyle5 paraType)
    {
        FormatRule fm = new FormatRule(paraType, Document);
        m_conditions.Add(paraType, fm);
        return fm;
    }
    public override void ApplyBaseStyle(string styleName)
    {
        base.ApplyBaseStyle(styleName);
        // The formats are linked only when the base style is a TableStyle2. Otherwise this call
        // links no base format to any of the four formats.
        if (this.GetBaseParagraphStyle() != null)
        {
            this.m_ParaPr.ApplyBase(this.GetBaseParagraphStyle().GetParagraphFormat());
            m_cellSettings.ApplyBase(this.GetBaseParagraphStyle().GetBorders());
            m_frameFormat.ApplyBase(this.GetBaseParagraphStyle().GetFrameFormat());
            m_cellBorders.ApplyBase(this.GetBaseParagraphStyle().GetTableBorders());
        }
    }

    /// <summary>
    /// 合并样式
    /// </summary>
    internal void Apply(TableStyle2 tabStyle)
    {
        // A null argument leaves this style unchanged. The paragraph format is copied as is. The
        // other three formats first lose the five properties removed by RemoveRevisionProperty, so
        // their earlier values survive only if CopyPropertiesTo writes them again.
        if (tabStyle != null)
        {
            tabStyle.m_ParaPr.CopyPropertiesTo(this.m_ParaPr);
            RemoveRevisionProperty(this.m_cellSettings);
            tabStyle.m_cellSettings.CopyPropertiesTo(this.m_cellSettings);
            RemoveRevisionProperty(this.m_frameFormat);
            tabStyle.m_frameFormat.CopyPropertiesTo(this.m_frameFormat);
            RemoveRevisionProperty(this.m_cellBorders);
            tabStyle.m_cellBorders.CopyPropertiesTo(this.m_cellBorders);
        }
    }
    /// <summary>
    /// 初始化所消除标记修订的属性
    /// </summary>
    private void RemoveRevisionProperty(WelriTec.Formatting.FormatBase fmat)
    {
        fmat.Remove(4340);
        fmat.Remove(4020);
        fmat.Remove(4320);
        fmat.Remove(4300);
        fmat.Remove(4310);
    }
    /// <summary>
    /// 复制
    /// </summary>
    public override WelriTec.Interface.IStyle CloneStyle()
    {
        return (TableStyle2)this.CloneImpl();
    }
    /// <summary>
    /// 获取段落属性
    /// </summary>
    internal WelriTec.Formatting.WordAttrCollection GetParagraphProperties(BorderStyle5 tableLook, AttrKind kind)
    {
        // GetProperties creates and stores a rule when none exists, so even a read adds an entry.
        // For example, asking for RunProperty with a new key leaves m_conditions one entry larger
        // and returns that new rule's RunPr. Any other AttrKind value falls through to the
        // exception below.
        FormatRule prop = GetProperties(tableLook);
        switch (kind)
        {
            case AttrKind.ParagraphProperty:
                return prop.ParaPr;
            case AttrKind.RunProperty:
                return prop.RunPr;
            case AttrKind.SectionProperty:
                return prop.iul();
        }
        throw new InvalidOperationException("Undefined exceptions!");
    }
    /// <summary>
    /// 获取样式段落属性
    /// </summary>
    private FormatRule GetProperties(BorderStyle5 parType)
    {
        FormatRule fm = FindEntry(parType);
        if (fm == null)
        {
            fm = new FormatRule(parType, Document);
            m_conditions.Add(parType, fm);
        }
        return fm;
    }

    protected override object CloneImpl()
    {
        // Each format field is replaced by a new object built for this document. The object is
        // filled by ImportContainer from this style's format and bound to the copy through aok, so
        // the copy and the source share no format instances.
        TableStyle2 style = (TableStyle2)base.CloneImpl();

        style.m_ParaPr = new WelriTec.Formatting.ParagraphFormat(this.Document);
        style.m_ParaPr.ImportContainer(this.GetParagraphFormat());
        // Only the paragraph format also receives jcs with the source format.
        style.m_ParaPr.jcs(this.GetParagraphFormat());
        style.m_ParaPr.aok(style);

        style.m_cellSettings = new CellFormatSettings(this.Document);
        style.m_cellSettings.ImportContainer(GetBorders());
        style.m_cellSettings.aok(style);

        style.m_frameFormat = new FrameFormat2(this.Document);
        style.m_frameFormat.ImportContainer(GetFrameFormat());
        style.m_frameFormat.aok(style);

        style.m_cellBorders = new CellBorders(this.Document);
        style.m_cellBorders.ImportContainer(GetTableBorders());
        style.m_cellBorders.aok(style);

        // The copy gets a fresh dictionary filled with a clone of each rule. Entries whose value
        // is null are not carried over.
        style.m_conditions = new Dictionary<BorderStyle5, FormatRule>();
        if (m_conditions != null && m_conditions.Count > 0)
        {
            foreach (KeyValuePair<BorderStyle5, FormatRule> kp in m_conditions)
            {
                if (kp.Value != null)
                {
                    FormatRule cp = (FormatRule)kp.Value.Clone();
                    if (!style.m_conditions.ContainsKey(kp.Key))
                    {
                        style.m_conditions.Add(kp.Key, cp);
                    }
                }
            }
        }
        return style;
    }

    internal override void Close()
    {
        // Base cleanup runs first. Then each owned format and every rule is closed and its field
        // set to null. The null checks mean a second call repeats only base.Close.
        base.Close();
        if (m_ParaPr != null)
        {
            m_ParaPr.Close();
            m_ParaPr = null;
        }
        if (m_listFormat != null)
        {
            m_listFormat.Close();
            m_listFormat = null;
        }
        if (m_cellSettings != null)
        {
            m_cellSettings.Close();
            m_cellSettings = null;
        }
        if (m_frameFormat != null)
        {
            m_frameFormat.Close();
            m_frameFormat = null;
        }
        if (m_cellBorders != null)
        {
            m_cellBorders.Close();
            m_cellBorders = null;
        }
        if (m_conditions != null)
        {
            foreach (KeyValuePair<BorderStyle5, FormatRule> kp in m_conditions)
            {
                if (kp.Value != null)
                    kp.Value.Close();
            }
            m_conditions.Clear();
            m_conditions = null;
        }
    }
    #endregion
}
