/*
 * Scales a color's first channel by the transform's scale value.
 */
namespace Acme.Pdf{
internal class ScaleXTransform : ColorTransform
{
    public override Color Transform(Color A_0)
    {
        // Passes the source color alongside the scaled first channel.
        return new Color
            (ColorMath.ToChannel(A_0.GetChannel1() * GetScale().GetValue()), A_0);
    }

    protected override ColorTransform Create()
    {
        return new ScaleXTransform();
    }
}}
