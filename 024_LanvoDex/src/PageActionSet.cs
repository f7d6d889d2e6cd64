/*
 * Turns a target, a destination and a list of extra entries into action output. The destination
 * becomes the single child node, while the target and each list entry become fields. SetEntries
 * replaces the whole untyped list.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class PageActionSet : ActionBase4
{
    private NumberValue target;

    private NumberValue destination;

    private ArrayList entries = new ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public NumberValue GetTarget()
    {
        return this.target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTarget(NumberValue value)
    {
        this.target = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NumberValue GetDestination()
    {
        return this.destination;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDestination(NumberValue value)
    {
        this.destination = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList GetEntries()
    {
        return this.entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEntries(ArrayList value)
    {
        this.entries = value;
    }

    /// <summary>
    /// The destination is cast to ActionOwner; a null passes through the cast, and a type that does
    /// not implement it throws InvalidCastException.
    /// </summary>
    public ChildNode[] BuildChildNodes()
    {
        ArrayList nodes = new ArrayList();
        nodes.Add(new ChildNode(PdfNamedAction.b("", 1), (ActionOwner)this.destination));
        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// The target comes first, then the entries in list order, all under the name from key 9, so an
    /// empty list yields one field. Each entry must be an ActionItem or its cast throws.
    /// </summary>
    public FormField[] BuildActionEntries()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new FormField(PdfNamedAction.b("", 9), (ActionBase4)this.target));
        System.Collections.IEnumerator enumerator = this.entries.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ActionItem value = (ActionItem)enumerator.Current;
                arrayList.Add(new FormField(PdfNamedAction.b("", 9), (ActionBase4)value));
            }
        }
        finally
        {
            // Disposes the enumerator when it implements IDisposable, matching what foreach does.
            System.IDisposable disposable = enumerator as System.IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return (FormField[])arrayList.ToArray(typeof(FormField));
    }
}
