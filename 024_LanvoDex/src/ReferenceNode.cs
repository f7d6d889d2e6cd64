/// <summary>
/// Wraps one StyleReference, created from "section" at construction and replaceable through
/// SetTarget, and reports it with no attributes as its only child, labeled "values".
/// </summary>
internal class ReferenceNode : PropertyBase2
{
	private StyleReference target;

	public StyleReference GetTarget() {
		return target;
	}

	public void SetTarget(StyleReference target) {
		this.target = target;
	}

	public ActionInfo[] GetAttributes() {
		return new ActionInfo[0];
	}

	public ActionEntry[] GetChildren() {
		return new ActionEntry[1] { new ActionEntry("values", target) };
	}

	public ReferenceNode() {
		target = new StyleReference("section");
	}
}
