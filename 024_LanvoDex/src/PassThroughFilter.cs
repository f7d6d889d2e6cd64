/// <summary>
/// Apply passes krl() to akfc on the pen's wft(), and Clone returns a new instance after handing it
/// to krj.
/// </summary>
internal class PassThroughFilter : ImageFilter
{
    public override void Apply(PdfPen2 pen)
    {
        pen.wft().akfc(krl());
    }

    public override ImageFilter Clone()
    {
        PassThroughFilter m = new PassThroughFilter();
        krj(m);
        return m;
    }
}
