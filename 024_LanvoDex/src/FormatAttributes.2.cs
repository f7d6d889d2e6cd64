/*
 * Stores format attributes in a Hashtable keyed by FormatAttributeEnum, with set, check, lookup,
 * count and remove operations.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class FormatAttributes
{

    readonly Hashtable attributes = new Hashtable();

    internal void SetAttribute(FormatAttributeEnum attribute, object value)
    {
        // Hashtable.Add throws ArgumentException when the attribute is already present, so each
        // attribute is set once until it is removed.
        attributes.Add(attribute, value);
    }


    internal bool HasAttribute(FormatAttributeEnum attribute)
    {
        return attributes.ContainsKey(attribute);
    }

    internal object this[FormatAttributeEnum attribute]
    {
        // An unset attribute yields null.
        get { return attributes[attribute]; }
    }

    internal int AttributeCount
    {
        get { return attributes.Count; }
    }

    internal void RemoveAttribute( FormatAttributeEnum attribute)
    {
        if (!HasAttribute( attribute ))
        {
            throw new ArgumentException("");
        }
        attributes.Remove(attribute);
    }
}
