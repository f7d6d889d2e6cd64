/*
 * Holds a paragraph or table alignment, decodes it from property modifier entries and writes it
 * out as drawing entries. ParseSprm recognizes four sprm codes, maps the operand in RawData to an
 * alignment, and reports false for any other code without changing the value. ExportAlignment
 * turns the current value into one entry, adding a second one for Distribute. Until a recognized
 * operand sets it, the alignment stays NullValue.
 */
using LanvoDex.Actions;

internal class PropertyAlignmentHandler : PropertyBase
{
    /// <summary>
    /// Each member carries a Description text; NullValue marks that no alignment has been read.
    /// </summary>
    internal enum WjcValue
    {
        [System.ComponentModel.Description("left")]
        Left,
        [System.ComponentModel.Description("center")]
        Center,
        [System.ComponentModel.Description("right")]
        Right,
        [System.ComponentModel.Description("both")]
        Both,
        [System.ComponentModel.Description("medium-kashida")]
        Medium_kashida,
        [System.ComponentModel.Description("distribute")]
        Distribute,
        [System.ComponentModel.Description("list-tab")]
        List_tab,
        [System.ComponentModel.Description("high-kashida")]
        High_kashida,
        [System.ComponentModel.Description("low-kashida")]
        Low_kashida,
        [System.ComponentModel.Description("thai-distribute")]
        Thai_distribute,
        [System.ComponentModel.Description("null value")]
        NullValue
    }

    private WjcValue alignment = WjcValue.NullValue;

    public WjcValue Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    /// <summary>
    /// Returns true for any of the four recognized codes even when the operand has no mapping; in
    /// that case the alignment keeps its previous value.
    /// </summary>
    internal bool ParseSprm(PrlEntry prl)
    {
        bool handled = true;
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm =
            (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)prl.Sprm.GetCode();
        if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc80)
        {
            // The older paragraph code uses its own byte scheme: 3, 4 and 5 give low, medium and
            // high kashida, so byte 3 means Low_kashida here but Both under sprmPJc.
            byte oldValue = prl.RawData[0];
            switch (oldValue)
            {
                case 0:
                    alignment = WjcValue.Left;
                    break;
                case 1:
                    alignment = WjcValue.Center;
                    break;
                case 2:
                    alignment = WjcValue.Right;
                    break;
                case 3:
                    alignment = WjcValue.Low_kashida;
                    break;
                case 4:
                    alignment = WjcValue.Medium_kashida;
                    break;
                case 5:
                    alignment = WjcValue.High_kashida;
                    break;
                default:
                    break;
            }
        }
        else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc)
        {
            // Bytes 0 to 8 are mapped; any larger byte leaves the alignment unchanged.
            byte value = prl.RawData[0];
            switch (value)
            {
                case 0:
                    alignment = WjcValue.Left;
                    break;
                case 1:
                    alignment = WjcValue.Center;
                    break;
                case 2:
                    alignment = WjcValue.Right;
                    break;
                case 3:
                    alignment = WjcValue.Both;
                    break;
                case 4:
                    alignment = WjcValue.Distribute;
                    break;
                case 5:
                    alignment = WjcValue.List_tab;
                    break;
                case 6:
                    alignment = WjcValue.High_kashida;
                    break;
                case 7:
                    alignment = WjcValue.Low_kashida;
                    break;
                case 8:
                    alignment = WjcValue.Thai_distribute;
                    break;
            }
        }
        else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc90 || sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc)
        {
            // Both table codes take a 16-bit operand from the first two bytes, so RawData must
            // hold at least two bytes; only 0, 1 and 2 are mapped.
            ushort tableValue = System.BitConverter.ToUInt16(prl.RawData, 0);
            switch (tableValue)
            {
                case 0:
                    alignment = WjcValue.Left;
                    break;
                case 1:
                    alignment = WjcValue.Center;
                    break;
                case 2:
                    alignment = WjcValue.Right;
                    break;
            }
        }
        else
        {
            handled = false;
        }
        return handled;
    }

    internal void ExportAlignment(ElementContainer2 container)
    {
        // Exactly one alignment entry is added whatever the value, including NullValue.
        PdfEntry entry = new PdfEntry(PdfNamedAction.b("", 10));
        switch (alignment)
        {
            case WjcValue.Left:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
            case WjcValue.Center:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
            case WjcValue.Right:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
            case WjcValue.Both:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
            // Medium_kashida shares the default branch with every value lacking its own case, such
            // as NullValue, List_tab, Thai_distribute and the other kashida values.
            case WjcValue.Medium_kashida:
            default:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
            case WjcValue.Distribute:
                entry.SetValue(PdfNamedAction.b("", 10));
                break;
        }
        container.AddDrawing(entry);
        // Distribute is the only value that adds a second entry, appended after the alignment
        // entry.
        if (alignment == WjcValue.Distribute)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10)));
    }

    /// <summary>
    /// Reports the current alignment, NullValue included, as the single attribute; the handler has
    /// no children.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        return new ChildNode[] { new ChildNode(PdfNamedAction.b("", 14), alignment) };
    }

    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }
}
