/// <summary>
/// Creates each element as a new VisualElement that is given a new ElementGroup parent, and holds
/// an ElementTemplate through Template.
/// </summary>
internal class ElementFactory : ElementFactoryBase {
	private ElementTemplate template;

	public ElementTemplate Template {
		get { return template; }
		set { template = value; }
	}

	protected override ContentStream CreateElement() {
		VisualElement element = new VisualElement();
		element.Parent = new ElementGroup();
		return element;
	}
}
