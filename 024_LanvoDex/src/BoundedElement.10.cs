/*
 * Holds an element's rectangle, which starts as RectangleF.Empty, and draws the element's children
 * inside a target group opened with the element's transform and bounds.
 */
using System.Drawing;

internal partial class BoundedElement : ElementNode {
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF GetBounds() {
        return bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBounds(RectangleF value) {
        bounds = value;
    }

    internal BoundedElement(RenderContext context) : base(context) {
        bounds = RectangleF.Empty;
    }

    internal override void Draw(RenderTarget target) {
        // Children draw between BeginGroup and EndGroup, so they render inside this group's
        // transform and bounds.
        target.BeginGroup(GetTransform(), GetBounds());
        foreach (ElementNode child in this) {
            child.Draw(target);
        }
        target.EndGroup();
    }
}
