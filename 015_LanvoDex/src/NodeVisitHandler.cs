/// <summary>
/// Callback that receives a GraphicsContext2 and the LongRectangle bounds for a visited node.
/// </summary>
internal delegate void NodeVisitHandler(GraphicsContext2 context, LongRectangle bounds);
