/*
 * Keeps formatting values keyed by FormatAttributeEnum in a Hashtable, with add, lookup, count and
 * checked removal.
 */
using System;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

using System.Collections;

 

internal class FormatAttributes

{

    private readonly Hashtable attributes = new Hashtable();

    internal void AddAttribute(FormatAttributeEnum A_0, object A_1)

    {

 

        // Hashtable.Add throws on a duplicate key, so each attribute can be added only once.
        this.attributes.Add(A_0, A_1);

    }

 

    internal bool ContainsAttribute(FormatAttributeEnum A_0)

    {

 

        return this.attributes.ContainsKey(A_0);

    }

 

    internal object GetAttribute(FormatAttributeEnum A_0)

    {

 

        // A missing key yields null rather than throwing.
        return this.attributes[A_0];

    }

 

    internal int Count()

    {

 

        return this.attributes.Count;

    }

 

    internal void RemoveAttribute(FormatAttributeEnum A_0)

    {

 

        if (this.ContainsAttribute(A_0))

        {

 

            this.attributes.Remove(A_0);

        }

        else

        {

 

            // Removing an absent attribute throws, unlike Hashtable.Remove, which ignores a
            // missing key.
            throw new ArgumentException("属性" + A_0.ToString() + "并不存在");

        }

    }

}
