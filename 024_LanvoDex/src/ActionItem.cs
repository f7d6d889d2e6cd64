/*
 * Models one action entry: a generated or supplied identifier, a target name, a kind string, and
 * either a nested element or an argument string. Each constructor overload sets its own default
 * kind through PdfNamedAction.b with a different numeric code. CountActions reads the argument and
 * target fields to count actionable leaves, walking down through nested elements.
 */
using System;
using LanvoDex.Actions;

internal class ActionItem
{
    #region Fields
    private string identifier;
    private string targetName;
    private string kind;
    private ElementBase target;
    private string argument;
    #endregion

    #region Properties
    public string GetIdentifier()
    {
        return identifier;
    }

    public void SetIdentifier(string value)
    {
        identifier = value;
    }

    public string GetArgument()
    {
        return argument;
    }

    public void SetArgument(string value)
    {
        argument = value;
    }

    /// <summary>
    /// Virtual; the base version returns identifier, so label and identifier are the same value
    /// unless a subclass overrides this.
    /// </summary>
    public virtual string GetLabel()
    {
        return identifier;
    }

    /// <summary>
    /// The base version writes identifier, so setting a label also replaces the identifier.
    /// </summary>
    public virtual void SetLabel(string value)
    {
        identifier = value;
    }

    public string GetTargetName()
    {
        return targetName;
    }

    public void SetTargetName(string value)
    {
        targetName = value;
    }

    public virtual string GetKind()
    {
        return kind;
    }

    public virtual void SetKind(string value)
    {
        kind = value;
    }

    public ElementBase GetTarget()
    {
        return target;
    }

    public void SetTarget(ElementBase value)
    {
        target = value;
    }
    #endregion

    #region Constructors
    internal ActionItem(string targetName, ElementBase target)
    {
        // A fresh identifier comes from NameFactory for every instance, including those built by
        // the chained overloads below.
        identifier = NameFactory.agrv().agrt();
        kind = PdfNamedAction.b("", 1);
        this.targetName = targetName;
        this.target = target;
    }

    internal ActionItem(string kind, string targetName, ElementBase target)
        : this(targetName, target)
    {
        // Replaces the default kind that the chained constructor assigned.
        this.kind = kind;
    }

    internal ActionItem(string kind, string targetName, ElementBase target, string identifier)
        : this(targetName, target)
    {
        this.kind = kind;
        // Replaces the generated identifier that the chained constructor assigned; the generator
        // has still been called once.
        this.identifier = identifier;
    }

    internal ActionItem(string targetName, string argument)
    {
        identifier = NameFactory.agrv().agrt();
        kind = PdfNamedAction.b("", 7);
        this.targetName = targetName;
        this.argument = argument;
    }

    internal ActionItem(string targetName, bool emptyArgument)
    {
        identifier = NameFactory.agrv().agrt();
        kind = PdfNamedAction.b("", 16);
        this.targetName = targetName;
        // When false, argument stays null; CountActions treats null and "" alike, so only
        // GetArgument callers see a difference.
        if (emptyArgument)
        {
            argument = "";
        }
    }

    internal ActionItem(string targetName, Enum value)
    {
        identifier = NameFactory.agrv().agrt();
        kind = PdfNamedAction.b("", 7);
        this.targetName = targetName;
        // The argument is a string derived from the enum value by ChildNode.
        argument = ChildNode.__ne7f6c011776e8db7cd330b54(value);
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Counts children whose agps() is non-empty, plus actions with a non-empty argument, recursing
    /// into an action's target otherwise; e.g. one counted child, one action with argument "x" and
    /// one whose target counts 3 gives 1+1+3=5.
    /// </summary>
    internal static int CountActions(ElementBase element)
    {
        int count = 0;
        ChildNode[] children = element.__n5feceb66ffc86f38d952786c();
        for (int i = 0; i < children.Length; i++)
        {
            ChildNode child = children[i];
            if (child.agps() != null && child.agps().Length > 0)
            {
                count++;
            }
        }
        ActionItem[] actions = element.__n6b86b273ff34fce19d6b804e();
        for (int j = 0; j < actions.Length; j++)
        {
            ActionItem action = actions[j];
            // An action with both an argument and a target counts once, and its target is not
            // visited.
            if (action.argument != null && action.argument.Length > 0)
            {
                count++;
            }
            else if (action.target != null)
            {
                count += CountActions(action.target);
            }
        }
        return count;
    }
    #endregion
}
