/*
 * Adapts an image entity as a page-layout text element. Location, bounds, text, font and color
 * pass straight through to the entity. The extent and the bold/italic style are held here. Merging
 * other elements grows the extent. The enumeration members throw, and HasChildren reports false,
 * so traversal should check HasChildren first.
 */
using System;
using System.Collections;
using System.Drawing;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextElement : PageElementBase, IEnumerable, IEnumerator {
    /// <summary>
    /// The extent starts as the entity's area. The style is derived once, during construction.
    /// </summary>
    internal TextElement(ImageEntity A_0) {
        element = A_0;
        extent = element.Area;
        InitializeStyle();
    }

    internal override void Accept(LayoutVisitor A_0) {
    }

    private void InitializeStyle() {
        // A regular font maps directly to Regular. Otherwise the bold and italic flags are OR-ed
        // in, so bold italic gives Bold | Italic, while underline or strikeout add nothing.
        if (element.Font.Style == FontStyle.Regular) {
            style = PageFontStyle.Regular;
            return;
        }
        if ((element.Font.Style & FontStyle.Bold) == FontStyle.Bold) {
            style |= PageFontStyle.Bold;
        }
        if ((element.Font.Style & FontStyle.Italic) == FontStyle.Italic) {
            style |= PageFontStyle.Italic;
        }
    }

    internal override PointF Location {
        get {
            return element.Location;
        }
        set {
            element.Location = value;
        }
    }

    internal override string Text {
        get {
            return element.Text;
        }
    }

    internal override RectangleF Bounds {
        get {
            return element.Bounds;
        }
        set {
            element.Bounds = value;
        }
    }

    /// <summary>
    /// Appends the other element's text along with its extent width. This extent becomes the union
    /// of both rectangles: x 0 width 10 merged with x 12 width 5 gives x 0 width 17.
    /// </summary>
    internal void Merge(TextElement A_0) {
        element.AppendText(A_0.Text, A_0.Extent.Width);
        extent = RectangleF.Union(Extent, A_0.Extent);
    }

    /// <summary>
    /// Empties the text and sets the extent back to the default rectangle.
    /// </summary>
    internal void Clear() {
        element.ClearText();
        extent = default(RectangleF);
    }

    internal override float FontSize {
        get {
            return element.Font.Size;
        }
    }

    internal FontInfo Font {
        get {
            return element.Font;
        }
    }

    internal FontInfo CurrentFont {
        get {
            return element.Font;
        }
    }

    internal override PageFontStyle Style {
        get {
            return style;
        }
    }

    internal ColorValue TextColor {
        get {
            return element.Color;
        }
    }

    internal override RectangleF Extent {
        get {
            return extent;
        }
    }

    /// <summary>
    /// Measured from the extent, not Bounds: an extent at (10, 20) sized 40×8 gives (30, 24).
    /// </summary>
    internal override PointF Center {
        get {
            RectangleF rectangleF = Extent;
            return new PointF(rectangleF.Width / 2f + Extent.X, Extent.Height / 2f + Extent.Y);
        }
    }

    internal override float LineSpacing {
        get {
            return lineSpacing;
        }
    }

    internal override float Margin {
        get {
            return margin;
        }
    }

    public override IEnumerator GetEnumerator() {
        throw new InvalidOperationException("Do not use." + ToString());
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public override bool MoveNext() {
        throw new InvalidOperationException("Do not use." + ToString());
    }

    bool IEnumerator.MoveNext() {
        return MoveNext();
    }

    public override void Reset() {
        throw new InvalidOperationException("Do not use." + ToString());
    }

    internal override bool HasChildren {
        get {
            return false;
        }
    }

    public override object Current {
        get {
            throw new InvalidOperationException("Do not use." + ToString());
        }
    }

    internal override float Width {
        get {
            return Extent.Width;
        }
    }

    internal override string FontName {
        get {
            return element.Font.Name;
        }
    }

    internal override bool IsVisible {
        get {
            return true;
        }
    }

    /// <summary>
    /// Margin and line spacing are shared by every instance, at 0.3 and 1.
    /// </summary>
    static TextElement() {
        margin = 0.3f;
        lineSpacing = 1;
    }
}
