/*
 * Holds a section's page size and orientation, which are filled from sprm records by TryApplySprm
 * or set directly through the properties. Margins can only be set through the Margins property.
 * GetProperties reports all four values, and WriteTo emits the width and then the height, each
 * converted from twips to inches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.ComponentModel;
using System.Collections;

internal class PageSettings : ActionBase2
{
    internal enum WpageOrientationValue
    {
        [Description("portrait")]
        Portrait,
        [Description("landscape")]
        Landscape,
        [Description("null value")]
        NullValue
    }

    private UnsignedTwips pageWidth;

    private UnsignedTwips pageHeight;

    private ActionTarget margins;

    /// <summary>
    /// NullValue marks an orientation that no sprm or setter has supplied yet.
    /// </summary>
    private WpageOrientationValue orientation = WpageOrientationValue.NullValue;

    /// <summary>
    /// Handles the orientation, page width and page height sprms, and returns false for any other,
    /// leaving all fields unchanged.
    /// </summary>
    internal bool TryApplySprm(SprmRecord Prl)
    {
        switch ((SprmEnum) Prl.Descriptor().zmo())
        {
            case SprmEnum.sprmSBOrientation:
                // The operand byte maps by enum position: 0 gives Portrait, 1 gives Landscape and
                // 2 gives NullValue.
                this.orientation = (WpageOrientationValue) Prl.Bytes()[0];
                break;

            case SprmEnum.sprmSXaPage:
                // The first two operand bytes hold the width in twips as an unsigned 16-bit value,
                // so the largest width it can carry is 65535.
                this.pageWidth = new UnsignedTwips((uint) BitConverter.ToUInt16(Prl.Bytes(), 0));
                break;

            case SprmEnum.sprmSYaPage:
                this.pageHeight = new UnsignedTwips((uint) BitConverter.ToUInt16(Prl.Bytes(), 0));
                break;

            default:
                return false;
        }
        return true;
    }

    public UnsignedTwips PageWidth
    {
        get
        {
            return this.pageWidth;
        }
        set
        {
            this.pageWidth = value;
        }
    }

    public UnsignedTwips PageHeight
    {
        get
        {
            return this.pageHeight;
        }
        set
        {
            this.pageHeight = value;
        }
    }

    public WpageOrientationValue Orientation
    {
        get
        {
            return this.orientation;
        }
        set
        {
            this.orientation = value;
        }
    }

    public ActionTarget Margins
    {
        get
        {
            return this.margins;
        }
        set
        {
            this.margins = value;
        }
    }

    /// <summary>
    /// Items come in a fixed order: width, height, orientation, then margins. A field never set is
    /// passed as its default.
    /// </summary>
    public ActionItem[] GetProperties()
    {
        const int stringIndex = 4;

        ArrayList list = new ArrayList();

        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.pageWidth));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.pageHeight));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.orientation));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.margins));

        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }

    public ActionEntry[] GetChildren()
    {
        return new ActionEntry[0];
    }

    internal void WriteTo(ContentWriter4 writer, PageContext context)
    {
        int stringIndex = 15;

        // Dividing by 1440 converts twips to inches, and the float cast keeps the fraction, so
        // 12240 twips gives 8.5 rather than 8.
        writer.ajlp(new DrawCommand(PdfNamedAction.b("", stringIndex), PositionFactory.alug((float)this.pageWidth.xnt() / 1440f)));
        writer.ajlp(new DrawCommand(PdfNamedAction.b("", stringIndex), PositionFactory.alug((float)this.pageHeight.xnt() / 1440f)));
    }
}
