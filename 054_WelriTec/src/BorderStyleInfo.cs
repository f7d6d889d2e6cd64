/*
 * Turns a Border and up to three optional extents into text values for style, width, padding and
 * line widths, then writes them out under a prefix. Compute has to run before WriteTo, because
 * WriteTo only emits what Compute stored. Compute assigns these fields but never clears them, so a
 * value from an earlier call stays when a later call finds nothing valid.
 */
using WelriTec;

internal class BorderStyleInfo {
    internal string Style;
    internal string LineWidths;
    internal string Padding;
    internal string Width;
    internal WelriTec.Formatting.Border Border;
    internal bool SwapWidthAndPadding;
    /// <summary>
    /// NaN marks an extent as unset. Primary is tried first, then Secondary, then Base.
    /// </summary>
    internal double PrimaryExtent = double.NaN;
    internal double SecondaryExtent = double.NaN;
    internal double BaseExtent = double.NaN;

    internal void WriteTo(ElementWriter writer, string prefix) {
        writer.ᜃ(string.Format(BookmarkStart.b("מסד", 17), prefix), Padding);
        writer.ᜃ(string.Format(BookmarkStart.b("מסד", 17), prefix), Style);
        writer.ᜃ(string.Format(BookmarkStart.b("מסד", 17), prefix), Width);
        writer.ᜃ(string.Format(BookmarkStart.b("מסד", 17), prefix), LineWidths);
    }

    internal bool Compute(bool alternate, bool includeSpacing) {
        double width = 0d;
        // Without spacing, padding starts as NaN, so Padding is left unset unless a Border
        // supplies a value.
        double padding = includeSpacing ? 0d : double.NaN;
        if (Border != null) {
            double spacing = sprℽ.ᜇ((double)Border.Space);
            if (includeSpacing) {
                padding = spacing;
                // Primary and Secondary are only consulted when BaseExtent is set; otherwise width
                // is the space minus the line width.
                if (double.IsNaN(BaseExtent)) {
                    width = spacing - sprℽ.ᜇ((double)Border.LineWidth);
                } else if (!double.IsNaN(PrimaryExtent)) {
                    width = PrimaryExtent - spacing - sprℽ.ᜇ((double)Border.LineWidth);
                } else if (!double.IsNaN(SecondaryExtent)) {
                    width = SecondaryExtent - spacing - sprℽ.ᜇ((double)Border.LineWidth);
                } else {
                    // Example: BaseExtent 10, a converted space of 2 and a converted line width of
                    // 0.5 give width 7.5 and padding 2, or the reverse when swapped.
                    width = BaseExtent - spacing - sprℽ.ᜇ((double)Border.LineWidth);
                }
                if (SwapWidthAndPadding) {
                    double temp = width;
                    width = padding;
                    padding = temp;
                }
            } else {
                if (double.IsNaN(BaseExtent)) {
                    padding = spacing == 0d ? double.NaN : spacing;
                } else {
                    // A zero result becomes NaN, so it does not produce a Padding value.
                    padding = BaseExtent - spacing == 0d ? double.NaN : BaseExtent - spacing;
                }
                width = BaseExtent;
            }
            if (sprᤔ.ᜀ(Border.BorderType) == BookmarkStart.b("מסג", 14)) {
                // The computed value is split into three equal parts, one for each entry in
                // LineWidths.
                string lineWidth = sprℽ.ᜉ(sprℽ.ᜀ(Border.BorderType, (int)Border.LineWidth) / 3d);
                LineWidths = string.Format(BookmarkStart.b("מסג", 14), lineWidth, lineWidth, lineWidth);
            }
            Style = sprℽ.ᜀ(Border, alternate);
        } else {
            if (!double.IsNaN(PrimaryExtent)) {
                width = PrimaryExtent;
            } else if (!double.IsNaN(SecondaryExtent)) {
                width = SecondaryExtent;
            } else {
                width = BaseExtent;
            }
        }
        // Negative or NaN results leave the earlier Width or Padding in place.
        if (!double.IsNaN(width) && width >= 0d) {
            Width = sprℽ.ᜂ(width);
        }
        if (!double.IsNaN(padding) && padding >= 0d) {
            Padding = sprℽ.ᜂ(padding);
        }
        // Returns true if any of Padding, Style or Width holds a value, including one left from an
        // earlier call.
        if (Padding != null) {
            return true;
        }
        if (Style != null) {
            return true;
        }
        return Width != null;
    }
}
