/*
 * Keeps IndexedObject entries keyed by their DrawingID so Get can find them by drawing id.
 */
using System; 
internal class ObjectRegistry
{
    private readonly KeyedStore shapeCollection = 
        new KeyedStore();

    internal void Add(IndexedObject pathProperties)
    {
        shapeCollection.Add(pathProperties.DrawingID, pathProperties);
    }

    internal IndexedObject Get(Int32 drawingId)
    {
        return (IndexedObject)shapeCollection.Get(drawingId);
    }
}
