/*
 * Pairs a URI string with an ActionSource target, emits both as child nodes, and has no entries of
 * its own.
 */
using System.Collections;
using LanvoDex.Actions;

internal class UriActionSet : ActionBase4
{
    private string uri;

    private ActionSource target;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetUri()
    {
        return this.uri;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetUri(string value)
    {
        this.uri = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ActionSource GetTarget()
    {
        return this.target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTarget(ActionSource value)
    {
        this.target = value;
    }

    /// <summary>
    /// Both nodes share the name from key 17. The URI node comes first, then the target cast to
    /// ActionOwner, which throws InvalidCastException if the target's type does not implement it.
    /// </summary>
    public ChildNode[] BuildChildNodes()
    {
        ArrayList nodes = new ArrayList();
        int key = 17;
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), this.uri));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), (ActionOwner)this.target));
        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }

    public FormField[] BuildEmptyEntries()
    {
        return new FormField[0];
    }
}
