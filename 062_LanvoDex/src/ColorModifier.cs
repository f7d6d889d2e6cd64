// The DrawingML colour modifier (tint, shade, gamma, hue ... steps), written from its callers: ItemGroup applies each as
// color = modifier.Modify(color); RenderStepBase and its subclasses (AlphaScale, GammaTransform, HueWrap, ...) implement it
// and copy it through Clone(); fills, effects and theme colour groups pass it on.
internal interface ColorModifier
{
    ColorModifier Clone();

    ArgbColor Modify(ArgbColor color);
}
