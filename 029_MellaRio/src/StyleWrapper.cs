/// <summary>
/// Wraps an OptionBase with a CellKind4, kind 6 by default. The copying constructors take settings
/// from another OptionBase through luy, and Enabled reads and writes the inherited lun field.
/// </summary>
internal class StyleWrapper : OptionBase
{
    public StyleWrapper()
    {
        this.kind = (CellKind4) 6;
    }

    public StyleWrapper(CellKind4 kind)
    {
        this.kind = kind;
    }

    internal StyleWrapper(CellKind4 kind, OptionBase source)
    {
        this.kind = kind;
        this.luy(source);
    }

    internal StyleWrapper(OptionBase source)
    {
        this.kind = source.lux();
        this.luy(source);
    }

    public bool Enabled
    {
        get
        {
            return this.lun;
        }
        set
        {
            this.lun = value;
        }
    }
}
