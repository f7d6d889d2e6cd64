/*
 * Keeps a paragraph's left, right, first-line and hanging indents, each in two forms: an spr55
 * value and a character-based spr412 value. ApplySprm fills the fields from property codes.
 * WriteProperties emits the set values as key-value entries through a ContentBuilder. The entry
 * method lists all eight fields in a fixed order.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ParagraphProperties : ContentElement2
{
    /// <summary>
    /// Each field stays null until a property code sets it. WriteProperties skips null fields,
    /// except that left and right entries are still written.
    /// </summary>
    private spr55 leftIndent;
    private spr412 leftIndentChars;
    private spr55 rightIndent;
    private spr412 rightIndentChars;
    private spr55 hangingIndent;
    private spr412 hangingIndentChars;
    private spr55 firstLineIndent;
    private spr412 firstLineIndentChars;

    public spr55 LeftIndent
    {
        get
        {
            return this.leftIndent;
        }
        set
        {
            this.leftIndent = value;
        }
    }

    /// <summary>
    /// Reads the operand from the first two bytes of OperandData as a signed 16-bit value and
    /// stores it in the field for its code. A later code for the same field replaces the earlier
    /// value. Any code not listed returns false and changes nothing.
    /// </summary>
    internal bool ApplySprm(Sprm sprm)
    {
        bool flag = true;
        SprmEnum code = (SprmEnum) sprm.Operand.zlw();
        switch (code)
        {
            case SprmEnum.sprmPDxaRight:
            case SprmEnum.sprmPDxaRight80:
                this.rightIndent = new spr55(BitConverter.ToInt16(sprm.OperandData, 0));
                break;

            // The plain, 80 and nest left-indent codes all set the same LeftIndent, so the last
            // one applied wins.
            case SprmEnum.sprmPDxaLeft:
            case SprmEnum.sprmPDxaLeft80:
            case SprmEnum.sprmPNest:
            case SprmEnum.sprmPNest80:
                this.LeftIndent = new spr55(BitConverter.ToInt16(sprm.OperandData, 0));
                break;

            case SprmEnum.sprmPDxaLeft1:
            case SprmEnum.sprmPDxaLeft180:
            {
                short num = BitConverter.ToInt16(sprm.OperandData, 0);
                // The sign picks the field: -360 is stored as a hanging indent of 360, while 360
                // or 0 becomes a first-line indent. The other field keeps whatever it held before.
                if (num < 0)
                {
                    this.hangingIndent = new spr55(-num);
                }
                else
                {
                    this.firstLineIndent = new spr55(num);
                }
                break;
            }

            case SprmEnum.sprmPDxcRight:
                this.rightIndentChars = new spr412(BitConverter.ToInt16(sprm.OperandData, 0));
                break;

            case SprmEnum.sprmPDxcLeft:
                this.leftIndentChars = new spr412(BitConverter.ToInt16(sprm.OperandData, 0));
                break;

            case SprmEnum.sprmPDxcLeft1:
                this.firstLineIndentChars = new spr412(BitConverter.ToInt16(sprm.OperandData, 0));
                break;

            default:
                flag = false;
                break;
        }
        return flag;
    }

    /// <summary>
    /// Left and right entries are written only when kind is null or equals the string from
    /// PdfNamedAction.b. In that case they are always written, with an empty value if neither form
    /// is set.
    /// </summary>
    internal void WriteProperties(ContentBuilder builder, Document2 document, string kind)
    {
        string left = null;
        string right = null;
        if (kind == null || kind == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            left = "";
            if (this.leftIndent != null)
            {
                left = NumberFormat2.alto(this.leftIndent.annf());
            }
            // The character form is assigned second, so when both forms are set it replaces the
            // spr55 value. For example, an alug() of 200 is written as 24.
            if (this.leftIndentChars != null)
            {
                left = NumberFormat2.alto(this.leftIndentChars.alug() * 0.12f);
            }
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), left));
        }
        if (kind == null || kind == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            right = "";
            if (this.rightIndent != null)
            {
                right = NumberFormat2.alto(this.rightIndent.annf());
            }
            if (this.rightIndentChars != null)
            {
                right = NumberFormat2.alto(this.rightIndentChars.alug() * 0.12f);
            }
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), right));
        }
        // First-line and hanging entries ignore kind and are written only for fields that are set.
        // If both forms are present, both are written.
        if (this.firstLineIndent != null)
        {
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormat2.alto(this.firstLineIndent.annf())));
        }
        if (this.firstLineIndentChars != null)
        {
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormat2.alto(this.firstLineIndentChars.alug() * 0.12f)));
        }
        if (this.hangingIndent != null)
        {
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormat2.alto(this.hangingIndent.annf())));
        }
        if (this.hangingIndentChars != null)
        {
            builder.ajkz(new KeyValueEntry(LanvoDex.Actions.PdfNamedAction.b("", 4), NumberFormat2.alto(this.hangingIndentChars.alug() * 0.12f)));
        }
    }

    /// <summary>
    /// Returns all eight indent fields as entries in a fixed order, with null fields included, each
    /// cast to ActionObject.
    /// </summary>
    public ActionEntry2[] __n5feceb66ffc86f38d952786c()
    {
        ArrayList list = new ArrayList();
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.leftIndent));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.leftIndentChars));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.rightIndent));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.rightIndentChars));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.hangingIndent));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.hangingIndentChars));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.firstLineIndent));
        list.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 12), (ActionObject) this.firstLineIndentChars));
        return (ActionEntry2[]) list.ToArray(typeof(ActionEntry2));
    }

    /// <summary>
    /// Always returns an empty array, never null.
    /// </summary>
    public ActionEntry[] GetSubEntries()
    {
        return new ActionEntry[0];
    }
}
