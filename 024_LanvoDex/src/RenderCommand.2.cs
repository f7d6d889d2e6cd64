/// <summary>
/// Base for commands applied to an INodeVisitor; Clone returns a shallow memberwise copy.
/// </summary>
internal abstract class RenderCommand
{
	public abstract void Apply(INodeVisitor visitor);

	public virtual RenderCommand Clone()
	{
		return (RenderCommand)base.MemberwiseClone();
	}
}
