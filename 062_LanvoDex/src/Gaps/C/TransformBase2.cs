// The spacing measure of the basic text layout (line spacing, space before and after of a paragraph): 015 ScalingTransform (a share of the tallest run) and ListDataSource (fixed points) derive from it; 015 ParagraphLayout measures its paragraph with it.
internal abstract class TransformBase2
{
    public abstract double Measure(ElementCollectionBase element);
}
