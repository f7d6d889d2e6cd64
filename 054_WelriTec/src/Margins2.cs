/// <summary>
/// Holds four margins as fractions of a rectangle's width or height and turns them into rectangle
/// edges, with right and bottom measured from the far side. CropImage cuts an image with
/// InsetRounded. The static hash helpers fold the margins into a content hash only when some margin
/// is positive, since non-positive margins give the full rectangle under InsetRounded and so cannot
/// change a crop.
/// </summary>
internal class Margins2 {
    private readonly double bottomMargin;
    private readonly double leftMargin;
    private readonly double rightMargin;
    private readonly double topMargin;
    public Margins2(double left, double right, double top, double bottom) {
        leftMargin = left;
        rightMargin = right;
        topMargin = top;
        bottomMargin = bottom;
    }
    /// <summary>
    /// Exact comparison with zero, so even a tiny non-zero margin makes this false.
    /// </summary>
    public bool IsZero() {
        return leftMargin == 0d && rightMargin == 0d && topMargin == 0d && bottomMargin == 0d;
    }
    public bool HasPositiveMargin() {
        return leftMargin > 0d || rightMargin > 0d || topMargin > 0d || bottomMargin > 0d;
    }
    public bool HasNegativeMargin() {
        return leftMargin < 0d || rightMargin < 0d || topMargin < 0d || bottomMargin < 0d;
    }
    /// <summary>
    /// Negative margins push edges outside the rectangle. Example: a 100x50 rectangle at the origin
    /// with left 0.1 and right 0.2 gives left 10 and right 100*(1-0.2)=80.
    /// </summary>
    public System.Drawing.RectangleF Inset(System.Drawing.RectangleF rect) {
        double left = rect.Left + rect.Width * leftMargin;
        double right = rect.Left + rect.Width * (1d - rightMargin);
        double top = rect.Top + rect.Height * topMargin;
        double bottom = rect.Top + rect.Height * (1d - bottomMargin);
        return System.Drawing.RectangleF.FromLTRB((float)left, (float)top, (float)right, (float)bottom);
    }
    /// <summary>
    /// Negative margins are clamped to zero, so they give the rectangle's own edge. Rounding
    /// happens only after the fractional edges are computed.
    /// </summary>
    public System.Drawing.Rectangle InsetRounded(System.Drawing.Rectangle rect) {
        double left = rect.Left + rect.Width * System.Math.Max(0d, leftMargin);
        double right = rect.Left + rect.Width * (1d - System.Math.Max(0d, rightMargin));
        double top = rect.Top + rect.Height * System.Math.Max(0d, topMargin);
        double bottom = rect.Top + rect.Height * (1d - System.Math.Max(0d, bottomMargin));
        return System.Drawing.Rectangle.FromLTRB(MathUtil.RoundToInt(left), MathUtil.RoundToInt(top), MathUtil.RoundToInt(right), MathUtil.RoundToInt(bottom));
    }
    public System.Drawing.RectangleF ScaledInset(System.Drawing.RectangleF rect) {
        double left;
        double top;
        double right;
        double bottom;
        double scaleX;
        double scaleY;
        double leftOverflow;
        double rightOverflow;
        double topOverflow;
        double bottomOverflow;
        // Only negative margins count here. When the left and right sum is negative, each overflow
        // is divided by one minus that sum. Example: left and right both -0.25 give scaleX 1/1.5,
        // so each edge sits 0.25/1.5, one sixth of the width, inside the rectangle. With left
        // -0.25 and right 0.5 the sum is positive, so scaleX stays 1.
        scaleX = 1d / (1d - System.Math.Min(0d, leftMargin + rightMargin));
        scaleY = 1d / (1d - System.Math.Min(0d, topMargin + bottomMargin));
        leftOverflow = -System.Math.Min(0d, leftMargin);
        rightOverflow = -System.Math.Min(0d, rightMargin);
        topOverflow = -System.Math.Min(0d, topMargin);
        bottomOverflow = -System.Math.Min(0d, bottomMargin);
        left = rect.Left + rect.Width * leftOverflow * scaleX;
        top = rect.Top + rect.Height * topOverflow * scaleY;
        right = rect.Left + rect.Width * (1d - rightOverflow * scaleX);
        bottom = rect.Top + rect.Height * (1d - bottomOverflow * scaleY);
        return System.Drawing.RectangleF.FromLTRB((float)left, (float)top, (float)right, (float)bottom);
    }
    public ImageConverter CropImage(byte[] data) {
        ImageConverter image = new ImageConverter(data);
        System.Drawing.Rectangle cropRect;
        ImageConverter result;
        // The converter built from data is disposed in finally, whether or not cropping throws.
        try {
            cropRect = this.InsetRounded(new System.Drawing.Rectangle(0, 0, image.__n4523540f1504cd17100c4835(), image.__n4a44dc15364204a80fe80e90()));
            result = image.__nef2d127de37b942baad06145(cropRect);
        } finally {
            if (image != null) {
                ((System.IDisposable)image).Dispose();
            }
        }
        return result;
    }
    public override int GetHashCode() {
        double hashCode = leftMargin;
        // Shifts bind tighter than ^, so each component is shifted before the four are combined.
        return hashCode.GetHashCode() >> 1 ^ rightMargin.GetHashCode() << 3 ^ topMargin.GetHashCode() << 1 ^ bottomMargin.GetHashCode() >> 3;
    }
    public static bool IsNullOrZero(Margins2 margins) {
        return margins == null || margins.IsZero();
    }
    public static int ComputeHash(byte[] data, Margins2 margins) {
        int result = ContentHasher.ablf(data).GetHashCode();
        if (margins == null || !margins.HasPositiveMargin()) {
            return result;
        }
        int hashCode = margins.GetHashCode();
        return result ^ hashCode;
    }
    public static int ComputeCombinedHash(byte[] data, Margins2 margins, ExtraSettings settings) {
        int result = ComputeHash(data, margins);
        if (settings != null) {
            result = result * 397 ^ settings.GetHashCode();
        }
        return result;
    }
}
