/*
 * Holds one justification setting for a paragraph or table, fills it from a single
 * property-modifier record, and writes it out. ReadSprm sets Value from the record's operand
 * according to which of four modifier codes the record carries. Apply then turns the stored Value
 * into one ActionEntry, plus a second entry for Distribute, and hands them to the writer. Value
 * starts as NullValue, so calling Apply before any successful read goes down Apply's default
 * branch.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class Justification : ActionBase4
{
    /// <summary>
    /// Alignment values as stored in Value; each member's Description carries its text name, and
    /// NullValue marks that nothing was read or set.
    /// </summary>
    internal enum WjcValue
    {
        [Description("left")]
        Left,

        [Description("center")]
        Center,

        [Description("right")]
        Right,

        [Description("both")]
        Both,

        [Description("medium-kashida")]
        Medium_kashida,

        [Description("distribute")]
        Distribute,

        [Description("list-tab")]
        List_tab,

        [Description("high-kashida")]
        High_kashida,

        [Description("low-kashida")]
        Low_kashida,

        [Description("thai-distribute")]
        Thai_distribute,

        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// Defaults to NullValue, which Apply handles in the same branch as Medium_kashida.
    /// </summary>
    private WjcValue mWjc = WjcValue.NullValue;
    #region Property Accessors

    public WjcValue Value
    {
        get
        {
            return mWjc;
        }
        set
        {
            mWjc = value;
        }
    }
    #endregion

    /// <summary>
    /// Returns true whenever the record carries one of the four justification codes handled below,
    /// even if its operand matches none of the listed cases; in that case Value keeps what it held
    /// before. Any other code returns false and leaves Value untouched. The operand array must hold
    /// at least one byte for the paragraph codes and two for the table codes, or the indexing or
    /// BitConverter throws.
    /// </summary>
    internal bool ReadSprm(SprmRecord sourcePapx)
    {
        bool returnValue = true;
        SprmEnum sourcePropertyModifier = (SprmEnum)sourcePapx.Sprm().aaff();
        switch (sourcePropertyModifier)
        {
            case SprmEnum.sprmPJc:
                // The paragraph code reads only the first operand byte; for example 4 maps to
                // Distribute and 8 to Thai_distribute, while 9 and up change nothing.
                switch (sourcePapx.OperandData()[0])
                {
                    case 0:
                        Value = WjcValue.Left;
                        break;
                    case 1:
                        Value = WjcValue.Center;
                        break;
                    case 2:
                        Value = WjcValue.Right;
                        break;
                    case 3:
                        Value = WjcValue.Both;
                        break;
                    case 4:
                        Value = WjcValue.Distribute;
                        break;
                    case 5:
                        Value = WjcValue.List_tab;
                        break;
                    case 6:
                        Value = WjcValue.High_kashida;
                        break;
                    case 7:
                        Value = WjcValue.Low_kashida;
                        break;
                    case 8:
                        Value = WjcValue.Thai_distribute;
                        break;
                }
                break;
            // The older paragraph code numbers differently from 3 upward: 3, 4 and 5 give
            // Low_kashida, Medium_kashida and High_kashida. So the same byte 4 that means
            // Distribute above means Medium_kashida here, and this is the only path that sets
            // Medium_kashida.
            case SprmEnum.sprmPJc80:
                switch (sourcePapx.OperandData()[0])
                {
                    case 0:
                        Value = WjcValue.Left;
                        break;
                    case 1:
                        Value = WjcValue.Center;
                        break;
                    case 2:
                        Value = WjcValue.Right;
                        break;
                    case 3:
                        Value = WjcValue.Low_kashida;
                        break;
                    case 4:
                        Value = WjcValue.Medium_kashida;
                        break;
                    case 5:
                        Value = WjcValue.High_kashida;
                        break;
                }

                break;
            case SprmEnum.sprmTJc:
                // Table codes read a two-byte unsigned value in the platform's byte order, and
                // only 0, 1 and 2 are mapped; a value of 3 leaves Value unchanged, though the
                // method still returns true.
                switch (System.BitConverter.ToUInt16(sourcePapx.OperandData(), 0))
                {
                    case (ushort)0:
                        Value = WjcValue.Left;
                        break;
                    case (ushort)1:
                        Value = WjcValue.Center;
                        break;
                    case (ushort)2:
                        Value = WjcValue.Right;
                        break;
                }
                break;
            // Handled exactly like sprmTJc, with the same three mapped values.
            case SprmEnum.sprmTJc90:
                switch (System.BitConverter.ToUInt16(sourcePapx.OperandData(), 0))
                {
                    case (ushort)0:
                        Value = WjcValue.Left;
                        break;
                    case (ushort)1:
                        Value = WjcValue.Center;
                        break;
                    case (ushort)2:
                        Value = WjcValue.Right;
                        break;
                }
                break;
            default:
                returnValue = false;
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// Builds one entry, picks a second argument for it from Value through agot, and writes it.
    /// Both and Distribute share a branch. Medium_kashida shares the default branch with List_tab,
    /// High_kashida, Low_kashida, Thai_distribute and NullValue.
    /// </summary>
    internal void Apply(ElementWriter writer)
    {
        ActionEntry entry = new ActionEntry(PdfNamedAction.b("", 9));
        switch (Value)
        {
            case WjcValue.Left:
                entry.agot(PdfNamedAction.b("", 9));
                break;
            case WjcValue.Center:
                entry.agot(PdfNamedAction.b("", 9));
                break;
            case WjcValue.Right:
                entry.agot(PdfNamedAction.b("", 9));
                break;
            case WjcValue.Both:
            case WjcValue.Distribute:
                entry.agot(PdfNamedAction.b("", 9));
                break;
            case WjcValue.Medium_kashida:
            default:
                entry.agot(PdfNamedAction.b("", 9));
                break;
        }
        writer.akem(entry);
        // Only Distribute gets an extra entry, and it is written after the main one, so the two
        // reach the writer in this order.
        if (Value == WjcValue.Distribute)
        {
            writer.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
        }
    }

    #region PropertyNode Members

    /// <summary>
    /// Exposes the stored value as a single node, NullValue included.
    /// </summary>
    public ChildNode[] GetPropertyNodes()
    {
        return new ChildNode[] { new ChildNode(PdfNamedAction.b("", 14), mWjc) };
    }

    /// <summary>
    /// Has no child fields, so a new empty array is returned on every call.
    /// </summary>
    public FormField[] GetChildren()
    {
        return new FormField[0];
    }

    #endregion
}
