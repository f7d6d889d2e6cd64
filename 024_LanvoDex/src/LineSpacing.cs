/*
 * Holds paragraph spacing before and after, plus a line spacing value and its rule, filled from
 * binary property modifiers and written back out as attributes. ApplySprm reads each handled
 * opcode's operand bytes into the matching field through the paired setters; any other opcode
 * returns false and changes nothing. WriteAttributes adds a spacing attribute to a node for each
 * set field, converting units by fixed factors. BuildAttributes returns all eight fields as
 * key/value pairs in a fixed order, null ones included, and no child items are produced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class LineSpacing : ElementBase
{
    /// <summary>
    /// Rule for reading the line spacing value; each member's Description carries its text form,
    /// and NullValue marks a rule that was never set.
    /// </summary>
    internal enum WlineSpacingRuleValue
    {
        [Description("auto")]
        Auto = 0,
        [Description("exact")]
        Exact = 1,
        [Description("at-least")]
        At_least = 2,
        [Description("null value")]
        NullValue = 3
    }
    /// <summary>
    /// Each field stays null until ApplySprm or a setter assigns it; WriteAttributes skips null
    /// spacing and line fields, but treats a null auto field the same as one whose check returns
    /// false.
    /// </summary>
    private Twips beforeSpacing;
    private MergeSpan beforeLines;
    private CellMargin beforeAuto;
    private Twips afterSpacing;
    private MergeSpan afterLines;
    private CellMargin afterAuto;
    private ProviderBase lineSpacing;
    /// <summary>
    /// Starts at NullValue, so an unset rule falls to the default branch of WriteAttributes, which
    /// scales the line value.
    /// </summary>
    private LineSpacing.WlineSpacingRuleValue lineSpacingRule = LineSpacing.WlineSpacingRuleValue.NullValue;

    /// <summary>
    /// The method pairs below act as getter and setter for each field, with no checks; passing null
    /// clears the field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Twips BeforeSpacing()
    {
        return this.beforeSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BeforeSpacing(Twips value)
    {
        this.beforeSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MergeSpan BeforeLines()
    {
        return this.beforeLines;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BeforeLines(MergeSpan value)
    {
        this.beforeLines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellMargin BeforeAuto()
    {
        return this.beforeAuto;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BeforeAuto(CellMargin value)
    {
        this.beforeAuto = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Twips AfterSpacing()
    {
        return this.afterSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AfterSpacing(Twips value)
    {
        this.afterSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MergeSpan AfterLines()
    {
        return this.afterLines;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AfterLines(MergeSpan value)
    {
        this.afterLines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellMargin AfterAuto()
    {
        return this.afterAuto;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AfterAuto(CellMargin value)
    {
        this.afterAuto = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ProviderBase LineSpacing2()
    {
        return this.lineSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacing2(ProviderBase value)
    {
        this.lineSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LineSpacing.WlineSpacingRuleValue LineSpacingRule()
    {
        return this.lineSpacingRule;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacingRule(LineSpacing.WlineSpacingRuleValue value)
    {
        this.lineSpacingRule = value;
    }

    /// <summary>
    /// Returns true when the opcode is one of the five handled here and its value was stored, false
    /// otherwise with every field left as it was.
    /// </summary>
    internal bool ApplySprm(sprᵽ sprm)
    {
        bool flag = true;
        switch ((SprmEnum)sprm.ᜀ().ᜀ())
        {
            case SprmEnum.sprmPFDyaBeforeAuto:
                {
                    // Only the first operand byte is used, widened to int.
                    this.BeforeAuto(new CellMargin((int)sprm.ᜃ()[0]));
                    break;
                }
            case SprmEnum.sprmPFDyaAfterAuto:
                {
                    this.AfterAuto(new CellMargin((int)sprm.ᜃ()[0]));
                    break;
                }
            case SprmEnum.sprmPDyaLine:
                {
                    // The operand holds two 16-bit values: a signed line measure at offset 0 and a
                    // second value at offset 2; the magnitude of the first is stored and its sign
                    // picks the rule.
                    short num = BitConverter.ToInt16(sprm.ᜃ(), 0);
                    bool flag2 = BitConverter.ToInt16(sprm.ᜃ(), 2) == 1;
                    this.LineSpacing2(new ProviderBase((int)Math.Abs(num)));
                    // When the second value is 1 the rule is left unchanged, initially NullValue;
                    // otherwise positive gives At_least and zero or negative gives Exact, so 240
                    // stores 240 with At_least and -240 stores 240 with Exact.
                    if (!flag2)
                    {
                        if (num > 0)
                        {
                            this.LineSpacingRule(LineSpacing.WlineSpacingRuleValue.At_least);
                        }
                        else
                        {
                            this.LineSpacingRule(LineSpacing.WlineSpacingRuleValue.Exact);
                        }
                    }
                    break;
                }
            case SprmEnum.sprmPDyaBefore:
                {
                    // The operand is read as unsigned 16-bit, so the stored spacing is never
                    // negative: bytes giving 0xFFFF become 65535.
                    this.BeforeSpacing(new Twips((uint)BitConverter.ToUInt16(sprm.ᜃ(), 0)));
                    break;
                }
            case SprmEnum.sprmPDyaAfter:
                {
                    this.AfterSpacing(new Twips((uint)BitConverter.ToUInt16(sprm.ᜃ(), 0)));
                    break;
                }
            // Unhandled opcodes are reported back through the result rather than raising an error.
            default:
                flag = false;
                break;
        }
        return flag;
    }

    internal void WriteAttributes(ContentNode node, string name)
    {
        // Every key below is decoded with this same argument.
        int newSprm = 10;

        // Each spacing attribute is added only when its field is set and the decoded key differs
        // from name; ToPoints converts the stored value before formatting.
        if (this.beforeSpacing != null && PdfNamedAction.DecodeString("", newSprm) != name)
        {
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm),
                           FormatUtil.ᜁ(this.beforeSpacing.ToPoints())));
        }

        if (this.beforeLines != null && PdfNamedAction.DecodeString("", newSprm) != name)
        {
            // The number taken from beforeLines is scaled by 0.12 before formatting, so a value of
            // 100 is written as 12.
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm),
                           FormatUtil.ᜁ(this.beforeLines.ᜂ() * 0.12f)));
        }

        // Unlike the entries around it, this one is written when beforeAuto is null or its check
        // returns false, so an element with no auto setting still gets it; only a true check
        // suppresses it.
        if (PdfNamedAction.DecodeString("", newSprm) != name &&
            (this.beforeAuto == null || !this.beforeAuto.ᜂ()))
        {
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm), PdfNamedAction.DecodeString("", newSprm)));
        }

        // The after entries mirror the before ones in the same order, with the same conditions and
        // conversions.
        if (this.afterSpacing != null && PdfNamedAction.DecodeString("", newSprm) != name)
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm),
                           FormatUtil.ᜁ(this.afterSpacing.ToPoints())));

        if (this.afterLines != null && PdfNamedAction.DecodeString("", newSprm) != name)
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm),
                           FormatUtil.ᜁ(this.afterLines.ᜂ() * 0.12f)));

        if (PdfNamedAction.DecodeString("", newSprm) != name &&
            (this.afterAuto == null || !this.afterAuto.ᜂ()))
            node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm), PdfNamedAction.DecodeString("", newSprm)));

        // Nothing about line spacing is written while lineSpacing is null, whatever the rule.
        if (this.lineSpacing != null)
        {
            switch (this.lineSpacingRule)
            {
                case LineSpacing.WlineSpacingRuleValue.Exact:
                    // Exact writes the stored magnitude through FormatUtil with no scaling.
                    node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm), FormatUtil.ᜁ(this.lineSpacing.ᜃ())));
                    break;
                case LineSpacing.WlineSpacingRuleValue.At_least:
                    break;
                default:
                    node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", newSprm), FormatUtil.ᜂ(this.lineSpacing.ᜃ() * 0.0956f)));
                    break;
            }
        }
    }

    /// <summary>
    /// Entries follow the field order: three before entries, three after entries, the line value,
    /// then the rule; fields are cast to sprᩞ and added even when null.
    /// </summary>
    public sprṀ[] BuildAttributes()
    {
        // True when the OpenXml namespace type is selected; the conditional entries choose their
        // key from it.
        bool flag = OpenXmlOptions.ᜀ().ᜂ() == OpenXmlOptions.NamespacesType.OpenXml;
        List<sprṀ> list = new List<sprṀ>();

        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.beforeSpacing));
        list.Add(new sprṀ(flag ? PdfNamedAction.DecodeString("", 18) : PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.beforeLines));
        list.Add(new sprṀ(flag ? PdfNamedAction.DecodeString("", 18) : PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.beforeAuto));
        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.afterSpacing));
        list.Add(new sprṀ(flag ? PdfNamedAction.DecodeString("", 18) : PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.afterLines));
        list.Add(new sprṀ(flag ? PdfNamedAction.DecodeString("", 18) : PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.afterAuto));
        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 18),
                                (sprᩞ)this.lineSpacing));
        list.Add(new sprṀ(flag ? PdfNamedAction.DecodeString("", 18) : PdfNamedAction.DecodeString("", 18),
                                this.lineSpacingRule));
        return list.ToArray();
    }

    /// <summary>
    /// Explicit ElementBase member that forwards to BuildAttributes.
    /// </summary>
    sprṀ[] ElementBase.ᜀ()
    {
        return this.BuildAttributes();
    }

    /// <summary>
    /// Line spacing has no child items, so a fresh empty array is returned.
    /// </summary>
    public spr᷏[] BuildChildItems()
    {
        return new spr᷏[0];
    }

    spr᷏[] ElementBase.ᜁ()
    {
        return this.BuildChildItems();
    }
}
