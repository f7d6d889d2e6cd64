/// <summary>
/// Abstract ordered list of CSS properties in which Add and SetSections both route through the
/// virtual AddNode, so a subclass can adjust each property before it is stored. Flatten stores
/// every property, in insertion order, into a new CascadedStyleSet. ToString returns an empty
/// string for an empty list. Otherwise it appends each property's text followed by a separator
/// string from PdfNamedAction.b, then drops the final character of the result.
/// </summary>
internal abstract class NodeCollection2 : ISectionSetter
{
#pragma warning disable 169
	private readonly System.Collections.Generic.List<CssProperty> properties = new System.Collections.Generic.List<CssProperty>();
#pragma warning restore 169
	public void Add(CssProperty property)
	{
		this.AddNode(property);
	}
	
	public void SetSections(System.Collections.Generic.IList<CssProperty> sections)
	{
		foreach (CssProperty property in sections)
		{
			this.Add(property);
		}
	}
	
	protected virtual void AddNode(CssProperty property)
	{
		this.properties.Add(property);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return this.properties.Count;
	}
	
	internal CascadedStyleSet Flatten()
	{
		CascadedStyleSet styleSet = new CascadedStyleSet();
		
		foreach (CssProperty property in this.properties)
		{
			styleSet.Store(property);
		}
		
		return styleSet;
	}

#pragma warning disable 1591
	public override string ToString()
	{
		if (this.properties.Count == 0)
		{
			return string.Empty;
		}
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		foreach (ICssProperty property in this.properties)
		{
			builder.Append(property + LanvoDex.Actions.PdfNamedAction.b(string.Empty, 18));
		}
		
		return builder.ToString(0, builder.Length - 1);
	}
}
