internal partial class ShapeProperties
{
    /// <summary>
    /// Each private field is set once by the FontFormat constructor, and afterwards changes only
    /// through its property, which adds no checks.
    /// </summary>
    private System.Drawing.Color tint;
    private bool isLocked;
    private bool isSelected;
    private bool isDashed;
    private bool isFilled;
    private bool isGradient;
    private string label;
    private double thickness;
    private UnderlineStyle outline;

    /// <summary>
    /// Holds the font the values were read from; it stays null after the parameterless constructor
    /// or a null font.
    /// </summary>
    internal FontFormat source;
    /// <summary>
    /// Starts true and is overwritten only when a font is given, from its formatData.IsSystem().
    /// </summary>
    internal bool valid = true;

    internal System.Drawing.Color Tint
    {
        get
        {
            return tint;
        }
        set
        {
            tint = value;
        }
    }

    internal bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }

    internal bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
        }
    }

    internal bool IsDashed
    {
        get
        {
            return isDashed;
        }
        set
        {
            isDashed = value;
        }
    }

    internal bool IsFilled
    {
        get
        {
            return isFilled;
        }
        set
        {
            isFilled = value;
        }
    }

    internal bool IsGradient
    {
        get
        {
            return isGradient;
        }
        set
        {
            isGradient = value;
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    internal double Thickness
    {
        get
        {
            return thickness;
        }
        set
        {
            thickness = value;
        }
    }

    internal UnderlineStyle Outline
    {
        get
        {
            return outline;
        }
        set
        {
            outline = value;
        }
    }

    /// <summary>
    /// Leaves every field at its default: tint is the default Color, the flags are false, label is
    /// null, thickness is 0 and valid is true.
    /// </summary>
    internal ShapeProperties()
    {
    }

    internal ShapeProperties(FontFormat font)
    {
        // A null font leaves the object exactly as the parameterless constructor would.
        if (font != null)
        {
            this.source = font;
            this.valid = font.formatData.IsSystem();
            this.tint = font.Color();
            // The flags are filled from the font's style queries in this fixed pairing: IsBold to
            // isLocked, IsItalic to isSelected, IsStrikeout to isDashed, IsSubscript to isFilled
            // and IsSuperscript to isGradient.
            this.isLocked = font.IsBold();
            this.isSelected = font.IsItalic();
            this.isDashed = font.IsStrikeout();
            this.isFilled = font.IsSubscript();
            this.isGradient = font.IsSuperscript();
            this.label = font.FontName();
            this.thickness = font.Size();
            // The value from UnderlineKind is cast straight to UnderlineStyle with no range check,
            // so a number outside that enum is kept as it is.
            this.outline = (UnderlineStyle)font.UnderlineKind();
        }
    }
}
