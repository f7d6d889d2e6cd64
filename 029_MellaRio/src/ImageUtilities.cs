/// <summary>
/// Maps a file extension to a System.Drawing image format and offers two small PointF helpers.
/// Extensions are matched case-insensitively in a fixed order, and unmatched ones fall back to a
/// caller-supplied format, with some formats redirected to Bmp.
/// </summary>
internal class ImageUtilities {
    public static System.Drawing.Imaging.ImageFormat ResolveImageFormat(string extension, System.Drawing.Imaging.ImageFormat fallbackFormat) {
        // Lowercasing first makes every comparison below case-insensitive; a null extension throws
        // here.
        extension = extension.ToLower();
        if (extension == "") {
            return System.Drawing.Imaging.ImageFormat.Png;
        }
        if (extension == "") {
            return System.Drawing.Imaging.ImageFormat.Emf;
        }
        if (extension == "") {
            return System.Drawing.Imaging.ImageFormat.Gif;
        }
        if (extension == "" || extension == "" || extension == "" || extension == "") {
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }
        if (extension == "" || extension == "") {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }
        if (extension == "" || extension == "" || extension == "") {
            return System.Drawing.Imaging.ImageFormat.Bmp;
        }
        // With no usable fallback, unmatched extensions resolve to Bmp.
        if (fallbackFormat == null) {
            return System.Drawing.Imaging.ImageFormat.Bmp;
        }
        // Casting to object forces reference comparison against these four static formats, which
        // are replaced with Bmp.
        if ((object)fallbackFormat == (object)System.Drawing.Imaging.ImageFormat.MemoryBmp || (object)fallbackFormat == (object)System.Drawing.Imaging.ImageFormat.Exif || (object)fallbackFormat == (object)System.Drawing.Imaging.ImageFormat.Wmf || (object)fallbackFormat == (object)System.Drawing.Imaging.ImageFormat.Icon) {
            return System.Drawing.Imaging.ImageFormat.Bmp;
        }
        return fallbackFormat;
    }
    /// <summary>
    /// Overwrites every element with the origin in place; a null array is ignored.
    /// </summary>
    public static void ResetPoints(System.Drawing.PointF[] points) {
        if (points == null) {
            return;
        }
        for (int i = 0; i < points.Length; i++) {
            points[i] = new System.Drawing.PointF(0f, 0f);
        }
    }
    /// <summary>
    /// Returns a PointF with the same coordinates as the input.
    /// </summary>
    public static System.Drawing.PointF ClonePoint(System.Drawing.PointF point) {
        return new System.Drawing.PointF(point.X, point.Y);
    }
}
