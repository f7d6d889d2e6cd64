/*
 * Turns a list of effects into child elements of an image: it sorts the items, has each effect
 * build a renderer from the chart's fill, and adds all renderers to the image in one batch.
 */
using System.Collections;

internal class ArrayListConverter
{
    internal static void ConvertItems(ImageElement image, ArrayList items, ChartElement chart)
    {
        // An empty list returns early, so the sorter and the chart fill are never touched.
        if (items.Count == 0)
        {
            return;
        }

        ICollection sorted = EffectSorter.SortedValues(items);

        ArrayList renderers = new ArrayList();
        foreach (EffectRendererBase effect in sorted)
        {
            ImageRenderer renderer = effect.CreateEffectContext(chart.Fill());
            renderers.Add(renderer);
        }

        ChildElement[] children = new ChildElement[renderers.Count];
        renderers.CopyTo(children);

        image.AddChildren(children);
    }
}
