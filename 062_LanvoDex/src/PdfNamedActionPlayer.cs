/// <summary>
/// Offsets holds ten integer shifts, zero by default, that ContentWriter adds to record values, and
/// PdfDocumentModel allocates two 256-entry ushort arrays named Forward and Backward.
/// </summary>
internal class Offsets
{
    public int Alpha;
    public int Beta;
    public int Gamma;
    public int Delta;
    public int Epsilon;
    public int Zeta;
    public int Eta;
    public int Theta;
    public int Iota;
    public int Kappa;

    public Offsets()
    {
    }
}

internal class PdfDocumentModel
{
    internal ushort[] Forward;
    internal ushort[] Backward;

    public PdfDocumentModel()
    {
        Forward = new ushort[0x100];
        Backward = new ushort[0x100];
    }
}
