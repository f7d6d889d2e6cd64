/// <summary>
/// Passes each visited element to the IEffectSink along with the ColorModifier given at
/// construction. Images go to Export after their file format is detected from their PNG bytes,
/// while paths go straight to the sink's path method.
/// </summary>
internal class ExportVisitor : ElementVisitor
{
    private readonly ColorModifier colorModifier;
    private readonly IEffectSink effectSink;
    internal ExportVisitor(IEffectSink sink, ColorModifier modifier)
    {
        effectSink = sink;
        colorModifier = modifier;
    }

    internal override void __n5feceb66ffc86f38d952786c(PngImage image)
    {
        {
            LanvoDex.General.Paper.Base.FileFormat format = ImageFileHelper.DetectFileFormat(image.ToPngBytes());
            effectSink.Export(image, format, colorModifier);
            return;
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(PathGeometry2 path)
    {
        {
            effectSink.__n6b86b273ff34fce19d6b804e(path, colorModifier);
            return;
        }
    }
}
