using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
    /// <summary>
    /// Determines whether a drawing element is placed behind or in front of text.
    /// </summary>
    /// <param name="element">validated element</param>
    /// <returns>whether the element is behind or in front of text</returns>
    private bool IsBehindOrInFrontOfText(IHasIdentity element)
    {
        // A picture that is neither behind nor in front of text still falls through to the shape
        // check below, so the result never depends on the picture test alone.
        DocPicture picture = (object)element as DocPicture;
        if (picture != null)
        {
            if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return true;
            }
        }
        ShapeObject shape = (object)element as ShapeObject;
        if (shape == null)
        {
            return false;
        }
        return shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText
            || shape.TextWrappingStyle == TextWrappingStyle.Behind;
    }

    /// <summary>
    /// Gets the height the line need to have reserved for drawing,
    /// given a formatting result for drawing elements descended from it.
    /// </summary>
    /// <param name="node">the layout node of the line</param>
    /// <param name="exactHeightLine">whether the line must be exact height</param>
    /// <returns>the height of drawing line.</returns>
    private float GetLineSpacing(LayoutNode node, ref bool exactHeightLine)
    {
        float height = 0f;
        // The -1 start value is passed by reference and may be overwritten; only the returned
        // height and the rule are used here.
        float mulLineSpacing = -1f;
        LineSpacingRule ruler = LineSpacingRule.Multiple;
        height = ComputeLineHeight(node, ref ruler, ref mulLineSpacing);
        // Only the Exactly rule sets the flag; other rules leave the caller's value unchanged, so
        // it is never reset to false here.
        if (ruler == LineSpacingRule.Exactly)
        {
            exactHeightLine = true;
        }
        return height;
    }
}
