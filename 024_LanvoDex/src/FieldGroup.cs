/*
 * Groups up to eight BorderElement slots into one property node. GetEntries reports all eight
 * slots, including empty ones. WriteFields passes only the non-null slots to
 * TableBorderHandler.WriteBorderMerged, one call at a time. Every call shares the same writer,
 * reference table, part set and cell options.
 */
using System.Collections;

internal class FieldGroup : PropertyBase
{
    #region Fields.Private

    /// <summary>
    /// Each field is an independent slot and any of them may be null: GetEntries keeps null slots,
    /// and WriteFields skips them.
    /// </summary>
    private BorderElement mainField;
    private BorderElement nextField;
    private BorderElement thirdField;
    private BorderElement fourthField;
    private BorderElement fifthField;
    private BorderElement sixthField;
    private BorderElement seventhField;
    private BorderElement eighthField;

    #endregion

    #region Properties.Public

    public BorderElement MainField
    {
        get { return mainField; }
        set { mainField = value; }
    }

    public BorderElement NextField
    {
        get { return nextField; }
        set { nextField = value; }
    }

    public BorderElement ThirdField
    {
        get { return thirdField; }
        set { thirdField = value; }
    }

    public BorderElement FourthField
    {
        get { return fourthField; }
        set { fourthField = value; }
    }

    public BorderElement SeventhField
    {
        get { return seventhField; }
        set { seventhField = value; }
    }

    public BorderElement EighthField
    {
        get { return eighthField; }
        set { eighthField = value; }
    }

    #endregion

    #region Methods.Public

    /// <summary>
    /// Returns a new empty array rather than null, so callers can iterate the result without
    /// checking for null.
    /// </summary>
    public override ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Always produces eight entries in field order, main through eighth, with no null filtering.
    /// Every key comes from the same PdfNamedAction.b call.
    /// </summary>
    public override NamedActionItem[] GetEntries()
    {
        int __tempValue0 = 5;
        ArrayList list = new ArrayList();
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.mainField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.nextField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.thirdField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.fourthField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.fifthField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.sixthField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.seventhField));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.eighthField));
        return (NamedActionItem[])list.ToArray(typeof(NamedActionItem));
    }

    #endregion

    #region Methods.Internal

    /// <summary>
    /// Writes each present slot through TableBorderHandler.WriteBorderMerged with the flag argument
    /// set to true. The writer, reference table, part set and options are passed along without
    /// change.
    /// </summary>
    internal void WriteFields(ElementContainer2 writer,
        RenderContext document,
        AttributeNode refTable,
        DocumentPartSet cryptMan,
        CellInfo options)
    {
        // This value feeds the final argument of every WriteBorderMerged call below, so every slot
        // that is written receives the same final argument.
        int __tempValue0 = 14;
        // Slots are written in the order sixth, fifth, main, next, fourth, third. This differs
        // from the field and entry order, and reordering these blocks changes the sequence in
        // which the writer receives output.
        if (sixthField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                sixthField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
        if (fifthField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                fifthField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
        if (mainField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                mainField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
        if (nextField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                nextField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
        if (fourthField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                fourthField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
        if (thirdField != null)
        {
            TableBorderHandler.WriteBorderMerged(writer,
                thirdField,
                true,
                refTable,
                cryptMan,
                options,
                LanvoDex.Actions.PdfNamedAction.b("", __tempValue0));
        }
    }

    #endregion
}
