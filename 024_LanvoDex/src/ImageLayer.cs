/*
 * Layer that records an image format and a one-byte quality, both set only at construction and
 * read-only afterwards.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ImageLayer : LayerBase {
    private ImageFormat format;
    private byte quality;
    /// <summary>
    /// Leaves the format at its default value and the quality at 0.
    /// </summary>
    public ImageLayer() {
    }
    public ImageLayer(ImageFormat A_0) {
        format = A_0;
    }
    public ImageLayer(ImageFormat A_0, byte A_1) : this(A_0) {
        quality = A_1;
    }

    public ImageFormat Format {
        get { return format; }
    }

    public byte Quality {
        get { return quality; }
    }
}
