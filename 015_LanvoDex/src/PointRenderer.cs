/// <summary>
/// Renders the entries of an element cursor.
/// </summary>
internal class PointRenderer : LayoutNode2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PointRenderer"/> class.
    /// </summary>
    /// <param name="cursor">The cursor.</param>
    internal PointRenderer(ElementCursor cursor)
    {
        vmn = cursor;
    }

    /// <summary>
    /// Passes the renderer and the entries of the cursor to the drawing commands.
    /// </summary>
    /// <param name="commands">The drawing commands.</param>
    internal override void __n5feceb66ffc86f38d952786c(IDrawingCommands commands)
    {
        commands.__n5feceb66ffc86f38d952786c(vmn.GetRenderer(), vmn.GetEntries());
    }
}
