/// <summary>
/// Syntax-tree node types, each recording a source start and length through its base class. A
/// statement carries a keyword, named child endpoints that can be looked up by name, an options
/// list, an owning block and a sealed flag. An if statement adds a condition and a then-branch that
/// is attached after construction, a named expression pairs an endpoint value with a name, and a
/// small holder wraps a System.Type.
/// </summary>
internal class TypeHolder
{
    private readonly System.Type targetType;

    public TypeHolder(System.Type targetType)
    {
        this.targetType = targetType;
    }

    public System.Type TargetType
    {
        get
        {
            return this.targetType;
        }
    }
}
internal class Statement : RangeBase
{
    private string keyword;
    private NodeList2 children;
    private NodeList options;
    /// <summary>
    /// Left null by the constructor until a caller assigns the Owner property.
    /// </summary>
    private Block owner;
    private bool isSealed;

    public Statement(int start, int length, string keyword) : base(start, length)
    {
        this.keyword = keyword;
        this.children = new NodeList2();
        this.options = new NodeList();
    }

    public NodeList2 Children
    {
        get
        {
            return this.children;
        }
    }

    /// <summary>
    /// Scans the children in order and returns the endpoint of the first one whose name matches
    /// ignoring case, so "Foo" finds "foo"; it returns null for an empty list or no match, and the
    /// foreach cast means every child must be a NamedEndpoint.
    /// </summary>
    public Endpoint FindChild(string name)
    {
        foreach (NamedEndpoint child in this.children)
        {
            if (string.Compare(child.GetName(), name, true) == 0)
            {
                return child.GetEndpoint();
            }
        }

        return null;
    }

    public NodeList Options
    {
        get
        {
            return this.options;
        }
    }

    public string Keyword
    {
        get
        {
            return this.keyword;
        }
    }

    public Block Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    public bool IsSealed
    {
        get
        {
            return this.isSealed;
        }
        set
        {
            this.isSealed = value;
        }
    }
}
internal class IfStatement : Statement
{
    /// <summary>
    /// Null until ThenBranch is set, since the constructor takes only the condition.
    /// </summary>
    private Statement thenBranch;
    private Endpoint condition;

    /// <summary>
    /// Passes the fixed keyword "if" to the base statement.
    /// </summary>
    public IfStatement(int start, int length, Endpoint condition) : base(start, length, "if")
    {
        this.condition = condition;
    }

    public Statement ThenBranch
    {
        get
        {
            return this.thenBranch;
        }
        set
        {
            this.thenBranch = value;
        }
    }

    public Endpoint Condition
    {
        get
        {
            return this.condition;
        }
    }
}
internal class NamedExpression : Endpoint
{
    private Endpoint value;
    private string name;

    public NamedExpression(int start, int length, Endpoint value, string name) : base(start, length)
    {
        this.value = value;
        this.name = name;
    }

    public Endpoint Value
    {
        get
        {
            return this.value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }
}
