/*
 * Keeps four optional width values for a table cell and fills them from cell-padding sprm records.
 * ApplySprm decodes each record and marks the object once a padding sprm is accepted, which
 * HasCellPadding then reports. WriteActions emits one entry per width that has been set, and
 * GetNamedProperties pairs all four widths with names.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableCellProperties : PropertyModifierBase, ActionBase4
{
    private TableWidth preferredWidth;
    private TableWidth cellWidth;
    private TableWidth spacingBefore;
    private TableWidth spacingAfter;
    /// <summary>
    /// Becomes true after the first recognized padding sprm and is never reset; it stays false if
    /// only unrecognized sprms arrive.
    /// </summary>
    private bool paddingApplied;

    public TableWidth PreferredWidth
    {
        get { return preferredWidth; }
        set { preferredWidth = value; }
    }

    public TableWidth CellWidth
    {
        get { return cellWidth; }
        set { cellWidth = value; }
    }

    public TableWidth SpacingBefore
    {
        get { return spacingBefore; }
        set { spacingBefore = value; }
    }

    public TableWidth SpacingAfter
    {
        get { return spacingAfter; }
        set { spacingAfter = value; }
    }

    /// <summary>
    /// Returns true only for the two cell-padding sprm kinds; any other kind changes nothing and
    /// returns false.
    /// </summary>
    internal bool ApplySprm(SprmRecord A_0)
    {
        bool a = true;
        SprmEnum c = (SprmEnum)A_0.Sprm.aaff();

        switch (c)
        {
            case SprmEnum.sprmTCellPadding:
            case SprmEnum.sprmTCellPaddingDefault:
                // Each of the low four bits of this byte picks a target: 1 is preferredWidth, 2 is
                // cellWidth, 4 is spacingBefore and 8 is spacingAfter. Every selected target gets
                // the same type from byte 4 and the same 16-bit value from bytes 5 and 6. For
                // example, 0x05 sets both preferredWidth and spacingBefore.
                byte b = A_0.OperandData[3];

                if ((b & 1) == 1)
                {
                    preferredWidth = new TableWidth((TableWidth.OmltableWidthPropertyType)A_0.OperandData[4], BitConverter.ToInt16(A_0.OperandData, 5));
                }

                if ((b & 2) == 2)
                {
                    cellWidth = new TableWidth((TableWidth.OmltableWidthPropertyType)A_0.OperandData[4], BitConverter.ToInt16(A_0.OperandData, 5));
                }

                if ((b & 4) == 4)
                {
                    spacingBefore = new TableWidth((TableWidth.OmltableWidthPropertyType)A_0.OperandData[4], BitConverter.ToInt16(A_0.OperandData, 5));
                }

                if ((b & 8) == 8)
                {
                    spacingAfter = new TableWidth((TableWidth.OmltableWidthPropertyType)A_0.OperandData[4], BitConverter.ToInt16(A_0.OperandData, 5));
                }
                break;

            default:
                a = false;
                break;
        }

        if (!a)
        {
            return a;
        }

        // A recognized sprm whose flag byte has none of the four bits set still reaches here and
        // sets the flag.
        paddingApplied = true;
        return a;
    }

    public bool HasCellPadding()
    {
        return paddingApplied;
    }

    /// <summary>
    /// This object has no child rows, so it always returns an empty array.
    /// </summary>
    public ChildNode[] GetTableRows()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Returns all four entries in a fixed order, whether or not each width has been set.
    /// </summary>
    public FormField[] GetNamedProperties()
    {
        ArrayList a = new ArrayList();

        a.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 16), (ActionBase4)preferredWidth));

        a.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 16), (ActionBase4)cellWidth));

        a.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 16), (ActionBase4)spacingBefore));

        a.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 16), (ActionBase4)spacingAfter));

        return (FormField[])a.ToArray(typeof(FormField));
    }

    /// <summary>
    /// Widths that were never set are skipped, so zero to four entries are written, in the same
    /// order as the fields.
    /// </summary>
    internal void WriteActions(ElementWriter A_0)
    {
        if (preferredWidth != null)
        {
            A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), TableProperties.FormatWidth(preferredWidth.lkk(), preferredWidth.lki().amno())));
        }

        if (cellWidth != null)
        {
            A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), TableProperties.FormatWidth(cellWidth.lkk(), cellWidth.lki().amno())));
        }

        if (spacingBefore != null)
        {
            A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), TableProperties.FormatWidth(spacingBefore.lkk(), spacingBefore.lki().amno())));
        }

        if (spacingAfter != null)
        {
            A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), TableProperties.FormatWidth(spacingAfter.lkk(), spacingAfter.lki().amno())));
        }
    }
}
