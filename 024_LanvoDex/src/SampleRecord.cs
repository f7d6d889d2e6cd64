/// <summary>
/// Plain mutable record of one float factor and sixteen short fields, all public, each defaulting
/// to zero until a caller assigns it.
/// </summary>
internal class SampleRecord
{
    public float Factor;
    public short Alpha;
    public short Beta;
    public short Gamma;
    public short Delta;
    public short Epsilon;
    public short Zeta;
    public short Eta;
    public short Theta;
    public short Iota;
    public short Kappa;
    public short Lambda;
    public short Mu;
    public short Nu;
    public short Xi;
    public short Omicron;
    public short Pi;
}
