/// <summary>
/// Holds two CieBasedABC values and streams them in a fixed order, primary then secondary; the
/// constructor creates both so ReadFields has objects to fill.
/// </summary>
internal class AnnotationPair : RecordBase
{
    private CieBasedABC primary;
    private CieBasedABC secondary;

    public CieBasedABC Primary
    {
        get { return primary; }
        set { primary = value; }
    }

    public CieBasedABC Secondary
    {
        get { return secondary; }
        set { secondary = value; }
    }

    protected override void ReadFields(System.IO.BinaryReader br)
    {
        // Must mirror the order in WriteFields, or stored data loads into the wrong slots.
        primary.Read(br);
        secondary.Read(br);
    }
    protected override void WriteFields(System.IO.BinaryWriter bw)
    {
        primary.Write(bw);
        secondary.Write(bw);
    }
    public AnnotationPair()
    {
        primary = new CieBasedABC();
        secondary = new CieBasedABC();
    }
}
