/*
 * Abstract base whose Visit overloads do nothing, so a subclass overrides only the node types it
 * handles.
 */
using System.Runtime.CompilerServices;

internal abstract class NodeVisitor
{
    internal virtual void Visit(GraphicsPath2 path)
    {
    }

    internal virtual void Visit(ImageExporter exporter)
    {
    }
}
