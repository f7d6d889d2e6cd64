// The spacing measure of the basic text layout (line spacing, space before and after of a paragraph): 015 ScalingTransform (a share of the tallest run) and ListDataSource (fixed points) derive from it; 015 ParagraphLayout measures its paragraph with it, 015 FlowBox sizes a line with it (Transform: the line's ascent, descent and line height under this spacing).
internal abstract class TransformBase2
{
    public abstract double Measure(ElementCollectionBase element);

    public abstract Dimension2 Transform(Dimension2 size);
}
