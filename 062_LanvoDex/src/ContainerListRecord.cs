/*
 * Keeps a list of ContainerRecord items plus one spr᷾ context, and moves both to and from a binary
 * stream. ReadItems and WriteItems handle the items first and the context last, so the two must
 * stay in the same order. Equals compares the item count and a set of context values, not the
 * items themselves.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class ContainerListRecord : spr័
{
    /// <inheritdoc />
    protected override void ReadItems(BinaryReader A_0)
    {
        // Each pass makes a new record and checks its flag. A record whose TryReadFlag returns
        // false ends the loop and is never added to items.
        ContainerRecord a;
        while (true)
        {
            a = new ContainerRecord();
            if (!a.TryReadFlag(A_0))
            {
                break;
            }
            a.ᜉ(A_0);
            items.Add(a);
        }
        // The context comes only after the item loop, matching the order in WriteItems.
        this.context.ᜉ(A_0);
    }

    /// <inheritdoc />
    protected override void WriteItems(BinaryWriter A_0)
    {
        // The context is checked before any item is written, so a failure leaves no partial item
        // output.
        if (context == null)
        {
            throw new Exception("The record context is not set.");
        }
        foreach (ContainerRecord a in items)
        {
            a.ᜉ(A_0);
        }
        this.context.ᜉ(A_0);
    }

    /// <inheritdoc />
    public override bool Equals(object A_0)
    {
        ContainerListRecord a = A_0 as ContainerListRecord;
        if (a == null)
        {
            return false;
        }
        // Items count toward equality only through their number; their contents are not compared.
        if (this.items.Count != a.items.Count)
        {
            return false;
        }
        if (this.context.ᜀ() != a.context.ᜀ())
        {
            return false;
        }
        if (this.context.ᜁ().ᜁ().Count != a.context.ᜁ().ᜁ().Count)
        {
            return false;
        }
        if (this.context.ᜁ().ᜃ() != a.context.ᜁ().ᜃ())
        {
            return false;
        }
        if (this.context.ᜁ().ᜂ().Count != a.context.ᜁ().ᜂ().Count)
        {
            return false;
        }
        // The counts already matched just above, so index i is in range for both lists. Each pair
        // must match on ᜁ().ᜁ() and on the runtime type of ᜀ().
        for (int i = 0; i < this.context.ᜁ().ᜂ().Count; i++)
        {
            spr៏ a2 = (spr៏)this.context.ᜁ().ᜂ()[i];
            spr៏ obj = (spr៏)a.context.ᜁ().ᜂ()[i];
            if (a2.ᜁ().ᜁ() != obj.ᜁ().ᜁ())
            {
                return false;
            }
            if (a2.ᜀ().GetType() != obj.ᜀ().GetType())
            {
                return false;
            }
        }
        return true;
    }
    internal readonly System.Collections.ArrayList items = new System.Collections.ArrayList();
    internal spr᷾ context = new spr᷾();
}
