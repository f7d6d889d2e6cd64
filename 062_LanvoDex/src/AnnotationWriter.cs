/*
 * Applies a list of image effects to a chart element's picture and stores the result back as PNG
 * bytes. The effects are sorted first, and an empty sorted list returns before the image is
 * touched. Each effect receives the same exporter, the format detected from the original bytes and
 * the element's fill. Pending adjustments are committed before the PNG is taken, so the saved
 * image includes them.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Base;

internal class AnnotationWriter : EffectStyle
{
    public void Dispatch(PictureData picture, ChartElement element, ArrayList effects)
    {
        ICollection collection = EffectSorter.SortedValues(effects);
        if (collection.Count == 0)
        {
            return;
        }
        FileFormat fileFormat = ImageLoader.DetectFormat(picture.GetImageData());
        FillFormat fill = element.Fill;
        using (ImageExporter exporter = new ImageExporter(picture))
        {
            IEnumerator enumerator = collection.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ImageEffect effect = (ImageEffect)enumerator.Current;
                    effect.Apply(exporter, fileFormat, fill);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // ToPng does not commit by itself, so this call must come before it.
            exporter.CommitImage();
            picture.SetImageData(exporter.ToPng());
        }
    }
}
