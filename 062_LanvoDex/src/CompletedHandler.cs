/// <summary>
/// Callback that receives a BoundingBox value and returns nothing.
/// </summary>
internal delegate void CompletedHandler(BoundingBox bounds);
