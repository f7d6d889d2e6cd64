/*
 * Carries an image's raw bytes together with its image format; both start null, the internal
 * Marked flag starts false, and the properties store and return references unchanged.
 */
using System.Drawing.Imaging;

class ImageData
{
    private byte[] data;
    internal bool Marked = false;
    private ImageFormat format = null;


    public ImageData()
    {
    }

    internal byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    internal ImageFormat Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }
}
