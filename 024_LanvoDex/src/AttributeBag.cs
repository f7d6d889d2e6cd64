/*
 * Stores formatting values keyed by FormatAttributeEnum in a Hashtable, allowing each key to be
 * set once and removed only if present.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class AttributeBag
{
    private readonly Hashtable attributes = new Hashtable();

    internal void SetAttribute(FormatAttributeEnum attribute, object value)
    {
        // Hashtable.Add throws ArgumentException when the attribute is already set, so to change a
        // value, remove it first.
        attributes.Add(attribute, value);
    }

    internal bool HasAttribute(FormatAttributeEnum attribute)
    {
        return attributes.ContainsKey(attribute);
    }

    internal object this[FormatAttributeEnum attribute]
    {
        get
        {
            // An attribute that was never set yields null rather than an exception.
            return attributes[attribute];
        }
    }

    internal int Count
    {
        get
        {
            return attributes.Count;
        }
    }

    internal void RemoveAttribute(FormatAttributeEnum attribute)
    {
        if (HasAttribute(attribute))
        {
            attributes.Remove(attribute);
            return;
        }
        throw new ArgumentException(PdfNamedAction.b("刁攃愅洇⨉縋欍猏紑猓砕焗渙甛焝丟ȡ䈣䜥䄧䘩䤫䨭ḯ", 9));
    }
}
