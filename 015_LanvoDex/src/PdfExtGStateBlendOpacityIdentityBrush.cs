/// <summary>
/// Transform returns a new ResourcesTransparency that keeps the mask, soft mask and matrix and adds
/// this effect's opacity, scaled from 0–1 to 0–255 and rounded, to the existing opacity.
/// </summary>
class PdfExtGStateBlendOpacityIdentityBrush : ColorEffect
{
    protected override ColorEffect CreateEmpty()
    {
        return new PdfExtGStateBlendOpacityIdentityBrush();
    }

    public override ResourcesTransparency Transform(ResourcesTransparency graphicStateValues)
    {
        // For example, an Opacity value of 0.2 adds 51 (255 × 0.2) to the incoming opacity; the
        // sum is not clamped here.
        return new ResourcesTransparency(graphicStateValues.Mask(), graphicStateValues.Smask(), graphicStateValues.Opacity() + MathHelper.Round(255d * Opacity().Value()), graphicStateValues.Matrix());
    }
}
