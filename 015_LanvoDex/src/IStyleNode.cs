internal abstract class IStyleNode
{
	public abstract void Accept(ElementVisitor A_0);

	/// <summary>
	/// Clone is a shallow memberwise copy.
	/// </summary>
	public virtual IStyleNode Clone()
	{
		return (IStyleNode)MemberwiseClone();
	}
}
