/*
 * Transforms an ArrayList into another ArrayList using a WidthProvider.
 */
using System.Collections;

internal interface IListTransformer
{
    ArrayList Transform(ArrayList items, WidthProvider provider);
}
