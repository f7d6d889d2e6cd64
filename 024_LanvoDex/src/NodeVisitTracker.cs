/// <summary>
/// Keeps one visited flag per element index of an ElementList, sized by acsy() at construction;
/// callers test and set flags by index, and nothing here clears them.
/// </summary>
internal class NodeVisitTracker
{
    private ElementList graph;
    private int count;
    private bool[] visited;

    internal NodeVisitTracker(ElementList elements)
    {
        graph = elements;
        count = elements.acsy();
        visited = new bool[count];
        for (int i = 0; i < count; i++)
        {
            visited[i] = false;
        }
    }

    internal ElementList GetGraph()
    {
        return graph;
    }

    internal bool IsVisited(int index)
    {
        return visited[index];
    }

    internal void MarkVisited(int index)
    {
        visited[index] = true;
    }
}
