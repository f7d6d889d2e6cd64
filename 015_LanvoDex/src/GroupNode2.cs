/*
 * Writes a group node and its children to an IDocumentWriter: Write first hands the writer this
 * node's level, its attributes from GetAttributes and the enabled flag, then passes the writer to
 * each child's __n5feceb66ffc86f38d952786c in enumeration order, and ends with the writer's
 * __n4fc82b26aecb47d2868c4efb.
 */
using System;
using System.Collections;

internal class GroupNode2 : FormatContainer
{
    private readonly float level;
    private readonly bool enabled;

    internal GroupNode2(float level, bool enabled)
    {
        this.level = level;
        this.enabled = enabled;
    }

    internal override void Write(IDocumentWriter writer)
    {
        writer.__n5feceb66ffc86f38d952786c(level, GetAttributes(), enabled);
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FormatContainer child = (FormatContainer)enumerator.Current;
                child.__n5feceb66ffc86f38d952786c(writer);
            }
        }
        finally
        {
            // Disposes the enumerator even when a child throws, as foreach would.
            IDisposable disposable;
            if ((disposable = enumerator as IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        writer.__n4fc82b26aecb47d2868c4efb();
    }
}
