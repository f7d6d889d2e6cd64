/// <summary>
/// Collection whose AddNode clones any property whose Values() is non-null. It then calls SetValues
/// with the attributes given at construction and stores the result.
/// </summary>
internal class ParentedNodeList : NodeCollection2, ISectionSetter
{
#pragma warning disable 169
	private AttributeSequence attributes;
#pragma warning restore 169
	public ParentedNodeList(AttributeSequence attributes)
	{
		this.attributes = attributes;
	}
	
	protected override void AddNode(CssProperty property)
	{
		if (property.Values() != null)
		{
			property = property.Clone();
		}
		
		property.SetValues(this.attributes);
		base.AddNode(property);
	}
}
