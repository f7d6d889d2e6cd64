/*
 * Builds a tree of name patterns and tests names against it. ScopeStack is fed by a parser: Push
 * opens a nested PatternNode, and Pop attaches it to its parent. Literals, connector chars and
 * quantifier chars go to whichever node is open. A PatternNode matches a name if one of its
 * literal children equals it. Failing that, a nested node matches, or a public SymbolTable named
 * by a literal in the LookupContext resolves it. SymbolTable and ScopeStack can call each other
 * this way.
 */
using System;
using System.Collections;
using System.Globalization;
using WelriTec;

internal class ScopeStack
{
    private MatchMode mode;
    private int depth;
    /// <summary>
    /// Node that is open for input. It starts as a root with no parent, and after balanced Push/Pop
    /// calls it is that root again.
    /// </summary>
    private PatternNode current;

    public ScopeStack()
    {
        current = new PatternNode(null);
    }

    public int Depth
    {
        get { return depth; }
    }

    public MatchMode Mode
    {
        get { return mode; }
    }

    public void Push()
    {
        current = new PatternNode(current);
        depth++;
    }

    /// <summary>
    /// Returns -1 and changes nothing when no node is open beyond the root. Otherwise it returns
    /// the new depth. The child is only added to its parent's children here, so a node that is
    /// pushed but never popped is not part of the tree.
    /// </summary>
    public int Pop()
    {
        if (depth == 0)
        {
            return -1;
        }
        depth--;
        current.Parent.AddChild(current);
        current = current.Parent;
        return depth;
    }

    public void AddLiteral(string literal)
    {
        current.AddLiteral(literal);
    }

    public void AddOperator(char op)
    {
        current.ParseConnector(op);
    }

    public void AddChar(char ch)
    {
        current.ParseQuantifier(ch);
    }

    public void SetMode(string modeName)
    {
        string value = modeName;
        if (value != null)
        {
            if (value == BookmarkStart.b("", 9))
            {
                mode = MatchMode.Disabled;
                return;
            }
            if (value == BookmarkStart.b("", 9))
            {
                mode = MatchMode.Hidden;
                return;
            }
            if (value == BookmarkStart.b("", 9))
            {
                mode = MatchMode.Excluded;
                return;
            }
        }
        throw new PatternException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("", 9), modeName));
    }

    public bool Matches(string name, LookupContext context)
    {
        // Only Pattern mode tests the tree. Every other mode rejects all names.
        if (mode != MatchMode.Pattern)
        {
            return false;
        }
        return current.Matches(name, context);
    }
}

internal class PatternNode
{
    private PatternNode parent;
    /// <summary>
    /// Holds both literal strings and nested PatternNode objects. Matches tells them apart by type.
    /// </summary>
    private ArrayList children;
    private Connector connector;
    private Quantifier quantifier;
    private bool hasEmptyMarker;

    public PatternNode(PatternNode parent)
    {
        this.parent = parent;
        children = new ArrayList();
        connector = Connector.None;
        quantifier = Quantifier.One;
    }

    public Quantifier Quantifier
    {
        get { return quantifier; }
    }

    public bool IsEmpty
    {
        // True only when the marker literal was given and nothing else was added.
        get { return hasEmptyMarker && children.Count == 0; }
    }

    public PatternNode Parent
    {
        get { return parent; }
    }

    public void AddChild(PatternNode child)
    {
        children.Add(child);
    }

    public void AddLiteral(string literal)
    {
        // A literal equal, ignoring case, to the fixed marker string sets the flag and is not
        // stored as a child.
        if (string.Equals(literal, BookmarkStart.b("", 1), StringComparison.OrdinalIgnoreCase))
        {
            hasEmptyMarker = true;
            return;
        }
        children.Add(literal);
    }

    public void ParseConnector(char op)
    {
        // An operator needs something before it in this node, either a child or the marker.
        // Otherwise it throws.
        if (!hasEmptyMarker && children.Count == 0)
        {
            throw new PatternException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("", 5), op));
        }
        Connector parsed = Connector.None;
        switch (op)
        {
            case '&':
                parsed = Connector.And;
                break;
            case ',':
                parsed = Connector.Sequence;
                break;
            case '|':
                parsed = Connector.Or;
                break;
        }
        // One node allows one kind of connector. For example a|b|c is accepted, but a|b&c throws
        // at '&'. An unrecognised char parses as None and also throws once a connector is set.
        if (connector != Connector.None && connector != parsed)
        {
            throw new PatternException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("", 5), op, EnumStringMap.FormatKind(connector)));
        }
        connector = parsed;
    }

    public void ParseQuantifier(char ch)
    {
        Quantifier parsed;
        switch (ch)
        {
            case '*':
                parsed = Quantifier.ZeroOrMore;
                break;
            case '+':
                parsed = Quantifier.OneOrMore;
                break;
            case '?':
                parsed = Quantifier.Optional;
                break;
            default:
                parsed = Quantifier.One;
                break;
        }
        // The last quantifier char wins, and any char other than '*', '+' or '?' resets it to One.
        quantifier = parsed;
    }

    public bool Matches(string name, LookupContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 3));
        }
        // Direct literal hits are checked in a first pass, so a plain name match returns before
        // any nested node is searched or any table is looked up.
        foreach (object child in children)
        {
            if (child is string && string.Equals((string)child, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        foreach (object child in children)
        {
            string tableName = child as string;
            if (tableName == null)
            {
                PatternNode node = (PatternNode)child;
                if (node.Matches(name, context))
                {
                    return true;
                }
            }
            else
            {
                // Literals that were not a direct hit are treated as table names. A table counts
                // only if it exists, is public and resolves the name through its own lists and
                // scope.
                SymbolTable table = context.pry(tableName);
                if (table != null && table.IsPublic && table.TryResolve(name, context))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
