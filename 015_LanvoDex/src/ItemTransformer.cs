/*
 * Replaces a target image's children with one visitor per unique item. Duplicates are collected
 * out first. Each remaining item creates a context from the layout's cache. The results are copied
 * into a typed array and passed to SetChildren.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using System;
using System.Collections;

class ItemTransformer
{
    internal static void TransformItems(EmbeddedImage target, ArrayList items, ChartElementLayout layout)
    {
        ICollection collection = ChartSeriesUtil.CollectUnique(items);
        // With no unique items the method returns early and the target keeps whatever children it
        // already had.
        if (collection.Count == 0)
        {
            return;
        }
        ArrayList arrayList = new ArrayList();
        IEnumerator enumerator = collection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                // Each collected item must be an EffectRenderer, or this cast throws.
                EffectRenderer sourceCharacterProperties = (EffectRenderer)enumerator.Current;
                ExportVisitor item = sourceCharacterProperties.CreateContext(layout.Cache);
                arrayList.Add(item);
            }
        }
        finally
        {
            // Disposes the enumerator when it supports disposal, matching what a foreach loop
            // would do.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // SetChildren needs an ElementVisitor array, so each created context must be assignable to
        // ElementVisitor or the copy fails.
        ElementVisitor[] array = new ElementVisitor[arrayList.Count];
        arrayList.CopyTo(array);
        target.SetChildren(array);
    }
}
