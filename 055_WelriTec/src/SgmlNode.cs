/*
 * Holds one parsed node's type, name, namespace, value and flags, plus an attribute list backed by
 * ObjectList2 whose Position counts the live attributes. Reset clears the fields and rewinds
 * Position to zero, but keeps the ElementTag objects so that AddAttribute can reuse them through
 * Advance. Lookup, removal and copying scan only the first Position slots. Reset must therefore
 * come before each new node's attributes; otherwise the earlier attributes stay live.
 */
using System;

/// <summary>
/// A parsed node together with a reusable list of its attributes.
/// </summary>
internal class SgmlNode
{
    internal System.Xml.XmlNodeType NodeType;
    internal string Name;
    internal System.Xml.XmlSpace Space;
    internal string Value;
    internal bool IsEmpty;
    internal string Namespace;
    internal agk DtdType;
    internal WelriTec.Converters.Sgml.State CurrentState;
    internal bool Simple;

    /// <summary>
    /// The list grows ten slots at a time, and slots past Position keep old ElementTag objects for
    /// reuse.
    /// </summary>
    private ObjectList2 attributes = new ObjectList2(10);

    public void Reset(string ns, System.Xml.XmlNodeType nt, string local)
    {
        this.Name = local;
        this.Namespace = ns;
        this.NodeType = nt;
        this.Space = System.Xml.XmlSpace.None;
        this.Value = null;
        this.IsEmpty = true;

        // Rewinding leaves the tag objects in the array, so later adds reinitialise them instead
        // of allocating.
        this.attributes.Position = 0;
        this.DtdType = null;
    }

    /// <summary>
    /// Adds an attribute unless one with the same name is already present.
    /// </summary>
    /// <returns>the item placed on the stack, or null for a duplicate</returns>
    public ElementTag AddAttribute(string name, string value, char separator, bool ignoreCase)
    {
        ElementTag att;
        // The duplicate check compares names ordinally, and ignores case when ignoreCase is set:
        // adding "ID" after "id" with ignoreCase true returns null and changes nothing.
        for (int i = 0; i < this.attributes.Position; i++)
        {
            att = (ElementTag)this.attributes[i];
            string other = att.Name;
            string local2 = name;
            StringComparison comp;
            if (ignoreCase)
                comp = StringComparison.OrdinalIgnoreCase;
            else
                comp = StringComparison.Ordinal;
            if (string.Equals(other, local2, comp))
            {
                return null;
            }
        }
        // Advance returns the object already in the slot at Position. That is null only for slots
        // made by a capacity growth, since growing copies just the old slots.
        att = ((ElementTag)this.attributes.Advance());
        if (att == null)
        {
            att = new ElementTag();
            // Advance has already incremented Position, so the new tag belongs at Position - 1.
            this.attributes[this.attributes.Position - 1] = att;
        }
        // Initialize also clears Parent, so a reused tag does not keep the previous node's link.
        att.Initialize(name, value, separator);

        return att;
    }

    public void RemoveAttribute(string local)
    {
        for (int i = 0; i < this.attributes.Position; i++)
        {
            // Removal and index lookup always ignore case, while in AddAttribute that is optional.
            if (string.Equals(((ElementTag)this.attributes[i]).Name, local, StringComparison.OrdinalIgnoreCase))
            {
                // RemoveAt shifts the later live tags down one slot and decrements Position.
                this.attributes.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Copy attributes from another list.
    /// </summary>
    public void CopyAttributes(SgmlNode ni)
    {
        for (int i = 0; i < ni.attributes.Position; i++)
        {
            ElementTag na = (ElementTag)ni.attributes[i];
            ElementTag a;
            // ResolvedName supplies the source's own value or, lacking one, its parent's result.
            // Parent is then restored because Initialize cleared it.
            a = this.AddAttribute(na.Name, na.ResolvedName, na.Separator, false);
            a.Parent = na.Parent;
        }
    }

    public int AttributeCount
    {
        get
        {
            return this.attributes.Position;
        }
    }

    public int IndexOfAttribute(string local)
    {
        for (int i = 0; i < this.attributes.Position; i++)
        {
            if (string.Equals(((ElementTag)this.attributes[i]).Name, local, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    public ElementTag GetAttribute(int index)
    {
        if (index >= 0)
        { 
            if (index < this.attributes.Position)
            {
                return (ElementTag)this.attributes[index];
            }
        }
        return null;
    }
}
