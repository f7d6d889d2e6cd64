/*
 * Holds an ordered list of ChartSection items plus a CellStyle and a NodeChain. Each getter
 * creates its object on the first call and returns that same object afterwards.
 */
using System.Collections;

internal class ElementContainer
{
    public ArrayList GetElements()
    {
        if (this.elements == null)
        {
            this.elements = new ArrayList();
        }
        return this.elements;
    }

    public void AddElement(ChartSection A_0)
    {
        // The section is attached to this container before it is added to the list.
        A_0.Attach(this);
        this.GetElements().Add(A_0);
    }

    public CellStyle GetFactory()
    {
        if (this.factory == null)
        {
            this.factory = new CellStyle();
        }
        return this.factory;
    }

    public NodeChain GetCache()
    {
        if (this.cache == null)
        {
            this.cache = new NodeChain();
        }
        return this.cache;
    }

    private ArrayList elements;
    private CellStyle factory;
    private NodeChain cache;
}
