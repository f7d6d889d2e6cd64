/*
 * Splits the owner's content into lines with TextSplitter2, and the factory groups those lines
 * into segments limited by a WidthComparer built for the given width. Arrange has to run before
 * the other methods give useful results. Until then lines is null and segments is empty.
 * PlaceLines hands each segment to the target and raises its spacing value by an amount taken from
 * the owner's settings, then adjusts the first or last segment and sets the target's height.
 * ApplyJustification and CollectWords also work on the segments that Arrange produced.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LineCollection : LayoutBase
{
    private readonly IResourceHost owner;
    private readonly LayoutFactory layoutFactory;
    private ArrayList lines;
    /// <summary>
    /// Starts as an empty list so the loops over segments do nothing before Arrange runs. Arrange
    /// replaces the list.
    /// </summary>
    private ArrayList segments = new ArrayList();
    public LineCollection(IResourceHost host, LayoutFactory factory)
    {
        owner = host;
        layoutFactory = factory;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Lines()
    {
        return lines;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Segments()
    {
        return segments;
    }
    public void Arrange(double width)
    {
        lines = new TextSplitter2().uyf(Owner());
        // Each call builds the lines and segments again from the owner's current content.
        segments = layoutFactory.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(lines, new WidthComparer(Owner().__n4e07408562bedb8b60ce05c1(), width));
    }
    public void PlaceLines(IMeasured target)
    {
        // The target receives a value computed from the owner before any segments are added.
        target.__n4e07408562bedb8b60ce05c1(Owner().__n4e07408562bedb8b60ce05c1().__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Owner()));
        for (int i = 0; i < segments.Count; i++)
        {
            Matrix2D line = (Matrix2D)segments[i];
            target.__n4e07408562bedb8b60ce05c1(line, Owner().__n4e07408562bedb8b60ce05c1().__n4fc82b26aecb47d2868c4efb());
            // The increase happens after the segment is passed to the target.
            line.__nef2d127de37b942baad06145(line.__nef2d127de37b942baad06145() + Owner().__n4e07408562bedb8b60ce05c1().__n19581e27de7ced00ff1ce50b());
        }
        // This runs after every segment has been increased and before the height is computed and
        // set.
        AdjustEdgeSpacing();
        target.SetHeight(Owner().__n4e07408562bedb8b60ce05c1().__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(Owner()));
    }
    public PathSegment CollectWords()
    {
        Node2 result = new Node2();
        foreach (Matrix2D line in segments)
        {
            result.ets(line.__n2c624232cdd221771294dfbb());
        }
        return result;
    }
    public void ApplyJustification()
    {
        // Only justified alignment with at least one segment changes anything. All other
        // alignments leave the segments as they are.
        if (Owner().__n4e07408562bedb8b60ce05c1().__n7902699be42c8a8e46fbbb45() == TextAlignment.Justified && segments.Count > 0)
        {
            // Every segment is set to Justified, and then the last one is reset to Left.
            foreach (object obj in segments)
            {
                Matrix2D line = (Matrix2D)obj;
                line.__n4b227777d4dd1fc61c6f884f(Owner().__n4e07408562bedb8b60ce05c1().__n7902699be42c8a8e46fbbb45());
            }
            ((Matrix2D)segments[segments.Count - 1]).__n4b227777d4dd1fc61c6f884f(TextAlignment.Left);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public IResourceHost Owner()
    {
        return owner;
    }
    private void AdjustEdgeSpacing()
    {
        // For a negative value, that value is added to the first segment. Otherwise the last
        // segment loses the same amount PlaceLines added to it, so its net change is zero. With no
        // segments, nothing changes.
        if (Owner().__n4e07408562bedb8b60ce05c1().__n2c624232cdd221771294dfbb() < 0.0)
        {
            if (segments.Count != 0)
            {
                Matrix2D first = (Matrix2D)segments[0];
                first.__nef2d127de37b942baad06145(first.__nef2d127de37b942baad06145() + Owner().__n4e07408562bedb8b60ce05c1().__n2c624232cdd221771294dfbb());
                return;
            }
        }
        else if (segments.Count != 0)
        {
            Matrix2D last = (Matrix2D)segments[segments.Count - 1];
            last.__nef2d127de37b942baad06145(last.__nef2d127de37b942baad06145() - Owner().__n4e07408562bedb8b60ce05c1().__n19581e27de7ced00ff1ce50b());
        }
    }
}
