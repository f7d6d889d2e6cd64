/// <summary>
/// Callback invoked on one spr3528 node, returning nothing.
/// </summary>
internal delegate void NodeAction(spr3528 node);
