/// <summary>
/// Holds a mutable name and reports it as a single "baseType" attribute with no children, so
/// SetName changes what later GetAttributes calls report.
/// </summary>
internal class NamedNode : PropertyBase2
{
	private string name;

	public string GetName() {
		return name;
	}

	public void SetName(string name) {
		this.name = name;
	}

	internal NamedNode(string name) {
		this.name = name;
	}

	public ActionInfo[] GetAttributes() {
		return new ActionInfo[1] { new ActionInfo("baseType", name) };
	}

	public ActionEntry[] GetChildren() {
		return new ActionEntry[0];
	}
}
