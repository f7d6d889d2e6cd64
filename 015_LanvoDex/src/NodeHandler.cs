/// <summary>
/// Delegate receiving a BoundingBox2.
/// </summary>
internal delegate void NodeHandler(BoundingBox2 box);
