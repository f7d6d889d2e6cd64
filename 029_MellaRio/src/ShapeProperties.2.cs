internal partial class ShapeProperties : BorderSettings
{
    /// <summary>
    /// Passes the same buffer as both the first and the third base argument, and tags this node as
    /// NodeKind2.Shape.
    /// </summary>
    internal ShapeProperties(CellBuffer buffer) : base(buffer, NodeKind2.Shape, buffer)
    {
    }

    /// <summary>
    /// Copies settings from source through the inherited flw, passing the options on unchanged.
    /// </summary>
    internal void CopyFrom(ShapeProperties source, CopyOptions options)
    {
        this.flw(source, options);
    }

    /// <summary>
    /// Each property reads and writes one numbered entry through fng().ajtp(): the getter passes
    /// the id to wht and casts the result to the enum, and the setter casts the enum to int and
    /// stores it with CommandType.Default.
    /// </summary>
    public ColorOption PrimaryColor
    {
        get
        {
            return (ColorOption) this.fng().ajtp().wht((ushort) 464, 0);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 464, CommandType.Default, (int) value);
        }
    }

    /// <summary>
    /// Line and fill getters pass 1 as the second argument to wht, where the color getters pass 0.
    /// </summary>
    public LineOption PrimaryLine
    {
        get
        {
            return (LineOption) this.fng().ajtp().wht((ushort) 466, 1);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 466, CommandType.Default, (int) value);
        }
    }

    public FillOption PrimaryFill
    {
        get
        {
            return (FillOption) this.fng().ajtp().wht((ushort) 467, 1);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 467, CommandType.Default, (int) value);
        }
    }

    /// <summary>
    /// Secondary color uses id 465, next to 464 for the primary; lines use 466 and 468, and fills
    /// use 467 and 469.
    /// </summary>
    public ColorOption SecondaryColor
    {
        get
        {
            return (ColorOption) this.fng().ajtp().wht((ushort) 465, 0);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 465, CommandType.Default, (int) value);
        }
    }

    public LineOption SecondaryLine
    {
        get
        {
            return (LineOption) this.fng().ajtp().wht((ushort) 468, 1);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 468, CommandType.Default, (int) value);
        }
    }

    public FillOption SecondaryFill
    {
        get
        {
            return (FillOption) this.fng().ajtp().wht((ushort) 469, 1);
        }
        set
        {
            this.fng().ajtp().whu((ushort) 469, CommandType.Default, (int) value);
        }
    }
}
