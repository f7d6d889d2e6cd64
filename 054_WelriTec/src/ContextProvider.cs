/// <summary>
/// Turns the current shape's word-art text into an element group holding one text layout. The fill
/// comes from the context's current brush and the stroke from the current operation's brush. The
/// font height matches the shape height, and the text is stretched horizontally to the shape width.
/// It is then rotated about the shape's center when the shape is rotated.
/// </summary>
internal class ContextProvider {
    internal static ElementGroup BuildShape(GameContext context) {
        WelriTec.Fields.WordArt wordArt = context.CurrentShape().WordArt;

        // Text that fails the check yields an empty group rather than a layout.
        if (!HyperlinkValidator.HasText(wordArt.Text)) {
            return new ElementGroup();
        }

        string text = TextConversion.ReplaceVariantSpaces(wordArt.Text);

        SolidBrush2 brush = context.CurrentBrush() as SolidBrush2;
        // Only a solid brush with a non-null color supplies the fill; anything else falls back to
        // the default color, and the stroke below follows the same rule.
        ArgbColor fillColor = brush != null && !ArgbColor.AreEqual(brush.Color(), null) ? brush.Color() : ArgbColor.Default;

        BrushOperation operation = context.CurrentOperation();
        SolidBrush2 operationBrush = operation != null ? operation.Brush() as SolidBrush2 : null;
        ArgbColor strokeColor = operationBrush != null && !ArgbColor.AreEqual(operationBrush.Color(), null) ? operationBrush.Color() : ArgbColor.Default;

        System.Drawing.SizeF size = context.CurrentShape().SizeInPoints;
        float width = size.Width;
        float height = size.Height;
        float rotation = (float)context.CurrentShape().Rotation;

        int style = GetStyleFlags(wordArt.Bold, wordArt.Italic, wordArt.Underline);
        // The shape height is passed as the font size, so the glyphs fill the shape vertically.
        FontHandle font = ((FontProvider)FontRegistry.Instance()).GetFont(wordArt.FontFamily, height, (System.Drawing.FontStyle)style, wordArt.FontFamily);

        System.Drawing.PointF origin = new System.Drawing.PointF(0f, font.Height() - (font.Ascent() - font.Descent()));
        TextLayout layout = new TextLayout(font, fillColor, strokeColor, origin, text, System.Drawing.SizeF.Empty, (float)wordArt.Spacing);

        System.Drawing.SizeF textSize = font.MeasureText(text);
        // Only the x axis is scaled: text measuring 50 wide in a 200-wide shape gets scale 4,
        // while the y factor stays 1.
        float scale = width / textSize.Width;
        layout.Transform(new TransformMatrix(scale, 0f, 0f, 1f, 0f, 0f));

        if (rotation != 0f) {
            float centerX = width * 0.5f;
            float centerY = height * 0.5f;
            // Append puts the rotation after the scaling, so the already stretched text turns
            // about the shape's center.
            layout.Transform().RotateAt(rotation, new System.Drawing.PointF(centerX, centerY), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        ElementGroup group = new ElementGroup();
        ((ElementContainer)group).Add(layout);

        return group;
    }

    /// <summary>
    /// The bits match System.Drawing.FontStyle Bold (1), Italic (2) and Underline (4), so bold plus
    /// underline gives 5.
    /// </summary>
    private static int GetStyleFlags(bool bold, bool italic, bool underline) {
        int flags = 0;
        if (bold) {
            flags |= 1;
        }
        if (italic) {
            flags |= 2;
        }
        if (underline) {
            flags |= 4;
        }

        return flags;
    }
}
