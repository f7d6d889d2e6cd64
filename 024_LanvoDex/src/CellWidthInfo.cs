using System;
using System.Linq;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Holds the four cell widths read from the cell padding sprms of a table.
/// </summary>
internal class CellWidthInfo : PropertyBase2, ElementBase
{
    PreferredWidth firstCellWidth;
    /// <summary>
    /// The width read for the side flagged by the first bit.
    /// </summary>
    public PreferredWidth FirstCellWidth
    {
        get
        {
            return this.firstCellWidth;
        }
        set
        {
            this.firstCellWidth = value;
        }
    }

    PreferredWidth secondCellWidth;

    /// <summary>
    /// The width read for the side flagged by the second bit.
    /// </summary>
    public PreferredWidth SecondCellWidth
    {
        get
        {
            return this.secondCellWidth;
        }
        set
        {
            this.secondCellWidth = value;
        }
    }

    PreferredWidth thirdCellWidth;

    /// <summary>
    /// The width read for the side flagged by the third bit.
    /// </summary>
    public PreferredWidth ThirdCellWidth
    {
        get
        {
            return this.thirdCellWidth;
        }
        set
        {
            this.thirdCellWidth = value;
        }
    }

    PreferredWidth fourthCellWidth;

    /// <summary>
    /// The width read for the side flagged by the fourth bit.
    /// </summary>
    public PreferredWidth FourthCellWidth
    {
        get
        {
            return this.fourthCellWidth;
        }
        set
        {
            this.fourthCellWidth = value;
        }
    }

    /// <summary>
    /// Determines whether a cell padding sprm has been read.
    /// </summary>
    bool cellPaddingDefault;

    internal bool TryReadSprm(SprmRecord Sprm)
    {
        bool handle = true;
        switch ((SprmEnum)Sprm.Type.Value)
        {
            case SprmEnum.sprmTCellPadding:
            case SprmEnum.sprmTCellPaddingDefault:
                {
                    byte sides = Sprm.Arguments[3];

                    if ((sides & 1) == 1)
                    {
                        firstCellWidth = new PreferredWidth((PreferredWidth.OmltableWidthPropertyType)(int)Sprm.Arguments[4], BitConverter.ToInt16(Sprm.Arguments, 5));
                    }
                    if ((sides & 2) == 2)
                    {
                        secondCellWidth = new PreferredWidth((PreferredWidth.OmltableWidthPropertyType)(int)Sprm.Arguments[4], BitConverter.ToInt16(Sprm.Arguments, 5));
                    }
                    if ((sides & 4) == 4)
                    {
                        thirdCellWidth = new PreferredWidth((PreferredWidth.OmltableWidthPropertyType)(int)Sprm.Arguments[4], BitConverter.ToInt16(Sprm.Arguments, 5));
                    }
                    if ((sides & 8) == 8)
                    {
                        fourthCellWidth = new PreferredWidth((PreferredWidth.OmltableWidthPropertyType)(int)Sprm.Arguments[4], BitConverter.ToInt16(Sprm.Arguments, 5));
                    }
                }
                break;
            default:
                handle = false;
                break;
        }

        if (handle && !cellPaddingDefault)
        {
            cellPaddingDefault = true;
        }

        return handle;
    }

    /// <summary>
    /// Gets a value indicating whether a cell padding sprm has been read
    /// </summary>
    /// <returns>True if a cell padding sprm has been read, otherwise false</returns>
    public bool HasAutoWidth()
    {
        return this.cellPaddingDefault;
    }

    /// <summary>
    /// Gets the sprms of this object.
    /// </summary>
    /// <returns>return an empty array of sprm objects.</returns>
    public SprmValue[] GetSprms()
    {
        return new SprmValue[0];
    }

    /// <summary>
    /// Gets the attributes of this object.
    /// </summary>
    /// <returns>Return an array holding the four cell widths in order.</returns>
    public SprmElement[] GetAttributes()
    {
        ArrayList sprms = new ArrayList();

        sprms.Add(new SprmElement(PdfNamedAction.DecodeString("", 14), firstCellWidth));
        sprms.Add(new SprmElement(PdfNamedAction.DecodeString("", 14), secondCellWidth));
        sprms.Add(new SprmElement(PdfNamedAction.DecodeString("", 14), thirdCellWidth));
        sprms.Add(new SprmElement(PdfNamedAction.DecodeString("", 14), fourthCellWidth));

        return (SprmElement[])sprms.ToArray(typeof(SprmElement));
    }

    /// <summary>
    /// Writes the cell widths that are set into the given node.
    /// </summary>
    /// <param name="node">The node which receives the width items.</param>
    internal void WriteCellWidths(ContentNode node)
    {
        for (int i = 6; i < 10; i++)
        {
            switch (i)
            {
                case 6:
                    {
                        if (firstCellWidth != null)
                        {
                            node.AddItem(new SprmAttribute(PdfNamedAction.DecodeString("", 7),
                                CellStyle2.FormatWidth(firstCellWidth.WidthType, firstCellWidth.TSpace.Value)));
                        }
                    }
                    break;
                case 7:
                    {
                        if (secondCellWidth != null)
                        {
                            node.AddItem(new SprmAttribute(PdfNamedAction.DecodeString("", 7),
                                CellStyle2.FormatWidth(secondCellWidth.WidthType, secondCellWidth.TSpace.Value)));
                        }
                    }
                    break;
                case 8:
                    {
                        if (thirdCellWidth != null)
                        {
                            node.AddItem(new SprmAttribute(PdfNamedAction.DecodeString("", 7),
                                CellStyle2.FormatWidth(thirdCellWidth.WidthType, thirdCellWidth.TSpace.Value)));
                        }
                    }
                    break;
                case 9:
                    {
                        if (fourthCellWidth != null)
                        {
                            node.AddItem(new SprmAttribute(PdfNamedAction.DecodeString("", 7),
                                CellStyle2.FormatWidth(fourthCellWidth.WidthType, fourthCellWidth.TSpace.Value)));
                        }
                    }
                    break;
            }
        }
    }
}
