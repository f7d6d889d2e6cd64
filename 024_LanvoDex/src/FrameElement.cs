/*
 * A layout node carrying a bounds rectangle, empty until set. When visited, it reports hll() and
 * its bounds, passes the visitor to each child in order, then sends the closing call.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class FrameElement : LayoutNode
{
    [SpecialName]
    internal RectangleF GetBounds() => this.pca;

    [SpecialName]
    internal void SetBounds(RectangleF bounds) => this.pca = bounds;

    internal FrameElement(FormatAttributes attributes)
    : base(attributes)
    {
      this.pca = RectangleF.Empty;
    }

    /// <summary>
    /// The closing visitor call comes only after every child has been visited.
    /// </summary>
    internal override void Accept(IDocumentVisitor visitor)
    {
      visitor.__n5feceb66ffc86f38d952786c(this.hll(), this.GetBounds());
      foreach (LayoutNode layoutNode in this)
        layoutNode.__n5feceb66ffc86f38d952786c(visitor);
      visitor.__ne7f6c011776e8db7cd330b54();
    }
}
