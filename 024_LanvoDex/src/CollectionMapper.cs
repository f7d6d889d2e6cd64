/*
 * Sorts the effects, converts each one with the context's theme, and replaces the image's children
 * with the results in sorted order.
 */
using System;
using System.Collections;

internal class CollectionMapper
{
	internal static void TransformAll(PaperImage image, ArrayList effects, StyleContext context)
	{
		ICollection collection = SortedListBuilder.BuildSortedValues(effects);
		// With no effects, the image keeps its existing children.
		if (collection.Count == 0)
		{
			return;
		}
		ArrayList arrayList = new ArrayList(collection.Count);
		foreach (EffectBase effect in collection)
		{
			object value = effect.Transform(context.GetTheme());
			arrayList.Add(value);
		}
		image.Children = arrayList.ToArray();
	}
}
