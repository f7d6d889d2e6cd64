/*
 * Keeps the enabled flag, the reference array and the start index from its constructor, and passes
 * the context on to BaseDecoder.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using LanvoDex.Actions;
using Spire.License;

internal class ImageSegment : BaseDecoder
{
    private bool enabled;
    private int startIndex;
    private int[] references;

    public ImageSegment(DecoderContext context, bool enabled, int[] references, int startIndex): base(context)
    {
        this.enabled = enabled;
        this.references = references;
        this.startIndex = startIndex;
    }
}
