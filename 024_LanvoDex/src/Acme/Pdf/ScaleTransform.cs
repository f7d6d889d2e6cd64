/*
 * Scales a color's fourth channel by the transform's scale value.
 */
namespace Acme.Pdf{
internal class ScaleTransform : ColorTransform
{
    public override Color Transform(Color A_0)
    {
        // Channels one to three are copied unchanged, while channel four is multiplied by the
        // scale before ToChannel converts it; for example, a scale of 0.5 halves it.
        return new Color
            (A_0.GetChannel1(), A_0.GetChannel2(), A_0.GetChannel3(), ColorMath.ToChannel(A_0.GetChannel4() * GetScale().GetValue()));
    }

    protected override ColorTransform Create()
    {
        return new ScaleTransform();
    }
}}
