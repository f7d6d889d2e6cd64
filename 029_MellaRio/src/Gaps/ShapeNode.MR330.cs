// Rest of ShapeNode (src/ShapeNode.cs): its shape type under the hashed name its renderer base ShapeRenderer2 switches on
// (as its twin ShapeRenderer4 does on Shape's tool mode).
internal partial class ShapeNode
{
    internal CellErrorValue apwj()
    {
        return Command;
    }
}
