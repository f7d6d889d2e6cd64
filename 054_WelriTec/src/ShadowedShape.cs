internal class ShadowedShape {
    internal bool hasShadow;

    private float maxLineWidth;

    internal readonly BorderFormatter borderTop;

    internal readonly BorderFormatter borderRight;

    internal readonly BorderFormatter borderBottom;

    internal readonly BorderFormatter borderLeft;

    internal bool lineVisible;

    internal ShadowedShape() {
        borderTop = new BorderFormatter();
        borderRight = new BorderFormatter();
        borderBottom = new BorderFormatter();
        borderLeft = new BorderFormatter();
    }

#if WELRITEC_UNUSED_BORDERWRITER // WriteBorders: called by no file; its writer ElementWriter3 is declared nowhere, and the BorderFormatter half it calls (WriteBorders) stands under the same #if
    internal void WriteBorders(ElementWriter3 writer) {
        borderTop.WriteBorderValues(writer, "w:top");
        borderRight.WriteBorderValues(writer, "w:left");
        borderBottom.WriteBorderValues(writer, "w:bottom");
        borderLeft.WriteBorderValues(writer, "w:right");
        if (hasShadow) {
            writer.omx("w", string.Format("w:lineWidth=\"{0}\" w:lineCap=\"{1}\"", ValueConverter3.aebg(maxLineWidth), ValueConverter3.aebg(maxLineWidth)));
        }
    }
#endif

    internal bool HasVisibleBorder(bool A_0, bool A_1) {
        bool result = false;
        if (CheckBorder(borderTop, A_0, A_1)) {
            result = true;
        }
        if (CheckBorder(borderRight, A_0, A_1)) {
            result = true;
        }
        if (CheckBorder(borderBottom, A_0, A_1)) {
            result = true;
        }
        if (CheckBorder(borderLeft, A_0, A_1)) {
            result = true;
        }
        return result;
    }

    private bool CheckBorder(BorderFormatter border, bool A_1, bool A_2) {
        if (border.border != null && border.border.Shadow) {
            hasShadow = true;
            if (border.border.LineWidth > maxLineWidth) {
                maxLineWidth = border.border.LineWidth;
            }
        }
        border.isCollapsed = lineVisible;
        if (border.TryLayoutBorders(A_1, A_2)) {
            return true;
        }
        return hasShadow;
    }
}
