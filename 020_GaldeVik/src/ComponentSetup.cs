/// <summary>
/// Fills the action list with four steps in a fixed order, the third wrapping the supplied
/// binarizer.
/// </summary>
internal class ComponentSetup : ActionList
{
    internal ComponentSetup(ImageBinarizer2 binarizer)
    {
        this.Add(new BitmapGrayscaleConverter());
        this.Add(new PredictiveEncoder());
        this.Add(new BinarizerPipeline(binarizer));
        this.Add(new ConnectorRouter());
    }
}
