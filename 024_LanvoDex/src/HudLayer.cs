/// <summary>
/// Holds an untyped payload object, and passes an accepting visitor to the base hud call only when
/// the visitor's check on this layer returns true.
/// </summary>
internal class HudLayer : HudBase {
	public object Value {
		get {
			return content;
		}
		set {
			content = value;
		}
	}

	public override void Accept(HudVisitor visitor) {
		if (visitor.__n9400f1b21cb527d7fa3d3eab(this))
		{
			base.hud(visitor);
		}
	}

	private object content;
}
