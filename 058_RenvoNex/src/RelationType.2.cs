/// <summary>
/// Represents a RELTYPE parameter whose value is passed through TextEncoder.FoldText at
/// construction and returned unchanged by GetValue. The static constructor builds three shared
/// instances, Parent, Child and Sibling, from the private constants.
/// </summary>
class RelationType : ParameterBase
{
	/// <summary>
	/// Parent
	/// </summary>
	private const string ParentValue = "PARENT";

	/// <summary>
	/// Child
	/// </summary>
	private const string ChildValue  = "CHILD";

	/// <summary>
	/// Sibling
	/// </summary>
	private const string SiblingValue  = "SIBLING";

	public static readonly RelationType Parent;

	public static readonly RelationType Child;

	public static readonly RelationType Sibling;

	private string relValue;

    public RelationType(string paramValue):base("RELTYPE")
	{
        relValue = TextEncoder.FoldText(paramValue);
	}

	protected internal override string GetValue()
	{
		return relValue;
	}

	static RelationType()
	{
		Parent = new RelationType(ParentValue);
		Child = new RelationType(ChildValue);
		Sibling = new RelationType(SiblingValue);
	}
}
