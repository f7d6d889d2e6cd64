/*
 * Holds three string values and turns them into child nodes: GetChildren emits one node from the
 * primary value, or from the fallback value when the primary is null or empty, followed by a node
 * for the trailing value, while GetSubActions reports no sub-actions.
 */
using LanvoDex.Actions;

internal class ActionSettings : ElementBase
{
    private string fallbackValue;

    private string primaryValue;

    private string trailingValue;

    public string PrimaryValue
    {
        get { return primaryValue; }
        set { primaryValue = value; }
    }

    public string FallbackValue
    {
        get { return fallbackValue; }
        set { fallbackValue = value; }
    }

    public string TrailingValue
    {
        get { return trailingValue; }
        set { trailingValue = value; }
    }

    public ChildNode[] GetChildren()
    {
        int key = 4;
        System.Collections.ArrayList children = new System.Collections.ArrayList();
        // A null and an empty primary value are treated alike, so setting PrimaryValue to
        // string.Empty selects the fallback branch.
        if (null == primaryValue || primaryValue.Length <= 0)
        {
            ChildNode fallbackNode = new ChildNode(PdfNamedAction.b("###", key), fallbackValue);
            fallbackNode.__ne7f6c011776e8db7cd330b54("##");
            children.Add(fallbackNode);
        }
        else
        {
            ChildNode primaryNode = new ChildNode(PdfNamedAction.b("###", key), primaryValue);
            primaryNode.__n7902699be42c8a8e46fbbb45(PdfNamedAction.b("###", key));
            primaryNode.__ne7f6c011776e8db7cd330b54(PdfNamedAction.b("###", key));
            children.Add(primaryNode);
        }
        // The trailing node is appended after either branch, so the result always holds exactly
        // two nodes.
        children.Add(new ChildNode(PdfNamedAction.b("###", key), PdfNamedAction.b("###", key), trailingValue, string.Empty));
        return (ChildNode[])children.ToArray(typeof (ChildNode));
    }

    public ActionItem[] GetSubActions()
    {
        // Returns an empty array rather than null, so callers can iterate without a null check.
        return new ActionItem[0];
    }
}
