/// <summary>
/// Media conditions that compare a declared dimension value with the viewport width: exact equality
/// here, with the two subclasses overriding the comparison.
/// </summary>
internal class ExactWidthCondition : DimensionCondition, IMediaCondition {
	public ExactWidthCondition(ComponentValue name, ComponentValue value) : base(name, value) { }

	public override bool Matches(MediaEnvironment environment) {
		return GetDimension().GetValue() == environment.GetViewport().Width;
	}
}

internal class MaxWidthCondition : ExactWidthCondition {
	public MaxWidthCondition(ComponentValue name, ComponentValue value) : base(name, value) { }

	public override bool Matches(MediaEnvironment environment) {
		// Matches when the declared value is at most the viewport width, so 600 matches an
		// 800-wide viewport.
		return GetDimension().GetValue() <= environment.GetViewport().Width;
	}
}

internal class MinWidthCondition : ExactWidthCondition {
	public MinWidthCondition(ComponentValue name, ComponentValue value) : base(name, value) { }

	public override bool Matches(MediaEnvironment environment) {
		return GetDimension().GetValue() >= environment.GetViewport().Width;
	}
}
