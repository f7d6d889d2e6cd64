/*
 * Builds a list of wrapper items from a document source's nodes once, in the constructor, and
 * exposes it through Items. Group-like nodes become GroupWrapper entries and DefaultHandler nodes
 * become TextWrapper entries, each sharing the given ContextOptions.
 */
using System;
using System.Collections.Generic;

internal class ItemListBuilder : ItemListBase
{
    private readonly System.Collections.ArrayList items;
    private readonly ItemSelector selector;

    public ItemListBuilder(DocumentSource source, ContextOptions options)
    {
        selector = new ItemSelector(source.Settings());
        items = BuildItems(source, options);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Items()
    {
        // Returns the stored list itself, so a caller's changes are seen by every later caller.
        return items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextLayoutOptions TextOptions()
    {
        return selector;
    }

    private static System.Collections.ArrayList BuildItems(DocumentSource source, ContextOptions options)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        {
            System.Collections.IEnumerator enumerator = source.Nodes().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // A non-Node2 element throws InvalidCastException here, and nodes matching
                    // none of the checks below are dropped, so the list can be shorter than the
                    // source.
                    Node2 node = (Node2)enumerator.Current;
                    if (node is GroupNode)
                    {
                        arrayList.Add(new GroupWrapper((GroupNode)node, options));
                        continue;
                    }

                    if (node is ChildNode2)
                    {
                        // A ChildNode2 is copied into a new GroupNode with its properties and
                        // children, so it takes the same GroupWrapper path.
                        GroupNode group = new GroupNode();
                        group.Properties(node.Properties());
                        group.SetChildren(((ChildNode2)node).Children());
                        arrayList.Add(new GroupWrapper(group, options));
                        continue;
                    }

                    if (node is DefaultHandler)
                    {
                        arrayList.Add(new TextWrapper((DefaultHandler)node, options));
                    }
                }
            }
            finally
            {
                // Disposes the enumerator as foreach would, even when a cast or a wrapper
                // constructor throws.
                var disposable = enumerator as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
        }

        return arrayList;
    }
}
