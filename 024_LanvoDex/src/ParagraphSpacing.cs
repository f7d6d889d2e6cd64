/*
 * Collects a paragraph's spacing settings from parsed property entries and writes them out again:
 * space before and after, their automatic toggles, two integer spacing values, and a line-spacing
 * amount with its rule. ReadParagraphSprm decodes the raw bytes of one entry at a time into these
 * fields, so it has to run over a paragraph's entries before WriteParagraphAttributes adds the
 * non-null values to a container, scaling and formatting each one. GetAttributes instead lists
 * every field, set or not, as a named node and picks some names by the configured namespace type.
 * lineSpacingRule is decided together with lineSpacingAmount and controls how that amount is
 * written.
 */
using System;
using System.Collections;

internal class ParagraphSpacing : PropertyBase
{
    /// <summary>
    /// Text forms come from the DescriptionAttribute; NullValue means no rule has been read or set,
    /// and WriteParagraphAttributes handles it the same way as Auto.
    /// </summary>
    internal enum WlineSpacingRuleValue
    {
        [System.ComponentModel.DescriptionAttribute("auto")]
        Auto,
        [System.ComponentModel.DescriptionAttribute("exact")]
        Exact,
        [System.ComponentModel.DescriptionAttribute("at-least")]
        At_least,
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue
    }

    /// <summary>
    /// Fields stay null until read or set; WriteParagraphAttributes skips null ones, while
    /// GetAttributes still lists them.
    /// </summary>
    private TwipsValue spacingBefore;
    private IntegerItem lineSpacing;
    private ToggleProperty autoSpacingBefore;
    private TwipsValue spacingAfter;
    private IntegerItem spacingLine;
    private ToggleProperty autoSpacingAfter;
    private ParagraphSpacing.WlineSpacingRuleValue lineSpacingRule = ParagraphSpacing.WlineSpacingRuleValue.NullValue;
    private TabPosition lineSpacingAmount;
    [System.Runtime.CompilerServices.SpecialName]
    public TwipsValue SpacingBefore()
    {
        return this.spacingBefore;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SpacingBefore(TwipsValue value)
    {
        this.spacingBefore = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public IntegerItem LineSpacing()
    {
        return this.lineSpacing;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacing(IntegerItem value)
    {
        this.lineSpacing = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ToggleProperty AutoSpacingBefore()
    {
        return this.autoSpacingBefore;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AutoSpacingBefore(ToggleProperty value)
    {
        this.autoSpacingBefore = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TwipsValue SpacingAfter()
    {
        return this.spacingAfter;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SpacingAfter(TwipsValue value)
    {
        this.spacingAfter = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public IntegerItem SpacingLine()
    {
        return this.spacingLine;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SpacingLine(IntegerItem value)
    {
        this.spacingLine = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ToggleProperty AutoSpacingAfter()
    {
        return this.autoSpacingAfter;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AutoSpacingAfter(ToggleProperty value)
    {
        this.autoSpacingAfter = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TabPosition LineSpacingAmount()
    {
        return this.lineSpacingAmount;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacingAmount(TabPosition value)
    {
        this.lineSpacingAmount = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ParagraphSpacing.WlineSpacingRuleValue LineSpacingRule()
    {
        return this.lineSpacingRule;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacingRule(ParagraphSpacing.WlineSpacingRuleValue value)
    {
        this.lineSpacingRule = value;
    }
    /// <summary>
    /// Decodes one entry by its sprm code. It returns true when the code is one of the five spacing
    /// codes handled here, and false with no field changed for any other code.
    /// </summary>
    internal bool ReadParagraphSprm(PrlEntry prl)
    {
        bool result = true;
        switch ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)prl.Sprm.aafc())
        {
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore:
                // The before and after spacing is read as an unsigned 16-bit value from bytes 0
                // and 1, so RawData must hold at least two bytes or BitConverter throws.
                this.SpacingBefore(new TwipsValue((uint)BitConverter.ToUInt16(prl.RawData, 0)));
                return result;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter:
                this.SpacingAfter(new TwipsValue((uint)BitConverter.ToUInt16(prl.RawData, 0)));
                return result;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine:
            {
                // Bytes 0 and 1 hold a signed amount and bytes 2 and 3 a flag word, so four bytes
                // are needed; only a flag value of exactly 1 counts as set.
                short num = BitConverter.ToInt16(prl.RawData, 0);
                bool flag = BitConverter.ToInt16(prl.RawData, 2) == 1;
                // Only the magnitude is stored, e.g. -240 and 240 both store 240, and the sign
                // survives only in the rule chosen below. Math.Abs on a short throws
                // OverflowException for -32768.
                this.LineSpacingAmount(new TabPosition((int)Math.Abs(num)));
                // When the flag is 1 the rule is left as it was, whether that is NullValue or a
                // value from an earlier entry.
                if (flag)
                {
                    break;
                }
                // Without the flag, a zero or negative amount gives Exact and a positive one
                // At_least, e.g. -240 gives Exact with amount 240, while 240 gives At_least.
                if (num <= 0)
                {
                    this.LineSpacingRule(ParagraphSpacing.WlineSpacingRuleValue.Exact);
                    break;
                }
                this.LineSpacingRule(ParagraphSpacing.WlineSpacingRuleValue.At_least);
                break;
            }
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFDyaBeforeAuto:
                // The toggle is built from the first byte alone.
                this.AutoSpacingBefore(new ToggleProperty((int)prl.RawData[0]));
                break;
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFDyaAfterAuto:
                this.AutoSpacingAfter(new ToggleProperty((int)prl.RawData[0]));
                break;
            default:
                return false;
        }
        return result;
    }
    /// <summary>
    /// Adds one container entry per set field. Both spacing blocks are skipped when name equals the
    /// comparison string, while the line-spacing part runs whatever the name is.
    /// </summary>
    internal void WriteParagraphAttributes(ElementContainer2 container, string name)
    {
        if (name != LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            if (this.spacingBefore != null)
            {
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatDecimalWithSuffix(this.spacingBefore.ygh())));
            }
            if (this.lineSpacing != null)
            {
                // The integer spacing value is scaled by 0.12 before formatting, e.g. 100 gives
                // 12; the same scaling applies to spacingLine below.
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatDecimalWithSuffix((float)this.lineSpacing.GetValue() * 0.12f)));
            }
            // The automatic-spacing entry is added both when the toggle was never set and when
            // aogp() returns false; only a toggle whose aogp() is true suppresses it.
            if (this.autoSpacingBefore == null || !this.autoSpacingBefore.aogp())
            {
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4)));
            }
        }
        if (name != LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            if (this.spacingAfter != null)
            {
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatDecimalWithSuffix(this.spacingAfter.ygh())));
            }
            if (this.spacingLine != null)
            {
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatDecimalWithSuffix((float)this.spacingLine.GetValue() * 0.12f)));
            }
            if (this.autoSpacingAfter == null || !this.autoSpacingAfter.aogp())
            {
                container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4)));
            }
        }
        // The rule decides how the amount is written. Exact writes the aogb() value as an integer
        // with suffix and returns, At_least writes nothing, and Auto or NullValue fall through to
        // the scaled decimal below.
        if (this.lineSpacingAmount != null)
        {
            switch (this.lineSpacingRule)
            {
                case ParagraphSpacing.WlineSpacingRuleValue.Exact:
                    container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatIntegerWithSuffix(this.lineSpacingAmount.aogb())));
                    return;
                case ParagraphSpacing.WlineSpacingRuleValue.At_least:
                    return;
            }
            // The amount is scaled by 0.0956, e.g. an aogb() value of 240 gives about 22.944
            // before FormatDecimal.
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormatter.FormatDecimal(this.lineSpacingAmount.aogb() * 0.0956f)));
        }
    }
    /// <summary>
    /// Paragraph spacing has no child items, so an empty array is returned rather than null.
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }
    /// <summary>
    /// Returns eight nodes in a fixed field order, including null fields and a NullValue rule. flag
    /// is true when the configured namespace type is OpenXml, and it selects between two names for
    /// five of the nodes.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        bool flag = ConfigurationManager.agqj().agqi() == ConfigurationManager.NamespacesType.OpenXml;
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.spacingBefore));
        arrayList.Add(new ChildNode(flag ? LanvoDex.Actions.PdfNamedAction.b("", 10) : LanvoDex.Actions.PdfNamedAction.b("", 10), this.lineSpacing));
        arrayList.Add(new ChildNode(flag ? LanvoDex.Actions.PdfNamedAction.b("", 10) : LanvoDex.Actions.PdfNamedAction.b("", 10), this.autoSpacingBefore));
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.spacingAfter));
        arrayList.Add(new ChildNode(flag ? LanvoDex.Actions.PdfNamedAction.b("", 10) : LanvoDex.Actions.PdfNamedAction.b("", 10), this.spacingLine));
        arrayList.Add(new ChildNode(flag ? LanvoDex.Actions.PdfNamedAction.b("", 10) : LanvoDex.Actions.PdfNamedAction.b("", 10), this.autoSpacingAfter));
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 10), this.lineSpacingAmount));
        arrayList.Add(new ChildNode(flag ? LanvoDex.Actions.PdfNamedAction.b("", 10) : LanvoDex.Actions.PdfNamedAction.b("", 10), this.lineSpacingRule));
        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }
}
