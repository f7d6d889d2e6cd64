/*
 * Runs each distinct effect sink over a decoded copy of a texture brush's image, then writes the
 * result back to the brush as PNG bytes; with no items the brush is untouched.
 */
using System.Collections;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Base;

internal class PageExporter : ILayoutVisitor
{
    public void __n5feceb66ffc86f38d952786c(PsTextureBrush brush, ChartElementLayout layout, ArrayList items)
    {
        ICollection is2 = ChartSeriesUtil.CollectUnique(items);
        if (is2.Count == 0)
        {
            return;
        }

        FileFormat icv = ImageFileHelper.DetectFileFormat(brush.ImageBytes);
        ColorModifier modifier = layout.Cache;
        PngImage dt = new PngImage(brush);

        using (dt)
        {
            foreach (IEffectSink action in is2)
            {
                action.Export(dt, icv, modifier);
            }

            // The pending overlay must be applied before encoding, or it would be missing from the
            // saved bytes.
            dt.FlushOverlay();
            brush.SetImageBytes(dt.ToPngBytes());
        }
    }
}
