using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Drawing;

internal partial class ExtendedCellFormat : CellFormat
{
    /// <summary>
    /// Gets or sets back ground color
    /// </summary>
    internal Color BackgroundColor
    {
        get
        {
            return BackColor;
        }
        set
        {
            BackColor = value;
        }
    }

    /// <summary>
    /// Gets or sets shading foreground color
    /// </summary>
    internal Color ForegroundColor
    {
        get
        {
            return ForeColor;
        }
        set
        {
            ForeColor = value;
        }
    }

    /// <summary>
    /// Gets or sets texture style
    /// </summary>
    internal TextureStyle Texture
    {
        get
        {
            return TextureStyle;
        }
        set
        {
            TextureStyle = value;
        }
    }

    #region Misc

    internal Borders Borders
    {
        get { return GetAttribute(1) as Borders; }
    }

    internal Paddings Paddings
    {
        get { return GetAttribute(2) as Paddings; }
    }

    internal WelriTec.Documents.VerticalAlignment VerticalAlignment
    {
        get
        {
            return (WelriTec.Documents.VerticalAlignment)GetAttribute(3060);
        }
        set
        {
            SetAttribute(3060, value);
        }
    }

    internal bool Wrap
    {
        get
        {
            return (bool)this[3180];
        }
        set
        {
            this[3180] = value;
        }
    }
    #endregion

    #region Constructor

    internal ExtendedCellFormat(IDocument doc)
    {

    }

    #endregion

    #region Properties

    internal object GetAttribute(int code)
    {
        MarkUpdated(code);
        return this[code];
    }

    internal void SetAttribute(int code, object val)
    {
        this[code] = val;
    }

    #endregion


    internal void MarkUpdated(int code)
    {
#if WELRITEC_UNSETTLED_PROPERTYUPDATED // FormatBase.IsPropertyUpdated held nowhere; its twins (055 ExtendedCellFormat:110, TableRowFormat:168, ExtendedRowFormat:158, CellFormatSettings:87) all call it as a statement, no body anywhere; GetAttribute goes on with this[code] only
        this.IsPropertyUpdated(code);
#endif
    }

    override internal bool HasValue(int code)
    {
        if (this.HasKey(code))
            return true;

        return false;
    }


}// end of the ExtendedCellFormat class
