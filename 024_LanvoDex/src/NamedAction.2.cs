/*
 * Stores a named action's name, title and parameter, storing a null title or parameter as an empty
 * string. Clones are made through the owner document's factory from the current values.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal partial class NamedAction : ActionBase
{
    protected internal NamedAction(string name, string title,
                                   string parameter, ActionContext ownerDoc) : base(ownerDoc)
    {
        Title = title;
        Parameter = parameter;
        Name = name;
    }

    public string Title
    {
        get { return title; }
        set { title = value ?? string.Empty; }
    }

    public override ActionBase Clone(bool deep)
    {
        // The deep flag is ignored, since a named action has only these three string values to
        // copy.
        return GetOwnerDocument().CreateNamedAction(Name, Title, Parameter);
    }

    public override string DisplayText
    {
        // The display text is the same as the type name.
        get { return TypeName; }
    }

    public override string TypeName
    {
        get { return PdfNamedAction.b("", 14); }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Declaration; }
    }

    public string Parameter
    {
        get { return parameter; }
        set
        {
            if (value == null)
            {
                parameter = string.Empty;
                return;
            }

            // Only an empty string or the one value from PdfNamedAction.b is accepted; any other
            // parameter throws ArgumentException.
            if (value.Length != 0 && value != PdfNamedAction.b("", 0))
                throw new ArgumentException();

            parameter = value;
        }
    }

    public string Name
    {
        get { return name; }
        internal set { name = value; }
    }
}
