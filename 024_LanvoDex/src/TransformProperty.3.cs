/// <summary>
/// Ties the Transform property type to TransformValue, giving the shared base the factory overrides
/// it uses to build values from component lists and to make new, empty instances.
/// </summary>
internal class TransformProperty : PropertyBase<TransformValue> {
	internal TransformProperty(ComponentValue2 component, System.Collections.Generic.IList<ComponentValue2> components) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, component, components)
	{
	}
	internal TransformProperty(TransformValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, value)
	{
	}
	/// <summary>
	/// This private constructor is called only by CreateInstance.
	/// </summary>
	private TransformProperty() : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform)
	{
	}
	internal override TransformValue CreateValue(System.Collections.Generic.IList<ComponentValue2> components)
	{
		return new TransformValue(components);
	}
	protected override PropertyBase<TransformValue> CreateInstance()
	{
		return new TransformProperty();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public static TransformProperty CreateDefault() {
		// Wraps TransformValue's default in a new property.
		return new TransformProperty(TransformValue.CreateDefault());
	}
}
